/*
 * Pairs an effect identifier with an integer x and y position in a protobuf-net message of three
 * varint fields numbered 1 to 3.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TEffect")]
    public class TEffect : global::ProtoBuf.IExtensible
    {
        public TEffect() {}

        private int _effectID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"effectID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int effectID
        {
            get { return _effectID; }
            set { _effectID = value; }
        }
        /// <summary>
        /// TwosComplement is a plain varint: a small non-negative value takes one byte, but any
        /// negative int is sign-extended to ten bytes. Zero is omitted on write, so an effect at
        /// 0,0 sends only its identifier.
        /// </summary>
        private int _x = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int x
        {
            get { return _x; }
            set { _x = value; }
        }
        private int _y = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int y
        {
            get { return _y; }
            set { _y = value; }
        }
        /// <summary>
        /// Holds unknown fields for round-tripping; it stays null until protobuf-net asks for it
        /// with createIfMissing set.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
