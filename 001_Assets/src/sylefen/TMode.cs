/*
 * Pairs a mode identifier with an integer sort value in a two-field protobuf-net message.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TMode")]
    public class TMode : global::ProtoBuf.IExtensible
    {
        public TMode() {}

        private int _modeId = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"modeId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int modeId
        {
            get { return _modeId; }
            set { _modeId = value; }
        }
        /// <summary>
        /// sort is only stored; nothing here orders anything by it. Modes left at the default all
        /// share 0, and List.Sort is not stable, so equal sort values need a tiebreaker for a fixed
        /// order.
        /// </summary>
        private int _sort = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"sort", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int sort
        {
            get { return _sort; }
            set { _sort = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
