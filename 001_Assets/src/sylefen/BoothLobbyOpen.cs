/*
 * Carries a single mode integer as a protobuf-net message, tag 1 as a plain varint.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="BoothLobbyOpen")]
    public class BoothLobbyOpen : global::ProtoBuf.IExtensible
    {
        
        private int _mode;
        private IExtension extensionObject;
        /// <summary>
        /// A mode of 0 is the default and is not written; a mode of 2 goes out as 08 02.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"mode", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int mode
        {
            get
            {
                return this._mode;
            }
            set
            {
                this._mode = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
