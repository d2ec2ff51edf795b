/*
 * Declares a protobuf-net message whose layout comes entirely from the attributes: five optional
 * scalars, a repeated int list and a raw byte array. Scalars equal to their DefaultValue are left
 * out when writing. The field initializers restore those same values when a field is absent on
 * read, so each initializer and its DefaultValue must stay in step.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace sylefen
{
	[global::ProtoBuf.ProtoContract(Name="TField")]
	[global::System.Serializable]
	public class TField : global::ProtoBuf.IExtensible
	{
		private int _id = default(int);
		/// <summary>
		/// Readers match data by field number, not by name, so changing a number sends previously
		/// written bytes into another member or into the unknown-field store.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int id
		{
			get { return _id ; }
			set { _id= value; }
		}
		private string _name = "";
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string name
		{
			get { return _name ; }
			set { _name= value; }
		}
		private int _dataID = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"dataID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int dataID
		{
			get { return _dataID ; }
			set { _dataID= value; }
		}
		private string _fileName = "";
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"fileName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string fileName
		{
			get { return _fileName ; }
			set { _fileName= value; }
		}
		private int _flags = default(int);
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"flags", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int flags
		{
			get { return _flags ; }
			set { _flags= value; }
		}
		/// <summary>
		/// Getter-only, so protobuf-net appends decoded values to this instance. The list is
		/// unpacked, so each element carries its own key, and an empty list writes nothing.
		/// </summary>
		private readonly global::System.Collections.Generic.List<int> _itemTiles = new global::System.Collections.Generic.List<int>();
		[global::ProtoBuf.ProtoMember(6, Name=@"itemTiles", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> itemTiles
		{
			get { return _itemTiles; }
		}

		/// <summary>
		/// A null array is omitted; when set, the bytes are written as one length-prefixed field
		/// without conversion.
		/// </summary>
		private byte[] _itemTileBytes = default(byte[]);
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"itemTileBytes", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(byte[]))]
		public byte[] itemTileBytes
		{
			get { return _itemTileBytes; }
			set { _itemTileBytes = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
