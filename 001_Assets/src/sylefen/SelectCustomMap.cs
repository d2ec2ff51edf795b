/*
 * Defines a protobuf-net message with one optional integer, idx, as wire field 1. An idx of 0
 * matches the default and is not written, so choosing index 0 sends an empty message and the
 * receiver still reads 0. Unknown fields are kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SelectCustomMap")]
    public class SelectCustomMap : global::ProtoBuf.IExtensible
    {
        
        private int _idx;
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"idx", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int idx
        {
            get
            {
                return this._idx;
            }
            set
            {
                this._idx = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
