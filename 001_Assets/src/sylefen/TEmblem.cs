/*
 * Carries one emblem entry as protobuf-net message TEmblem with four optional varint fields
 * numbered 1 to 4: a dataID, a createdAt long and the pair currValue and condValue. Each field
 * equal to 0 is omitted on write and stays 0 on read, so a missing field and a zero look the same
 * to callers.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TEmblem")]
    public class TEmblem : global::ProtoBuf.IExtensible
    {
        public TEmblem() {}

        private int _dataID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"dataID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int dataID
        {
            get { return _dataID; }
            set { _dataID = value; }
        }
        private long _createdAt = default(long);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"createdAt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long createdAt
        {
            get { return _createdAt; }
            set { _createdAt = value; }
        }
        private int _currValue = default(int);
        /// <summary>
        /// currValue and condValue are carried as independent ints; no code here compares them or
        /// limits either to a range.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"currValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int currValue
        {
            get { return _currValue; }
            set { _currValue = value; }
        }
        private int _condValue = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"condValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int condValue
        {
            get { return _condValue; }
            set { _condValue = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Unknown field numbers read from the input are kept here and written back, so data from a
        /// contract with more fields survives a round trip.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
