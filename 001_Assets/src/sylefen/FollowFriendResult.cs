/*
 * A Protocol Buffers message carrying an integer status and a string message under tags 1 and 2,
 * plus a 64-bit roomID, an integer mode and a hasSecret flag under tags 3 to 5. It is serialized
 * by protobuf-net. Each field equal to its DefaultValue is left off the wire, so a reader cannot
 * tell an unset field from one set to 0, empty or false.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="FollowFriendResult")]
    public class FollowFriendResult : global::ProtoBuf.IExtensible
    {
        
        private int _status;
        private string _message = string.Empty;
        private long _roomID;
        private int _mode;
        private bool _hasSecret;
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
        /// roomID is a two's-complement varint: a value of 300 writes key byte 0x18 followed by AC
        /// 02, while a negative ID costs ten bytes after the key.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"roomID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long roomID
        {
            get
            {
                return this._roomID;
            }
            set
            {
                this._roomID = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"mode", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int mode
        {
            get
            {
                return this._mode;
            }
            set
            {
                this._mode = value;
            }
        }

        /// <summary>
        /// True is written as key byte 0x28 followed by byte 01; false is omitted.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"hasSecret", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool hasSecret
        {
            get
            {
                return this._hasSecret;
            }
            set
            {
                this._hasSecret = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
