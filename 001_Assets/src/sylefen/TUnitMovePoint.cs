/*
 * Describes one move point as a protobuf-net message: a point string, an int arriveDelay and two
 * strings named arriveAction and arriveSound, under tags 1 to 4. Strings start empty rather than
 * null and, like a zero delay, are omitted while left at their defaults.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TUnitMovePoint")]
    public class TUnitMovePoint : global::ProtoBuf.IExtensible
    {
        public TUnitMovePoint() {}

        private string _point = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"point", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string point
        {
            get { return _point; }
            set { _point = value; }
        }
        /// <summary>
        /// No unit or sign is enforced on arriveDelay; negative values encode as ten-byte varints
        /// and zero is treated as absent.
        /// </summary>
        private int _arriveDelay = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"arriveDelay", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int arriveDelay
        {
            get { return _arriveDelay; }
            set { _arriveDelay = value; }
        }
        /// <summary>
        /// Strings are written as UTF-8 with a length prefix; an empty action or sound cannot be
        /// told apart from one never set.
        /// </summary>
        private string _arriveAction = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"arriveAction", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string arriveAction
        {
            get { return _arriveAction; }
            set { _arriveAction = value; }
        }
        private string _arriveSound = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"arriveSound", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string arriveSound
        {
            get { return _arriveSound; }
            set { _arriveSound = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
