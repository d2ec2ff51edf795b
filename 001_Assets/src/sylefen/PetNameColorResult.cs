/*
 * Returns the outcome of a pet name color request: a required status, then an optional message,
 * player, color ID, color code and unit ID. Each optional field has a default (empty string, null
 * or 0) and is dropped from the wire while it holds that default, so a reply can consist of the
 * status alone. The player travels as a nested TPlayer message.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="PetNameColorResult")]
    public class PetNameColorResult : global::ProtoBuf.IExtensible
    {
        
        private int _status;
        private string _message = string.Empty;
        /// <summary>
        /// Stays null unless the sender included field 3, so reading code needs a null check before
        /// using it.
        /// </summary>
        private TPlayer _player;
        private int _colorID;
        private string _colorCode = string.Empty;
        private int _unitID;
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"status", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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
        /// DefaultValue(null) makes protobuf-net skip a null player. A non-null player is written
        /// as a length-prefixed sub-message.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"player", DataFormat=global::ProtoBuf.DataFormat.Default)]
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
        /// A colorID of 0 is the default, so on the wire it looks the same as no color being sent.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"colorID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int colorID
        {
            get
            {
                return this._colorID;
            }
            set
            {
                this._colorID = value;
            }
        }

        /// <summary>
        /// An empty color code is omitted and decodes back as string.Empty, not null.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"colorCode", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string colorCode
        {
            get
            {
                return this._colorCode;
            }
            set
            {
                this._colorCode = value;
            }
        }
        /// <summary>
        /// Uses the same int varint encoding as the unitID of PetNameColor. A value of 0 is
        /// omitted.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"unitID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int unitID
        {
            get
            {
                return this._unitID;
            }
            set
            {
                this._unitID = value;
            }
        }
        /// <summary>
        /// Store for fields the contract does not declare, created on demand.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
