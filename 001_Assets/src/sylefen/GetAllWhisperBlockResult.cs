/*
 * A Protocol Buffers message with two repeated fields, string names under tag 1 and integer levels
 * under tag 2, serialized by protobuf-net.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="GetAllWhisperBlockResult")]
    public class GetAllWhisperBlockResult : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Both lists are readonly and are filled in place during deserialization. Nothing in this
        /// class keeps their lengths equal or ties an entry in one list to the same index in the
        /// other.
        /// </summary>
        private readonly List<string> _names = new List<string>();
        private readonly List<int> _levels = new List<int>();
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, Name=@"names", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<string> names
        {
            get
            {
                return this._names;
            }
        }
        [global::ProtoBuf.ProtoMember(2, Name=@"levels", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> levels
        {
            get
            {
                return this._levels;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
