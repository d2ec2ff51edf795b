/*
 * Response message holding two repeated lists, TRoomStub entries under field 1 and TPublicRoom
 * entries under field 2, which protobuf-net reads and writes element by element.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="GetRoomsResult")]
    public class GetRoomsResult : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Both lists start empty and have no setter. A decoded message with neither field present
        /// yields two empty lists rather than null, and decoding appends to whatever the lists
        /// already contain.
        /// </summary>
        private readonly List<TRoomStub> _rooms = new List<TRoomStub>();
        private readonly List<TPublicRoom> _publicRooms = new List<TPublicRoom>();
        private IExtension extensionObject;
        [global::ProtoBuf.ProtoMember(1, Name=@"rooms", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TRoomStub> rooms
        {
            get
            {
                return this._rooms;
            }
        }
        [global::ProtoBuf.ProtoMember(2, Name=@"publicRooms", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<TPublicRoom> publicRooms
        {
            get
            {
                return this._publicRooms;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
