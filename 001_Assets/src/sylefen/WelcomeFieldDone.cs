/*
 * Protobuf message carrying a single integer, fieldID, in field 1; it is dropped from the wire
 * when 0, so an empty payload decodes as fieldID 0.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="WelcomeFieldDone")]
    public class WelcomeFieldDone : global::ProtoBuf.IExtensible
    {
        
        private int _fieldID;
        private IExtension extensionObject;
        /// <summary>
        /// Varint example: fieldID 12 encodes as 08 0C, and values of 128 or more take two or more
        /// bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"fieldID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int fieldID
        {
            get
            {
                return this._fieldID;
            }
            set
            {
                this._fieldID = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
