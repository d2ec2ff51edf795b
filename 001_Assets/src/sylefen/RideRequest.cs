/*
 * Defines a protobuf-net message with two optional integers, type as field 1 and itemID as field
 * 2, and a nested PacketType enum that names LOAD as 1 and UNSUMMON as 2. A zero in either integer
 * matches its default and is not written.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="RideRequest")]
    public class RideRequest : global::ProtoBuf.IExtensible
    {
        
        private int _type;
        private int _itemID;
        private IExtension extensionObject;
        /// <summary>
        /// type is an int, not PacketType, so any number round-trips unchanged and callers must
        /// cast to compare it with LOAD or UNSUMMON.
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

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"itemID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int itemID
        {
            get
            {
                return this._itemID;
            }
            set
            {
                this._itemID = value;
            }
        }

        /// <summary>
        /// The ProtoEnum values pin each name to its wire number, so renaming a member keeps the
        /// encoding, while changing a Value does not.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"PacketType")]
        public enum PacketType
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"LOAD", Value=1)]
            LOAD = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"UNSUMMON", Value=2)]
            UNSUMMON = 2,
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
