/*
 * A Protocol Buffers message carrying only a repeated list of integer tileIDs under tag 1,
 * serialized by protobuf-net.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="EventTrigger")]
    public class EventTrigger : global::ProtoBuf.IExtensible
    {
        
        private readonly List<int> _tileIDs = new List<int>();
        private IExtension extensionObject;
        /// <summary>
        /// The list is not packed, so each ID is written with its own key byte 0x08. An empty list
        /// produces no bytes, and duplicates are kept exactly as added.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"tileIDs", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> tileIDs
        {
            get
            {
                return this._tileIDs;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
