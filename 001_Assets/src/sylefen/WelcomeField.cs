/*
 * Protobuf message describing entry into a field: the field data (1), a level (2), a separate unit
 * called me (3), a repeated list of units (4) and an observation flag (5). Scalars and nested
 * messages are skipped when they hold their defaults, and the units list is filled by protobuf-net
 * adding decoded elements to the existing list.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="WelcomeField")]
    public class WelcomeField : global::ProtoBuf.IExtensible
    {
        
        private TField _field;
        private int _level;
        private TUnit _me;
        /// <summary>
        /// Readonly and created with the object, so units is never null; an empty list writes no
        /// field 4.
        /// </summary>
        private readonly List<TUnit> _units = new List<TUnit>();
        private bool _observation;
        private IExtension extensionObject;
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"field", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TField field
        {
            get
            {
                return this._field;
            }
            set
            {
                this._field = value;
            }
        }

        /// <summary>
        /// Level 0 is not written; a missing field 2 decodes as 0.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"level", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int level
        {
            get
            {
                return this._level;
            }
            set
            {
                this._level = value;
            }
        }

        /// <summary>
        /// me travels in its own field 3, independent of the units list; it is null when the sender
        /// left it out.
        /// </summary>
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"me", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TUnit me
        {
            get
            {
                return this._me;
            }
            set
            {
                this._me = value;
            }
        }

        /// <summary>
        /// No setter: protobuf-net appends each decoded field 4 entry to this list, one
        /// length-delimited entry per unit. Decoding into an instance that already holds units adds
        /// to them rather than replacing them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name=@"units", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TUnit> units
        {
            get
            {
                return this._units;
            }
        }
        /// <summary>
        /// False is not written; an absent field 5 decodes as false.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"observation", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool observation
        {
            get
            {
                return this._observation;
            }
            set
            {
                this._observation = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
