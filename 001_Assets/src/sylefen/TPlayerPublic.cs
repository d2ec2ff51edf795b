/*
 * Holds the publicly visible part of a player profile as a protobuf-net message. It covers name,
 * level, clan identity and mark colors, ladder figures, couple details, the avatar IDs shown for
 * each slot, connection flags and a nested TLadder. Every property maps a backing field to a fixed
 * field number and declares a DefaultValue matching that field's starting value, so members left
 * unchanged are not sent and decode back to the same value. Field numbers are scoped to this
 * message, so members that share a name with TPlayerPrivate still carry different numbers. Unknown
 * fields are kept in the extension object.
 */
namespace sylefen
{
    using ProtoBuf;
    using System;
    using System.ComponentModel;

    [ProtoContract(Name="TPlayerPublic"), Serializable]
    public class TPlayerPublic : IExtensible
    {
        /// <summary>
        /// String fields start as empty strings to match their DefaultValue of "". A null assigned
        /// through a setter is not written and comes back as empty after a round trip.
        /// </summary>
        private string _name = string.Empty;
        private uint _oldNameColor;
        private int _level;
        private long _clanID;
        private string _clanName = string.Empty;
        private int _ladderScore;
        private int _ladderMarkID;
        private long _lastConnectedAt;
        private int _nameMarkID;
        private int _clanMark0ID;
        private long _clanMark0Color;
        private int _clanMark1ID;
        private long _clanMark1Color;
        private int _nameColor;
        private long _clanNameColor;
        private int _emblemID;
        private int _weekLadderMarkID;
        private string _coupleName = string.Empty;
        private int _coupleDay;
        private int _coupleAvatarID;
        private int _oniAvatarID;
        private int _humanAvatarID;
        private int _arrowAvatarID;
        private int _chatBalloonAvatarID;
        private int _nameTagAvatarID;
        private string _userID = string.Empty;
        private bool _nowAccess;
        private bool _showLineProfileImage;
        private TLadder _ladder;
        /// <summary>
        /// Null until GetExtensionObject is asked to create it.
        /// </summary>
        private IExtension extensionObject;

        /// <summary>
        /// Fields 1 to 15 need only a one-byte key. For this length-delimited string the key is (1
        /// &lt;&lt; 3) | 2 = 10, followed by the UTF-8 byte count and then the bytes.
        /// </summary>
        [DefaultValue(""), ProtoMember(1, IsRequired=false, Name="name", DataFormat=DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// An unsigned 32-bit value under TwosComplement is a varint of up to five bytes. For
        /// example, 0xFFFFFFFF needs all five, since 32 bits fill five 7-bit groups.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="oldNameColor", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public uint oldNameColor
        {
            get { return this._oldNameColor; }
            set { this._oldNameColor = value; }
        }

        [ProtoMember(3, IsRequired=false, Name="level", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int level
        {
            get { return this._level; }
            set { this._level = value; }
        }

        /// <summary>
        /// A clan ID of 0 is the default and is omitted, so a missing field and an ID of 0 cannot
        /// be told apart after decoding.
        /// </summary>
        [ProtoMember(4, IsRequired=false, Name="clanID", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public long clanID
        {
            get { return this._clanID; }
            set { this._clanID = value; }
        }

        [ProtoMember(5, IsRequired=false, Name="clanName", DataFormat=DataFormat.Default), DefaultValue("")]
        public string clanName
        {
            get { return this._clanName; }
            set { this._clanName = value; }
        }

        [ProtoMember(6, IsRequired=false, Name="ladderScore", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int ladderScore
        {
            get { return this._ladderScore; }
            set { this._ladderScore = value; }
        }

        [ProtoMember(7, IsRequired=false, Name="ladderMarkID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int ladderMarkID
        {
            get { return this._ladderMarkID; }
            set { this._ladderMarkID = value; }
        }

        [ProtoMember(8, IsRequired=false, Name="lastConnectedAt", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public long lastConnectedAt
        {
            get { return this._lastConnectedAt; }
            set { this._lastConnectedAt = value; }
        }

        [DefaultValue(0), ProtoMember(9, IsRequired=false, Name="nameMarkID", DataFormat=DataFormat.TwosComplement)]
        public int nameMarkID
        {
            get { return this._nameMarkID; }
            set { this._nameMarkID = value; }
        }

        [ProtoMember(10, IsRequired=false, Name="clanMark0ID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int clanMark0ID
        {
            get { return this._clanMark0ID; }
            set { this._clanMark0ID = value; }
        }

        /// <summary>
        /// The color is held in a long varint. A value up to 0xFFFFFFFF takes at most five bytes,
        /// and only negative values grow to ten.
        /// </summary>
        [ProtoMember(11, IsRequired=false, Name="clanMark0Color", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public long clanMark0Color
        {
            get { return this._clanMark0Color; }
            set { this._clanMark0Color = value; }
        }

        [ProtoMember(12, IsRequired=false, Name="clanMark1ID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int clanMark1ID
        {
            get { return this._clanMark1ID; }
            set { this._clanMark1ID = value; }
        }

        [ProtoMember(13, IsRequired=false, Name="clanMark1Color", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public long clanMark1Color
        {
            get { return this._clanMark1Color; }
            set { this._clanMark1Color = value; }
        }

        [ProtoMember(14, IsRequired=false, Name="nameColor", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int nameColor
        {
            get { return this._nameColor; }
            set { this._nameColor = value; }
        }

        [ProtoMember(15, IsRequired=false, Name="clanNameColor", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public long clanNameColor
        {
            get { return this._clanNameColor; }
            set { this._clanNameColor = value; }
        }

        /// <summary>
        /// This is the first field numbered 16 or higher, so from here on each key takes two bytes.
        /// The numbers 0x10 through 0x1d are hexadecimal forms of 16 through 29, with 20 written in
        /// decimal.
        /// </summary>
        [ProtoMember(0x10, IsRequired=false, Name="emblemID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int emblemID
        {
            get { return this._emblemID; }
            set { this._emblemID = value; }
        }

        [DefaultValue(0), ProtoMember(0x11, IsRequired=false, Name="weekLadderMarkID", DataFormat=DataFormat.TwosComplement)]
        public int weekLadderMarkID
        {
            get { return this._weekLadderMarkID; }
            set { this._weekLadderMarkID = value; }
        }

        [DefaultValue(""), ProtoMember(0x12, IsRequired=false, Name="coupleName", DataFormat=DataFormat.Default)]
        public string coupleName
        {
            get { return this._coupleName; }
            set { this._coupleName = value; }
        }

        [ProtoMember(0x13, IsRequired=false, Name="coupleDay", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int coupleDay
        {
            get { return this._coupleDay; }
            set { this._coupleDay = value; }
        }

        [ProtoMember(20, IsRequired=false, Name="coupleAvatarID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int coupleAvatarID
        {
            get { return this._coupleAvatarID; }
            set { this._coupleAvatarID = value; }
        }

        /// <summary>
        /// This is field 21 here, whereas oniAvatarID in TPlayerPrivate is field 10. Because
        /// numbers are scoped to each message, the two never collide.
        /// </summary>
        [DefaultValue(0), ProtoMember(0x15, IsRequired=false, Name="oniAvatarID", DataFormat=DataFormat.TwosComplement)]
        public int oniAvatarID
        {
            get { return this._oniAvatarID; }
            set { this._oniAvatarID = value; }
        }

        [ProtoMember(0x16, IsRequired=false, Name="humanAvatarID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int humanAvatarID
        {
            get { return this._humanAvatarID; }
            set { this._humanAvatarID = value; }
        }

        [ProtoMember(0x17, IsRequired=false, Name="arrowAvatarID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int arrowAvatarID
        {
            get { return this._arrowAvatarID; }
            set { this._arrowAvatarID = value; }
        }

        [ProtoMember(0x18, IsRequired=false, Name="chatBalloonAvatarID", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int chatBalloonAvatarID
        {
            get { return this._chatBalloonAvatarID; }
            set { this._chatBalloonAvatarID = value; }
        }

        [DefaultValue(0), ProtoMember(0x19, IsRequired=false, Name="nameTagAvatarID", DataFormat=DataFormat.TwosComplement)]
        public int nameTagAvatarID
        {
            get { return this._nameTagAvatarID; }
            set { this._nameTagAvatarID = value; }
        }

        /// <summary>
        /// Sent as a length-prefixed string like name; an empty value is omitted.
        /// </summary>
        [DefaultValue(""), ProtoMember(0x1a, IsRequired=false, Name="userID", DataFormat=DataFormat.Default)]
        public string userID
        {
            get { return this._userID; }
            set { this._userID = value; }
        }

        /// <summary>
        /// False is the default and is never written, so an absent field 27 decodes as false.
        /// </summary>
        [ProtoMember(0x1b, IsRequired=false, Name="nowAccess", DataFormat=DataFormat.Default), DefaultValue(false)]
        public bool nowAccess
        {
            get { return this._nowAccess; }
            set { this._nowAccess = value; }
        }

        [ProtoMember(0x1c, IsRequired=false, Name="showLineProfileImage", DataFormat=DataFormat.Default), DefaultValue(false)]
        public bool showLineProfileImage
        {
            get { return this._showLineProfileImage; }
            set { this._showLineProfileImage = value; }
        }

        /// <summary>
        /// The nested TLadder is written as a length-prefixed sub-message only when it is not null.
        /// On a fresh object a missing field 29 leaves the property null, so readers must handle
        /// null.
        /// </summary>
        [ProtoMember(0x1d, IsRequired=false, Name="ladder", DataFormat=DataFormat.Default), DefaultValue((string)null)]
        public TLadder ladder
        {
            get { return this._ladder; }
            set { this._ladder = value; }
        }

        /// <summary>
        /// Gives protobuf-net access to the stored unknown fields. With createIfMissing true, it
        /// allocates the store through the ref field; with false, it returns whatever is stored,
        /// which may be null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
