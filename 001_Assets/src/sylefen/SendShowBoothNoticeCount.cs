/*
 * Defines a protobuf-net message with one optional integer, time, as wire field 1. The class
 * attaches no unit or range to it. A value of 0 is not written because it is the default, and it
 * decodes back as 0. Fields the class does not declare are kept in the extension object.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="SendShowBoothNoticeCount")]
    public class SendShowBoothNoticeCount : global::ProtoBuf.IExtensible
    {
        
        private int _time;
        private IExtension extensionObject;
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"time", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int time
        {
            get
            {
                return this._time;
            }
            set
            {
                this._time = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
