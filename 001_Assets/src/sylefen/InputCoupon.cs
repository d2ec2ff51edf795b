/*
 * Request message carrying one string, couponID, under field 1 for protobuf-net.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="InputCoupon")]
    public class InputCoupon : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Initialized to the empty string, so a decoded message without field 1 yields "" rather
        /// than null. An empty couponID equals the DefaultValue and is not written, which leaves
        /// the encoded body empty.
        /// </summary>
        private string _couponID = string.Empty;
        private IExtension extensionObject;
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"couponID", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string couponID
        {
            get
            {
                return this._couponID;
            }
            set
            {
                this._couponID = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
