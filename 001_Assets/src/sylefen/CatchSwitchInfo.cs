/*
 * Wraps a repeated list of TSwitchInfo entries in a single protobuf message under field 1.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="CatchSwitchInfo")]
    public class CatchSwitchInfo : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Readonly and created up front, so the list is never null. Decoding appends entries to
        /// this same instance, and an empty list writes nothing.
        /// </summary>
        private readonly List<TSwitchInfo> _infos = new List<TSwitchInfo>();
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, Name=@"infos", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TSwitchInfo> infos
        {
            get
            {
                return this._infos;
            }
        }
        /// <summary>
        /// Unknown-field store for protobuf-net, allocated only on request.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
