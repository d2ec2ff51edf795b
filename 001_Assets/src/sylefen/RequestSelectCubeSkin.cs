/*
 * Carries one 32-bit itemID under protobuf tag 1 for protobuf-net, omitted from the output when it
 * is zero.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="RequestSelectCubeSkin")]
    public class RequestSelectCubeSkin : global::ProtoBuf.IExtensible
    {
        
        private int _itemID;
        private IExtension extensionObject;
        /// <summary>
        /// TwosComplement varint: itemID 150 is sent as 0x08 then the two bytes 0x96 0x01, while a
        /// negative id would take ten bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"itemID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int itemID
        {
            get
            {
                return this._itemID;
            }
            set
            {
                this._itemID = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
