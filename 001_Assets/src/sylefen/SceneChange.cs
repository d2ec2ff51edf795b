/*
 * Names a scene by an integer in one required field, and declares a Type enum of fourteen scenes
 * numbered 1 to 14. The field is an int rather than Type, so the enum only serves for conversion:
 * casting 8 gives Lobby, while 0 or 15 decode without error but match no member.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SceneChange")]
    public class SceneChange : global::ProtoBuf.IExtensible
    {
        
        private int _scene;
        private IExtension extensionObject;
        /// <summary>
        /// Because the field is required, scene 0 is still sent. Values from 1 to 14 each fit in
        /// one varint byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired=true, Name=@"scene", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int scene
        {
            get
            {
                return this._scene;
            }
            set
            {
                this._scene = value;
            }
        }
        /// <summary>
        /// Each member gives its Value explicitly, so reordering the source does not change the
        /// wire numbers. A new member needs a number above 14 so that the existing numbers keep
        /// their meaning.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"Clan", Value=1)]
            Clan = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Collection", Value=2)]
            Collection = 2,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Friend", Value=3)]
            Friend = 3,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Game", Value=4)]
            Game = 4,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Init", Value=5)]
            Init = 5,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Lab", Value=6)]
            Lab = 6,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Loading", Value=7)]
            Loading = 7,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Lobby", Value=8)]
            Lobby = 8,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Login", Value=9)]
            Login = 9,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Logo", Value=10)]
            Logo = 10,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Notice", Value=11)]
            Notice = 11,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Ranking", Value=12)]
            Ranking = 12,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Setting", Value=13)]
            Setting = 13,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Shop", Value=14)]
            Shop = 14,
        }

        /// <summary>
        /// Store for fields the contract does not declare, created lazily.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
