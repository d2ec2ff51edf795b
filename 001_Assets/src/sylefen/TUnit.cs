/*
 * Declares the protobuf-net message for a unit and four smaller messages it nests: base
 * (TUnitBase), assets (TUnitAssets), private (TUnitPrivate) and settings (TUnitSettings),
 * alongside TPet, TRide and TUnitMovePoint sub-messages. A unit is written or read as one tree.
 * Serializing the TUnit writes each non-null nested object as a length-prefixed sub-message inside
 * it, and reading fills the nested objects in the same pass. Optional scalars are skipped while
 * equal to their DefaultValue, and each field initializer matches that value so an absent field
 * reads back unchanged. Repeated members are getter-only lists that the reader appends to.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace sylefen
{
	[global::ProtoBuf.ProtoContract(Name="TUnit")]
	[global::System.Serializable]
	public class TUnit : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Encoded as a plain varint: an id of 300 takes two bytes, any negative id takes ten, and
		/// 0 is not written at all.
		/// </summary>
		private long _id = default(long);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long id
		{
			get { return _id ; }
			set { _id= value; }
		}
		private int _type = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int type
		{
			get { return _type ; }
			set { _type= value; }
		}
		private int _state = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int state
		{
			get { return _state ; }
			set { _state= value; }
		}
		/// <summary>
		/// Repeated, unpacked floats: each element is written as a one-byte key (field 4, wire type
		/// 5) plus four fixed bytes, so a three-element position costs 15 bytes. Nothing here fixes
		/// the element count; readers append whatever number of values the sender wrote.
		/// </summary>
		private readonly global::System.Collections.Generic.List<float> _position = new global::System.Collections.Generic.List<float>();
		[global::ProtoBuf.ProtoMember(4, Name=@"position", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public global::System.Collections.Generic.List<float> position
		{
			get { return _position; }
		}

		/// <summary>
		/// Same encoding as position under field 5; the two lists are serialized independently, so
		/// nothing keeps their lengths equal.
		/// </summary>
		private readonly global::System.Collections.Generic.List<float> _direction = new global::System.Collections.Generic.List<float>();
		[global::ProtoBuf.ProtoMember(5, Name=@"direction", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public global::System.Collections.Generic.List<float> direction
		{
			get { return _direction; }
		}

		/// <summary>
		/// An empty string equals the DefaultValue and is left out; setting null also writes
		/// nothing, so a reader sees the "" initializer rather than null.
		/// </summary>
		private string _name = "";
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string name
		{
			get { return _name ; }
			set { _name= value; }
		}
		private int _hp = default(int);
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int hp
		{
			get { return _hp ; }
			set { _hp= value; }
		}
		private int _maxHP = default(int);
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"maxHP", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int maxHP
		{
			get { return _maxHP ; }
			set { _maxHP= value; }
		}
		private int _level = default(int);
		/// <summary>
		/// Field numbers need not be contiguous; a new member must take a number not already used
		/// in this message, or its bytes would be read into the existing member.
		/// </summary>
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int level
		{
			get { return _level ; }
			set { _level= value; }
		}
		private int _exp = default(int);
		[global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int exp
		{
			get { return _exp ; }
			set { _exp= value; }
		}
		private int _maxEXP = default(int);
		[global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"maxEXP", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int maxEXP
		{
			get { return _maxEXP ; }
			set { _maxEXP= value; }
		}
		private int _enemyTag = default(int);
		/// <summary>
		/// From field 16 upward each key needs two varint bytes instead of one: enemyTag's key is
		/// 17 &lt;&lt; 3 = 136, which exceeds 127.
		/// </summary>
		[global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"enemyTag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int enemyTag
		{
			get { return _enemyTag ; }
			set { _enemyTag= value; }
		}
		private int _moveSpeed = default(int);
		/// <summary>
		/// Declared before field 18 but numbered 22; protobuf-net writes members in field-number
		/// order, so declaration order here does not change the bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"moveSpeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int moveSpeed
		{
			get { return _moveSpeed ; }
			set { _moveSpeed= value; }
		}
		/// <summary>
		/// Nested message, null by default and then omitted. When present it is written as a
		/// length-prefixed block. On read, a null property gets a new TUnitBase, and a repeated
		/// occurrence of field 18 merges into the existing instance rather than replacing it.
		/// </summary>
		private TUnitBase _base = default(TUnitBase);
		[global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"base", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(TUnitBase))]
		public TUnitBase @base
		{
			get { return _base ; }
			set { _base= value; }
		}

		private TUnitAssets _assets = default(TUnitAssets);
		[global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"assets", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(TUnitAssets))]
		public TUnitAssets assets
		{
			get { return _assets ; }
			set { _assets= value; }
		}

		/// <summary>
		/// The @ prefix only escapes the C# keyword; the wire name stays "private", and readers use
		/// field number 20.
		/// </summary>
		private TUnitPrivate _private = default(TUnitPrivate);
		[global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"private", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(TUnitPrivate))]
		public TUnitPrivate @private
		{
			get { return _private ; }
			set { _private= value; }
		}

		/// <summary>
		/// A settings object whose list is empty still writes a zero-length sub-message, which a
		/// reader turns into a non-null empty object, unlike leaving settings null.
		/// </summary>
		private TUnitSettings _settings = default(TUnitSettings);
		[global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"settings", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(TUnitSettings))]
		public TUnitSettings settings
		{
			get { return _settings ; }
			set { _settings= value; }
		}

		/// <summary>
		/// The -1 initializer and the DefaultValue of -1 must stay equal, because -1 is skipped on
		/// write and an absent field reads back as -1. If only DefaultValue became 0, a playerID of
		/// 0 would be skipped and then read back as -1. Writing -1 would cost 12 bytes (a two-byte
		/// key for field 23 plus a ten-byte negative varint), while 0 costs 3.
		/// </summary>
		private long _playerID = -1;
		[global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"playerID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(typeof(long), "-1")]
		public long playerID
		{
			get { return _playerID ; }
			set { _playerID= value; }
		}
		/// <summary>
		/// Same -1 convention as playerID: a tag of -1 is skipped on write and restored by the
		/// initializer on read, while 0 is an ordinary value that is written.
		/// </summary>
		private int _tag = -1;
		[global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"tag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(typeof(int), "-1")]
		public int tag
		{
			get { return _tag ; }
			set { _tag= value; }
		}
		/// <summary>
		/// Follows the same -1 default rule; any other value, including 0, is written.
		/// </summary>
		private int _visibleEnemyTag = -1;
		[global::ProtoBuf.ProtoMember(25, IsRequired = false, Name=@"visibleEnemyTag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(typeof(int), "-1")]
		public int visibleEnemyTag
		{
			get { return _visibleEnemyTag ; }
			set { _visibleEnemyTag= value; }
		}
		private int _flag = default(int);
		[global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"flag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int flag
		{
			get { return _flag ; }
			set { _flag= value; }
		}
		/// <summary>
		/// Initialized explicitly to 0, which matches default(int) in the DefaultValue, so 0 is
		/// omitted like the other int fields.
		/// </summary>
		private int _fieldID = 0;
		[global::ProtoBuf.ProtoMember(27, IsRequired = false, Name=@"fieldID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int fieldID
		{
			get { return _fieldID ; }
			set { _fieldID= value; }
		}
		/// <summary>
		/// Like the other message-typed members, null means absent; no TPet is created unless one
		/// is assigned or the reader meets field 28.
		/// </summary>
		private TPet _pet = null;
		[global::ProtoBuf.ProtoMember(28, IsRequired = false, Name=@"pet", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(TPet))]
		public TPet pet
		{
			get { return _pet ; }
			set { _pet= value; }
		}

		private int _maxSpeed = default(int);
		[global::ProtoBuf.ProtoMember(29, IsRequired = false, Name=@"maxSpeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int maxSpeed
		{
			get { return _maxSpeed ; }
			set { _maxSpeed= value; }
		}
		/// <summary>
		/// Uses the same -1 initializer and DefaultValue pair as playerID, so -1 round-trips
		/// without being written.
		/// </summary>
		private int _specialActionID = -1;
		[global::ProtoBuf.ProtoMember(30, IsRequired = false, Name=@"specialActionID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(typeof(int), "-1")]
		public int specialActionID
		{
			get { return _specialActionID ; }
			set { _specialActionID= value; }
		}
		/// <summary>
		/// Null unless assigned or read from field 31; written as a length-prefixed sub-message
		/// when set.
		/// </summary>
		private TRide _ride = null;
		[global::ProtoBuf.ProtoMember(31, IsRequired = false, Name=@"ride", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(TRide))]
		public TRide ride
		{
			get { return _ride ; }
			set { _ride= value; }
		}

		private int _duringCloset = default(int);
		[global::ProtoBuf.ProtoMember(32, IsRequired = false, Name=@"duringCloset", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int duringCloset
		{
			get { return _duringCloset ; }
			set { _duringCloset= value; }
		}
		/// <summary>
		/// A bool is a one-byte varint; false matches the default and is omitted.
		/// </summary>
		private bool _useFixedDirection = default(bool);
		[global::ProtoBuf.ProtoMember(33, IsRequired = false, Name=@"useFixedDirection", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool useFixedDirection
		{
			get { return _useFixedDirection ; }
			set { _useFixedDirection= value; }
		}
		/// <summary>
		/// Optional fixed-size floats: a nonzero value costs a two-byte key plus four bytes, and 0f
		/// is not written. The code does not tie these to useFixedDirection; both are serialized
		/// whenever nonzero.
		/// </summary>
		private float _fixedDirectionX = default(float);
		[global::ProtoBuf.ProtoMember(34, IsRequired = false, Name=@"fixedDirectionX", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float fixedDirectionX
		{
			get { return _fixedDirectionX ; }
			set { _fixedDirectionX= value; }
		}
		private float _fixedDirectionY = default(float);
		[global::ProtoBuf.ProtoMember(35, IsRequired = false, Name=@"fixedDirectionY", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float fixedDirectionY
		{
			get { return _fixedDirectionY ; }
			set { _fixedDirectionY= value; }
		}
		/// <summary>
		/// Repeated and unpacked, so each buff ID costs its own two-byte key for field 36 plus a
		/// varint; ten buffs with IDs below 128 take 30 bytes.
		/// </summary>
		private readonly global::System.Collections.Generic.List<int> _buffs = new global::System.Collections.Generic.List<int>();
		[global::ProtoBuf.ProtoMember(36, Name=@"buffs", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> buffs
		{
			get { return _buffs; }
		}

		/// <summary>
		/// A separate repeated field; the serializer keeps each list's own element order but does
		/// nothing to keep buffs and buffParams the same length.
		/// </summary>
		private readonly global::System.Collections.Generic.List<int> _buffParams = new global::System.Collections.Generic.List<int>();
		[global::ProtoBuf.ProtoMember(37, Name=@"buffParams", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> buffParams
		{
			get { return _buffParams; }
		}

		/// <summary>
		/// Each TUnitMovePoint is written as its own length-prefixed element under field 38.
		/// Reading appends new instances, so merging into a live unit adds points after the
		/// existing ones.
		/// </summary>
		private readonly global::System.Collections.Generic.List<TUnitMovePoint> _movePoints = new global::System.Collections.Generic.List<TUnitMovePoint>();
		[global::ProtoBuf.ProtoMember(38, Name=@"movePoints", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<TUnitMovePoint> movePoints
		{
			get { return _movePoints; }
		}

		private int _skillOnID = default(int);
		[global::ProtoBuf.ProtoMember(39, IsRequired = false, Name=@"skillOnID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int skillOnID
		{
			get { return _skillOnID ; }
			set { _skillOnID= value; }
		}
		/// <summary>
		/// State and UnitType define named integer values, but the state and type properties are
		/// plain ints, so comparisons need a cast; for example, (int)TUnit.State.Stunned gives
		/// 2048.
		/// </summary>
		[global::ProtoBuf.ProtoContract(Name=@"State")]
		public enum State
		{
			[global::ProtoBuf.ProtoEnum(Name=@"Stunned", Value=2048)]
			Stunned = 2048,
		}
		/// <summary>
		/// Prop has the value 5, so a unit whose type field holds 5 matches it after a cast.
		/// </summary>
		[global::ProtoBuf.ProtoContract(Name=@"UnitType")]
		public enum UnitType
		{
			[global::ProtoBuf.ProtoEnum(Name=@"Prop", Value=5)]
			Prop = 5,
		}
		/// <summary>
		/// Collects any field numbers this class does not declare, so an object read and then
		/// re-serialized writes them back out unchanged.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Every member is an optional int, so an all-zero object serializes to no bytes. When it is
	/// nested in TUnit, only the two-byte key for field 18 and a zero length byte remain.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name="TUnitBase")]
	[global::System.Serializable]
	public class TUnitBase : global::ProtoBuf.IExtensible
	{
		private int _dataID = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"dataID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int dataID
		{
			get { return _dataID ; }
			set { _dataID= value; }
		}
		private int _head = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"head", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int head
		{
			get { return _head ; }
			set { _head= value; }
		}
		private int _left = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"left", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int left
		{
			get { return _left ; }
			set { _left= value; }
		}
		private int _right = default(int);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"right", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int right
		{
			get { return _right ; }
			set { _right= value; }
		}
		private int _shoes = default(int);
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"shoes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int shoes
		{
			get { return _shoes ; }
			set { _shoes= value; }
		}
		private int _dress = default(int);
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"dress", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int dress
		{
			get { return _dress ; }
			set { _dress= value; }
		}
		private int _wing = default(int);
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"wing", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int wing
		{
			get { return _wing ; }
			set { _wing= value; }
		}
		private int _chatBalloon = default(int);
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"chatBalloon", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int chatBalloon
		{
			get { return _chatBalloon ; }
			set { _chatBalloon= value; }
		}
		private int _aura = default(int);
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"aura", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int aura
		{
			get { return _aura ; }
			set { _aura= value; }
		}
		private int _nameTag = default(int);
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"nameTag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int nameTag
		{
			get { return _nameTag ; }
			set { _nameTag= value; }
		}
		private int _ring = default(int);
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"ring", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int ring
		{
			get { return _ring ; }
			set { _ring= value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Two optional int counts; as in TUnitBase, a zero value is omitted, and a negative one would
	/// cost ten bytes as a varint.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name="TUnitAssets")]
	[global::System.Serializable]
	public class TUnitAssets : global::ProtoBuf.IExtensible
	{
		private int _gameMoney = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"gameMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int gameMoney
		{
			get { return _gameMoney ; }
			set { _gameMoney= value; }
		}
		private int _cashMoney = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"cashMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int cashMoney
		{
			get { return _cashMoney ; }
			set { _cashMoney= value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Five optional int fields numbered 1 to 5, each with a one-byte key; zeros are omitted.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name="TUnitPrivate")]
	[global::System.Serializable]
	public class TUnitPrivate : global::ProtoBuf.IExtensible
	{
		private int _skillPoint = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"skillPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int skillPoint
		{
			get { return _skillPoint ; }
			set { _skillPoint= value; }
		}
		private int _statAtt = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"statAtt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int statAtt
		{
			get { return _statAtt ; }
			set { _statAtt= value; }
		}
		private int _statDex = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"statDex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int statDex
		{
			get { return _statDex ; }
			set { _statDex= value; }
		}
		private int _statInt = default(int);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"statInt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int statInt
		{
			get { return _statInt ; }
			set { _statInt= value; }
		}
		private int _statVit = default(int);
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"statVit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int statVit
		{
			get { return _statVit ; }
			set { _statVit= value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::ProtoBuf.ProtoContract(Name="TUnitSettings")]
	[global::System.Serializable]
	public class TUnitSettings : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// The only member of TUnitSettings; deserializing appends IDs in the order they appear on
		/// the wire, and duplicate IDs are kept.
		/// </summary>
		private readonly global::System.Collections.Generic.List<int> _quickSkillIDs = new global::System.Collections.Generic.List<int>();
		[global::ProtoBuf.ProtoMember(1, Name=@"quickSkillIDs", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> quickSkillIDs
		{
			get { return _quickSkillIDs; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
