/*
 * Carries a skill ID plus two 64-bit IDs, AttackedID and AttackerID, as three required protobuf
 * fields. All three are written even when 0. The two IDs share a type and encoding, so swapping
 * them produces no error and only changes field numbers 2 and 3.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SelfAttacked")]
    public class SelfAttacked : global::ProtoBuf.IExtensible
    {
        
        private int _skillID;
        /// <summary>
        /// Both IDs are long varints. Negative values take ten bytes, while an ID under 128 takes
        /// one.
        /// </summary>
        private long _AttackedID;
        private long _AttackerID;
        private IExtension extensionObject;
        /// <summary>
        /// The skill ID is an int varint under field 1.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"skillID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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
        [global::ProtoBuf.ProtoMember(2, IsRequired=true, Name=@"AttackedID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long AttackedID
        {
            get
            {
                return this._AttackedID;
            }
            set
            {
                this._AttackedID = value;
            }
        }
        [global::ProtoBuf.ProtoMember(3, IsRequired=true, Name=@"AttackerID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long AttackerID
        {
            get
            {
                return this._AttackerID;
            }
            set
            {
                this._AttackerID = value;
            }
        }
        /// <summary>
        /// Returns the lazily created unknown-field store.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
