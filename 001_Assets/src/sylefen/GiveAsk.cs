/*
 * Request message with one optional int field, askType, which protobuf-net encodes as a varint
 * under field 1.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="GiveAsk")]
    public class GiveAsk : global::ProtoBuf.IExtensible
    {
        
        private int _askType;
        private IExtension extensionObject;
        /// <summary>
        /// Leaving askType at 0 makes the whole message encode to zero bytes, because values equal
        /// to the DefaultValue are skipped; the receiving side then reads 0.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"askType", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int askType
        {
            get
            {
                return this._askType;
            }
            set
            {
                this._askType = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
