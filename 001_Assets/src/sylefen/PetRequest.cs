/*
 * Carries a type at tag 1 and one integer parameter at tag 2, plus two nested enums, PacketType
 * and Type, whose values do not overlap. Both properties are plain ints, so neither enum is
 * enforced during serialization.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="PetRequest")]
    public class PetRequest : global::ProtoBuf.IExtensible
    {
        
        private int _type;
        private int _param1;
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
        /// Varint with default 0, so a parameter of 0 is left out and an absent tag 2 reads as 0.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"param1", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int param1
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

        /// <summary>
        /// Declares only the values 1 and 3. Since 2 is not declared, an int value of 2 matches no
        /// member of this enum.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"PacketType")]
        public enum PacketType
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"SUMMON", Value=1)]
            SUMMON = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"UNSUMMON", Value=3)]
            UNSUMMON = 3,
        }

        /// <summary>
        /// Its values, 5 and 6, sit above both PacketType values, so the two enums share no number.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"EMOTION", Value=5)]
            EMOTION = 5,
            
            [global::ProtoBuf.ProtoEnum(Name=@"FEED", Value=6)]
            FEED = 6,
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
