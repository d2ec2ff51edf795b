/*
 * Describes one notice as five strings in a protobuf-net message: an id, a package id, an image
 * address, a link address and a button label, under fields 1 to 5.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TNoticeEvent")]
    public class TNoticeEvent : global::ProtoBuf.IExtensible
    {
        public TNoticeEvent() {}

        /// <summary>
        /// The id is a string, not a number, so ids compare as text. Every field here is written
        /// length-delimited as a protobuf string, UTF-8 encoded.
        /// </summary>
        private string _id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _packageID = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"packageID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string packageID
        {
            get { return _packageID; }
            set { _packageID = value; }
        }
        /// <summary>
        /// The two URL fields are stored exactly as set; nothing in this class validates, loads or
        /// opens them.
        /// </summary>
        private string _imageURL = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"imageURL", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string imageURL
        {
            get { return _imageURL; }
            set { _imageURL = value; }
        }
        private string _linkURL = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"linkURL", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string linkURL
        {
            get { return _linkURL; }
            set { _linkURL = value; }
        }
        /// <summary>
        /// Each string is skipped on write when it equals its DefaultValue, so a notice with only
        /// some fields set sends just those.
        /// </summary>
        private string _buttonLabel = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"buttonLabel", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string buttonLabel
        {
            get { return _buttonLabel; }
            set { _buttonLabel = value; }
        }
        /// <summary>
        /// Carries any extra fields from the wire through to the next write instead of dropping
        /// them.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
