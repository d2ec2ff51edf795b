/*
 * Defines a protobuf-net request with an unsigned type, a 64-bit closet ID and a name in fields 1
 * to 3. A nested RequestType enum lists RENAME as 2 and CHANGE as 4. The type property is a plain
 * uint rather than the enum, so callers cast between the two. Any other number passes through
 * unchanged.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ClosetRequest")]
    public class ClosetRequest : global::ProtoBuf.IExtensible
    {
        
        private uint _type;
        private long _closetID;
        private string _name = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// 0 is neither enum member, but it is the default. A request whose type was never set
        /// carries no field 1 and reads back as 0.
        /// </summary>
        [DefaultValue(0U)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"type", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public uint type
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

        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"closetID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long closetID
        {
            get
            {
                return this._closetID;
            }
            set
            {
                this._closetID = value;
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

        /// <summary>
        /// The enum values are not consecutive. CHANGE stored in type encodes as 0x08 0x04.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"RequestType")]
        public enum RequestType
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"RENAME", Value=2)]
            RENAME = 2,
            
            [global::ProtoBuf.ProtoEnum(Name=@"CHANGE", Value=4)]
            CHANGE = 4,
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
