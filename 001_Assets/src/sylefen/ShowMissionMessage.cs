/*
 * Holds one mission string under tag 1 as a protobuf-net message, with an extension store for
 * unknown tags.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ShowMissionMessage")]
    public class ShowMissionMessage : global::ProtoBuf.IExtensible
    {
        
        private string _mission = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// Starts empty, and an empty mission is omitted from the output, so a reader gets the
        /// empty string rather than null for an absent field.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"mission", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string mission
        {
            get
            {
                return this._mission;
            }
            set
            {
                this._mission = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
