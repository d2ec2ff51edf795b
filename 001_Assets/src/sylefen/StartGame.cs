/*
 * Carries a fieldName string under tag 1 and an isSingleStart bool under tag 2 as a protobuf-net
 * message, with an extension store for unknown tags.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="StartGame")]
    public class StartGame : global::ProtoBuf.IExtensible
    {
        
        private string _fieldName = string.Empty;
        private bool _isSingleStart;
        private IExtension extensionObject;
        /// <summary>
        /// The name is sent as free text, with no check against any known set; an empty name is
        /// omitted and reads back as empty.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"fieldName", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string fieldName
        {
            get
            {
                return this._fieldName;
            }
            set
            {
                this._fieldName = value;
            }
        }

        /// <summary>
        /// Written only when true; a reader that gets no tag 2 sees false, the same as an explicit
        /// false.
        /// </summary>
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"isSingleStart", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool isSingleStart
        {
            get
            {
                return this._isSingleStart;
            }
            set
            {
                this._isSingleStart = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
