/*
 * A Protocol Buffers message for one unit, identified by a 64-bit unitID, with a boolean set flag
 * and X and Y direction floats under tags 1 to 4. protobuf-net writes each field only when it
 * differs from its DefaultValue, and unknown tags are kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="FixedDirection")]
    public class FixedDirection : global::ProtoBuf.IExtensible
    {
        
        private long _unitID;
        private bool _set;
        private float _directionX;
        private float _directionY;
        private IExtension extensionObject;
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

        /// <summary>
        /// The name set is only a contextual keyword in C#, so it compiles as a property name here.
        /// A value of false is never written.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"set", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool set
        {
            get
            {
                return this._set;
            }
            set
            {
                this._set = value;
            }
        }

        /// <summary>
        /// Each direction component is a 4-byte fixed32, with key 0x1D for X and 0x25 for Y. A
        /// component of exactly 0f is skipped, so a direction of (0, 1) writes only the Y entry.
        /// The class does not normalize or range-check the pair.
        /// </summary>
        [DefaultValue(0f)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"directionX", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public float directionX
        {
            get
            {
                return this._directionX;
            }
            set
            {
                this._directionX = value;
            }
        }

        [DefaultValue(0f)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"directionY", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public float directionY
        {
            get
            {
                return this._directionY;
            }
            set
            {
                this._directionY = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
