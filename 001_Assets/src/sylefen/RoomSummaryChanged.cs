/*
 * Defines a protobuf-net message carrying one optional string, summary, as wire field 1, encoded
 * as length-prefixed UTF-8. An empty summary equals the default and is not written, so a receiver
 * cannot tell an empty summary from a missing one, and both read back as the empty string.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="RoomSummaryChanged")]
    public class RoomSummaryChanged : global::ProtoBuf.IExtensible
    {
        
        private string _summary = string.Empty;
        private IExtension extensionObject;
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"summary", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string summary
        {
            get
            {
                return this._summary;
            }
            set
            {
                this._summary = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
