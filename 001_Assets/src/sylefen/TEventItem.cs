/*
 * Describes an event item for protobuf-net as message TEventItem: a long id plus three int fields,
 * dataID, eventID and eventCount, numbered 1 to 4 and all varint encoded. Zero values are not
 * written and read back as zero; any other field number in the input goes to extensionObject.
 */
namespace sylefen
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TEventItem")]
  public class TEventItem : global::ProtoBuf.IExtensible
	{
		public TEventItem() {}
		
		private long _id = default(long);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long id
		{
			get { return _id; }
			set { _id = value; }
		}
		private int _dataID = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"dataID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int dataID
		{
			get { return _dataID; }
			set { _dataID = value; }
		}
		private int _eventID = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"eventID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int eventID
		{
			get { return _eventID; }
			set { _eventID = value; }
		}
		private int _eventCount = default(int);
		/// <summary>
		/// eventCount is a signed int with no bounds check here; a negative count would still
		/// encode, as a ten-byte varint.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"eventCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int eventCount
		{
			get { return _eventCount; }
			set { _eventCount = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
