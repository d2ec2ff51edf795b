/*
 * Protobuf message pairing two integers, UnitID in field 1 and Set in field 2; each is skipped on
 * the wire when 0, so an all-zero message encodes to nothing and decodes back to zeros.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="UseClosetEffect")]
    public class UseClosetEffect : global::ProtoBuf.IExtensible
    {
        
        private int _UnitID;
        private int _Set;
        private IExtension extensionObject;
        /// <summary>
        /// Worked example: UnitID = 5 with Set = 0 encodes as just 08 05, with tag 08 meaning field
        /// 1 as a varint.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"UnitID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int UnitID
        {
            get
            {
                return this._UnitID;
            }
            set
            {
                this._UnitID = value;
            }
        }

        /// <summary>
        /// Set = 3 adds bytes 10 03 after field 1; a receiver cannot tell a sent 0 from a missing
        /// field.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"Set", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int Set
        {
            get
            {
                return this._Set;
            }
            set
            {
                this._Set = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
