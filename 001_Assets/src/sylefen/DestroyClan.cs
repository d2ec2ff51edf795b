/*
 * A Protocol Buffers message with no declared fields. It serializes to zero bytes unless the
 * extension object holds unknown tags kept from an earlier read.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="DestroyClan")]
    public class DestroyClan : global::ProtoBuf.IExtensible
    {
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
