/*
 * Bundles a repeated list of TEffect entries under tag 1 with a sound string under tag 2 in a
 * protobuf-net message, with an extension store for unknown tags.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ShowEffect")]
    public class ShowEffect : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Created once and never replaced, so merging a second stream into the same instance adds
        /// to the existing entries rather than replacing them.
        /// </summary>
        private readonly List<TEffect> _effects = new List<TEffect>();
        private string _sound = string.Empty;
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, Name=@"effects", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TEffect> effects
        {
            get
            {
                return this._effects;
            }
        }
        /// <summary>
        /// Encoded independently of the effects list, so a message may carry a sound with no
        /// effects, or effects with no sound.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"sound", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string sound
        {
            get
            {
                return this._sound;
            }
            set
            {
                this._sound = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
