/*
 * Protobuf message carrying one integer, dataID, in field 1; 0 is not written, so an empty payload
 * decodes as dataID 0.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="UseItem")]
    public class UseItem : global::ProtoBuf.IExtensible
    {
        
        private int _dataID;
        private IExtension extensionObject;
        /// <summary>
        /// Varint example: dataID 300 encodes as 08 AC 02, with the low seven bits 0x2C first and
        /// the continuation bit set.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"dataID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int dataID
        {
            get
            {
                return this._dataID;
            }
            set
            {
                this._dataID = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
