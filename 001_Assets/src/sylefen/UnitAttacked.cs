/*
 * Records one attack event as a protobuf-net message: two long unit ids, a skill id, damage, three
 * bool flags and two float lists for position and direction, under tags 1 to 9. Scalar fields rely
 * on C# zero defaults that match their DefaultValue attributes, so any field left at zero or false
 * is not serialized. The two lists are get-only and created with the object; deserialization
 * appends decoded floats into them, so reusing one instance for several reads grows them. No code
 * checks list lengths or ties damage to the flags.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="UnitAttacked")]
    public class UnitAttacked : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Both ids use DefaultValue(0L), a long literal that matches the long properties; an id of
        /// 0 is omitted and reads back as 0.
        /// </summary>
        private long _attackedID;
        private long _attackerID;
        private int _skillID;
        /// <summary>
        /// damage is a signed varint field; negative values are accepted and take ten bytes, and
        /// nothing here bounds it.
        /// </summary>
        private int _damage;
        private bool _isCritical;
        private bool _backAttacked;
        private bool _knockback;
        /// <summary>
        /// Each float is written as a fixed four-byte value with its own one-byte tag, so a
        /// three-element position costs fifteen bytes; readonly keeps the same list instance for
        /// the object's whole life.
        /// </summary>
        private readonly List<float> _position = new List<float>();
        private readonly List<float> _direction = new List<float>();
        private IExtension extensionObject;
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"attackedID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long attackedID
        {
            get
            {
                return this._attackedID;
            }
            set
            {
                this._attackedID = value;
            }
        }

        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"attackerID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long attackerID
        {
            get
            {
                return this._attackerID;
            }
            set
            {
                this._attackerID = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"skillID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"damage", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int damage
        {
            get
            {
                return this._damage;
            }
            set
            {
                this._damage = value;
            }
        }

        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"isCritical", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool isCritical
        {
            get
            {
                return this._isCritical;
            }
            set
            {
                this._isCritical = value;
            }
        }

        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"backAttacked", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool backAttacked
        {
            get
            {
                return this._backAttacked;
            }
            set
            {
                this._backAttacked = value;
            }
        }

        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(7, IsRequired=false, Name=@"knockback", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool knockback
        {
            get
            {
                return this._knockback;
            }
            set
            {
                this._knockback = value;
            }
        }

        [global::ProtoBuf.ProtoMember(8, Name=@"position", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public List<float> position
        {
            get
            {
                return this._position;
            }
        }
        [global::ProtoBuf.ProtoMember(9, Name=@"direction", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public List<float> direction
        {
            get
            {
                return this._direction;
            }
        }
        /// <summary>
        /// Lets protobuf-net store and fetch tags this class does not declare, so they survive a
        /// read and a later write.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
