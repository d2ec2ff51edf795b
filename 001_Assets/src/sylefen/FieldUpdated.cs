/*
 * A Protocol Buffers message wrapping one nested TField message under tag 1. It is serialized by
 * protobuf-net, with unknown tags kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="FieldUpdated")]
    public class FieldUpdated : global::ProtoBuf.IExtensible
    {
        
        private TField _field;
        private IExtension extensionObject;
        /// <summary>
        /// Null is the default: a null field is not written, and a payload without tag 1 leaves it
        /// null, so readers must check it before use.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"field", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TField field
        {
            get
            {
                return this._field;
            }
            set
            {
                this._field = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
