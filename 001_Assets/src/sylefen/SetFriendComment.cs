/*
 * Wraps a single string under tag 1 as a protobuf-net message, with an extension store that keeps
 * unknown tags from the stream.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SetFriendComment")]
    public class SetFriendComment : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Initialized to empty so that an unset instance and one with empty text encode the same
        /// way, with tag 1 left out.
        /// </summary>
        private string _text = string.Empty;
        private IExtension extensionObject;
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"text", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
