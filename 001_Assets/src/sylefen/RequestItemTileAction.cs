/*
 * Carries a string name on tag 1 plus two repeated lists, ints on tag 2 and floats on tag 3,
 * serialized by protobuf-net without packing.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="RequestItemTileAction")]
    public class RequestItemTileAction : global::ProtoBuf.IExtensible
    {
        
        private string _name = string.Empty;
        /// <summary>
        /// Both lists are readonly and created up front, so they are never null, and deserializing
        /// into an existing instance appends rather than replaces.
        /// </summary>
        private readonly List<int> _position = new List<int>();
        private readonly List<float> _playerPosition = new List<float>();
        private IExtension extensionObject;
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        [global::ProtoBuf.ProtoMember(2, Name=@"position", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> position
        {
            get
            {
                return this._position;
            }
        }
        /// <summary>
        /// FixedSize writes each float as four bytes with its own tag byte 0x1D, so three
        /// coordinates cost fifteen bytes; the list length is not constrained here.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name=@"playerPosition", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public List<float> playerPosition
        {
            get
            {
                return this._playerPosition;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
