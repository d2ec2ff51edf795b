/*
 * Carries two repeated float fields, position at tag 1 and direction at tag 2, as get-only lists
 * that protobuf-net fills in place.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="MoveItemtileRequest")]
    public class MoveItemtileRequest : global::ProtoBuf.IExtensible
    {
        
        private readonly List<float> _position = new List<float>();
        private readonly List<float> _direction = new List<float>();
        private IExtension extensionObject;
        /// <summary>
        /// No length is enforced, so the lists may hold any number of floats. Each float is written
        /// unpacked as a tagged four-byte fixed32 value, so three floats take fifteen bytes
        /// including tags.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"position", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public List<float> position
        {
            get
            {
                return this._position;
            }
        }
        [global::ProtoBuf.ProtoMember(2, Name=@"direction", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public List<float> direction
        {
            get
            {
                return this._direction;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
