/*
 * Response message with seven optional fields: status and message, a long roomID, an address
 * string with an int port, a token string, and a TRoom under field 7. protobuf-net fills these
 * through the property setters when decoding and omits any value equal to its DefaultValue when
 * encoding. Unknown fields are kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="JoinRoomResult")]
    public class JoinRoomResult : global::ProtoBuf.IExtensible
    {
        
        private int _status;
        private string _message = string.Empty;
        private long _roomID;
        private string _address = string.Empty;
        private int _port;
        private string _token = string.Empty;
        private TRoom _room;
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
        /// A 64-bit varint; 0 is the default and is omitted, so a zero roomID and an absent one
        /// decode the same.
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

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"address", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string address
        {
            get
            {
                return this._address;
            }
            set
            {
                this._address = value;
            }
        }

        /// <summary>
        /// Stored as an int with no range check here, so values outside the 0 to 65535 port range
        /// pass through unchanged; 0 is the default and is not written.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"port", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int port
        {
            get
            {
                return this._port;
            }
            set
            {
                this._port = value;
            }
        }

        /// <summary>
        /// Carried as an opaque string; when the field is absent it decodes to "" rather than null.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"token", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string token
        {
            get
            {
                return this._token;
            }
            set
            {
                this._token = value;
            }
        }

        /// <summary>
        /// Null unless field 7 is present in the decoded data, so any code that uses room must
        /// handle the null case first.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(7, IsRequired=false, Name=@"room", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TRoom room
        {
            get
            {
                return this._room;
            }
            set
            {
                this._room = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
