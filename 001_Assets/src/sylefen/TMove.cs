/*
 * Declares a protobuf-net message carrying an id, two float pairs, a field number, a state and a
 * speed, all optional. Each member is skipped on write while it equals zero, so an all-default
 * TMove serializes to zero bytes. Fields missing on read keep their zero initializers. Field
 * numbers this class does not declare are held in the extension object and written back out.
 */
using System;
using ProtoBuf;

namespace sylefen
{
	[global::ProtoBuf.ProtoContract(Name="TMove")]
	[global::System.Serializable]
	public class TMove : global::ProtoBuf.IExtensible
	{
		private long _id = default(long);
		/// <summary>
		/// A long varint: values 0 to 127 take one byte after the key, but any negative id takes
		/// ten.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long id
		{
			get { return _id ; }
			set { _id= value; }
		}
		private float _positionX = default(float);
		/// <summary>
		/// FixedSize float: a nonzero positionX costs one key byte (2 &lt;&lt; 3 | 5 = 21) plus
		/// four data bytes, whatever its magnitude.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"positionX", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float positionX
		{
			get { return _positionX ; }
			set { _positionX= value; }
		}
		private float _positionY = default(float);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"positionY", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float positionY
		{
			get { return _positionY ; }
			set { _positionY= value; }
		}
		private float _directionX = default(float);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"directionX", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float directionX
		{
			get { return _directionX ; }
			set { _directionX= value; }
		}
		private float _directionY = default(float);
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"directionY", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float directionY
		{
			get { return _directionY ; }
			set { _directionY= value; }
		}
		private int _fieldID = default(int);
		/// <summary>
		/// Stored as a varint like state and moveSpeed; negative values would take ten bytes, and
		/// zero is not written.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"fieldID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int fieldID
		{
			get { return _fieldID ; }
			set { _fieldID= value; }
		}
		private int _state = default(int);
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int state
		{
			get { return _state ; }
			set { _state= value; }
		}
		private int _moveSpeed = default(int);
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"moveSpeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int moveSpeed
		{
			get { return _moveSpeed ; }
			set { _moveSpeed= value; }
		}
		/// <summary>
		/// Created lazily by GetExtensionObject only when createIfMissing is true, so a message
		/// with no unknown fields keeps this null.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
