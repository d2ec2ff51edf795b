/*
 * Describes a ride in a protobuf-net message: an integer unit id, a 64-bit master id and an
 * integer state, with a nested constant for the summoned state.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TRide")]
    public class TRide : global::ProtoBuf.IExtensible
    {
        public TRide() {}

        private int _unitID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"unitID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int unitID
        {
            get { return _unitID; }
            set { _unitID = value; }
        }
        /// <summary>
        /// masterID is a long encoded as a varint, so values beyond the int range fit here but not
        /// in the 32-bit fields.
        /// </summary>
        private long _masterID = default(long);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"masterID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long masterID
        {
            get { return _masterID; }
            set { _masterID = value; }
        }
        /// <summary>
        /// state is compared against TState.SUMMONED, which is 1, so the default 0 means not
        /// summoned. The constant itself is never serialized.
        /// </summary>
        private int _state = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int state
        {
            get { return _state; }
            set { _state = value; }
        }
        public static class TState
        {
            public const int SUMMONED = 1;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
