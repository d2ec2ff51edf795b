/*
 * Carries a single boolean setting as a protobuf-net message at tag 1.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ChangeAllowObservation")]
    public class ChangeAllowObservation : global::ProtoBuf.IExtensible
    {
        
        private bool _allow;
        private IExtension extensionObject;
        /// <summary>
        /// Only true is written, as 08 01; false is the default, is not written, and reads back as
        /// false when the field is missing.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"allow", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool allow
        {
            get
            {
                return this._allow;
            }
            set
            {
                this._allow = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
