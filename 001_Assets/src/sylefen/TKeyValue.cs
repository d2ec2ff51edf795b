/*
 * Stores one string key and one string value as a two-field protobuf-net message.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TKeyValue")]
    public class TKeyValue : global::ProtoBuf.IExtensible
    {
        public TKeyValue() {}

        /// <summary>
        /// Both strings start non-null from their initializers. A value equal to the DefaultValue
        /// is skipped on write and later comes from the initializer rather than the wire. Nothing
        /// here checks keys for uniqueness.
        /// </summary>
        private string _key = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
        private string _value = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
