/*
 * A Protocol Buffers message, handled by protobuf-net, with an integer type, a 64-bit targetID,
 * three strings (name, image and content) and a repeated list of selection strings under tags 1 to
 * 6. Scalar and string fields equal to their DefaultValue are left off the wire, and unknown tags
 * are kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="Dialog")]
    public class Dialog : global::ProtoBuf.IExtensible
    {
        
        private int _type;
        private long _targetID;
        private string _name = string.Empty;
        private string _image = string.Empty;
        private string _content = string.Empty;
        /// <summary>
        /// The list is readonly and exposed through a getter only, so protobuf-net fills it by
        /// adding to this same list. Merging a second payload into the same instance appends to the
        /// entries already there instead of replacing them.
        /// </summary>
        private readonly List<string> _selections = new List<string>();
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"type", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Tag 2 is written as a varint of the two's-complement long, so a negative ID costs ten
        /// bytes and 0 is not written at all.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"targetID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long targetID
        {
            get
            {
                return this._targetID;
            }
            set
            {
                this._targetID = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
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

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"image", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string image
        {
            get
            {
                return this._image;
            }
            set
            {
                this._image = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"content", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
            }
        }

        /// <summary>
        /// With no IsPacked option, each string is written as its own length-delimited tag-6 entry,
        /// in list order. An empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name=@"selections", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<string> selections
        {
            get
            {
                return this._selections;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
