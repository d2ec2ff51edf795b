/*
 * Returns a status and message on tags 1 and 2 together with a 64-bit postID, an optional nested
 * TGacha2 and two ints on tags 3 to 6, all optional for protobuf-net. Fields holding their
 * defaults (0, "", null) are omitted, so a reader cannot tell them apart from fields never set.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="RequestGetPostResult")]
    public class RequestGetPostResult : global::ProtoBuf.IExtensible
    {
        
        private int _status;
        private string _message = string.Empty;
        /// <summary>
        /// The long range lets postID exceed int.MaxValue; 2147483648 takes five varint bytes after
        /// the tag byte 0x18.
        /// </summary>
        private long _postID;
        private TGacha2 _gacha2;
        private int _gachaSkinID;
        private int _gachaSkinDayCount;
        private IExtension extensionObject;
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

        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"postID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long postID
        {
            get
            {
                return this._postID;
            }
            set
            {
                this._postID = value;
            }
        }

        /// <summary>
        /// gacha2 is a length-delimited sub-message; null is skipped on write and stays null on
        /// read, so it must be null-checked.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"gacha2", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TGacha2 gacha2
        {
            get
            {
                return this._gacha2;
            }
            set
            {
                this._gacha2 = value;
            }
        }

        /// <summary>
        /// gachaSkinID and gachaSkinDayCount are independent fields with no check linking them;
        /// either may arrive while the other is absent and reads as 0.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"gachaSkinID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int gachaSkinID
        {
            get
            {
                return this._gachaSkinID;
            }
            set
            {
                this._gachaSkinID = value;
            }
        }

        /// <summary>
        /// A day count of 30 costs two bytes: tag byte 0x30 for field 6, then the value 0x1E.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"gachaSkinDayCount", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int gachaSkinDayCount
        {
            get
            {
                return this._gachaSkinDayCount;
            }
            set
            {
                this._gachaSkinDayCount = value;
            }
        }

        /// <summary>
        /// Extension data from unknown tags is stored lazily and re-emitted on write.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
