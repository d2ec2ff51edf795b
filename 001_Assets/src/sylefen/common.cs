/*
 * Declares protobuf-net message contracts for player data. TPlayer is the root: it holds an id and
 * optional sub-messages for match stats, match rewards, profile details, clan, friend and RPG
 * progress. TDefenseRecord is a separate row type. Each class keeps private backing fields behind
 * plain properties, and the ProtoMember tag on each property identifies the field on the wire, not
 * its name or its position in the class. Every member is optional and declares a DefaultValue, so
 * protobuf-net skips members equal to that default, and a reader that sees no field keeps the
 * default. Each class also implements IExtensible, so unknown fields survive a read-then-write
 * round trip.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace sylefen
{
    /// <summary>
    /// Per-match state of one player. Tags 1 to 9 are the wire identity of these properties:
    /// renumbering or reusing a tag breaks compatibility with data already encoded, while renaming
    /// a property or its Name does not change the bytes.
    /// </summary>
    [Serializable, ProtoContract(Name = "TPlayerGame")]
    public class TPlayerGame : IExtensible
    {
        /// <summary>
        /// All backing fields start at 0 or false, which equals every DefaultValue in this class,
        /// so a freshly constructed instance serializes to an empty message.
        /// </summary>
        private int _team;
        private bool _dead;
        private int _oniKill;
        private int _humanKill;
        private int _survival;
        private int _ping;
        private int _role;
        private int _deathCount;
        private int _score;

        /// <summary>
        /// TwosComplement writes the int as a plain varint. For example, 100 takes one byte and 300
        /// takes two, but any negative value is sign-extended to 64 bits and always takes ten
        /// bytes.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = "team", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int team
        {
            get { return _team; }
            set { _team = value; }
        }

        /// <summary>
        /// DataFormat.Default writes a bool as a varint 0 or 1. Because DefaultValue is false, only
        /// true is ever actually emitted.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = "dead", DataFormat = DataFormat.Default), DefaultValue(typeof(bool), "false")]
        public bool dead
        {
            get { return _dead; }
            set { _dead = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = "oniKill", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int oniKill
        {
            get { return _oniKill; }
            set { _oniKill = value; }
        }

        [ProtoMember(4, IsRequired = false, Name = "humanKill", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int humanKill
        {
            get { return _humanKill; }
            set { _humanKill = value; }
        }

        [ProtoMember(5, IsRequired = false, Name = "survival", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int survival
        {
            get { return _survival; }
            set { _survival = value; }
        }

        [ProtoMember(6, IsRequired = false, Name = "ping", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int ping
        {
            get { return _ping; }
            set { _ping = value; }
        }

        [ProtoMember(7, IsRequired = false, Name = "role", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int role
        {
            get { return _role; }
            set { _role = value; }
        }

        [ProtoMember(8, IsRequired = false, Name = "deathCount", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int deathCount
        {
            get { return _deathCount; }
            set { _deathCount = value; }
        }

        [ProtoMember(9, IsRequired = false, Name = "score", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int score
        {
            get { return _score; }
            set { _score = value; }
        }

        /// <summary>
        /// Holds fields read during deserialization whose tags this class does not declare, so they
        /// can be written back out unchanged. It stays null until Extensible.GetExtensionObject is
        /// asked to create it.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Explicit interface implementation, so this hook is reachable only through an IExtensible
        /// reference and is not a public member of the class.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Rewards and rating figures after a match: integer amounts, two float boost ratios and a
    /// nested unit message.
    /// </summary>
    [Serializable, ProtoContract(Name = "TPlayerGameResult")]
    public class TPlayerGameResult : IExtensible
    {
        private int _exp;
        private int _gold;
        private int _rank;
        private int _ladderScore;
        /// <summary>
        /// The float ratios use FixedSize, protobuf's 32-bit fixed encoding, so each non-default
        /// ratio costs four bytes plus its tag whatever its value. A ratio of exactly 0 matches
        /// DefaultValue and is omitted.
        /// </summary>
        private float _boostExpRatio;
        private float _boostGoldRatio;
        private int _expBonusLevel;
        private int _bonusGold;
        /// <summary>
        /// Stays null until assigned. With DefaultValue null, a null unit is not written, and a
        /// received message without tag 9 leaves it null, so readers must check it before
        /// dereferencing.
        /// </summary>
        private TUnit _unit;

        [ProtoMember(1, IsRequired = false, Name = "exp", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int exp
        {
            get { return _exp; }
            set { _exp = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = "gold", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int gold
        {
            get { return _gold; }
            set { _gold = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = "rank", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int rank
        {
            get { return _rank; }
            set { _rank = value; }
        }

        [ProtoMember(4, IsRequired = false, Name = "ladderScore", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int ladderScore
        {
            get { return _ladderScore; }
            set { _ladderScore = value; }
        }

        [ProtoMember(5, IsRequired = false, Name = "boostExpRatio", DataFormat = DataFormat.FixedSize), DefaultValue(typeof(float), "0")]
        public float boostExpRatio
        {
            get { return _boostExpRatio; }
            set { _boostExpRatio = value; }
        }

        [ProtoMember(6, IsRequired = false, Name = "boostGoldRatio", DataFormat = DataFormat.FixedSize), DefaultValue(typeof(float), "0")]
        public float boostGoldRatio
        {
            get { return _boostGoldRatio; }
            set { _boostGoldRatio = value; }
        }

        [ProtoMember(7, IsRequired = false, Name = "expBonusLevel", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int expBonusLevel
        {
            get { return _expBonusLevel; }
            set { _expBonusLevel = value; }
        }

        [ProtoMember(8, IsRequired = false, Name = "bonusGold", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int bonusGold
        {
            get { return _bonusGold; }
            set { _bonusGold = value; }
        }

        /// <summary>
        /// DataFormat.Default on a class-typed member encodes it as a length-prefixed sub-message
        /// under tag 9.
        /// </summary>
        [ProtoMember(9, IsRequired = false, Name = "unit", DataFormat = DataFormat.Default), DefaultValue((TUnit)null)]
        public TUnit unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Kill, survival and rank counters plus a free-text comment, all optional on the wire.
    /// </summary>
    [Serializable, ProtoContract(Name = "TPlayerDetailInfo")]
    public class TPlayerDetailInfo : IExtensible
    {
        private int _oniKill;
        private int _humanKill;
        private int _survival;
        private int _rank;
        private int _ladderRank;
        /// <summary>
        /// Initialised to string.Empty to match DefaultValue(""), so an untouched comment is
        /// omitted rather than written as an empty length-delimited field. Assigning null also
        /// leads to nothing being written.
        /// </summary>
        private string _comment = string.Empty;

        [ProtoMember(1, IsRequired = false, Name = "oniKill", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int oniKill
        {
            get { return _oniKill; }
            set { _oniKill = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = "humanKill", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int humanKill
        {
            get { return _humanKill; }
            set { _humanKill = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = "survival", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int survival
        {
            get { return _survival; }
            set { _survival = value; }
        }

        [ProtoMember(4, IsRequired = false, Name = "rank", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int rank
        {
            get { return _rank; }
            set { _rank = value; }
        }

        [ProtoMember(5, IsRequired = false, Name = "ladderRank", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int ladderRank
        {
            get { return _ladderRank; }
            set { _ladderRank = value; }
        }

        /// <summary>
        /// Strings under DataFormat.Default are written as length-prefixed UTF-8 bytes, so the
        /// encoded size grows with the text.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name = "comment", DataFormat = DataFormat.Default), DefaultValue("")]
        public string comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Clan values of a player: two deposit totals and a role code, each a varint that is omitted
    /// when 0.
    /// </summary>
    [Serializable, ProtoContract(Name = "TPlayerClan")]
    public class TPlayerClan : IExtensible
    {
        private int _depositGameMoney;
        private int _role;
        private int _depositScore;

        [ProtoMember(1, IsRequired = false, Name = "depositGameMoney", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int depositGameMoney
        {
            get { return _depositGameMoney; }
            set { _depositGameMoney = value; }
        }

        /// <summary>
        /// This role is tag 2 of this message. It shares only its name with TPlayerGame.role, which
        /// is tag 7 of a different message, and the two are encoded and stored independently.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = "role", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int role
        {
            get { return _role; }
            set { _role = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = "depositScore", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int depositScore
        {
            get { return _depositScore; }
            set { _depositScore = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Two optional fields: the biFriend flag and the coupleName string. coupleName starts empty,
    /// so it is only written once set to a non-empty value.
    /// </summary>
    [Serializable, ProtoContract(Name = "TPlayerFriend")]
    public class TPlayerFriend : IExtensible
    {
        private bool _biFriend;
        private string _coupleName = string.Empty;

        [ProtoMember(1, IsRequired = false, Name = "biFriend", DataFormat = DataFormat.Default), DefaultValue(typeof(bool), "false")]
        public bool biFriend
        {
            get { return _biFriend; }
            set { _biFriend = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = "coupleName", DataFormat = DataFormat.Default), DefaultValue("")]
        public string coupleName
        {
            get { return _coupleName; }
            set { _coupleName = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Progression values stored exactly as assigned. No range relation among exp, baseExp and
    /// maxExp is enforced by this class, so any such rule has to be applied by the code filling it.
    /// </summary>
    [Serializable, ProtoContract(Name = "TPlayerRPG")]
    public class TPlayerRPG : IExtensible
    {
        private int _level;
        private int _exp;
        private int _weaponLevel;
        private int _baseExp;
        private int _maxExp;

        [ProtoMember(1, IsRequired = false, Name = "level", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = "exp", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int exp
        {
            get { return _exp; }
            set { _exp = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = "weaponLevel", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int weaponLevel
        {
            get { return _weaponLevel; }
            set { _weaponLevel = value; }
        }

        [ProtoMember(4, IsRequired = false, Name = "baseExp", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int baseExp
        {
            get { return _baseExp; }
            set { _baseExp = value; }
        }

        [ProtoMember(5, IsRequired = false, Name = "maxExp", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int maxExp
        {
            get { return _maxExp; }
            set { _maxExp = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Current and old ladder score and rank side by side. A change such as oldLadderScore 1000
    /// against currentLadderScore 1030 (a difference of 30) has to be computed by the reader, since
    /// no field stores it.
    /// </summary>
    [Serializable, ProtoContract(Name = "TLadder")]
    public class TLadder : IExtensible
    {
        /// <summary>
        /// All five ints default to 0, so a ladder with zero scores, mark and ranks encodes as an
        /// empty message.
        /// </summary>
        private int _currentLadderScore;
        private int _currentLadderMark;
        private int _currentLadderRank;
        private int _oldLadderScore;
        private int _oldLadderRank;

        [ProtoMember(1, IsRequired = false, Name = "currentLadderScore", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int currentLadderScore
        {
            get { return _currentLadderScore; }
            set { _currentLadderScore = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = "currentLadderMark", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int currentLadderMark
        {
            get { return _currentLadderMark; }
            set { _currentLadderMark = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = "currentLadderRank", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int currentLadderRank
        {
            get { return _currentLadderRank; }
            set { _currentLadderRank = value; }
        }

        [ProtoMember(4, IsRequired = false, Name = "oldLadderScore", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int oldLadderScore
        {
            get { return _oldLadderScore; }
            set { _oldLadderScore = value; }
        }

        [ProtoMember(5, IsRequired = false, Name = "oldLadderRank", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int oldLadderRank
        {
            get { return _oldLadderRank; }
            set { _oldLadderRank = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Root player message: a 64-bit id plus eight optional sub-messages, each null unless
    /// assigned. A sender can fill only the sections a message needs, because null sections are not
    /// written. A receiver must therefore null-check every section before use.
    /// </summary>
    [Serializable, ProtoContract(Name = "TPlayer")]
    public class TPlayer : IExtensible
    {
        /// <summary>
        /// The id is a long encoded as a 64-bit varint. An id of 0 equals the default and is not
        /// written, so a reader cannot tell a zero id from an absent one.
        /// </summary>
        private long _id;
        private TPlayerPublic _public;
        private TPlayerPrivate _private;
        private TPlayerGame _game;
        private TPlayerGameResult _gameResult;
        private TPlayerDetailInfo _detailInfo;
        private TPlayerClan _clan;
        private TPlayerFriend _friend;
        private TPlayerRPG _rpg;

        [ProtoMember(1, IsRequired = false, Name = "id", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(long), "0")]
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = "public", DataFormat = DataFormat.Default), DefaultValue((TPlayerPublic)null)]
        public TPlayerPublic @public
        {
            get { return _public; }
            set { _public = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = "private", DataFormat = DataFormat.Default), DefaultValue((TPlayerPrivate)null)]
        public TPlayerPrivate @private
        {
            get { return _private; }
            set { _private = value; }
        }

        [ProtoMember(4, IsRequired = false, Name = "game", DataFormat = DataFormat.Default), DefaultValue((TPlayerGame)null)]
        public TPlayerGame game
        {
            get { return _game; }
            set { _game = value; }
        }

        [ProtoMember(5, IsRequired = false, Name = "gameResult", DataFormat = DataFormat.Default), DefaultValue((TPlayerGameResult)null)]
        public TPlayerGameResult gameResult
        {
            get { return _gameResult; }
            set { _gameResult = value; }
        }

        [ProtoMember(6, IsRequired = false, Name = "detailInfo", DataFormat = DataFormat.Default), DefaultValue((TPlayerDetailInfo)null)]
        public TPlayerDetailInfo detailInfo
        {
            get { return _detailInfo; }
            set { _detailInfo = value; }
        }

        [ProtoMember(7, IsRequired = false, Name = "clan", DataFormat = DataFormat.Default), DefaultValue((TPlayerClan)null)]
        public TPlayerClan clan
        {
            get { return _clan; }
            set { _clan = value; }
        }

        [ProtoMember(8, IsRequired = false, Name = "friend", DataFormat = DataFormat.Default), DefaultValue((TPlayerFriend)null)]
        public TPlayerFriend friend
        {
            get { return _friend; }
            set { _friend = value; }
        }

        [ProtoMember(9, IsRequired = false, Name = "rpg", DataFormat = DataFormat.Default), DefaultValue((TPlayerRPG)null)]
        public TPlayerRPG rpg
        {
            get { return _rpg; }
            set { _rpg = value; }
        }

        /// <summary>
        /// These constants carry no ProtoMember attribute, so they are never serialized. As C#
        /// const values they are copied into referencing code at compile time, so changing one
        /// needs that code rebuilt.
        /// </summary>
        public const int S_EnemyTag_SYLEFEN = 4;
        public const int S_EnemyTag_PSYCHOPATH = 5;

        /// <summary>
        /// Same unknown-field store as in the sub-messages. Each TPlayer instance keeps its own,
        /// separate from those of its nested sections.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// One defense result row: a members string, round, elapsed time, rank, a mine flag and a
    /// score.
    /// </summary>
    [Serializable, ProtoContract(Name = "TDefenseRecord")]
    public class TDefenseRecord : IExtensible
    {
        private string _members = string.Empty;
        private int _round;
        /// <summary>
        /// The time is a FixedSize float, four bytes when non-zero. A time of exactly 0 is omitted
        /// like the other defaults, and on read becomes 0 again.
        /// </summary>
        private float _time;
        private int _rank;
        private bool _mine;
        private int _score;

        [ProtoMember(1, IsRequired = false, Name = "members", DataFormat = DataFormat.Default), DefaultValue("")]
        public string members
        {
            get { return _members; }
            set { _members = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = "round", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int round
        {
            get { return _round; }
            set { _round = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = "time", DataFormat = DataFormat.FixedSize), DefaultValue(typeof(float), "0")]
        public float time
        {
            get { return _time; }
            set { _time = value; }
        }

        [ProtoMember(4, IsRequired = false, Name = "rank", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int rank
        {
            get { return _rank; }
            set { _rank = value; }
        }

        /// <summary>
        /// The mine flag is written only when true. A missing tag 5 reads back as false.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = "mine", DataFormat = DataFormat.Default), DefaultValue(typeof(bool), "false")]
        public bool mine
        {
            get { return _mine; }
            set { _mine = value; }
        }

        [ProtoMember(6, IsRequired = false, Name = "score", DataFormat = DataFormat.TwosComplement), DefaultValue(typeof(int), "0")]
        public int score
        {
            get { return _score; }
            set { _score = value; }
        }

        /// <summary>
        /// Unknown-field store for this row. It is created on demand and preserves fields with
        /// undeclared tags across a read and re-write.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
