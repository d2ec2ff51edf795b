/*
 * Pairs a 64-bit unit ID with an int action item ID in two required protobuf fields.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SpecialAction")]
    public class SpecialAction : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// This unitID is a long, whereas PetRename and PetNameColor use an int. A non-negative
        /// value that fits in 32 bits encodes to the same varint bytes either way.
        /// </summary>
        private long _unitID;
        private int _actionItemID;
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"unitID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long unitID
        {
            get
            {
                return this._unitID;
            }
            set
            {
                this._unitID = value;
            }
        }
        /// <summary>
        /// The action item ID is always written, including 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired=true, Name=@"actionItemID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int actionItemID
        {
            get
            {
                return this._actionItemID;
            }
            set
            {
                this._actionItemID = value;
            }
        }
        /// <summary>
        /// Unknown-field store, created only when requested.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
