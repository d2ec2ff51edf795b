/*
 * Carries one boolean flag, regenerate, as field 1 of a protobuf-net message.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ClearItemTiles")]
    public class ClearItemTiles : global::ProtoBuf.IExtensible
    {
        
        private bool _regenerate;
        private IExtension extensionObject;
        /// <summary>
        /// False equals the default and is not written, so the false case is an empty message. True
        /// encodes as 0x08 0x01. A reader that finds no field 1 leaves the flag false.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"regenerate", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool regenerate
        {
            get
            {
                return this._regenerate;
            }
            set
            {
                this._regenerate = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
