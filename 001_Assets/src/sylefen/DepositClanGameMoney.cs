/*
 * A Protocol Buffers message, read and written by protobuf-net, that carries one signed integer,
 * amount, under tag 1. Tags it does not know are kept in the extension object, so they survive
 * being written out again.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="DepositClanGameMoney")]
    public class DepositClanGameMoney : global::ProtoBuf.IExtensible
    {
        
        private int _amount;
        private IExtension extensionObject;
        /// <summary>
        /// Zero equals the DefaultValue, so it is left off the wire. A value of 300 writes key byte
        /// 0x08 followed by the varint bytes AC 02.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"amount", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int amount
        {
            get
            {
                return this._amount;
            }
            set
            {
                this._amount = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
