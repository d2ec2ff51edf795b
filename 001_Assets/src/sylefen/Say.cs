/*
 * Defines a protobuf-net message of eight optional fields numbered 1 to 8: the integers type and
 * color, the 64-bit playerID and unitID, and the four strings unitName, targetName, text and
 * emoticonName. Each string starts empty and each number starts at zero, matching its
 * DefaultValue. Fields left at those values are not serialized, and an absent field decodes back
 * to the same value. Unknown fields are preserved through the extension object so they can be
 * written out again.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="Say")]
    public class Say : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Field initializers and DefaultValue attributes must stay in step. If _text started as
        /// anything other than the empty string, a message sent with an empty text would omit field
        /// 6 and decode to that start value instead of empty.
        /// </summary>
        private int _type;
        private long _playerID;
        private long _unitID;
        private string _unitName = string.Empty;
        private string _targetName = string.Empty;
        private string _text = string.Empty;
        private int _color;
        private string _emoticonName = string.Empty;
        private IExtension extensionObject;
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
        /// playerID and unitID are separate fields, so a message can carry both, one or neither; a
        /// zero in either is dropped from the wire and decodes as zero.
        /// </summary>
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"playerID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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

        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"unitID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long unitID
        {
            get
            {
                return this._unitID;
            }
            set
            {
                this._unitID = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"unitName", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string unitName
        {
            get
            {
                return this._unitName;
            }
            set
            {
                this._unitName = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"targetName", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string targetName
        {
            get
            {
                return this._targetName;
            }
            set
            {
                this._targetName = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"text", DataFormat=global::ProtoBuf.DataFormat.Default)]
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
        /// color is a plain int with no format imposed here. As a varint a value such as 0xFFFFFF
        /// takes four bytes, while a negative one takes ten.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(7, IsRequired=false, Name=@"color", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int color
        {
            get
            {
                return this._color;
            }
            set
            {
                this._color = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(8, IsRequired=false, Name=@"emoticonName", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string emoticonName
        {
            get
            {
                return this._emoticonName;
            }
            set
            {
                this._emoticonName = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
