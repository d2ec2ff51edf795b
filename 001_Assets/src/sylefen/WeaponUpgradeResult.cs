/*
 * Protobuf reply with one integer, result, in field 1; 0 is not written, so a zero result and an
 * empty payload decode the same.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="WeaponUpgradeResult")]
    public class WeaponUpgradeResult : global::ProtoBuf.IExtensible
    {
        
        private int _result;
        private IExtension extensionObject;
        /// <summary>
        /// Stored as a plain varint: result 1 encodes as 08 01, while a negative result takes ten
        /// bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"result", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get
            {
                return this._result;
            }
            set
            {
                this._result = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
