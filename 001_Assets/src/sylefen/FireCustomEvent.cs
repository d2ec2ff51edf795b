/*
 * A Protocol Buffers message with an integer type under tag 1 and a repeated list of integer
 * params under tag 2, serialized by protobuf-net. The nested enum names one type value, and
 * CustomEvent.Type holds another. Because type is a plain int, an enum member must be cast to int
 * before it is assigned.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="FireCustomEvent")]
    public class FireCustomEvent : global::ProtoBuf.IExtensible
    {
        
        private int _type;
        private readonly List<int> _params = new List<int>();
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
        /// The list is unpacked, so each param is its own tag-2 varint, and each negative value
        /// takes ten bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name=@"params", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> @params
        {
            get
            {
                return this._params;
            }
        }
        [global::ProtoBuf.ProtoContract(Name=@"FireCustomEventType")]
        public enum FireCustomEventType
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"SPEED_HACK_REPORT", Value=1000)]
            SPEED_HACK_REPORT = 1000,
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
