/*
 * Carries a repeated list of raw byte arrays at tag 1. protobuf-net treats each array as an opaque
 * bytes field and does not interpret its contents.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="MultiUnitMove")]
    public class MultiUnitMove : global::ProtoBuf.IExtensible
    {
        
        private readonly List<byte[]> _moves = new List<byte[]>();
        private IExtension extensionObject;
        /// <summary>
        /// Each array is written length-prefixed, in list order, so an empty array still produces
        /// an entry.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"moves", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<byte[]> moves
        {
            get
            {
                return this._moves;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
