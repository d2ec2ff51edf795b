/*
 * Protobuf request carrying a block action (field 1) with a player's ID (field 2) and name (field
 * 3). Each field is left off the wire when it matches its default, so a request for BLOCK with
 * empty strings encodes to zero bytes, and decoding that empty payload yields BLOCK again because
 * the initializer and DefaultValue agree.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="WhisperBlockRequest")]
    public class WhisperBlockRequest : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// The initializer must match the DefaultValue below: since BLOCK is not written, a decoder
        /// relies on this initializer to restore BLOCK rather than the enum's zero value, which has
        /// no named member here.
        /// </summary>
        private BlockType _blockType = BlockType.BLOCK;
        private string _playerID = string.Empty;
        private string _playerName = string.Empty;
        private IExtension extensionObject;
        /// <summary>
        /// UNBLOCK encodes as 08 02; BLOCK writes nothing.
        /// </summary>
        [DefaultValue(BlockType.BLOCK)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"blockType", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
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

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"playerID", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string playerID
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

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"playerName", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string playerName
        {
            get
            {
                return this._playerName;
            }
            set
            {
                this._playerName = value;
            }
        }

        /// <summary>
        /// Numbering starts at 1 with no 0 member, so a zeroed BlockType is not a named value; this
        /// enum is a separate type from WhisperBlockResult.BlockType even though the numbers match.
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
