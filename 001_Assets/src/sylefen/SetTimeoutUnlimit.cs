/*
 * Carries one bool under tag 1 as a protobuf-net message, with an extension store for unknown
 * tags.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SetTimeoutUnlimit")]
    public class SetTimeoutUnlimit : global::ProtoBuf.IExtensible
    {
        
        private bool _set;
        private IExtension extensionObject;
        /// <summary>
        /// The property is named set, which is allowed because set is only a contextual keyword in
        /// C#. True goes out as one varint byte after the tag; false is omitted.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"set", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool set
        {
            get
            {
                return this._set;
            }
            set
            {
                this._set = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
