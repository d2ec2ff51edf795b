/*
 * Defines a protobuf-net message carrying one optional string, seed, as wire field 1. An empty
 * seed equals the default and is left off the wire, and fields this class does not declare are
 * kept in a lazily created extension object so they survive a read and rewrite.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ResultXigncodeSeed")]
    public class ResultXigncodeSeed : global::ProtoBuf.IExtensible
    {
        
        private string _seed = string.Empty;
        private IExtension extensionObject;
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"seed", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string seed
        {
            get
            {
                return this._seed;
            }
            set
            {
                this._seed = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
