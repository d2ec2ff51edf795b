/*
 * Sends a unit ID and a name as two required fields of a protobuf message.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="PetRename")]
    public class PetRename : global::ProtoBuf.IExtensible
    {
        
        private int _unitID;
        /// <summary>
        /// Starts as null, not string.Empty, so a new PetRename has no name until one is assigned.
        /// </summary>
        private string _name;
        private IExtension extensionObject;
        /// <summary>
        /// The unit ID is an int varint and is written even when 0.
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
        /// The name is written as a length-prefixed UTF-8 string.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired=true, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }
        /// <summary>
        /// Lazily allocated store for undeclared fields.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
