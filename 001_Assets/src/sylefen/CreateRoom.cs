/*
 * Defines a protobuf-net request with a mode, name, secret and player limit in fields 1 to 4. Its
 * fields match the sub-room request one for one, so either class can deserialize the other's
 * bytes. Only the contract name differs, and protobuf-net does not write that name to the wire.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="CreateRoom")]
    public class CreateRoom : global::ProtoBuf.IExtensible
    {
        
        private int _mode;
        /// <summary>
        /// name and secret both default to empty and are skipped when empty. A request with only
        /// mode 1 set encodes as 0x08 0x01.
        /// </summary>
        private string _name = string.Empty;
        private string _secret = string.Empty;
        private int _playerLimit;
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"mode", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int mode
        {
            get
            {
                return this._mode;
            }
            set
            {
                this._mode = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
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

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"secret", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string secret
        {
            get
            {
                return this._secret;
            }
            set
            {
                this._secret = value;
            }
        }

        /// <summary>
        /// playerLimit is field 4 here, with key 0x20, so a limit of 8 is sent as 0x20 0x08. No
        /// upper or lower bound is checked.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"playerLimit", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int playerLimit
        {
            get
            {
                return this._playerLimit;
            }
            set
            {
                this._playerLimit = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
