/*
 * Carries a data ID and a gift flag as a protobuf message read and written by protobuf-net. Both
 * fields are marked required, so the serializer writes them even when they hold 0 or false. Fields
 * this contract does not declare are kept in the extension object when the message is read, and
 * written back out.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="CashLimit")]
    public class CashLimit : global::ProtoBuf.IExtensible
    {
        
        private int _dataID;
        private bool _isGift;
        private IExtension extensionObject;
        /// <summary>
        /// TwosComplement sends the int as a plain varint, so an ID of 100 takes one byte after the
        /// tag, while -1 takes ten.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"dataID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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
        [global::ProtoBuf.ProtoMember(2, IsRequired=true, Name=@"isGift", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool isGift
        {
            get
            {
                return this._isGift;
            }
            set
            {
                this._isGift = value;
            }
        }
        /// <summary>
        /// Hands protobuf-net the unknown-field store, creating it only when createIfMissing is
        /// true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
