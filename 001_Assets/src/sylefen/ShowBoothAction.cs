/*
 * Wraps a single int actionCount under tag 1 as a protobuf-net message, with an extension store
 * for unknown tags.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ShowBoothAction")]
    public class ShowBoothAction : global::ProtoBuf.IExtensible
    {
        
        private int _actionCount;
        private IExtension extensionObject;
        /// <summary>
        /// No lower bound is applied, so a negative count is stored and sent as given; 0 matches
        /// the default and yields an empty body.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"actionCount", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int actionCount
        {
            get
            {
                return this._actionCount;
            }
            set
            {
                this._actionCount = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
