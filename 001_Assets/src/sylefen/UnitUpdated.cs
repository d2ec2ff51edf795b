/*
 * Protobuf message with a unit in field 1 and a flag in field 2. With fixPosition false it encodes
 * exactly like UnitJoined, so a decoder reading these bytes as a plain single-unit message simply
 * skips nothing and sees only the unit.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="UnitUpdated")]
    public class UnitUpdated : global::ProtoBuf.IExtensible
    {
        
        private TUnit _unit;
        private bool _fixPosition;
        private IExtension extensionObject;
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"unit", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TUnit unit
        {
            get
            {
                return this._unit;
            }
            set
            {
                this._unit = value;
            }
        }

        /// <summary>
        /// DefaultValue(false) means false is not written; a receiver gets false both when false
        /// was sent and when field 2 was absent, so the two cases cannot be told apart.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"fixPosition", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool fixPosition
        {
            get
            {
                return this._fixPosition;
            }
            set
            {
                this._fixPosition = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
