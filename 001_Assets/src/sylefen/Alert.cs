/*
 * Describes a typed text notice with two 64-bit parameters as a protobuf-net message. The type is
 * tag 1, the text is tag 2, and param1 and param2 are tags 3 and 4, all encoded as varints except
 * the string. Each field equal to its default is skipped when serializing.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="Alert")]
    public class Alert : global::ProtoBuf.IExtensible
    {
        
        private int _type;
        private string _text = string.Empty;
        private long _param1;
        private long _param2;
        private IExtension extensionObject;
        /// <summary>
        /// A type of 0 is the default and is not written; a type of 5 is sent as 08 05.
        /// </summary>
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

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"text", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }

        /// <summary>
        /// Both params are long and use TwosComplement, so small positive values stay short (param1
        /// = 1 is 18 01), while any negative value takes ten bytes.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"param1", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long param1
        {
            get
            {
                return this._param1;
            }
            set
            {
                this._param1 = value;
            }
        }

        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"param2", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long param2
        {
            get
            {
                return this._param2;
            }
            set
            {
                this._param2 = value;
            }
        }

        /// <summary>
        /// Unknown tags read from the wire are kept in this extension and written back out on the
        /// next serialization.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
