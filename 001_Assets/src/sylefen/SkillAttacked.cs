/*
 * Reports one skillID under tag 1 against a list of long unitIDs under tag 2 and a list of int
 * directions under tag 3, in a protobuf-net message. Both lists are get-only, so callers fill them
 * in place.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SkillAttacked")]
    public class SkillAttacked : global::ProtoBuf.IExtensible
    {
        
        private int _skillID;
        /// <summary>
        /// The class does not keep this list and directions the same length; any pairing by index
        /// is left to the code that fills them.
        /// </summary>
        private readonly List<long> _unitIDs = new List<long>();
        private readonly List<int> _directions = new List<int>();
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"skillID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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
        /// Repeated without packing, so each ID is written with its own tag byte before its varint
        /// value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name=@"unitIDs", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<long> unitIDs
        {
            get
            {
                return this._unitIDs;
            }
        }
        /// <summary>
        /// Each direction is a varint, so small non-negative values take one byte each, while any
        /// negative value takes ten.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name=@"directions", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> directions
        {
            get
            {
                return this._directions;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
