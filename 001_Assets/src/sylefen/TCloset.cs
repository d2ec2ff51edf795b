/*
 * Describes a closet entry: a required 64-bit closet ID, a required name, and five optional int
 * IDs for skin, wing, aura, name tag and chat balloon. Each optional ID defaults to 0 and is
 * omitted while it is 0, so an entry with only a skin set writes just three fields. The name
 * starts as null, unlike the empty-string defaults of the optional strings in the other messages.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="TCloset")]
    public class TCloset : global::ProtoBuf.IExtensible
    {
        
        private long _closetID;
        /// <summary>
        /// The name is null until assigned, since no initializer is given.
        /// </summary>
        private string _name;
        private int _skinID;
        private int _wingID;
        private int _auraID;
        private int _nameTagID;
        private int _chatBalloonID;
        private IExtension extensionObject;
        /// <summary>
        /// The closet ID is a long varint and, being required, is written even when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"closetID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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
        [global::ProtoBuf.ProtoMember(2, IsRequired=true, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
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
        /// The five appearance IDs follow one pattern: optional, default 0, int varint. For
        /// example, a skinID of 12 with the rest at 0 adds two bytes: tag 0x18, then 12.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"skinID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int skinID
        {
            get
            {
                return this._skinID;
            }
            set
            {
                this._skinID = value;
            }
        }
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"wingID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int wingID
        {
            get
            {
                return this._wingID;
            }
            set
            {
                this._wingID = value;
            }
        }
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"auraID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int auraID
        {
            get
            {
                return this._auraID;
            }
            set
            {
                this._auraID = value;
            }
        }
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"nameTagID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int nameTagID
        {
            get
            {
                return this._nameTagID;
            }
            set
            {
                this._nameTagID = value;
            }
        }
        /// <summary>
        /// Field 7 still has a one-byte tag (56), so any chatBalloonID from 1 to 127 costs two
        /// bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(7, IsRequired=false, Name=@"chatBalloonID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int chatBalloonID
        {
            get
            {
                return this._chatBalloonID;
            }
            set
            {
                this._chatBalloonID = value;
            }
        }
        /// <summary>
        /// Store for fields the contract does not declare, allocated on demand.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
