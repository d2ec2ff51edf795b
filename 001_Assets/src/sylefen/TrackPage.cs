/*
 * Carries one page string under tag 1 as a protobuf-net message; it starts empty, and an empty
 * page is the declared default, so it is left out when serializing.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="TrackPage")]
    public class TrackPage : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Initialised to string.Empty so the getter returns an empty string, not null, until
        /// something assigns another value.
        /// </summary>
        private string _page = string.Empty;
        private IExtension extensionObject;
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"page", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string page
        {
            get
            {
                return this._page;
            }
            set
            {
                this._page = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
