/*
 * Holds a game room's state as a protobuf-net message under field numbers 1 to 21. It covers mode
 * and state codes, master and creator ids, a player list, map and round settings, per-mode lists,
 * scores, flags and capacity counts. Scalar fields at their default are left off the wire. List
 * fields have no setters and are filled by adding to them, so reading into an existing instance
 * appends to them. The nested State class names the codes the state field carries, and several
 * names share one value.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TRoom")]
    public class TRoom : global::ProtoBuf.IExtensible
    {
        public TRoom() {}

        private int _mode = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        /// <summary>
        /// state defaults to 0, which State names READY, Ready and BeforeStart. A room whose state
        /// was never set, or arrived without field 2, therefore reads as ready.
        /// </summary>
        private int _state = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int state
        {
            get { return _state; }
            set { _state = value; }
        }
        /// <summary>
        /// masterPlayerID and creatorID are separate 64-bit fields; nothing here keeps them equal
        /// or requires either to match an entry in players.
        /// </summary>
        private long _masterPlayerID = default(long);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"masterPlayerID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long masterPlayerID
        {
            get { return _masterPlayerID; }
            set { _masterPlayerID = value; }
        }
        /// <summary>
        /// players holds nested TPlayer messages, each written as its own length-delimited entry
        /// under field 4. Because the list is readonly and reads append, deserializing into a
        /// reused TRoom adds players to any already present, so clear it first to replace the
        /// roster.
        /// </summary>
        private readonly global::System.Collections.Generic.List<TPlayer> _players = new global::System.Collections.Generic.List<TPlayer>();
        [global::ProtoBuf.ProtoMember(4, Name=@"players", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<TPlayer> players
        {
            get { return _players; }
        }

        /// <summary>
        /// selectedMap is a single int; nothing here checks that it appears in modeMaps.
        /// </summary>
        private int _selectedMap = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"selectedMap", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int selectedMap
        {
            get { return _selectedMap; }
            set { _selectedMap = value; }
        }
        /// <summary>
        /// modeMaps and modeRounds are separate integer lists, each written one tag per element.
        /// Nothing here keeps them the same length or aligned with each other.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _modeMaps = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(6, Name=@"modeMaps", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> modeMaps
        {
            get { return _modeMaps; }
        }

        private readonly global::System.Collections.Generic.List<int> _modeRounds = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(7, Name=@"modeRounds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> modeRounds
        {
            get { return _modeRounds; }
        }

        /// <summary>
        /// maxRound and round are independent; nothing in this class stops round from exceeding
        /// maxRound or going negative.
        /// </summary>
        private int _maxRound = default(int);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"maxRound", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int maxRound
        {
            get { return _maxRound; }
            set { _maxRound = value; }
        }
        /// <summary>
        /// scores is a bare list of integers with no tie to a team or player in this class. An
        /// empty list writes nothing and reads back empty.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _scores = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(9, Name=@"scores", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> scores
        {
            get { return _scores; }
        }

        /// <summary>
        /// winnerTeam defaults to 0 and is omitted at 0, so a winner recorded as team 0 cannot be
        /// told apart from no winner set.
        /// </summary>
        private int _winnerTeam = default(int);
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"winnerTeam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int winnerTeam
        {
            get { return _winnerTeam; }
            set { _winnerTeam = value; }
        }
        /// <summary>
        /// isVip, enableItemTile, allowObservation and isSubRoom all default to false, and false is
        /// never written, so only flags set to true appear on the wire.
        /// </summary>
        private bool _isVip = default(bool);
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"isVip", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool isVip
        {
            get { return _isVip; }
            set { _isVip = value; }
        }
        private bool _enableItemTile = default(bool);
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"enableItemTile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool enableItemTile
        {
            get { return _enableItemTile; }
            set { _enableItemTile = value; }
        }
        /// <summary>
        /// defenseRecords holds nested TDefenseRecord messages under field 13; like players, it is
        /// appended to on read and must be cleared by hand before reuse.
        /// </summary>
        private readonly global::System.Collections.Generic.List<TDefenseRecord> _defenseRecords = new global::System.Collections.Generic.List<TDefenseRecord>();
        [global::ProtoBuf.ProtoMember(13, Name=@"defenseRecords", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<TDefenseRecord> defenseRecords
        {
            get { return _defenseRecords; }
        }

        private int _round = default(int);
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"round", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int round
        {
            get { return _round; }
            set { _round = value; }
        }
        /// <summary>
        /// maxPlayers and curPlayersCount are independent fields. Nothing here keeps
        /// curPlayersCount equal to players.Count or no greater than maxPlayers.
        /// </summary>
        private int _maxPlayers = default(int);
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"maxPlayers", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int maxPlayers
        {
            get { return _maxPlayers; }
            set { _maxPlayers = value; }
        }
        private int _curPlayersCount = default(int);
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"curPlayersCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int curPlayersCount
        {
            get { return _curPlayersCount; }
            set { _curPlayersCount = value; }
        }
        /// <summary>
        /// secret is an ordinary optional string at field 17; this class only stores it.
        /// </summary>
        private string _secret = "";
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"secret", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string secret
        {
            get { return _secret; }
            set { _secret = value; }
        }
        private bool _allowObservation = default(bool);
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"allowObservation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool allowObservation
        {
            get { return _allowObservation; }
            set { _allowObservation = value; }
        }
        private bool _isSubRoom = default(bool);
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"isSubRoom", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool isSubRoom
        {
            get { return _isSubRoom; }
            set { _isSubRoom = value; }
        }
        private long _creatorID = default(long);
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"creatorID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long creatorID
        {
            get { return _creatorID; }
            set { _creatorID = value; }
        }
        /// <summary>
        /// couplePairs is a flat list of 64-bit values. No grouping into pairs is enforced here, so
        /// a list with an odd count is accepted as is.
        /// </summary>
        private readonly global::System.Collections.Generic.List<long> _couplePairs = new global::System.Collections.Generic.List<long>();
        [global::ProtoBuf.ProtoMember(21, Name=@"couplePairs", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<long> couplePairs
        {
            get { return _couplePairs; }
        }

        /// <summary>
        /// State holds constants only and is not serialized. READY, Ready and BeforeStart are all
        /// 0, and RUNNING and Play are both 3, so a switch may use just one name per value: two
        /// case labels with equal constants do not compile. The values run from 0 to 10 with no
        /// gaps.
        /// </summary>
        public static class State
        {
            public const int READY = 0;
            public const int Ready = 0;
            public const int BeforeStart = 0;
            public const int READY_IN_ROOM = 1;
            public const int READY_IN_GAME = 2;
            public const int RUNNING = 3;
            public const int Play = 3;
            public const int READY_IN_GAME_BEGIN = 4;
            public const int READY_IN_GAME_COUNTDOWN = 5;
            public const int READY_IN_GAME_WAIT = 6;
            public const int READY_IN_GAME_END = 7;
            public const int READY_IN_GAME_AFTER = 8;
            public const int READY_IN_GAME_CREDIT = 9;
            public const int READY_IN_ROOM_OUT_CREDIT = 10;
        }
        /// <summary>
        /// Preserves unknown fields from newer data so they are written back unchanged; the holder
        /// is created only when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
