/*
 * Protobuf message carrying one TGameOptions as nested field 1; a null options writes an empty
 * payload and decodes back to null.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="UpdatedGameOptions")]
    public class UpdatedGameOptions : global::ProtoBuf.IExtensible
    {
        
        private TGameOptions _options;
        private IExtension extensionObject;
        /// <summary>
        /// The nested options message is written length-prefixed after tag byte 0x0A, so its size
        /// must be known before writing, which protobuf-net handles.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"options", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TGameOptions options
        {
            get
            {
                return this._options;
            }
            set
            {
                this._options = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
