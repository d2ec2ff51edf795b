/*
 * A Protocol Buffers message pairing an integer status (tag 1) with a text message (tag 2),
 * serialized by protobuf-net. Fields left at their defaults are omitted on write, and unrecognized
 * tags go to the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="DestroyClanResult")]
    public class DestroyClanResult : global::ProtoBuf.IExtensible
    {
        
        private int _status;
        /// <summary>
        /// Because the initial value equals the DefaultValue, an empty message is never sent, and a
        /// missing one reads back as empty, not null.
        /// </summary>
        private string _message = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// A reader cannot tell an explicit 0 from an absent tag 1, since both yield 0. A negative
        /// status costs ten varint bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"status", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"message", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string message
        {
            get
            {
                return this._message;
            }
            set
            {
                this._message = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
