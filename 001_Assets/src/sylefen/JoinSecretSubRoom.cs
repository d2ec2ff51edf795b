/*
 * Request message with an int id and a secret string under fields 1 and 2, serialized by
 * protobuf-net.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="JoinSecretSubRoom")]
    public class JoinSecretSubRoom : global::ProtoBuf.IExtensible
    {
        
        private int _id;
        private string _secret = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// Varint-encoded with no range check. 0 equals the DefaultValue, so an id of 0 is not
        /// written and the receiver reads 0 from the absent field.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"id", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// Starts as ""; an empty secret is omitted from the encoding.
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

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
