/*
 * Pairs a text string under tag 1 with an int size under tag 2 in a protobuf-net message; neither
 * property checks its value.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ShowCenterLabel")]
    public class ShowCenterLabel : global::ProtoBuf.IExtensible
    {
        
        private string _text = string.Empty;
        private int _size;
        private IExtension extensionObject;
        /// <summary>
        /// Empty text cannot be told apart on the wire from unset text, since both match the
        /// DefaultValue and are omitted.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"text", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }

        /// <summary>
        /// A size of 0 is likewise omitted, so the receiver reads 0 whether or not the sender set
        /// it.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"size", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int size
        {
            get
            {
                return this._size;
            }
            set
            {
                this._size = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
