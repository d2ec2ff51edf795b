/*
 * Carries a single string under protobuf tag 1, encoded by protobuf-net as UTF-8 with a length
 * prefix.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="Rename")]
    public class Rename : global::ProtoBuf.IExtensible
    {
        
        private string _name = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// An empty name equals the default and is not sent, so the reader sees "" whether the
        /// sender chose an empty string, null, or nothing.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
