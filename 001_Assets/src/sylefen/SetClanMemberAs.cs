/*
 * Defines a protobuf-net message carrying a userID and a userName, both strings (fields 1 and 2),
 * together with an integer permission (field 3). All three are optional and dropped from the wire
 * when they equal their defaults, and undeclared fields are kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SetClanMemberAs")]
    public class SetClanMemberAs : global::ProtoBuf.IExtensible
    {
        
        private string _userID = string.Empty;
        private string _userName = string.Empty;
        private int _permission;
        private IExtension extensionObject;
        /// <summary>
        /// userID is a string here, not a number, so it is written as length-prefixed text, and an
        /// empty ID is simply not written.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userID", DataFormat=global::ProtoBuf.DataFormat.Default)]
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

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"userName", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string userName
        {
            get
            {
                return this._userName;
            }
            set
            {
                this._userName = value;
            }
        }

        /// <summary>
        /// permission is a bare int: a value of 0 is not sent and decodes as 0, and this class does
        /// not restrict which numbers are allowed.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"permission", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int permission
        {
            get
            {
                return this._permission;
            }
            set
            {
                this._permission = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
