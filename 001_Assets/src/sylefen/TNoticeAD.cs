/*
 * Defines message TNoticeAD for protobuf-net: two required strings, eventID and packageName,
 * followed by three optional strings. The required pair is written on every serialize whatever its
 * value, while the optional ones are skipped when empty.
 */
namespace sylefen
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TNoticeAD")]
  public class TNoticeAD : global::ProtoBuf.IExtensible
  {
    public TNoticeAD() {}
		
    /// <summary>
    /// No initializer and no DefaultValue, so eventID starts as null rather than empty; packageName
    /// below is declared the same way.
    /// </summary>
    private string _eventID;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"eventID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string eventID
    {
      get { return _eventID; }
      set { _eventID = value; }
    }
    private string _packageName;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"packageName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string packageName
    {
      get { return _packageName; }
      set { _packageName = value; }
    }
    private string _imageURL = string.Empty;
    /// <summary>
    /// imageURL, linkURL and buttonText start as string.Empty, so a reader missing these fields
    /// gets empty strings, never null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"imageURL", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string imageURL
    {
      get { return _imageURL; }
      set { _imageURL = value; }
    }
    private string _linkURL = string.Empty;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"linkURL", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string linkURL
    {
      get { return _linkURL; }
      set { _linkURL = value; }
    }
    private string _buttonText = string.Empty;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"buttonText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string buttonText
    {
      get { return _buttonText; }
      set { _buttonText = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Unknown fields found while reading are kept here for the next write.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
	
}
