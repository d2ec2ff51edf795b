/*
 * Declares the clan record that protobuf-net reads and writes as message TClan. It has twenty-four
 * members, each bound by its ProtoMember attribute to a fixed field number from 1 to 24. The
 * serializer matches members by those numbers, not by their order in the class, so member 18
 * sitting between 13 and 14 changes nothing on the wire. Optional members equal to their
 * DefaultValue are left out when writing. Absent ones keep the field initializer's value when
 * reading. Field numbers that no member declares survive a read and write through extensionObject.
 */
namespace sylefen
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TClan")]
  public class TClan : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// protobuf-net builds instances through this parameterless constructor when reading, so the
    /// field initializers below run first and supply the value of every field the input omits, for
    /// example an empty name rather than null.
    /// </summary>
    public TClan() {}
		
    private long _id = default(long);
    /// <summary>
    /// TwosComplement writes the value as a plain varint, so a small positive id such as 300 costs
    /// two bytes while any negative long costs ten; because of DefaultValue(0), an id of 0 is not
    /// written at all.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long id
    {
      get { return _id; }
      set { _id = value; }
    }
    private string _name = string.Empty;
    /// <summary>
    /// Strings use length-prefixed UTF-8; an empty name equals the DefaultValue and is skipped, and
    /// a reader then sees the string.Empty from the initializer, so empty and absent cannot be told
    /// apart.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    private long _ownerID = default(long);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ownerID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long ownerID
    {
      get { return _ownerID; }
      set { _ownerID = value; }
    }
    /// <summary>
    /// Repeated field 4 of TPlayer messages. The list is readonly with no setter, so the serializer
    /// adds decoded players to this same instance; reading into a clan that already holds players
    /// appends to them instead of replacing them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<TPlayer> _players = new global::System.Collections.Generic.List<TPlayer>();
    [global::ProtoBuf.ProtoMember(4, Name=@"players", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<TPlayer> players
    {
      get { return _players; }
    }
  
    private long _subOwnerID = default(long);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"subOwnerID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long subOwnerID
    {
      get { return _subOwnerID; }
      set { _subOwnerID = value; }
    }
    private int _maxPlayers = default(int);
    /// <summary>
    /// Nothing in this class compares players.Count with maxPlayers; both are carried exactly as
    /// sent.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"maxPlayers", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int maxPlayers
    {
      get { return _maxPlayers; }
      set { _maxPlayers = value; }
    }
    private int _oldLadderScore = default(int);
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"oldLadderScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int oldLadderScore
    {
      get { return _oldLadderScore; }
      set { _oldLadderScore = value; }
    }
    private int _oldLadderRank = default(int);
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"oldLadderRank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int oldLadderRank
    {
      get { return _oldLadderRank; }
      set { _oldLadderRank = value; }
    }
    private string _comment = string.Empty;
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"comment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string comment
    {
      get { return _comment; }
      set { _comment = value; }
    }
    private int _rank = default(int);
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int rank
    {
      get { return _rank; }
      set { _rank = value; }
    }
    private int _score = default(int);
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int score
    {
      get { return _score; }
      set { _score = value; }
    }
    private int _level = default(int);
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int level
    {
      get { return _level; }
      set { _level = value; }
    }
    private int _gameMoney = default(int);
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"gameMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int gameMoney
    {
      get { return _gameMoney; }
      set { _gameMoney = value; }
    }
    private int _nextGameMoney = default(int);
    /// <summary>
    /// Field 18 is declared here out of numeric order. Any field number of 16 or above needs a
    /// two-byte tag: for example (18 &lt;&lt; 3) | 0 = 144, which exceeds 127. Each of fields 16 to
    /// 24 therefore costs one byte more than fields 1 to 15.
    /// </summary>
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"nextGameMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int nextGameMoney
    {
      get { return _nextGameMoney; }
      set { _nextGameMoney = value; }
    }
    private int _mark0ID = default(int);
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"mark0ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int mark0ID
    {
      get { return _mark0ID; }
      set { _mark0ID = value; }
    }
    /// <summary>
    /// mark0ID and mark0Color, like mark1ID and mark1Color, are independent members; nothing here
    /// ties a colour to its mark or checks its range, so any long round-trips unchanged.
    /// </summary>
    private long _mark0Color = default(long);
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"mark0Color", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long mark0Color
    {
      get { return _mark0Color; }
      set { _mark0Color = value; }
    }
    private int _mark1ID = default(int);
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"mark1ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int mark1ID
    {
      get { return _mark1ID; }
      set { _mark1ID = value; }
    }
    private long _mark1Color = default(long);
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"mark1Color", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long mark1Color
    {
      get { return _mark1Color; }
      set { _mark1Color = value; }
    }
    private int _ladderMarkID = default(int);
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"ladderMarkID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ladderMarkID
    {
      get { return _ladderMarkID; }
      set { _ladderMarkID = value; }
    }
    private readonly global::System.Collections.Generic.List<long> _subOwnerIDs = new global::System.Collections.Generic.List<long>();
    /// <summary>
    /// Repeated field 20 of longs with no packing option, so each id is written with its own
    /// two-byte tag plus its varint; three ids take three tags. The same readonly-list append rule
    /// as players applies.
    /// </summary>
    [global::ProtoBuf.ProtoMember(20, Name=@"subOwnerIDs", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<long> subOwnerIDs
    {
      get { return _subOwnerIDs; }
    }
  
    private long _aceID = default(long);
    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"aceID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long aceID
    {
      get { return _aceID; }
      set { _aceID = value; }
    }
    private long _championID = default(long);
    [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"championID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long championID
    {
      get { return _championID; }
      set { _championID = value; }
    }
    private long _noblessID = default(long);
    [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"noblessID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long noblessID
    {
      get { return _noblessID; }
      set { _noblessID = value; }
    }
    private long _veteranID = default(long);
    [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"veteranID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long veteranID
    {
      get { return _veteranID; }
      set { _veteranID = value; }
    }
    /// <summary>
    /// Holds the raw data of any field whose number this contract does not declare; it is filled
    /// during reading and written back on the next serialize, so such fields pass through
    /// unchanged.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Explicit interface implementation, reachable only through IExtensible; with createIfMissing
    /// false it returns whatever extensionObject holds, possibly null, and with true it creates a
    /// store on first use.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
	
}
