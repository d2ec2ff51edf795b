/*
 * Carries one int flag under tag 1 as a protobuf-net message, with an extension store for unknown
 * tags.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SetOptionFlag")]
    public class SetOptionFlag : global::ProtoBuf.IExtensible
    {
        
        private int _flag;
        private IExtension extensionObject;
        /// <summary>
        /// The class neither masks nor checks the value; a flag of 0 matches the default and gives
        /// an empty message body.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"flag", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int flag
        {
            get
            {
                return this._flag;
            }
            set
            {
                this._flag = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
