/*
 * Holds one player's private profile state as a protobuf-net message. It covers currencies,
 * experience, kill and ladder counters, equipped avatar IDs with end times, bonus and slot levels,
 * and repeated collections of items, emblems, pets, event items, closets and rides. Every property
 * is bound to a fixed field number by its ProtoMember attribute; the numbers, not the property
 * names, define the wire format. Each scalar starts at the value its DefaultValue declares, so a
 * value left at its default is not sent and still decodes to the same value. Fields the contract
 * does not declare are kept in the extension object so they can be written back out.
 */
namespace sylefen
{
    using ProtoBuf;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [ProtoContract(Name="TPlayerPrivate"), Serializable]
    public class TPlayerPrivate : IExtensible
    {
        /// <summary>
        /// The collection fields are readonly, created once, and exposed without setters, so
        /// protobuf-net fills them by adding decoded elements to the existing list. Deserializing
        /// into an instance that already holds elements therefore appends to them instead of
        /// replacing them, following protobuf's merge rule for repeated fields.
        /// </summary>
        private readonly List<int> _avatarIDs = new List<int>();
        /// <summary>
        /// End times are held as long values in their own repeated field. The class keeps no link
        /// between an entry here and an entry in avatarIDs, so matching counts and order are left
        /// to whatever fills the two lists.
        /// </summary>
        private readonly List<long> _avatarEndAts = new List<long>();
        private readonly List<TItem> _items = new List<TItem>();
        private readonly List<TEmblem> _emblems = new List<TEmblem>();
        /// <summary>
        /// Each scalar field starts at its language default of 0 or false, which equals the
        /// DefaultValue on its property. If one side changes without the other, a value sitting at
        /// the new default is not written, and decoding then yields the field's starting value
        /// instead of that value.
        /// </summary>
        private int _gameMoney;
        private int _cashMoney;
        private int _exp;
        private int _oniKill;
        private int _humanKill;
        private int _rank;
        private int _baseEXP;
        private int _maxEXP;
        private int _survival;
        private int _oniAvatarID;
        private int _humanAvatarID;
        private long _oniAvatarEndAt;
        private long _humanAvatarEndAt;
        private int _ladderScore;
        private int _ladderRank;
        private int _expBonusLevel;
        private int _mineralBonusLevel;
        private int _criticalBonusLevel;
        private int _arrowAvatarID;
        private int _oldLadderScore;
        private int _oldLadderRank;
        private int _cumuLadderScore;
        private int _oldLadderMarkID;
        private TEmblem _currentEmblem;
        private int _chatMacroSlotLevel;
        private int _weekLadderScore;
        private int _weekLadderRank;
        /// <summary>
        /// Starts as an empty string to match the DefaultValue of "" on bestFriendName, so a name
        /// that was never sent decodes as empty rather than null.
        /// </summary>
        private string _bestFriendName = string.Empty;
        private int _bestFriendPresent;
        private int _bestFriendPlayTime;
        private readonly List<TPet> _pets = new List<TPet>();
        private readonly List<TEventItem> _eventItems = new List<TEventItem>();
        private int _customRoomSlotCount;
        private int _customRoomSize;
        private int _closetSlotLevel;
        private readonly List<TCloset> _closets = new List<TCloset>();
        private readonly List<TRide> _rides = new List<TRide>();
        private int _eventValue;
        private int _mileage;
        private int _eventMileage;
        private int _nameTagMileage;
        private bool _isGM;
        private bool _isApMember;
        /// <summary>
        /// Holds wire data for field numbers this contract does not declare. It stays null until
        /// GetExtensionObject is asked to create it.
        /// </summary>
        private IExtension extensionObject;


        /// <summary>
        /// TwosComplement writes a plain varint. For example, 0 is skipped as the default, 300
        /// takes two bytes (0xAC 0x02) after a one-byte key, and any negative value is
        /// sign-extended to 64 bits and takes ten bytes. The other int members with this format
        /// encode the same way.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="gameMoney", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int gameMoney
        {
            get { return this._gameMoney; }
            set { this._gameMoney = value; }
        }

        [ProtoMember(2, IsRequired=false, Name="cashMoney", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int cashMoney
        {
            get { return this._cashMoney; }
            set { this._cashMoney = value; }
        }

        [ProtoMember(3, IsRequired=false, Name="exp", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int exp
        {
            get { return this._exp; }
            set { this._exp = value; }
        }

        [ProtoMember(4, IsRequired=false, Name="oniKill", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int oniKill
        {
            get { return this._oniKill; }
            set { this._oniKill = value; }
        }

        [ProtoMember(5, IsRequired=false, Name="humanKill", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int humanKill
        {
            get { return this._humanKill; }
            set { this._humanKill = value; }
        }

        [ProtoMember(6, IsRequired=false, Name="rank", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int rank
        {
            get { return this._rank; }
            set { this._rank = value; }
        }

        [ProtoMember(7, IsRequired=false, Name="baseEXP", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int baseEXP
        {
            get { return this._baseEXP; }
            set { this._baseEXP = value; }
        }

        [ProtoMember(8, IsRequired=false, Name="maxEXP", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int maxEXP
        {
            get { return this._maxEXP; }
            set { this._maxEXP = value; }
        }

        [ProtoMember(9, IsRequired=false, Name="survival", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int survival
        {
            get { return this._survival; }
            set { this._survival = value; }
        }

        [ProtoMember(10, IsRequired=false, Name="oniAvatarID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int oniAvatarID
        {
            get { return this._oniAvatarID; }
            set { this._oniAvatarID = value; }
        }

        [ProtoMember(11, IsRequired=false, Name="humanAvatarID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int humanAvatarID
        {
            get { return this._humanAvatarID; }
            set { this._humanAvatarID = value; }
        }

        /// <summary>
        /// A long under TwosComplement is also a varint. Values below 128 fit in one byte, the
        /// largest positive long needs nine bytes, and any negative value needs ten.
        /// </summary>
        [ProtoMember(12, IsRequired=false, Name="oniAvatarEndAt", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public long oniAvatarEndAt
        {
            get { return this._oniAvatarEndAt; }
            set { this._oniAvatarEndAt = value; }
        }

        [ProtoMember(13, IsRequired=false, Name="humanAvatarEndAt", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public long humanAvatarEndAt
        {
            get { return this._humanAvatarEndAt; }
            set { this._humanAvatarEndAt = value; }
        }

        [ProtoMember(14, IsRequired=false, Name="ladderScore", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int ladderScore
        {
            get { return this._ladderScore; }
            set { this._ladderScore = value; }
        }

        [ProtoMember(15, IsRequired=false, Name="ladderRank", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int ladderRank
        {
            get { return this._ladderRank; }
            set { this._ladderRank = value; }
        }

        /// <summary>
        /// Field 16 (written 0x10) is the first number above 15, so its key needs two bytes: (16
        /// &lt;&lt; 3) | 2 = 130, encoded as 0x82 0x01. Each TItem is written as its own
        /// length-prefixed sub-message under that key, one entry per list element.
        /// </summary>
        [ProtoMember(0x10, Name="items", DataFormat=DataFormat.Default)]
        public List<TItem> items
        {
            get { return this._items; }
        }

        [ProtoMember(0x11, IsRequired=false, Name="expBonusLevel", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int expBonusLevel
        {
            get { return this._expBonusLevel; }
            set { this._expBonusLevel = value; }
        }

        [ProtoMember(0x12, IsRequired=false, Name="mineralBonusLevel", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int mineralBonusLevel
        {
            get { return this._mineralBonusLevel; }
            set { this._mineralBonusLevel = value; }
        }

        [ProtoMember(0x13, IsRequired=false, Name="criticalBonusLevel", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int criticalBonusLevel
        {
            get { return this._criticalBonusLevel; }
            set { this._criticalBonusLevel = value; }
        }

        /// <summary>
        /// The attributes mix hexadecimal and decimal numbers, so 20 here sits between 0x13 (19)
        /// and 0x15 (21) without a gap. Only the numeric value reaches the wire, so reusing or
        /// renumbering a field stops data written under the old number from decoding into this
        /// member.
        /// </summary>
        [ProtoMember(20, IsRequired=false, Name="arrowAvatarID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int arrowAvatarID
        {
            get { return this._arrowAvatarID; }
            set { this._arrowAvatarID = value; }
        }

        [ProtoMember(0x15, IsRequired=false, Name="oldLadderScore", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int oldLadderScore
        {
            get { return this._oldLadderScore; }
            set { this._oldLadderScore = value; }
        }

        [ProtoMember(0x16, IsRequired=false, Name="oldLadderRank", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int oldLadderRank
        {
            get { return this._oldLadderRank; }
            set { this._oldLadderRank = value; }
        }

        [ProtoMember(0x17, IsRequired=false, Name="cumuLadderScore", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int cumuLadderScore
        {
            get { return this._cumuLadderScore; }
            set { this._cumuLadderScore = value; }
        }

        [DefaultValue(0), ProtoMember(0x18, IsRequired=false, Name="oldLadderMarkID", DataFormat=DataFormat.TwosComplement)]
        public int oldLadderMarkID
        {
            get { return this._oldLadderMarkID; }
            set { this._oldLadderMarkID = value; }
        }

        /// <summary>
        /// No IsPacked option is set, so each ID is written as a separate key-and-varint pair. An
        /// empty list writes nothing and decodes back to an empty list.
        /// </summary>
        [ProtoMember(0x19, Name="avatarIDs", DataFormat=DataFormat.TwosComplement)]
        public List<int> avatarIDs
        {
            get { return this._avatarIDs; }
        }

        /// <summary>
        /// Each end time is a separate unpacked varint under field 26 (0x1a). A negative entry
        /// costs ten bytes plus its two-byte key.
        /// </summary>
        [ProtoMember(0x1a, Name="avatarEndAts", DataFormat=DataFormat.TwosComplement)]
        public List<long> avatarEndAts
        {
            get { return this._avatarEndAts; }
        }

        [ProtoMember(0x1b, Name="emblems", DataFormat=DataFormat.Default)]
        public List<TEmblem> emblems
        {
            get { return this._emblems; }
        }

        /// <summary>
        /// Because the DefaultValue is null, an unset emblem is not written at all. When set, the
        /// TEmblem goes out as a length-prefixed sub-message; on a fresh object with field 28
        /// absent, the property stays null.
        /// </summary>
        [DefaultValue((string)null), ProtoMember(0x1c, IsRequired=false, Name="currentEmblem", DataFormat=DataFormat.Default)]
        public TEmblem currentEmblem
        {
            get { return this._currentEmblem; }
            set { this._currentEmblem = value; }
        }

        [ProtoMember(0x1d, IsRequired=false, Name="chatMacroSlotLevel", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int chatMacroSlotLevel
        {
            get { return this._chatMacroSlotLevel; }
            set { this._chatMacroSlotLevel = value; }
        }

        [DefaultValue(0), ProtoMember(30, IsRequired=false, Name="weekLadderScore", DataFormat=DataFormat.TwosComplement)]
        public int weekLadderScore
        {
            get { return this._weekLadderScore; }
            set { this._weekLadderScore = value; }
        }

        [DefaultValue(0), ProtoMember(0x1f, IsRequired=false, Name="weekLadderRank", DataFormat=DataFormat.TwosComplement)]
        public int weekLadderRank
        {
            get { return this._weekLadderRank; }
            set { this._weekLadderRank = value; }
        }

        /// <summary>
        /// The setter accepts null, but protobuf-net writes nothing for a null string, so after a
        /// round trip the value reads back as the empty string from the field initializer. An empty
        /// string is also skipped because it equals the DefaultValue.
        /// </summary>
        [DefaultValue(""), ProtoMember(0x20, IsRequired=false, Name="bestFriendName", DataFormat=DataFormat.Default)]
        public string bestFriendName
        {
            get { return this._bestFriendName; }
            set { this._bestFriendName = value; }
        }

        [DefaultValue(0), ProtoMember(0x21, IsRequired=false, Name="bestFriendPresent", DataFormat=DataFormat.TwosComplement)]
        public int bestFriendPresent
        {
            get { return this._bestFriendPresent; }
            set { this._bestFriendPresent = value; }
        }

        [ProtoMember(0x22, IsRequired=false, Name="bestFriendPlayTime", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int bestFriendPlayTime
        {
            get { return this._bestFriendPlayTime; }
            set { this._bestFriendPlayTime = value; }
        }

        [ProtoMember(0x23, Name="pets", DataFormat=DataFormat.Default)]
        public List<TPet> pets
        {
            get { return this._pets; }
        }

        [ProtoMember(0x24, Name="eventItems", DataFormat=DataFormat.Default)]
        public List<TEventItem> eventItems
        {
            get { return this._eventItems; }
        }

        [ProtoMember(0x25, IsRequired=false, Name="customRoomSlotCount", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int customRoomSlotCount
        {
            get { return this._customRoomSlotCount; }
            set { this._customRoomSlotCount = value; }
        }

        [ProtoMember(0x26, IsRequired=false, Name="customRoomSize", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int customRoomSize
        {
            get { return this._customRoomSize; }
            set { this._customRoomSize = value; }
        }

        [DefaultValue(0), ProtoMember(0x27, IsRequired=false, Name="closetSlotLevel", DataFormat=DataFormat.TwosComplement)]
        public int closetSlotLevel
        {
            get { return this._closetSlotLevel; }
            set { this._closetSlotLevel = value; }
        }

        /// <summary>
        /// Field 40 is written in decimal. Like the other lists, this one only changes through the
        /// list's own methods, and each TCloset is sent as its own length-prefixed entry.
        /// </summary>
        [ProtoMember(40, Name="closets", DataFormat=DataFormat.Default)]
        public List<TCloset> closets
        {
            get { return this._closets; }
        }

        [ProtoMember(0x29, Name="rides", DataFormat=DataFormat.Default)]
        public List<TRide> rides
        {
            get { return this._rides; }
        }

        [ProtoMember(0x2a, IsRequired=false, Name="eventValue", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int eventValue
        {
            get { return this._eventValue; }
            set { this._eventValue = value; }
        }

        [ProtoMember(0x2b, IsRequired=false, Name="mileage", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int mileage
        {
            get { return this._mileage; }
            set { this._mileage = value; }
        }

        [ProtoMember(0x2c, IsRequired=false, Name="eventMileage", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int eventMileage
        {
            get { return this._eventMileage; }
            set { this._eventMileage = value; }
        }

        [ProtoMember(0x2d, IsRequired=false, Name="nameTagMileage", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int nameTagMileage
        {
            get { return this._nameTagMileage; }
            set { this._nameTagMileage = value; }
        }

        /// <summary>
        /// Bools use the Default format, a varint of 0 or 1. False matches DefaultValue(false) and
        /// is omitted, so only true takes space on the wire.
        /// </summary>
        [ProtoMember(0x2e, IsRequired=false, Name="isGM", DataFormat=DataFormat.Default), DefaultValue(false)]
        public bool isGM
        {
            get { return this._isGM; }
            set { this._isGM = value; }
        }

        [DefaultValue(false), ProtoMember(0x2f, IsRequired=false, Name="isApMember", DataFormat=DataFormat.Default)]
        public bool isApMember
        {
            get { return this._isApMember; }
            set { this._isApMember = value; }
        }

        /// <summary>
        /// Explicit IExtensible implementation used by protobuf-net. With createIfMissing true, the
        /// helper allocates the extension store when none exists; with false it returns the current
        /// store, which may be null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // The field is passed by ref so the helper can store a newly created extension back
            // into this instance, and later calls reach the same store.
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
