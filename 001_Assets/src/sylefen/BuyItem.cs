/*
 * Sends a purchase request as a protobuf-net message with eight fields under tags 1 to 8. The
 * dataID, option, param1 and eventBuy fields are int varints, param2, signedData and signature are
 * UTF-8 strings, and onestore is a bool. Every field is optional and is left off the wire while it
 * equals its declared default.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="BuyItem")]
    public class BuyItem : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Each string field starts at string.Empty so that it matches DefaultValue("") and stays
        /// unwritten until a value is set.
        /// </summary>
        private int _dataID;
        private int _option;
        private int _param1;
        private string _param2 = string.Empty;
        private int _eventBuy;
        private bool _onestore;
        private string _signedData = string.Empty;
        private string _signature = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// A dataID of 1001 becomes 08 E9 07, a two-byte varint after the key.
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

        /// <summary>
        /// The option has key byte 10; an option of 0 is omitted, and a negative option takes ten
        /// bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"option", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int option
        {
            get
            {
                return this._option;
            }
            set
            {
                this._option = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"param1", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int param1
        {
            get
            {
                return this._param1;
            }
            set
            {
                this._param1 = value;
            }
        }

        /// <summary>
        /// The param2 is length-delimited under key byte 22, so "x" becomes 22 01 78.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"param2", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string param2
        {
            get
            {
                return this._param2;
            }
            set
            {
                this._param2 = value;
            }
        }

        /// <summary>
        /// The eventBuy is sent under key byte 28 as a plain int varint, so 1 becomes 28 01.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"eventBuy", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int eventBuy
        {
            get
            {
                return this._eventBuy;
            }
            set
            {
                this._eventBuy = value;
            }
        }

        /// <summary>
        /// Only true is written, as 30 01; false matches the default and is skipped.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"onestore", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool onestore
        {
            get
            {
                return this._onestore;
            }
            set
            {
                this._onestore = value;
            }
        }

        /// <summary>
        /// The signedData is written under key byte 3A with a varint length prefix, so a string
        /// longer than 127 bytes needs a two-byte length.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(7, IsRequired=false, Name=@"signedData", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string signedData
        {
            get
            {
                return this._signedData;
            }
            set
            {
                this._signedData = value;
            }
        }

        /// <summary>
        /// The signature is written under key byte 42 and is omitted while it is still
        /// string.Empty.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(8, IsRequired=false, Name=@"signature", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string signature
        {
            get
            {
                return this._signature;
            }
            set
            {
                this._signature = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
