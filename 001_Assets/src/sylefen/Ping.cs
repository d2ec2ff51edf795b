/*
 * Carries two time values, a float at tag 1 and a long at tag 2. Both are optional and skipped
 * when zero.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="Ping")]
    public class Ping : global::ProtoBuf.IExtensible
    {
        
        private float _time;
        private long _timeInMillis;
        private IExtension extensionObject;
        /// <summary>
        /// Written as four fixed bytes. A float keeps about seven significant digits, so large time
        /// values lose fractional precision, and 0f is not sent.
        /// </summary>
        [DefaultValue(0f)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"time", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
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
        /// A 64-bit varint: a value near 1.7e12 takes six bytes on the wire, and 0 is left out.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"timeInMillis", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long timeInMillis
        {
            get
            {
                return this._timeInMillis;
            }
            set
            {
                this._timeInMillis = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
