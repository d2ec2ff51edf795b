/*
 * Carries one skill as protobuf-net message TSkill with two optional varint ints, dataID as field
 * 1 and level as field 2. A skill at level 0 is written without field 2 and reads back as 0, the
 * same as if the field were absent.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TSkill")]
    public class TSkill : global::ProtoBuf.IExtensible
    {
        public TSkill() {}

        private int _dataID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"dataID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int dataID
        {
            get { return _dataID; }
            set { _dataID = value; }
        }
        private int _level = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Unknown fields are kept here across a read and write.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
