/*
 * Places a tile identifier at integer x and y, with integer scaleX and scaleY, in a protobuf-net
 * message of five varint fields numbered 1 to 5.
 */
namespace sylefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TItemTile")]
    public class TItemTile : global::ProtoBuf.IExtensible
    {
        public TItemTile() {}

        private int _tileID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"tileID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int tileID
        {
            get { return _tileID; }
            set { _tileID = value; }
        }
        /// <summary>
        /// Position fields default to 0 and are skipped at 0; a negative coordinate costs ten bytes
        /// on the wire because int varints are sign-extended.
        /// </summary>
        private int _x = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int x
        {
            get { return _x; }
            set { _x = value; }
        }
        private int _y = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int y
        {
            get { return _y; }
            set { _y = value; }
        }
        /// <summary>
        /// Scale defaults to 0, not 1. A fresh instance, or a message without fields 4 and 5,
        /// yields scaleX and scaleY of 0, so code that multiplies by them must set them explicitly.
        /// </summary>
        private int _scaleX = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"scaleX", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int scaleX
        {
            get { return _scaleX; }
            set { _scaleX = value; }
        }
        private int _scaleY = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"scaleY", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int scaleY
        {
            get { return _scaleY; }
            set { _scaleY = value; }
        }
        /// <summary>
        /// Stores fields outside numbers 1 to 5 so they are written back out; created lazily by
        /// Extensible.GetExtensionObject.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
