/*
 * Request message with a long roomID, a secret string and a joinByInvite flag under fields 1 to 3,
 * serialized by protobuf-net. Its fields match the first three of JoinRoom in number and type.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="JoinBoothRoom")]
    public class JoinBoothRoom : global::ProtoBuf.IExtensible
    {
        
        private long _roomID;
        private string _secret = string.Empty;
        private bool _joinByInvite;
        private IExtension extensionObject;
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"roomID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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

        /// <summary>
        /// Carried as a plain string with no processing in this class; an empty value is omitted
        /// from the encoding.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"secret", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string secret
        {
            get
            {
                return this._secret;
            }
            set
            {
                this._secret = value;
            }
        }

        /// <summary>
        /// false is the default and is not written, so only true reaches the receiver as an
        /// explicit field; both an unset flag and a false flag decode to false.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"joinByInvite", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool joinByInvite
        {
            get
            {
                return this._joinByInvite;
            }
            set
            {
                this._joinByInvite = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
