/*
 * Carries a type code and three integer lists (itemID, count and tier) in one protobuf-net
 * message. Each list goes out as its own repeated field, with one tag per element because none is
 * marked packed.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TGacha2")]
    public class TGacha2 : global::ProtoBuf.IExtensible
    {
        public TGacha2() {}

        private int _type = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// Nothing in this class keeps the three lists the same length or ties index i in one list
        /// to index i in another. Any such pairing is up to the code that fills and reads them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _itemID = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(2, Name=@"itemID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> itemID
        {
            get { return _itemID; }
        }

        /// <summary>
        /// Like the other lists, count has no setter, and a read into a reused instance appends to
        /// it, so clear it before reusing the object.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _count = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(3, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> count
        {
            get { return _count; }
        }

        private readonly global::System.Collections.Generic.List<int> _tier = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(4, Name=@"tier", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> tier
        {
            get { return _tier; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
