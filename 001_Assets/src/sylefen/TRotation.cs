/*
 * Declares a protobuf-net message of three required ints and a nested Type enum. Required members
 * are written on every serialization, even when zero. A default TRotation therefore still produces
 * three one-byte keys, each followed by a one-byte zero.
 */
using System;
using ProtoBuf;

namespace sylefen
{
	[global::ProtoBuf.ProtoContract(Name="TRotation")]
	[global::System.Serializable]
	public class TRotation : global::ProtoBuf.IExtensible
	{
		private int _dataID;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"dataID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int dataID
		{
			get { return _dataID; }
			set { _dataID = value; }
		}
		private int _rotationType;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"rotationType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int rotationType
		{
			get { return _rotationType; }
			set { _rotationType = value; }
		}
		private int _sort;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"sort", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int sort
		{
			get { return _sort; }
			set { _sort = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		/// <summary>
		/// The enum maps NORMAL to 0 and NEW to 1, while rotationType stays a plain int, so
		/// comparisons need a cast.
		/// </summary>
		[global::ProtoBuf.ProtoContract(Name="Type")]
		public enum Type
		{
			
			[global::ProtoBuf.ProtoEnum(Name=@"NORMAL", Value=0)]
			NORMAL = 0,
			[global::ProtoBuf.ProtoEnum(Name=@"NEW", Value=1)]
			NEW = 1,
		}
		
	}
}
