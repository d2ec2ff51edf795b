/*
 * Sends a unit ID alone in one required field. Even unit 0 is sent as field 1.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="PetNameColor")]
    public class PetNameColor : global::ProtoBuf.IExtensible
    {
        
        private int _unitID;
        private IExtension extensionObject;
        /// <summary>
        /// The unit ID is an int varint, so unit 300 takes two bytes after the tag.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"unitID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int unitID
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
        /// Unknown-field store, built only when protobuf-net asks for it.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
