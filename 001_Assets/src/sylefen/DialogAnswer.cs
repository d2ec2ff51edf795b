/*
 * A Protocol Buffers message, serialized by protobuf-net, that pairs a 64-bit targetID under tag 1
 * with an integer selection under tag 2. Zero values are not written, and unrecognized tags are
 * held in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="DialogAnswer")]
    public class DialogAnswer : global::ProtoBuf.IExtensible
    {
        
        private long _targetID;
        private int _selection;
        private IExtension extensionObject;
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"targetID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long targetID
        {
            get
            {
                return this._targetID;
            }
            set
            {
                this._targetID = value;
            }
        }

        /// <summary>
        /// Zero is the DefaultValue and is dropped on write, so a reader cannot tell an explicit 0
        /// from an absent field; both read back as 0.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"selection", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int selection
        {
            get
            {
                return this._selection;
            }
            set
            {
                this._selection = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
