/*
 * Carries a pet change made of an optional nested TPet, an integer action and a dialog string, all
 * of them optional. Because pet defaults to null and is then omitted, a message can carry an
 * action or dialog without any pet.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="PetUpdated")]
    public class PetUpdated : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Null until set or until field 1 is decoded, so reading code should check it before use.
        /// </summary>
        private TPet _pet;
        private int _action;
        private string _dialog = string.Empty;
        private IExtension extensionObject;
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"pet", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TPet pet
        {
            get
            {
                return this._pet;
            }
            set
            {
                this._pet = value;
            }
        }
        /// <summary>
        /// An action of 0 is the default and is omitted on the wire.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"action", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int action
        {
            get
            {
                return this._action;
            }
            set
            {
                this._action = value;
            }
        }

        /// <summary>
        /// An empty dialog is not written. Decoding without field 3 leaves string.Empty.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"dialog", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string dialog
        {
            get
            {
                return this._dialog;
            }
            set
            {
                this._dialog = value;
            }
        }

        /// <summary>
        /// Unknown-field store, allocated only when asked for.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
