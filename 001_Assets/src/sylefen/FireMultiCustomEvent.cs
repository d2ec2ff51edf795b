/*
 * Batches any number of TCustomEvent entries into one protobuf message, each written as field 1.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="FireMultiCustomEvent")]
    public class FireMultiCustomEvent : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Readonly list created with the object. Decoding appends to it, and an empty list leaves
        /// the message body empty.
        /// </summary>
        private readonly List<TCustomEvent> _customEvent = new List<TCustomEvent>();
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, Name=@"customEvent", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TCustomEvent> customEvent
        {
            get
            {
                return this._customEvent;
            }
        }
        /// <summary>
        /// Unknown-field store, allocated lazily by protobuf-net.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
