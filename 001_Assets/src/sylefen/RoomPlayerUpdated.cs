/*
 * Defines a protobuf-net message wrapping a single optional TPlayer as wire field 1, written as an
 * embedded message. A null player is not written, and a message received without that field leaves
 * player null, so handlers need a null check. Unknown fields are held in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="RoomPlayerUpdated")]
    public class RoomPlayerUpdated : global::ProtoBuf.IExtensible
    {
        
        private TPlayer _player;
        private IExtension extensionObject;
        [DefaultValue(null)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"player", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public TPlayer player
        {
            get
            {
                return this._player;
            }
            set
            {
                this._player = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
