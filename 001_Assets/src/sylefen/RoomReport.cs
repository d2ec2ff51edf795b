/*
 * Defines a protobuf-net message with two 64-bit ids, myUserID and roomID (fields 1 and 2), an
 * integer type (field 3) and a free-text comment (field 4). Each member is optional and left off
 * the wire when it equals its default, and unknown fields are retained through the extension
 * object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="RoomReport")]
    public class RoomReport : global::ProtoBuf.IExtensible
    {
        
        private long _myUserID;
        private long _roomID;
        private int _type;
        private string _comment = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// TwosComplement writes a plain varint: an id of 300 takes two bytes, while any negative
        /// id takes ten because its sign extends to 64 bits.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"myUserID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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

        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"roomID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long roomID
        {
            get
            {
                return this._roomID;
            }
            set
            {
                this._roomID = value;
            }
        }

        /// <summary>
        /// type is a bare int with no enum tied to it here, so nothing in this class limits its
        /// range.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"type", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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
        /// The empty-string default matches the field initializer, so a blank comment is not sent
        /// and still reads back as empty rather than null.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"comment", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string comment
        {
            get
            {
                return this._comment;
            }
            set
            {
                this._comment = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
