/*
 * Same single-flag shape as ToggleAddFriendOption: enabled sits under tag 1 and is omitted while
 * false, so true encodes as two bytes, 0x08 0x01, and false as nothing.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ToggleInviteRoomOption")]
    public class ToggleInviteRoomOption : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Not initialised, so it relies on the C# zero value false, which matches the
        /// DefaultValue(false) attribute below.
        /// </summary>
        private bool _enabled;
        private IExtension extensionObject;
        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"enabled", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                this._enabled = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
