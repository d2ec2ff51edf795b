/*
 * Describes a buff applied to a unit as a protobuf-net message: a long unit number at tag 1, an
 * int buffID at tag 2, a float time at tag 3 and an int param1 at tag 4. Each field equal to its
 * default is not serialized, and a missing field reads back as that default.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="BuffAdded")]
    public class BuffAdded : global::ProtoBuf.IExtensible
    {
        
        private long _unitID;
        private int _buffID;
        private float _time;
        private int _param1;
        private IExtension extensionObject;
        /// <summary>
        /// Because the unitID is a long, values above the int range still round-trip; 300 is
        /// written as 08 AC 02.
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
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"buffID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int buffID
        {
            get
            {
                return this._buffID;
            }
            set
            {
                this._buffID = value;
            }
        }

        /// <summary>
        /// The time is written as a fixed 32-bit float under key byte 1D, always five bytes when
        /// present; 2.0 becomes 1D 00 00 00 40.
        /// </summary>
        [DefaultValue(0f)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"time", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public float time
        {
            get
            {
                return this._time;
            }
            set
            {
                this._time = value;
            }
        }

        /// <summary>
        /// The param1 has key byte 20, so 10 is written as 20 0A; a negative value takes ten varint
        /// bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"param1", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
