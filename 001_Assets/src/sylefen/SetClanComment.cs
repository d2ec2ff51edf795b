/*
 * Defines a protobuf-net message with one optional string, comment, as wire field 1. An empty
 * comment equals the default and puts nothing on the wire, and the receiver then reads the empty
 * string from the field initializer. Undeclared fields are kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SetClanComment")]
    public class SetClanComment : global::ProtoBuf.IExtensible
    {
        
        private string _comment = string.Empty;
        private IExtension extensionObject;
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"comment", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string comment
        {
            get
            {
                return this._comment;
            }
            set
            {
                this._comment = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
