/*
 * Carries single-mode progress as a protobuf-net message: episode and map numbers, status flags, a
 * float play time, trophy counters, a gas requirement and a nested inventory list under tags 1 to
 * 14. Each scalar follows the same pattern of a private field initialised to its DefaultValue, so
 * unset and default values are not written. The inventory is a get-only list of TSingleItem; each
 * entry is written as its own length-prefixed sub-message, and reading into an existing instance
 * appends to it. No method links the counters to each other.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TSingleModeInfo")]
    public class TSingleModeInfo : global::ProtoBuf.IExtensible
    {
        public TSingleModeInfo() {}

        /// <summary>
        /// episode, startMap and waitingField are raw ints; this class attaches no range or lookup
        /// to them.
        /// </summary>
        private int _episode = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"episode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int episode
        {
            get { return _episode; }
            set { _episode = value; }
        }
        private int _startMap = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"startMap", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int startMap
        {
            get { return _startMap; }
            set { _startMap = value; }
        }
        private int _waitingField = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"waitingField", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int waitingField
        {
            get { return _waitingField; }
            set { _waitingField = value; }
        }
        /// <summary>
        /// hasCleared, hasSaveData and normalQuit are separate flags; the class lets any
        /// combination be set, and false is omitted on the wire.
        /// </summary>
        private bool _hasCleared = default(bool);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"hasCleared", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool hasCleared
        {
            get { return _hasCleared; }
            set { _hasCleared = value; }
        }
        private bool _hasSaveData = default(bool);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"hasSaveData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool hasSaveData
        {
            get { return _hasSaveData; }
            set { _hasSaveData = value; }
        }
        private bool _normalQuit = default(bool);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"normalQuit", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool normalQuit
        {
            get { return _normalQuit; }
            set { _normalQuit = value; }
        }
        /// <summary>
        /// FixedSize writes playTime as a four-byte IEEE float, so a value like 12.5 round-trips
        /// exactly while others keep only single precision; 0 is the default and is skipped.
        /// </summary>
        private float _playTime = default(float);
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"playTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float playTime
        {
            get { return _playTime; }
            set { _playTime = value; }
        }
        /// <summary>
        /// Stored as a plain int; nothing clamps it to 0..100, so out-of-range values pass through
        /// unchanged.
        /// </summary>
        private int _progressPercent = default(int);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"progressPercent", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int progressPercent
        {
            get { return _progressPercent; }
            set { _progressPercent = value; }
        }
        /// <summary>
        /// trophy, maxTrophy and savedTrophy are set independently; no code here keeps trophy
        /// within maxTrophy or relates savedTrophy to either.
        /// </summary>
        private int _trophy = default(int);
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"trophy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int trophy
        {
            get { return _trophy; }
            set { _trophy = value; }
        }
        private int _maxTrophy = default(int);
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"maxTrophy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int maxTrophy
        {
            get { return _maxTrophy; }
            set { _maxTrophy = value; }
        }
        private int _savedTrophy = default(int);
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"savedTrophy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int savedTrophy
        {
            get { return _savedTrophy; }
            set { _savedTrophy = value; }
        }
        /// <summary>
        /// Negative values are accepted; as TwosComplement varints they cost ten bytes, while small
        /// positives such as 100 fit in one.
        /// </summary>
        private int _needGasAmount = default(int);
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"needGasAmount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int needGasAmount
        {
            get { return _needGasAmount; }
            set { _needGasAmount = value; }
        }
        private bool _reviveItemBonus = default(bool);
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"reviveItemBonus", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool reviveItemBonus
        {
            get { return _reviveItemBonus; }
            set { _reviveItemBonus = value; }
        }
        /// <summary>
        /// Created once and exposed without a setter, so callers add or clear items in place; the
        /// list is never null, and an empty list adds nothing to the payload.
        /// </summary>
        private readonly global::System.Collections.Generic.List<TSingleItem> _inventory = new global::System.Collections.Generic.List<TSingleItem>();
        [global::ProtoBuf.ProtoMember(14, Name=@"inventory", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<TSingleItem> inventory
        {
            get { return _inventory; }
        }

        /// <summary>
        /// Keeps unknown tags read from the wire so that serializing this object again writes them
        /// back.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
