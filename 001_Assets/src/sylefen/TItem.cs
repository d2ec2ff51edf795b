/*
 * Holds one item record as protobuf-net message TItem: an id, a dataID, a count, an untilAt long,
 * a desc string and two prices. Field numbers are 1 and 3 to 8. Number 2 is declared by no member,
 * so a field 2 in incoming data maps to no property and ends up in extensionObject. Values equal
 * to their defaults, 0 or empty, are left out when writing.
 */
namespace sylefen
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TItem")]
  public class TItem : global::ProtoBuf.IExtensible
	{
		public TItem() {}
		
		private long _id = default(long);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long id
		{
			get { return _id; }
			set { _id = value; }
		}
		private int _dataID = default(int);
		/// <summary>
		/// dataID is field 3, not 2; the wire number, not the position in the class, identifies it,
		/// and changing it would make previously written bytes decode into the wrong member.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"dataID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int dataID
		{
			get { return _dataID; }
			set { _dataID = value; }
		}
		private int _count = default(int);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int count
		{
			get { return _count; }
			set { _count = value; }
		}
		private long _untilAt = default(long);
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"untilAt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long untilAt
		{
			get { return _untilAt; }
			set { _untilAt = value; }
		}
		private string _desc = string.Empty;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string desc
		{
			get { return _desc; }
			set { _desc = value; }
		}
		private int _price = default(int);
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int price
		{
			get { return _price; }
			set { _price = value; }
		}
		private int _cashPrice = default(int);
		/// <summary>
		/// price and cashPrice are separate fields 7 and 8; a reader that sees neither gets 0 for
		/// both.
		/// </summary>
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"cashPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int cashPrice
		{
			get { return _cashPrice; }
			set { _cashPrice = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
