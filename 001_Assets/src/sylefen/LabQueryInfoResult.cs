/*
 * Response message wrapping a single TLab value under field 1 for protobuf-net.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="LabQueryInfoResult")]
    public class LabQueryInfoResult : global::ProtoBuf.IExtensible
    {
        
        private TLab _lab;
        private IExtension extensionObject;
        /// <summary>
        /// DefaultValue(null) means the field stays null when field 1 is absent and nothing is
        /// written while it is null, so callers must check lab for null before using it.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"lab", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TLab lab
        {
            get
            {
                return this._lab;
            }
            set
            {
                this._lab = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
