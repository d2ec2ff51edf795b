/*
 * Defines a protobuf-net message with two mark slots, each an ID and a color integer, stored in
 * fields 1 to 4. The properties only read and write their backing fields, so no range checks
 * happen here. The serializer builds the wire form from the ProtoMember attributes. A value equal
 * to its DefaultValue of 0 is left off the wire, and a reader treats a missing field as 0. An
 * explicit 0 and an unset slot therefore look the same to the receiving side.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="ChangeClanMark")]
    public class ChangeClanMark : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Every backing field starts at 0, which matches its DefaultValue, so a new instance with
        /// nothing set serializes to an empty message.
        /// </summary>
        private int _mark0ID;
        private int _mark0Color;
        private int _mark1ID;
        private int _mark1Color;
        private IExtension extensionObject;
        /// <summary>
        /// mark0ID 7 is written as key byte 0x08 followed by 0x07. A negative ID costs ten bytes
        /// because TwosComplement sign-extends it to 64 bits.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"mark0ID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int mark0ID
        {
            get
            {
                return this._mark0ID;
            }
            set
            {
                this._mark0ID = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"mark0Color", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int mark0Color
        {
            get
            {
                return this._mark0Color;
            }
            set
            {
                this._mark0Color = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"mark1ID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int mark1ID
        {
            get
            {
                return this._mark1ID;
            }
            set
            {
                this._mark1ID = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"mark1Color", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int mark1Color
        {
            get
            {
                return this._mark1Color;
            }
            set
            {
                this._mark1Color = value;
            }
        }

        /// <summary>
        /// Holds fields whose numbers this class does not declare, so they survive a
        /// read-then-write round trip. With createIfMissing false the store may come back null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
