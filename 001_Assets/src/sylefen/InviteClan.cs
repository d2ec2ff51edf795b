/*
 * Request message with one string, userName, under field 1, serialized by protobuf-net.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="InviteClan")]
    public class InviteClan : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// No format or length rule is enforced here. Any string the caller sets, including null,
        /// is accepted, and an empty or null value is left off the wire, so the receiver reads "".
        /// </summary>
        private string _userName = string.Empty;
        private IExtension extensionObject;
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userName", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string userName
        {
            get
            {
                return this._userName;
            }
            set
            {
                this._userName = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
