/*
 * Reports a player number, a state code and a float time as a protobuf-net message with tags 1 to
 * 3. Tags 1 and 2 are varints and the time is a fixed four-byte value.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="BoothStateChanged")]
    public class BoothStateChanged : global::ProtoBuf.IExtensible
    {
        
        private long _playerID;
        private int _state;
        private float _time;
        private IExtension extensionObject;
        /// <summary>
        /// The playerID is a long sent as a varint; 150 becomes 08 96 01.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"playerID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long playerID
        {
            get
            {
                return this._playerID;
            }
            set
            {
                this._playerID = value;
            }
        }
        /// <summary>
        /// A state of 0 is skipped on the wire, and 4 is written as 10 04.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"state", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int state
        {
            get
            {
                return this._state;
            }
            set
            {
                this._state = value;
            }
        }
        /// <summary>
        /// FixedSize writes the float as four little-endian IEEE bytes under key byte 1D, so 1.5
        /// becomes 1D 00 00 C0 3F; a time of 0 is omitted.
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

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
