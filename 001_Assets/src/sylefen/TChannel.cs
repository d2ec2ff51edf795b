/*
 * Describes a channel as a protobuf-net message with an int serverID under tag 1, an int type
 * under tag 2 and a name string under tag 3. Each value passes straight through to its backing
 * field.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TChannel")]
    public class TChannel : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Explicit parameterless constructor, so protobuf-net can create the instance with the
        /// field initializers applied.
        /// </summary>
        public TChannel() {}

        /// <summary>
        /// Initialized to default(int), which is 0, matching the DefaultValue, so an unset serverID
        /// is not written.
        /// </summary>
        private int _serverID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"serverID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int serverID
        {
            get { return _serverID; }
            set { _serverID = value; }
        }
        private int _type = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// Starts as the empty string rather than null, matching the DefaultValue, so an unset name
        /// writes no tag 3.
        /// </summary>
        private string _name = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
