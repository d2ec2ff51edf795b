/*
 * Packs five signed integers into a protobuf-net message under tags 1 to 5, each written as a
 * varint only when it differs from zero; unknown fields read from a stream are kept in the
 * extension store and written back out.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="PutItemTile")]
    public class PutItemTile : global::ProtoBuf.IExtensible
    {
        
        private int _tileID;
        private int _x;
        private int _y;
        private int _scaleX;
        private int _scaleY;
        private IExtension extensionObject;
        /// <summary>
        /// TwosComplement means a plain varint: tileID 300 costs a tag byte 0x08 plus two value
        /// bytes, while zero is skipped entirely because it equals the DefaultValue.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"tileID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int tileID
        {
            get
            {
                return this._tileID;
            }
            set
            {
                this._tileID = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"x", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int x
        {
            get
            {
                return this._x;
            }
            set
            {
                this._x = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"y", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int y
        {
            get
            {
                return this._y;
            }
            set
            {
                this._y = value;
            }
        }

        /// <summary>
        /// A negative scale is sign-extended to ten varint bytes plus its tag, so negative values
        /// cost far more on the wire than small positive ones.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"scaleX", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int scaleX
        {
            get
            {
                return this._scaleX;
            }
            set
            {
                this._scaleX = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"scaleY", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int scaleY
        {
            get
            {
                return this._scaleY;
            }
            set
            {
                this._scaleY = value;
            }
        }

        /// <summary>
        /// With createIfMissing false this returns null when nothing has been stored; with true it
        /// allocates the store on first use and reuses it afterwards.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
