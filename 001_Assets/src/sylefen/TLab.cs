/*
 * Holds one lab entry in a protobuf-net message under fields 1 to 8: integer level, status, item
 * id and completion time, a bool condition with its text, a float discount and an integer price.
 * Every field is optional on the wire, and any field left at its default is omitted when writing.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TLab")]
    public class TLab : global::ProtoBuf.IExtensible
    {
        public TLab() {}

        private int _level = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        /// <summary>
        /// status has no named constants in this class, so its meaning rests on the code that sets
        /// and reads it; 0 is both the default and the value left off the wire.
        /// </summary>
        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        private int _itemID = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"itemID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int itemID
        {
            get { return _itemID; }
            set { _itemID = value; }
        }
        /// <summary>
        /// completeTime is a 32-bit int, so whatever it counts is capped at 2,147,483,647.
        /// </summary>
        private int _completeTime = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"completeTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int completeTime
        {
            get { return _completeTime; }
            set { _completeTime = value; }
        }
        /// <summary>
        /// condition is false unless the wire carries true; false is never written because it
        /// matches the DefaultValue.
        /// </summary>
        private bool _condition = default(bool);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"condition", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool condition
        {
            get { return _condition; }
            set { _condition = value; }
        }
        private string _conditionDesc = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"conditionDesc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string conditionDesc
        {
            get { return _conditionDesc; }
            set { _conditionDesc = value; }
        }
        /// <summary>
        /// FixedSize writes the float as four raw bytes rather than a varint. A present discount
        /// therefore costs five bytes: one tag byte for field 7 with wire type 5, plus four data
        /// bytes. A discount of 0f is omitted.
        /// </summary>
        private float _discount = default(float);
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"discount", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float discount
        {
            get { return _discount; }
            set { _discount = value; }
        }
        /// <summary>
        /// Field numbers 1 to 8 identify these values in stored and sent data, so renumbering or
        /// reusing one would make old data land in the wrong property.
        /// </summary>
        private int _reresearchPrice = default(int);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"reresearchPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int reresearchPrice
        {
            get { return _reresearchPrice; }
            set { _reresearchPrice = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
