/*
 * Batches TShotSkill entries into one protobuf-net message as a repeated field under tag 1.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ShotMultiSkill")]
    public class ShotMultiSkill : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Readonly and exposed without a setter, so protobuf-net fills this same list by adding
        /// items during deserialization; an empty list writes nothing.
        /// </summary>
        private readonly List<TShotSkill> _skills = new List<TShotSkill>();
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, Name=@"skills", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TShotSkill> skills
        {
            get
            {
                return this._skills;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
