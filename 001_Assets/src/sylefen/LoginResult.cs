/*
 * Holds the reply to a login as thirty-one protobuf fields, tags 1 through 31. These are a status
 * and message, nested player, clan, channel, notice-event and cube-save records, several strings,
 * counters and flags, two long values, two float ratios, and nine lists. protobuf-net serializes
 * the message from the attributes alone. Scalar and nested fields have setters, while list fields
 * are get-only and filled in place. Any field left at its declared default is left out on write,
 * so a reader cannot tell an unsent field from one sent at its default.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="LoginResult")]
    public class LoginResult : global::ProtoBuf.IExtensible
    {
        
        private int _status;
        private string _message = string.Empty;
        private TPlayer _player;
        private TClan _clan;
        private TChannel _channel;
        private string _ssoToken = string.Empty;
        /// <summary>
        /// The list fields are readonly and created with the instance, so they are never null.
        /// protobuf-net fills them in place during deserialization instead of assigning new lists.
        /// </summary>
        private readonly List<TMode> _modes = new List<TMode>();
        private readonly List<TKeyValue> _keyValues = new List<TKeyValue>();
        private readonly List<TNotice> _notices = new List<TNotice>();
        private TNoticeEvent _noticeEvent;
        private readonly List<TNoticeAD> _otherNoticeADs = new List<TNoticeAD>();
        private string _noticeImageLink = string.Empty;
        private string _customButtonURL = string.Empty;
        private string _exitADLink = string.Empty;
        private readonly List<string> _crossRewardAppIDs = new List<string>();
        private readonly List<string> _joinedEvents = new List<string>();
        private readonly List<TItem> _discountItems = new List<TItem>();
        private int _dayContinued;
        private long _hottimeFrom;
        private long _hottimeTo;
        private float _hottimeEXPRatio;
        private float _hottimeGoldRatio;
        private string _hottimeComment = string.Empty;
        private bool _mineralChargeEvent;
        private int _ladderSeason;
        private int _openLadderState;
        private int _optionFlag;
        private bool _turnHackDetector;
        private readonly List<int> _availableStoryModes = new List<int>();
        private readonly List<int> _availableSingleStoryModes = new List<int>();
        private TCubeSave _cubeSave;
        /// <summary>
        /// Backing store for unread tags, reached only through GetExtensionObject below. It stays
        /// null until first requested with createIfMissing true.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Written as a varint with default 0. A status of 0 is never sent, and a reply lacking tag
        /// 1 reads back as 0, so a zero status and a missing one look the same to a reader.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"status", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        /// <summary>
        /// An empty message is not written. Assigning null is also skipped on write, and the
        /// receiver then sees the initial empty string.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"message", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string message
        {
            get
            {
                return this._message;
            }
            set
            {
                this._message = value;
            }
        }

        /// <summary>
        /// Nested records such as player start null and are written only when set. A reply without
        /// tag 3 leaves player null, and the same holds for clan, channel, noticeEvent and
        /// cubeSave.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"player", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TPlayer player
        {
            get
            {
                return this._player;
            }
            set
            {
                this._player = value;
            }
        }

        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"clan", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TClan clan
        {
            get
            {
                return this._clan;
            }
            set
            {
                this._clan = value;
            }
        }

        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"channel", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TChannel channel
        {
            get
            {
                return this._channel;
            }
            set
            {
                this._channel = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"ssoToken", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string ssoToken
        {
            get
            {
                return this._ssoToken;
            }
            set
            {
                this._ssoToken = value;
            }
        }

        /// <summary>
        /// Get-only: a caller adds items to the returned list rather than replacing it.
        /// Deserializing into an instance that already holds items appends the incoming ones after
        /// them, and an empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name=@"modes", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TMode> modes
        {
            get
            {
                return this._modes;
            }
        }
        [global::ProtoBuf.ProtoMember(8, Name=@"keyValues", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TKeyValue> keyValues
        {
            get
            {
                return this._keyValues;
            }
        }
        [global::ProtoBuf.ProtoMember(9, Name=@"notices", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TNotice> notices
        {
            get
            {
                return this._notices;
            }
        }
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(10, IsRequired=false, Name=@"noticeEvent", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TNoticeEvent noticeEvent
        {
            get
            {
                return this._noticeEvent;
            }
            set
            {
                this._noticeEvent = value;
            }
        }

        [global::ProtoBuf.ProtoMember(11, Name=@"otherNoticeADs", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TNoticeAD> otherNoticeADs
        {
            get
            {
                return this._otherNoticeADs;
            }
        }
        /// <summary>
        /// Each string field is initialised to empty to match DefaultValue(""). Unset strings are
        /// therefore left out and read back as "" rather than null.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(12, IsRequired=false, Name=@"noticeImageLink", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string noticeImageLink
        {
            get
            {
                return this._noticeImageLink;
            }
            set
            {
                this._noticeImageLink = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(13, IsRequired=false, Name=@"customButtonURL", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string customButtonURL
        {
            get
            {
                return this._customButtonURL;
            }
            set
            {
                this._customButtonURL = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(14, IsRequired=false, Name=@"exitADLink", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string exitADLink
        {
            get
            {
                return this._exitADLink;
            }
            set
            {
                this._exitADLink = value;
            }
        }

        /// <summary>
        /// Each string is written as its own tagged entry and read back in list order. An empty
        /// list sends nothing and reads back as an empty list, not null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15, Name=@"crossRewardAppIDs", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<string> crossRewardAppIDs
        {
            get
            {
                return this._crossRewardAppIDs;
            }
        }
        [global::ProtoBuf.ProtoMember(16, Name=@"joinedEvents", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<string> joinedEvents
        {
            get
            {
                return this._joinedEvents;
            }
        }
        [global::ProtoBuf.ProtoMember(17, Name=@"discountItems", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TItem> discountItems
        {
            get
            {
                return this._discountItems;
            }
        }
        /// <summary>
        /// Varint with default 0. A day count of 0 is left out and cannot be told apart from an
        /// absent field.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(18, IsRequired=false, Name=@"dayContinued", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int dayContinued
        {
            get
            {
                return this._dayContinued;
            }
            set
            {
                this._dayContinued = value;
            }
        }

        /// <summary>
        /// Both hottime bounds are 64-bit varints that default to 0L, and a zero bound is left out.
        /// Nothing in this class checks that hottimeFrom is not after hottimeTo.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(19, IsRequired=false, Name=@"hottimeFrom", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long hottimeFrom
        {
            get
            {
                return this._hottimeFrom;
            }
            set
            {
                this._hottimeFrom = value;
            }
        }

        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(20, IsRequired=false, Name=@"hottimeTo", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long hottimeTo
        {
            get
            {
                return this._hottimeTo;
            }
            set
            {
                this._hottimeTo = value;
            }
        }

        /// <summary>
        /// FixedSize stores the float as four raw bytes (fixed32) whatever its value. 0f equals the
        /// default and is skipped, so an unset ratio reads back as 0f.
        /// </summary>
        [DefaultValue(0f)]
        [global::ProtoBuf.ProtoMember(21, IsRequired=false, Name=@"hottimeEXPRatio", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public float hottimeEXPRatio
        {
            get
            {
                return this._hottimeEXPRatio;
            }
            set
            {
                this._hottimeEXPRatio = value;
            }
        }

        [DefaultValue(0f)]
        [global::ProtoBuf.ProtoMember(22, IsRequired=false, Name=@"hottimeGoldRatio", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public float hottimeGoldRatio
        {
            get
            {
                return this._hottimeGoldRatio;
            }
            set
            {
                this._hottimeGoldRatio = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(23, IsRequired=false, Name=@"hottimeComment", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string hottimeComment
        {
            get
            {
                return this._hottimeComment;
            }
            set
            {
                this._hottimeComment = value;
            }
        }

        /// <summary>
        /// Like every bool in this message, it is sent only when true, since false is the declared
        /// default.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(24, IsRequired=false, Name=@"mineralChargeEvent", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool mineralChargeEvent
        {
            get
            {
                return this._mineralChargeEvent;
            }
            set
            {
                this._mineralChargeEvent = value;
            }
        }

        /// <summary>
        /// ladderSeason, openLadderState and optionFlag follow the same int rule: varint encoding,
        /// 0 left out, and negatives taking ten bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(25, IsRequired=false, Name=@"ladderSeason", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int ladderSeason
        {
            get
            {
                return this._ladderSeason;
            }
            set
            {
                this._ladderSeason = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(26, IsRequired=false, Name=@"openLadderState", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int openLadderState
        {
            get
            {
                return this._openLadderState;
            }
            set
            {
                this._openLadderState = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(27, IsRequired=false, Name=@"optionFlag", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int optionFlag
        {
            get
            {
                return this._optionFlag;
            }
            set
            {
                this._optionFlag = value;
            }
        }

        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(28, IsRequired=false, Name=@"turnHackDetector", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool turnHackDetector
        {
            get
            {
                return this._turnHackDetector;
            }
            set
            {
                this._turnHackDetector = value;
            }
        }

        /// <summary>
        /// Repeated ints are written unpacked, each element as a varint under its own tag.
        /// Duplicates and order are kept exactly as listed.
        /// </summary>
        [global::ProtoBuf.ProtoMember(29, Name=@"availableStoryModes", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> availableStoryModes
        {
            get
            {
                return this._availableStoryModes;
            }
        }
        /// <summary>
        /// Kept separate from availableStoryModes. The two lists have independent tags and may hold
        /// the same numbers.
        /// </summary>
        [global::ProtoBuf.ProtoMember(30, Name=@"availableSingleStoryModes", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> availableSingleStoryModes
        {
            get
            {
                return this._availableSingleStoryModes;
            }
        }
        /// <summary>
        /// Tag 31 is the highest in use. A new member needs a number not taken above, because
        /// reusing a tag makes existing data decode into the wrong member.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(31, IsRequired=false, Name=@"cubeSave", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TCubeSave cubeSave
        {
            get
            {
                return this._cubeSave;
            }
            set
            {
                this._cubeSave = value;
            }
        }

        /// <summary>
        /// Stores any tags outside 1 to 31 found while reading, and creates the store only when
        /// createIfMissing is true. Those fields are then written back when the object is
        /// serialized again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
