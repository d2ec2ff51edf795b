/*
 * Describes one public room entry in a protobuf-net message under fields 1 to 5: integer mode and
 * map, a team flag, a room count and a fast join id.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TPublicRoom")]
    public class TPublicRoom : global::ProtoBuf.IExtensible
    {
        public TPublicRoom() {}

        private int _mode = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        private int _map = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"map", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int map
        {
            get { return _map; }
            set { _map = value; }
        }
        /// <summary>
        /// isTeam is false unless the wire carries true, since false matches the DefaultValue and
        /// is never written.
        /// </summary>
        private bool _isTeam = default(bool);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"isTeam", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool isTeam
        {
            get { return _isTeam; }
            set { _isTeam = value; }
        }
        /// <summary>
        /// roomCount and fastJoinID are plain integers with no range check. 0 is both their default
        /// and the omitted value, so a sender cannot mark 0 as explicitly set.
        /// </summary>
        private int _roomCount = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"roomCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomCount
        {
            get { return _roomCount; }
            set { _roomCount = value; }
        }
        private int _fastJoinID = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"fastJoinID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int fastJoinID
        {
            get { return _fastJoinID; }
            set { _fastJoinID = value; }
        }
        /// <summary>
        /// Retains fields this class does not declare; Extensible.GetExtensionObject allocates the
        /// holder on first need only.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
