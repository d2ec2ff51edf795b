/*
 * Sends a name at tag 2 together with two integer fields, type at tag 1 and lang at tag 3, as an
 * optional protobuf message. Fields at their defaults are left out.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="NameCheck")]
    public class NameCheck : global::ProtoBuf.IExtensible
    {
        
        private int _type;
        private string _name = string.Empty;
        private int _lang;
        private IExtension extensionObject;
        /// <summary>
        /// Varint with default 0, so a type of 0 is not written and reads back as 0. The int
        /// accepts any value, since no enum constrains it here.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"type", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Starts empty to match DefaultValue(""), so an empty or null name is left off the wire
        /// and the receiver sees "". Strings are written UTF-8 encoded with a length prefix.
        /// </summary>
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

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"lang", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int lang
        {
            get
            {
                return this._lang;
            }
            set
            {
                this._lang = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
