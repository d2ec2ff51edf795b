/*
 * Protobuf message holding a single bool vote in field 1; false is not written, so an empty
 * payload decodes to false.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="VoteCustomMap")]
    public class VoteCustomMap : global::ProtoBuf.IExtensible
    {
        
        private bool _value;
        private IExtension extensionObject;
        /// <summary>
        /// True encodes as bytes 08 01; false cannot be told apart from a missing field.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"value", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
