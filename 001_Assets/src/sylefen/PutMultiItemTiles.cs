/*
 * Carries a repeated list of TItemTile sub-messages under tag 1, each element written as its own
 * length-delimited entry.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="PutMultiItemTiles")]
    public class PutMultiItemTiles : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Get-only and readonly, so the list is never null; deserializing into an existing
        /// instance appends to it rather than replacing it.
        /// </summary>
        private readonly List<TItemTile> _itemTiles = new List<TItemTile>();
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, Name=@"itemTiles", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TItemTile> itemTiles
        {
            get
            {
                return this._itemTiles;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
