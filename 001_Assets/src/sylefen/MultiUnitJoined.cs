/*
 * Wraps a repeated list of nested TUnit messages at tag 1, which protobuf-net fills in place. An
 * empty list produces an empty message.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="MultiUnitJoined")]
    public class MultiUnitJoined : global::ProtoBuf.IExtensible
    {
        
        private readonly List<TUnit> _units = new List<TUnit>();
        private IExtension extensionObject;
        /// <summary>
        /// Each unit is written as its own length-prefixed entry, and order is kept. Deserializing
        /// into an already used instance appends to the list.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"units", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TUnit> units
        {
            get
            {
                return this._units;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
