/*
 * Response message that protobuf-net fills from the wire: a status code and a message, two
 * repeated lists of TPlayer entries, an optional single TPlayer, a flag and a comment string. Each
 * property is bound to a fixed field number, and the serializer reads and writes through the
 * public properties. Unknown fields go to the extension object, so they survive a decode and
 * re-encode.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="GetFriendsResult")]
    public class GetFriendsResult : global::ProtoBuf.IExtensible
    {
        
        private int _status;
        private string _message = string.Empty;
        /// <summary>
        /// Both lists are readonly and have no setter, so deserialization appends decoded entries
        /// to the existing list instead of replacing it; merging into an instance that already
        /// holds entries adds to them.
        /// </summary>
        private readonly List<TPlayer> _players = new List<TPlayer>();
        private readonly List<TPlayer> _incomingPlayers = new List<TPlayer>();
        private TPlayer _recommended;
        private bool _showRecommendFriend;
        private string _myComment = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// Encoded as a plain varint (TwosComplement), so a negative status takes ten bytes; a
        /// value equal to the default 0 is not written, and an absent field reads back as 0.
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

        [global::ProtoBuf.ProtoMember(3, Name=@"players", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TPlayer> players
        {
            get
            {
                return this._players;
            }
        }
        [global::ProtoBuf.ProtoMember(4, Name=@"incomingPlayers", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TPlayer> incomingPlayers
        {
            get
            {
                return this._incomingPlayers;
            }
        }
        /// <summary>
        /// Stays null when field 5 is absent, so callers must check for null before using it.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"recommended", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TPlayer recommended
        {
            get
            {
                return this._recommended;
            }
            set
            {
                this._recommended = value;
            }
        }

        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"showRecommendFriend", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool showRecommendFriend
        {
            get
            {
                return this._showRecommendFriend;
            }
            set
            {
                this._showRecommendFriend = value;
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so an absent field reads back as "" and an
        /// empty value is left off the wire.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(7, IsRequired=false, Name=@"myComment", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string myComment
        {
            get
            {
                return this._myComment;
            }
            set
            {
                this._myComment = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
