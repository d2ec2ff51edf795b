/*
 * Defines quest message TQuest for protobuf-net: a dataID, a completed int and a repeated list of
 * TQuestMission messages as field 3. completed here is an int, while each mission's completed is a
 * bool, so the two are not interchangeable without a conversion by the caller.
 */
namespace sylefen
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TQuest")]
  public class TQuest : global::ProtoBuf.IExtensible
  {
    public TQuest() {}
		
    private int _dataID = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"dataID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int dataID
    {
      get { return _dataID; }
      set { _dataID = value; }
    }
    private int _completed = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"completed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int completed
    {
      get { return _completed; }
      set { _completed = value; }
    }
    /// <summary>
    /// Readonly list with no setter: decoded missions are added to this instance, and an empty list
    /// writes nothing for field 3.
    /// </summary>
    private readonly global::System.Collections.Generic.List<TQuestMission> _missions = new global::System.Collections.Generic.List<TQuestMission>();
    [global::ProtoBuf.ProtoMember(3, Name=@"missions", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<TQuestMission> missions
    {
      get { return _missions; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
	
}
