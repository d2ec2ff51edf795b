/*
 * Declares a protobuf-net message for a numbered set: a required setID, an optional name and a
 * repeated list of int IDs.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace sylefen
{
	[global::ProtoBuf.ProtoContract(Name="TSetItem")]
	[global::System.Serializable]
	public class TSetItem : global::ProtoBuf.IExtensible
	{
		private int _setID;
		/// <summary>
		/// Required, so setID is written even when 0, unlike setName, which is left out while it is
		/// empty.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"setID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int setID
		{
			get { return _setID; }
			set { _setID = value; }
		}
		private string _setName = "";
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"setName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string setName
		{
			get { return _setName; }
			set { _setName = value; }
		}
		/// <summary>
		/// Deserialization appends to this readonly list; each ID is written with its own key, and
		/// duplicates and order are kept as given.
		/// </summary>
		private readonly global::System.Collections.Generic.List<int> _itemIDs = new global::System.Collections.Generic.List<int>();
		[global::ProtoBuf.ProtoMember(3, Name=@"itemIDs", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> itemIDs
		{
			get { return _itemIDs; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
