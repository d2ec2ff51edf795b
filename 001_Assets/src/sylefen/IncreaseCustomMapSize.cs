/*
 * Request message with a single optional bool under field 1, serialized by protobuf-net.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="IncreaseCustomMapSize")]
    public class IncreaseCustomMapSize : global::ProtoBuf.IExtensible
    {
        
        private bool _increase;
        private IExtension extensionObject;
        /// <summary>
        /// Only true is written to the wire. false matches the DefaultValue and is omitted, so an
        /// instance with increase set to false encodes to an empty body and decodes back to false.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"increase", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool increase
        {
            get
            {
                return this._increase;
            }
            set
            {
                this._increase = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
