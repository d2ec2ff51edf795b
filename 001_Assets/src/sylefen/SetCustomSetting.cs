/*
 * Defines a protobuf-net message with six optional settings: one string, four ints and one bool,
 * under tags 1 to 6. Every property writes straight to its backing field and checks nothing, so
 * ranges are not enforced anywhere in this class. A field whose value equals its DefaultValue is
 * left out of the encoded output. A reader therefore gets the same 0, false or empty string
 * whether the sender set that value or never touched it.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SetCustomSetting")]
    public class SetCustomSetting : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Starts as the empty string rather than null, matching desc's DefaultValue, so a new
        /// instance writes no tag 1.
        /// </summary>
        private string _desc = string.Empty;
        private int _maxPlayers;
        private int _humanSight;
        private bool _allowArrow;
        private int _gameMode;
        private int _gameTime;
        /// <summary>
        /// Holds any fields read from the stream whose tags this class does not declare. It is
        /// created only when protobuf-net asks with createIfMissing, so those fields survive a
        /// read-and-rewrite.
        /// </summary>
        private IExtension extensionObject;
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"desc", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string desc
        {
            get
            {
                return this._desc;
            }
            set
            {
                this._desc = value;
            }
        }

        /// <summary>
        /// TwosComplement writes a plain varint: 0 to 127 take one byte after the tag, while any
        /// negative value takes ten.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"maxPlayers", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int maxPlayers
        {
            get
            {
                return this._maxPlayers;
            }
            set
            {
                this._maxPlayers = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"humanSight", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int humanSight
        {
            get
            {
                return this._humanSight;
            }
            set
            {
                this._humanSight = value;
            }
        }

        /// <summary>
        /// Written only when true, as a one-byte varint after its tag; false adds nothing to the
        /// message.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"allowArrow", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool allowArrow
        {
            get
            {
                return this._allowArrow;
            }
            set
            {
                this._allowArrow = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"gameMode", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int gameMode
        {
            get
            {
                return this._gameMode;
            }
            set
            {
                this._gameMode = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"gameTime", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int gameTime
        {
            get
            {
                return this._gameTime;
            }
            set
            {
                this._gameTime = value;
            }
        }

        /// <summary>
        /// Forwards to protobuf-net's helper, which creates the extension store on first need and
        /// reuses the same field afterwards.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
