/*
 * Protobuf reply to a block action: a status (field 1), a text message (field 2), the block type
 * (field 3), a name (field 4) and a level (field 5). Defaults of 0, "" and BLOCK are omitted when
 * encoding and restored from the initializers when decoding, so an empty payload reads as status
 * 0, BLOCK, empty strings and level 0.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="WhisperBlockResult")]
    public class WhisperBlockResult : global::ProtoBuf.IExtensible
    {
        
        private int _status;
        private string _message = string.Empty;
        /// <summary>
        /// The initializer matches the DefaultValue so a missing field 3 comes back as BLOCK; both
        /// must change together, or an absent field would decode to something other than what was
        /// sent.
        /// </summary>
        private BlockType _blockType = BlockType.BLOCK;
        private string _name = string.Empty;
        private int _level;
        private IExtension extensionObject;
        /// <summary>
        /// Status 0 writes nothing; negative statuses take ten varint bytes under TwosComplement.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"status", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"message", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string message
        {
            get
            {
                return this._message;
            }
            set
            {
                this._message = value;
            }
        }

        /// <summary>
        /// Unlike the request, blockType sits in field 3 here, so UNBLOCK encodes as 18 02 (tag
        /// 0x18 = field 3, varint).
        /// </summary>
        [DefaultValue(BlockType.BLOCK)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"blockType", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public BlockType blockType
        {
            get
            {
                return this._blockType;
            }
            set
            {
                this._blockType = value;
            }
        }

        /// <summary>
        /// A missing field 4 decodes as "" because of the string.Empty initializer, never null.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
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

        /// <summary>
        /// Level 0 is not written; a sent 0 and an absent field 5 decode the same.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"level", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int level
        {
            get
            {
                return this._level;
            }
            set
            {
                this._level = value;
            }
        }

        /// <summary>
        /// A separate nested enum from WhisperBlockRequest.BlockType with the same numbers (BLOCK =
        /// 1, UNBLOCK = 2), so moving a value between the two types needs an explicit cast.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"BlockType")]
        public enum BlockType
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"BLOCK", Value=1)]
            BLOCK = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"UNBLOCK", Value=2)]
            UNBLOCK = 2,
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
