/*
 * Defines the notice message TNotice for protobuf-net, with a nested Type enum and five optional
 * fields: noticeType, text, imageUrl, linkUrl and imageSeq. noticeType is a plain int rather than
 * Type, so the serializer neither checks nor converts it against the enum; callers cast it
 * themselves.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TNotice")]
    public class TNotice : global::ProtoBuf.IExtensible
    {
        public TNotice() {}
			    /// <summary>
			    /// The nested enum gets its own contract name Type. ProtoEnum fixes each wire
			    /// number, so TEXT is 1 and IMAGE is 2 regardless of member order. The default
			    /// noticeType of 0 is neither value.
			    /// </summary>
			    [global::ProtoBuf.ProtoContract(Name=@"Type")]
    public enum Type
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"TEXT", Value=1)]
      TEXT = 1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"IMAGE", Value=2)]
      IMAGE = 2
    }
    
        private int _noticeType = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"noticeType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int noticeType
        {
            get { return _noticeType; }
            set { _noticeType = value; }
        }
        private string _text = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
        private string _imageUrl = string.Empty;
        /// <summary>
        /// imageUrl and linkUrl are length-prefixed strings starting as empty; an empty value is
        /// not written, and nothing here checks the string's form.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"imageUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string imageUrl
        {
            get { return _imageUrl; }
            set { _imageUrl = value; }
        }
        private string _linkUrl = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"linkUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string linkUrl
        {
            get { return _linkUrl; }
            set { _linkUrl = value; }
        }
        private int _imageSeq = default(int);
        /// <summary>
        /// imageSeq is a varint int that, like the other numeric fields, is dropped when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"imageSeq", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int imageSeq
        {
            get { return _imageSeq; }
            set { _imageSeq = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
