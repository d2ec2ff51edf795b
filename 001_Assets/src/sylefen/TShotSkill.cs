/*
 * Describes a shot-skill message for protobuf-net: two scalar ids, two float lists and two
 * trailing scalars under tags 1 to 6. The position and direction lists are get-only and created
 * with the object, so the deserializer appends decoded values into them rather than replacing
 * them; merging into an existing instance therefore grows the lists. Nothing fixes how many floats
 * each list holds.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TShotSkill")]
    public class TShotSkill : global::ProtoBuf.IExtensible
    {
        public TShotSkill() {}

        private long _unitID = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"unitID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long unitID
        {
            get { return _unitID; }
            set { _unitID = value; }
        }
        private int _skillID = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"skillID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int skillID
        {
            get { return _skillID; }
            set { _skillID = value; }
        }
        /// <summary>
        /// FixedSize stores each float as four bytes; unpacked, each element also carries a
        /// one-byte tag, so three values cost fifteen bytes. The list itself is never null.
        /// </summary>
        private readonly global::System.Collections.Generic.List<float> _position = new global::System.Collections.Generic.List<float>();
        [global::ProtoBuf.ProtoMember(3, Name=@"position", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.Collections.Generic.List<float> position
        {
            get { return _position; }
        }

        /// <summary>
        /// Same encoding as position; an empty list writes nothing, and no code checks that it
        /// matches position in length.
        /// </summary>
        private readonly global::System.Collections.Generic.List<float> _direction = new global::System.Collections.Generic.List<float>();
        [global::ProtoBuf.ProtoMember(4, Name=@"direction", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.Collections.Generic.List<float> direction
        {
            get { return _direction; }
        }

        private bool _special = default(bool);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"special", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool special
        {
            get { return _special; }
            set { _special = value; }
        }
        /// <summary>
        /// Zero is the default and is omitted, so a receiver cannot tell a zero arrowSkinID apart
        /// from an unset one.
        /// </summary>
        private int _arrowSkinID = default(int);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"arrowSkinID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int arrowSkinID
        {
            get { return _arrowSkinID; }
            set { _arrowSkinID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
