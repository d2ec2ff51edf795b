/*
 * Holds a 64-bit playerID under tag 1 and a 32-bit reason under tag 2 for protobuf-net, each
 * optional and dropped from the output when zero.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ReportPlayer")]
    public class ReportPlayer : global::ProtoBuf.IExtensible
    {
        
        private long _playerID;
        private int _reason;
        private IExtension extensionObject;
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"playerID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long playerID
        {
            get
            {
                return this._playerID;
            }
            set
            {
                this._playerID = value;
            }
        }

        /// <summary>
        /// reason has no range check here, so any int, negative ones included, is accepted and
        /// written as a varint of up to ten bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"reason", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int reason
        {
            get
            {
                return this._reason;
            }
            set
            {
                this._reason = value;
            }
        }

        /// <summary>
        /// Preserves tags this class does not declare across a read and rewrite.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
