/*
 * Defines the post message TPost for protobuf-net together with a nested Type enum of twenty-two
 * kinds numbered 0 to 21. postID is the only required field and is written on every serialize. The
 * other eleven fields are optional and dropped when equal to 0 or an empty string. The type field
 * is an int, so the enum only names the numbers a caller may compare it with, and any other number
 * passes through unchanged.
 */
namespace sylefen
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TPost")]
  public class TPost : global::ProtoBuf.IExtensible
  {
    public TPost() {}
		  /// <summary>
		  /// ProtoEnum sets each member's wire name and number explicitly, so reordering members
		  /// leaves the wire format alone, while changing a Value would break agreement with data
		  /// already written.
		  /// </summary>
		  [global::ProtoBuf.ProtoContract(Name=@"Type")]
  public enum Type
  {
          
    /// <summary>
    /// NORMAL is 0, the same as the default of type, so a post of this kind carries no field 8 on
    /// the wire, and a post with no field 8 reads back as NORMAL when cast.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"NORMAL", Value=0)]
    NORMAL = 0,
            
    [global::ProtoBuf.ProtoEnum(Name=@"VIDEO", Value=1)]
    VIDEO = 1,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MINI_AWESOMEPACK", Value=2)]
    MINI_AWESOMEPACK = 2,
            
    [global::ProtoBuf.ProtoEnum(Name=@"CONFESSION", Value=3)]
    CONFESSION = 3,
            
    [global::ProtoBuf.ProtoEnum(Name=@"COUPLE_CONGRATULRATION", Value=4)]
    COUPLE_CONGRATULRATION = 4,
            
    [global::ProtoBuf.ProtoEnum(Name=@"URL_OPEN", Value=5)]
    URL_OPEN = 5,
            
    [global::ProtoBuf.ProtoEnum(Name=@"URL_OPEN_REMAIN", Value=6)]
    URL_OPEN_REMAIN = 6,
            
    [global::ProtoBuf.ProtoEnum(Name=@"BEST_FRIEND_REQUEST", Value=7)]
    BEST_FRIEND_REQUEST = 7,
            
    [global::ProtoBuf.ProtoEnum(Name=@"WING_BOX", Value=8)]
    WING_BOX = 8,
            
    [global::ProtoBuf.ProtoEnum(Name=@"CHAT_BALLOON_BOX", Value=9)]
    CHAT_BALLOON_BOX = 9,
            
    [global::ProtoBuf.ProtoEnum(Name=@"GOD_AWESOMEPACK", Value=10)]
    GOD_AWESOMEPACK = 10,
            
    [global::ProtoBuf.ProtoEnum(Name=@"NAMETAG_CAPSULE", Value=11)]
    NAMETAG_CAPSULE = 11,
            
    [global::ProtoBuf.ProtoEnum(Name=@"EMBLEM", Value=12)]
    EMBLEM = 12,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MAIL_FROM_USER", Value=13)]
    MAIL_FROM_USER = 13,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MAIL_FROM_CLAN", Value=14)]
    MAIL_FROM_CLAN = 14,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MAIL_FROM_GM", Value=15)]
    MAIL_FROM_GM = 15,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MAIL_READ", Value=16)]
    MAIL_READ = 16,
            
    [global::ProtoBuf.ProtoEnum(Name=@"AWESOMEPACK", Value=17)]
    AWESOMEPACK = 17,
            
    [global::ProtoBuf.ProtoEnum(Name=@"EVENT_AWESOMEPACK", Value=18)]
    EVENT_AWESOMEPACK = 18,
            
    [global::ProtoBuf.ProtoEnum(Name=@"EVENT_GODSOMEPACK", Value=19)]
    EVENT_GODSOMEPACK = 19,
            
    [global::ProtoBuf.ProtoEnum(Name=@"INFINITE_SKIN_PACK", Value=20)]
    INFINITE_SKIN_PACK = 20,
            
    /// <summary>
    /// GOD_NAMETAG_CAPSULE at 21 is the highest value; a new kind needs a new number, since reusing
    /// one would make older posts read as the new kind.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"GOD_NAMETAG_CAPSULE", Value=21)]
    GOD_NAMETAG_CAPSULE = 21
  }
  
    private int _postID = default(int);
    /// <summary>
    /// Required field 1 is written on every serialize even when 0; with no DefaultValue attribute,
    /// there is no value that lets it be skipped.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"postID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int postID
    {
      get { return _postID; }
      set { _postID = value; }
    }
    private string _message = string.Empty;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"message", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string message
    {
      get { return _message; }
      set { _message = value; }
    }
    private long _untilAt = default(long);
    /// <summary>
    /// untilAt is a long varint; 0, its default, is not written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"untilAt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long untilAt
    {
      get { return _untilAt; }
      set { _untilAt = value; }
    }
    private int _gold = default(int);
    /// <summary>
    /// gold, cash, itemID and itemCount are four independent ints; nothing here links itemCount to
    /// itemID or rejects a count when itemID is 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"gold", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int gold
    {
      get { return _gold; }
      set { _gold = value; }
    }
    private int _cash = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"cash", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int cash
    {
      get { return _cash; }
      set { _cash = value; }
    }
    private int _itemID = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"itemID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int itemID
    {
      get { return _itemID; }
      set { _itemID = value; }
    }
    private int _itemCount = default(int);
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"itemCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int itemCount
    {
      get { return _itemCount; }
      set { _itemCount = value; }
    }
    private int _type = default(int);
    /// <summary>
    /// Holds a Type value as an int; for example a post with type 13 is MAIL_FROM_USER once cast,
    /// and (int)TPost.Type.EMBLEM, which is 12, is what a writer stores.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int type
    {
      get { return _type; }
      set { _type = value; }
    }
    private long _fromPlayerID = default(long);
    /// <summary>
    /// fromPlayerID and fromPlayerName are separate fields 9 and 10; either may be present without
    /// the other.
    /// </summary>
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"fromPlayerID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long fromPlayerID
    {
      get { return _fromPlayerID; }
      set { _fromPlayerID = value; }
    }
    private string _fromPlayerName = string.Empty;
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"fromPlayerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string fromPlayerName
    {
      get { return _fromPlayerName; }
      set { _fromPlayerName = value; }
    }
    private string _param = string.Empty;
    /// <summary>
    /// param and param2 are free-form strings whose meaning is not fixed by this class; both
    /// default to empty and are omitted when empty.
    /// </summary>
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"param", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string param
    {
      get { return _param; }
      set { _param = value; }
    }
    private string _param2 = string.Empty;
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"param2", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string param2
    {
      get { return _param2; }
      set { _param2 = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Unknown fields read from the input are kept through extensionObject and written back on the
    /// next serialize.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
	
}
