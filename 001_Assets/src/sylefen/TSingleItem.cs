/*
 * Pairs an itemID with an amount as a two-field protobuf-net message; both are optional varints
 * that are omitted when zero, and TSingleModeInfo holds a list of these as its inventory.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TSingleItem")]
    public class TSingleItem : global::ProtoBuf.IExtensible
    {
        public TSingleItem() {}

        private int _itemID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"itemID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int itemID
        {
            get { return _itemID; }
            set { _itemID = value; }
        }
        /// <summary>
        /// No sign check: a negative amount is accepted and, as a TwosComplement varint, takes ten
        /// bytes on the wire.
        /// </summary>
        private int _amount = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"amount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
