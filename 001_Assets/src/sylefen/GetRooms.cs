/*
 * Request message with an int mode field and a repeated int list, both varint-encoded by
 * protobuf-net under field numbers 1 and 2; unknown fields land in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="GetRooms")]
    public class GetRooms : global::ProtoBuf.IExtensible
    {
        
        private int _speficMode;
        /// <summary>
        /// The list is not replaced, only added to: callers fill it through the getter. Because the
        /// member is not marked packed, each element goes out as its own field 2 entry, and an
        /// empty list writes nothing.
        /// </summary>
        private readonly List<int> _oldRooms = new List<int>();
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"speficMode", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int speficMode
        {
            get
            {
                return this._speficMode;
            }
            set
            {
                this._speficMode = value;
            }
        }

        [global::ProtoBuf.ProtoMember(2, Name=@"oldRooms", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> oldRooms
        {
            get
            {
                return this._oldRooms;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
