/*
 * A Protocol Buffers message, serialized by protobuf-net, holding an integer emblemID under tag 1
 * and a boolean unequip flag under tag 2. Fields equal to their DefaultValue are left off the
 * wire, and unknown tags go to the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="EquipEmblem")]
    public class EquipEmblem : global::ProtoBuf.IExtensible
    {
        
        private int _emblemID;
        private bool _unequip;
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"emblemID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int emblemID
        {
            get
            {
                return this._emblemID;
            }
            set
            {
                this._emblemID = value;
            }
        }

        /// <summary>
        /// False is the DefaultValue and is never written. True is written as key byte 0x10
        /// followed by the single varint byte 01.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"unequip", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool unequip
        {
            get
            {
                return this._unequip;
            }
            set
            {
                this._unequip = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
