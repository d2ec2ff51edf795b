/*
 * Records one chat entry as a protobuf-net message under tags 1 to 5. It holds a long userID,
 * nickname and message strings, an int type and a long timestamp. Each property stores its value
 * without checks. A field equal to its default of 0 or the empty string is left out of the
 * encoding and reads back as that default.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TChatReport")]
    public class TChatReport : global::ProtoBuf.IExtensible
    {
        public TChatReport() {}

        /// <summary>
        /// Stored as a long here, while SetRecommendFriend carries its userID as a string, so
        /// values need converting between the two messages.
        /// </summary>
        private long _userID = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"userID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long userID
        {
            get { return _userID; }
            set { _userID = value; }
        }
        /// <summary>
        /// Empty by default; an empty nickname is omitted and reads back as empty rather than null.
        /// </summary>
        private string _nickname = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string nickname
        {
            get { return _nickname; }
            set { _nickname = value; }
        }
        private string _message = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"message", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
        /// <summary>
        /// A type of 0 matches the default and is dropped, so it cannot be told apart from an unset
        /// type.
        /// </summary>
        private int _type = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// A plain long; this class fixes no unit or epoch, and a value of 0 is not written.
        /// </summary>
        private long _timestamp = default(long);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
