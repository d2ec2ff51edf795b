/*
 * Maps an integer color identifier to a color code string in a two-field protobuf-net message.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TNickColor")]
    public class TNickColor : global::ProtoBuf.IExtensible
    {
        public TNickColor() {}

        private int _colorID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"colorID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int colorID
        {
            get { return _colorID; }
            set { _colorID = value; }
        }
        /// <summary>
        /// colorCode is stored as given, with no format check or parsing in this class; an unset
        /// code reads back as the initializer's value.
        /// </summary>
        private string _colorCode = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"colorCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string colorCode
        {
            get { return _colorCode; }
            set { _colorCode = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
