/*
 * Holds one 64-bit unitID under protobuf tag 1, written as a varint and skipped entirely when it
 * is zero.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="RemoveSkillAndAllEffect")]
    public class RemoveSkillAndAllEffect : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Being a long, values beyond int range still round-trip: 5000000000 takes five varint
        /// bytes after the tag byte 0x08.
        /// </summary>
        private long _unitID;
        private IExtension extensionObject;
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"unitID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
