/*
 * Defines a protobuf-net message carrying one optional byte array, key, as wire field 1 in
 * length-prefixed form.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SessionKey")]
    public class SessionKey : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// _key starts null and a null array is not serialized, so a message decoded without field
        /// 1 leaves key null. The getter returns the stored array itself, so changing its bytes
        /// changes the message.
        /// </summary>
        private byte[] _key;
        private IExtension extensionObject;
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"key", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public byte[] key
        {
            get
            {
                return this._key;
            }
            set
            {
                this._key = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
