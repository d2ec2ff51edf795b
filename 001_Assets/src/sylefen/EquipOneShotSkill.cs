/*
 * A Protocol Buffers message with three integers, slot, skillID and count, under tags 1 to 3.
 * protobuf-net writes each one as a two's-complement varint and omits it when it is zero. The
 * class stores whatever values it is given and applies no range checks, and unknown tags are kept
 * in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="EquipOneShotSkill")]
    public class EquipOneShotSkill : global::ProtoBuf.IExtensible
    {
        
        private int _slot;
        private int _skillID;
        private int _count;
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"slot", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int slot
        {
            get
            {
                return this._slot;
            }
            set
            {
                this._slot = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"skillID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int skillID
        {
            get
            {
                return this._skillID;
            }
            set
            {
                this._skillID = value;
            }
        }

        /// <summary>
        /// For example, count = 5 writes key byte 0x18 and then byte 05, while count = 0 writes
        /// nothing. An absent tag 3 and an explicit 0 therefore read back the same.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"count", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int count
        {
            get
            {
                return this._count;
            }
            set
            {
                this._count = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
