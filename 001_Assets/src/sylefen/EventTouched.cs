/*
 * A Protocol Buffers message holding an integer fieldID, a string name and a repeated list of
 * floats called position, under tags 1 to 3. It is serialized by protobuf-net, with unknown tags
 * kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="EventTouched")]
    public class EventTouched : global::ProtoBuf.IExtensible
    {
        
        private int _fieldID;
        private string _name = string.Empty;
        private readonly List<float> _position = new List<float>();
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"fieldID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int fieldID
        {
            get
            {
                return this._fieldID;
            }
            set
            {
                this._fieldID = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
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

        /// <summary>
        /// FixedSize stores each float as 4 raw bytes. With no IsPacked option, every element
        /// repeats its one-byte key 0x1D, so three floats take 15 bytes. Nothing here fixes the
        /// list's length, and merging into an existing instance appends to it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name=@"position", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public List<float> position
        {
            get
            {
                return this._position;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
