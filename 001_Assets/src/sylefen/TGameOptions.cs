/*
 * Wraps one 64-bit value, startPackageUntilAt, as a single-field protobuf-net message.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TGameOptions")]
    public class TGameOptions : global::ProtoBuf.IExtensible
    {
        public TGameOptions() {}

        /// <summary>
        /// Written as a varint under field 1 and skipped when it is 0, so a zero value and an empty
        /// message read back alike.
        /// </summary>
        private long _startPackageUntilAt = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"startPackageUntilAt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long startPackageUntilAt
        {
            get { return _startPackageUntilAt; }
            set { _startPackageUntilAt = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
