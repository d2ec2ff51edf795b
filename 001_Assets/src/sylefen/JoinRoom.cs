/*
 * Request message with a long roomID, a secret string, a joinByInvite flag and a repeated int map
 * list under fields 1 to 4. protobuf-net writes the three scalars only when they differ from their
 * defaults and writes the list element by element.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="JoinRoom")]
    public class JoinRoom : global::ProtoBuf.IExtensible
    {
        
        private long _roomID;
        private string _secret = string.Empty;
        private bool _joinByInvite;
        /// <summary>
        /// Readonly and exposed only through a getter: callers add entries to it, and decoding
        /// appends to its current contents.
        /// </summary>
        private readonly List<int> _map = new List<int>();
        private IExtension extensionObject;
        [DefaultValue(0L)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"roomID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public long roomID
        {
            get
            {
                return this._roomID;
            }
            set
            {
                this._roomID = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"secret", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string secret
        {
            get
            {
                return this._secret;
            }
            set
            {
                this._secret = value;
            }
        }

        [DefaultValue(false)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"joinByInvite", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool joinByInvite
        {
            get
            {
                return this._joinByInvite;
            }
            set
            {
                this._joinByInvite = value;
            }
        }

        /// <summary>
        /// Not marked packed, so each int goes out as its own field 4 varint. A map of {3, -1}
        /// writes two entries, and the second is ten bytes long because -1 is sign-extended to 64
        /// bits.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name=@"map", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> map
        {
            get
            {
                return this._map;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
