/*
 * Holds one 32-bit resetId under protobuf tag 1, written as a varint and skipped when it is zero.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ResetItemTiles")]
    public class ResetItemTiles : global::ProtoBuf.IExtensible
    {
        
        private int _resetId;
        private IExtension extensionObject;
        /// <summary>
        /// Because 0 is both the default and unsent, a receiver sees resetId 0 for an explicit zero
        /// and for a missing field alike.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"resetId", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int resetId
        {
            get
            {
                return this._resetId;
            }
            set
            {
                this._resetId = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
