/*
 * Protobuf message with a single text field; an empty token is not written, and decoding an empty
 * payload leaves pushToken as "" because of the initializer.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="UpdatePushToken")]
    public class UpdatePushToken : global::ProtoBuf.IExtensible
    {
        
        private string _pushToken = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// Field 1 is length-delimited: "abc" encodes as 0A 03 followed by the three UTF-8 bytes,
        /// and the length byte grows past 127 bytes of text.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"pushToken", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string pushToken
        {
            get
            {
                return this._pushToken;
            }
            set
            {
                this._pushToken = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
