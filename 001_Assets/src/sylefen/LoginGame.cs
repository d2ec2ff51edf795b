/*
 * Carries a player ID, a room ID and a token as a protobuf-net message, with all three fields
 * marked required. The two IDs are 64-bit varints, and the token is a length-prefixed string.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="LoginGame")]
    public class LoginGame : global::ProtoBuf.IExtensible
    {
        
        private long _playerID;
        private long _roomID;
        /// <summary>
        /// Unlike the optional string fields elsewhere in these messages, token starts as null
        /// rather than string.Empty, so a new LoginGame has no token until one is assigned.
        /// </summary>
        private string _token;
        private IExtension extensionObject;
        /// <summary>
        /// Because the field is required, a playerID of 0 still appears on the wire, as a tag plus
        /// one byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"playerID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long playerID
        {
            get
            {
                return this._playerID;
            }
            set
            {
                this._playerID = value;
            }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired=true, Name=@"roomID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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
        [global::ProtoBuf.ProtoMember(3, IsRequired=true, Name=@"token", DataFormat=global::ProtoBuf.DataFormat.Default)]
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
        /// Returns the lazily created store for undeclared fields.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
