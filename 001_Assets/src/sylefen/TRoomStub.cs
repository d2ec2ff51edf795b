/*
 * Defines a protobuf-net message contract with thirteen optional scalar fields, tags 1 to 13, that
 * describe a room summary through plain get/set properties. Each property wraps a private backing
 * field whose starting value matches its DefaultValue attribute, so a fresh instance serializes to
 * an empty payload and any field left at its default is skipped on the wire. Unknown tags met
 * while reading are kept in the extension object, so such a message can be read and written again
 * without losing them. No method here checks or links fields, and callers may set them in any
 * order.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TRoomStub")]
    public class TRoomStub : global::ProtoBuf.IExtensible
    {
        public TRoomStub() {}

        /// <summary>
        /// TwosComplement encodes id as a plain varint, so 300 takes two bytes (0xAC 0x02) after
        /// the tag, while any negative id takes ten; zero is the default and is not written.
        /// </summary>
        private long _id = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Like every int field here, mode is a plain varint; nothing in this class checks a range
        /// or gives its numbers a meaning.
        /// </summary>
        private int _mode = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        /// <summary>
        /// Starts as an empty string, not null, so reading name before any assignment gives an
        /// empty string; an empty value equals the declared default and is left off the wire.
        /// </summary>
        private string _name = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private bool _hasSecret = default(bool);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"hasSecret", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool hasSecret
        {
            get { return _hasSecret; }
            set { _hasSecret = value; }
        }
        /// <summary>
        /// players and maxPlayers are independent; no code here keeps players at or below
        /// maxPlayers, so any consumer that needs that must check it itself.
        /// </summary>
        private int _players = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"players", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int players
        {
            get { return _players; }
            set { _players = value; }
        }
        private int _maxPlayers = default(int);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"maxPlayers", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int maxPlayers
        {
            get { return _maxPlayers; }
            set { _maxPlayers = value; }
        }
        private string _originMasterName = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"originMasterName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string originMasterName
        {
            get { return _originMasterName; }
            set { _originMasterName = value; }
        }
        private string _customRoomMaster = "";
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"customRoomMaster", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string customRoomMaster
        {
            get { return _customRoomMaster; }
            set { _customRoomMaster = value; }
        }
        private bool _isDefault = default(bool);
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"isDefault", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool isDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }
        private bool _isEvent = default(bool);
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"isEvent", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool isEvent
        {
            get { return _isEvent; }
            set { _isEvent = value; }
        }
        private bool _isVIP = default(bool);
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"isVIP", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool isVIP
        {
            get { return _isVIP; }
            set { _isVIP = value; }
        }
        private int _roomCount = default(int);
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"roomCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomCount
        {
            get { return _roomCount; }
            set { _roomCount = value; }
        }
        private int _voteCount = default(int);
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"voteCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int voteCount
        {
            get { return _voteCount; }
            set { _voteCount = value; }
        }
        /// <summary>
        /// Holds fields whose tag numbers this contract does not declare; the helper below creates
        /// it on demand only when createIfMissing is true, so it stays unset for messages read
        /// without unknown data.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
