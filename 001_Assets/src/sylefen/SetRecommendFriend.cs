/*
 * Holds one string userID under tag 1 as a protobuf-net message, with an extension store for
 * unknown tags.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SetRecommendFriend")]
    public class SetRecommendFriend : global::ProtoBuf.IExtensible
    {
        
        private string _userID = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// The ID travels as a length-prefixed string rather than a number, so any text is
        /// accepted; an empty ID leaves tag 1 out entirely.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userID", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string userID
        {
            get
            {
                return this._userID;
            }
            set
            {
                this._userID = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
