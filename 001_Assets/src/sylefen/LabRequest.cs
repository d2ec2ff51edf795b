/*
 * Describes a request message with a single integer field, type, at protobuf tag 1, plus a nested
 * enum naming the values that field is expected to hold. protobuf-net reads and writes it from the
 * attributes alone.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="LabRequest")]
    public class LabRequest : global::ProtoBuf.IExtensible
    {
        
        private int _type;
        private IExtension extensionObject;
        /// <summary>
        /// Encoded as a varint. Because the declared default is 0, a zero value is not written and
        /// an absent field reads back as 0. A negative int costs ten bytes on the wire.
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

        /// <summary>
        /// Nothing links this enum to the int property, so a value such as 9 passes through
        /// serialization unchanged.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"RESEARCHING", Value=1)]
            RESEARCHING = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"RESEARCH_IMMEDIATELY", Value=2)]
            RESEARCH_IMMEDIATELY = 2,
            
            [global::ProtoBuf.ProtoEnum(Name=@"RESEARCH_RENEW", Value=3)]
            RESEARCH_RENEW = 3,
            
            [global::ProtoBuf.ProtoEnum(Name=@"UPGRADING", Value=4)]
            UPGRADING = 4,
            
            [global::ProtoBuf.ProtoEnum(Name=@"UPGRADE_IMMEDIATELY", Value=5)]
            UPGRADE_IMMEDIATELY = 5,
            
            [global::ProtoBuf.ProtoEnum(Name=@"BUY_ITEM", Value=6)]
            BUY_ITEM = 6,
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
