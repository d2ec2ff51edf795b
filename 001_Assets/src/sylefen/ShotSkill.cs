/*
 * Describes a single shot as a protobuf-net message, under tags 1 to 6. It holds a long unitID, an
 * int skillID, two repeated float lists, a bool and an int arrowSkinID. The float lists are
 * created once and only their contents change, so callers add values rather than assign a new
 * list. The class enforces no element count on either list, so how many values make a position or
 * direction is up to the sender and receiver.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ShotSkill")]
    public class ShotSkill : global::ProtoBuf.IExtensible
    {
        
        private long _unitID;
        private int _skillID;
        /// <summary>
        /// Readonly so the list reference never changes; serialization reads it, and
        /// deserialization adds into it.
        /// </summary>
        private readonly List<float> _position = new List<float>();
        private readonly List<float> _direction = new List<float>();
        private bool _special;
        private int _arrowSkinID;
        private IExtension extensionObject;
        /// <summary>
        /// A long under TwosComplement covers the full 64-bit range, but large or negative IDs cost
        /// up to ten bytes on the wire.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"unitID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long unitID
        {
            get
            {
                return this._unitID;
            }
            set
            {
                this._unitID = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"skillID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int skillID
        {
            get
            {
                return this._skillID;
            }
            set
            {
                this._skillID = value;
            }
        }

        /// <summary>
        /// FixedSize writes each float as four bytes. Because the list is not packed, each element
        /// also carries its own one-byte tag, so three values take fifteen bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name=@"position", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public List<float> position
        {
            get
            {
                return this._position;
            }
        }
        [global::ProtoBuf.ProtoMember(4, Name=@"direction", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public List<float> direction
        {
            get
            {
                return this._direction;
            }
        }
        /// <summary>
        /// Omitted when false, so only shots with special set add two bytes to the message.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"special", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool special
        {
            get
            {
                return this._special;
            }
            set
            {
                this._special = value;
            }
        }

        /// <summary>
        /// Zero matches the DefaultValue and is not sent, so a receiver sees 0 whenever no skin ID
        /// was set.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"arrowSkinID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int arrowSkinID
        {
            get
            {
                return this._arrowSkinID;
            }
            set
            {
                this._arrowSkinID = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
