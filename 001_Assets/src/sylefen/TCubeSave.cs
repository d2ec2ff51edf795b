/*
 * Holds four integer item identifiers in a protobuf-net message: one picked value and three
 * numbered slots. Each is written as a varint under field numbers 1 to 4, and a read fills a fresh
 * instance from whichever of those fields arrive.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TCubeSave")]
    public class TCubeSave : global::ProtoBuf.IExtensible
    {
        public TCubeSave() {}

        private int _pickedItemID = default(int);
        /// <summary>
        /// A value equal to its DefaultValue (0 here) is left out on write, and a missing field
        /// reads back as 0 from the initializer, so an explicit 0 and an absent slot look the same.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"pickedItemID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int pickedItemID
        {
            get { return _pickedItemID; }
            set { _pickedItemID = value; }
        }
        private int _itemID1 = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"itemID1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int itemID1
        {
            get { return _itemID1; }
            set { _itemID1 = value; }
        }
        private int _itemID2 = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"itemID2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int itemID2
        {
            get { return _itemID2; }
            set { _itemID2 = value; }
        }
        private int _itemID3 = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"itemID3", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int itemID3
        {
            get { return _itemID3; }
            set { _itemID3 = value; }
        }
        /// <summary>
        /// Keeps fields whose numbers this class does not declare, so they survive a read followed
        /// by a write; Extensible.GetExtensionObject creates the holder only when createIfMissing
        /// is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
