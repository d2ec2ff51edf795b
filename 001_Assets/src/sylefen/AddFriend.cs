/*
 * Carries a player number, a user identifier string and a name as a protobuf-net message with tags
 * 1 to 3. Each field is skipped on the wire while it still holds its default.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="AddFriend")]
    public class AddFriend : global::ProtoBuf.IExtensible
    {
        
        private long _playerID;
        /// <summary>
        /// Starting at string.Empty keeps the field equal to its DefaultValue(""), so a userID that
        /// is never set is never written.
        /// </summary>
        private string _userID = string.Empty;
        private string _name = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// Tag 1 as a varint has the key byte 08, so a playerID of 150 is written as 08 96 01.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"playerID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"userID", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string userID
        {
            get
            {
                return this._userID;
            }
            set
            {
                this._userID = value;
            }
        }

        /// <summary>
        /// The name goes out under key byte 1A with a length prefix and UTF-8 bytes; "hi" becomes
        /// 1A 02 68 69.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
