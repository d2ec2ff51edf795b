/*
 * Wraps a single TMove as a required nested message under field 1.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="UnitMoveShort")]
    public class UnitMoveShort : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Starts as null. When set, the TMove is written as a length-prefixed sub-message.
        /// </summary>
        private TMove _move;
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"move", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TMove move
        {
            get
            {
                return this._move;
            }
            set
            {
                this._move = value;
            }
        }
        /// <summary>
        /// Unknown-field store, created lazily.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
