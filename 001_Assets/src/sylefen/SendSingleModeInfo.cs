/*
 * Defines a protobuf-net message wrapping one optional TSingleModeInfo as field 1, written as a
 * length-prefixed embedded message, with undeclared fields kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SendSingleModeInfo")]
    public class SendSingleModeInfo : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Starts null, and a null value is not written, so a message decoded without field 1
        /// leaves this null and readers must check it.
        /// </summary>
        private TSingleModeInfo _singleModeInfo;
        private IExtension extensionObject;
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"singleModeInfo", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TSingleModeInfo singleModeInfo
        {
            get
            {
                return this._singleModeInfo;
            }
            set
            {
                this._singleModeInfo = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
