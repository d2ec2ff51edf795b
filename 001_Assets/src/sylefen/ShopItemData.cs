/*
 * Declares a protobuf-net message with no fields of its own; whatever it receives is kept only in
 * the extension store and written back unchanged.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShopItemData")]
    public class ShopItemData : global::ProtoBuf.IExtensible
    {
        public ShopItemData() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
