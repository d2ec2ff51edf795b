/*
 * Sends two ints as a protobuf-net message: map under tag 1 and round under tag 2. Neither is
 * validated, and each is omitted while it equals 0.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SetGameSetting")]
    public class SetGameSetting : global::ProtoBuf.IExtensible
    {
        
        private int _map;
        private int _round;
        private IExtension extensionObject;
        /// <summary>
        /// Tag 1 is this field's identity on the wire, so renumbering it breaks decoding against
        /// any peer built from the same contract.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"map", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int map
        {
            get
            {
                return this._map;
            }
            set
            {
                this._map = value;
            }
        }

        /// <summary>
        /// The setter does no range check, so a negative round still serializes, costing ten bytes
        /// under TwosComplement.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"round", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int round
        {
            get
            {
                return this._round;
            }
            set
            {
                this._round = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
