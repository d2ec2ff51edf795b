/*
 * Returns the outcome of a purchase as a protobuf-net message. It holds a status, a message, an
 * itemID, optional nested TPlayer and TNickColor messages, and a repeated list of TGacha2 messages
 * under tags 1 to 6. Scalar fields are skipped while at their defaults, and a nested message is
 * only written when it is non-null.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="BuyItemResult")]
    public class BuyItemResult : global::ProtoBuf.IExtensible
    {
        
        private int _status;
        private string _message = string.Empty;
        private int _itemID;
        private TPlayer _player;
        private TNickColor _nickColor;
        /// <summary>
        /// The gacha list is created once and is read-only, so readers use gachas2 and never see
        /// null even when tag 6 is absent.
        /// </summary>
        private readonly List<TGacha2> _gachas2 = new List<TGacha2>();
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"status", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"message", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string message
        {
            get
            {
                return this._message;
            }
            set
            {
                this._message = value;
            }
        }

        /// <summary>
        /// The itemID uses key byte 18, so 42 is written as 18 2A.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"itemID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int itemID
        {
            get
            {
                return this._itemID;
            }
            set
            {
                this._itemID = value;
            }
        }

        /// <summary>
        /// DefaultValue(null) means the player is written as a length-delimited message under key
        /// byte 22 only when it is set; if tag 4 is absent, player reads back as null, so callers
        /// must check it.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"player", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TPlayer player
        {
            get
            {
                return this._player;
            }
            set
            {
                this._player = value;
            }
        }

        /// <summary>
        /// Like player, the nickColor stays null unless tag 5 (key byte 2A) arrives on the wire.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"nickColor", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TNickColor nickColor
        {
            get
            {
                return this._nickColor;
            }
            set
            {
                this._nickColor = value;
            }
        }

        /// <summary>
        /// Each TGacha2 is written as its own length-delimited entry under key byte 32, and an
        /// empty list writes nothing. Deserializing appends to the existing list.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name=@"gachas2", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TGacha2> gachas2
        {
            get
            {
                return this._gachas2;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
