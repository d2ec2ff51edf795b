/*
 * Describes one pet in a protobuf-net message under fields 1 to 7: unit id, name and name color,
 * state, a 64-bit master id, closeness level and a creation time kept as a string. A nested
 * constant names the summoned state.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TPet")]
    public class TPet : global::ProtoBuf.IExtensible
    {
        public TPet() {}

        private int _unitID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"unitID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int unitID
        {
            get { return _unitID; }
            set { _unitID = value; }
        }
        private string _name = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// nameColor is a plain int with no link to a color table in this class; 0 is both its
        /// default and the omitted value.
        /// </summary>
        private int _nameColor = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"nameColor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int nameColor
        {
            get { return _nameColor; }
            set { _nameColor = value; }
        }
        /// <summary>
        /// state holds small integer codes. TState.SUMMONED is 1, so a pet whose state was never
        /// set, or arrived without field 4, reads as 0, which is not summoned.
        /// </summary>
        private int _state = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int state
        {
            get { return _state; }
            set { _state = value; }
        }
        /// <summary>
        /// master is 64-bit, unlike the 32-bit ids beside it, so copying it into an int can lose
        /// the high bits.
        /// </summary>
        private long _master = default(long);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"master", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long master
        {
            get { return _master; }
            set { _master = value; }
        }
        private int _closenessLevel = default(int);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"closenessLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int closenessLevel
        {
            get { return _closenessLevel; }
            set { _closenessLevel = value; }
        }
        /// <summary>
        /// createdAt is plain text; no date parsing or format check happens in this class.
        /// </summary>
        private string _createdAt = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"createdAt", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string createdAt
        {
            get { return _createdAt; }
            set { _createdAt = value; }
        }
        /// <summary>
        /// TState holds constants only and is not part of the serialized data; only the number in
        /// state crosses the wire.
        /// </summary>
        public static class TState
        {
            public const int SUMMONED = 1;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
