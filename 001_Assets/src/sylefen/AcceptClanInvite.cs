/*
 * Carries a single clan identifier as a protobuf-net message whose only field is tag 1, encoded as
 * a plain varint.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="AcceptClanInvite")]
    public class AcceptClanInvite : global::ProtoBuf.IExtensible
    {
        
        private long _clanID;
        private IExtension extensionObject;
        /// <summary>
        /// DefaultValue(0L) lets protobuf-net skip a clanID of 0 when writing, and a missing field
        /// reads back as 0; a value of 300 goes out as the bytes 08 AC 02.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"clanID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long clanID
        {
            get
            {
                return this._clanID;
            }
            set
            {
                this._clanID = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
