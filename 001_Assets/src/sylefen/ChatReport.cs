/*
 * Describes a chat report: the reporting user's ID, the reported user's ID, an integer report
 * type, an optional message and a repeated list of TChatReport entries. The two IDs and the type
 * are required and always written. The message is skipped while empty, and chats is filled in
 * place when read. The nested Type enum names report kinds 1 to 6, but the type field is a plain
 * int, so any integer decodes and a cast is needed to view it as Type.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ChatReport")]
    public class ChatReport : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Both user IDs are 64-bit varints, so an ID of 123456 takes three bytes while a negative
        /// one takes ten.
        /// </summary>
        private long _myUserID;
        private long _reportUserID;
        private int _type;
        private string _message = string.Empty;
        private readonly List<TChatReport> _chats = new List<TChatReport>();
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"myUserID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long myUserID
        {
            get
            {
                return this._myUserID;
            }
            set
            {
                this._myUserID = value;
            }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired=true, Name=@"reportUserID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long reportUserID
        {
            get
            {
                return this._reportUserID;
            }
            set
            {
                this._reportUserID = value;
            }
        }
        [global::ProtoBuf.ProtoMember(3, IsRequired=true, Name=@"type", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// An empty message is omitted on write, and a report decoded without field 4 keeps
        /// string.Empty rather than null.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"message", DataFormat=global::ProtoBuf.DataFormat.Default)]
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
        /// Getter only: the list instance is fixed at construction, so entries are added with Add,
        /// never by assignment. Each entry is written as its own length-prefixed field 5.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name=@"chats", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TChatReport> chats
        {
            get
            {
                return this._chats;
            }
        }
        /// <summary>
        /// Numbering starts at 1, so the int default 0 of the type field matches no named member.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"ChatViolence", Value=1)]
            ChatViolence = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"InvalidNickname", Value=2)]
            InvalidNickname = 2,
            
            [global::ProtoBuf.ProtoEnum(Name=@"InvalidAdvertisement", Value=3)]
            InvalidAdvertisement = 3,
            
            [global::ProtoBuf.ProtoEnum(Name=@"GM", Value=4)]
            GM = 4,
            
            [global::ProtoBuf.ProtoEnum(Name=@"PublicID", Value=5)]
            PublicID = 5,
            
            [global::ProtoBuf.ProtoEnum(Name=@"ETC", Value=6)]
            ETC = 6,
        }

        /// <summary>
        /// Lazily built store for fields the contract does not declare.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
