/*
 * Holds three optional fields, an int type, a float hp and an attacked flag, as a protobuf-net
 * message; each is skipped on the wire while it equals its zero default.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TSwitchInfo")]
    public class TSwitchInfo : global::ProtoBuf.IExtensible
    {
        public TSwitchInfo() {}

        private int _type = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// hp is written as a four-byte float whenever it differs from 0; no bound keeps it
        /// non-negative, so a value such as -3.5 is encoded unchanged.
        /// </summary>
        private float _hp = default(float);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"hp", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float hp
        {
            get { return _hp; }
            set { _hp = value; }
        }
        /// <summary>
        /// false is the default, so only true is sent.
        /// </summary>
        private bool _attacked = default(bool);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"attacked", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool attacked
        {
            get { return _attacked; }
            set { _attacked = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
