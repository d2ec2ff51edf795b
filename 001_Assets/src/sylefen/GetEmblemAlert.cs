/*
 * A Protocol Buffers message carrying a repeated list of integer emblemIDs under tag 1, serialized
 * by protobuf-net.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="GetEmblemAlert")]
    public class GetEmblemAlert : global::ProtoBuf.IExtensible
    {
        
        private readonly List<int> _emblemIDs = new List<int>();
        private IExtension extensionObject;
        /// <summary>
        /// Each ID is written unpacked with its own key byte 0x08. Order and duplicates are
        /// preserved, and an empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"emblemIDs", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> emblemIDs
        {
            get
            {
                return this._emblemIDs;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
