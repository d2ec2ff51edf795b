/*
 * Defines a protobuf-net message holding a repeated list of TSingleModeInfo entries as field 1,
 * each written as its own embedded message.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SendBestSingleRecords")]
    public class SendBestSingleRecords : global::ProtoBuf.IExtensible
    {
        
        private readonly List<TSingleModeInfo> _infos = new List<TSingleModeInfo>();
        private IExtension extensionObject;
        /// <summary>
        /// The property has no setter, so deserialization appends into the list created at
        /// construction. The list is therefore never null, and an empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"infos", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TSingleModeInfo> infos
        {
            get
            {
                return this._infos;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
