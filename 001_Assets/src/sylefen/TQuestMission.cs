/*
 * Describes one mission of a quest as protobuf-net message TQuestMission: a summary string and two
 * bool flags, parallel and completed.
 */
namespace sylefen
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TQuestMission")]
  public class TQuestMission : global::ProtoBuf.IExtensible
  {
    public TQuestMission() {}
		
    private string _summary = string.Empty;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"summary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string summary
    {
      get { return _summary; }
      set { _summary = value; }
    }
    private bool _parallel = default(bool);
    /// <summary>
    /// Bools are written as a varint of 0 or 1; false equals the DefaultValue, so only true flags
    /// appear on the wire and a reader treats an absent flag as false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"parallel", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool parallel
    {
      get { return _parallel; }
      set { _parallel = value; }
    }
    private bool _completed = default(bool);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"completed", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool completed
    {
      get { return _completed; }
      set { _completed = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Unknown fields found while reading are kept for the next write.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
	
}
