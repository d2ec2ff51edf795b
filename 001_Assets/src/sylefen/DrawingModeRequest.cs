/*
 * A Protocol Buffers message pairing an integer type (tag 1) with a string value (tag 2), read and
 * written by protobuf-net. The class performs no checks on either field, and unknown tags are kept
 * in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="DrawingModeRequest")]
    public class DrawingModeRequest : global::ProtoBuf.IExtensible
    {
        
        private int _type;
        /// <summary>
        /// It starts as string.Empty to match the DefaultValue, so an empty value is omitted on
        /// write and an absent tag 2 reads back as empty, not null.
        /// </summary>
        private string _value = string.Empty;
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

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
