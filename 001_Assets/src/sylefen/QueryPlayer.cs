/*
 * Holds four signed integers and one string under tags 1 to 5 for protobuf-net; zero numbers and
 * empty strings are left off the wire and read back as the field initializers.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="QueryPlayer")]
    public class QueryPlayer : global::ProtoBuf.IExtensible
    {
        
        private int _type;
        /// <summary>
        /// The initializer matches the DefaultValue of "" below; if they differed, a value equal to
        /// the default would be skipped on write and the reader would see the initializer instead.
        /// </summary>
        private string _value = string.Empty;
        private int _accountType;
        private int _lang;
        private int _clientVersion;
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
        /// Setting value to null does not throw here; a null is simply not written, so after a
        /// round trip the reader holds string.Empty.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"value", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"accountType", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int accountType
        {
            get
            {
                return this._accountType;
            }
            set
            {
                this._accountType = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"lang", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int lang
        {
            get
            {
                return this._lang;
            }
            set
            {
                this._lang = value;
            }
        }

        /// <summary>
        /// clientVersion, like the other ints, is a varint: 1 fits in one byte after the tag byte
        /// 0x28, while 128 needs two.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"clientVersion", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int clientVersion
        {
            get
            {
                return this._clientVersion;
            }
            set
            {
                this._clientVersion = value;
            }
        }

        /// <summary>
        /// Unknown tags seen while reading land in extensionObject and are re-emitted on write.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
