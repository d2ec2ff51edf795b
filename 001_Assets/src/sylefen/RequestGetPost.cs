/*
 * Carries a single 32-bit postID under protobuf tag 1, written as a varint and omitted when zero.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="RequestGetPost")]
    public class RequestGetPost : global::ProtoBuf.IExtensible
    {
        
        private int _postID;
        private IExtension extensionObject;
        /// <summary>
        /// The range is int, so values above 2147483647 cannot be carried in this field.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"postID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int postID
        {
            get
            {
                return this._postID;
            }
            set
            {
                this._postID = value;
            }
        }

        /// <summary>
        /// Unknown fields are held here and written back on serialization.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
