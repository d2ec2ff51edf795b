/*
 * Sends two integers as a protobuf-net message, an askID at tag 1 and an answerButton at tag 2,
 * both as plain varints.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="AnswerQuestion")]
    public class AnswerQuestion : global::ProtoBuf.IExtensible
    {
        
        private int _askID;
        private int _answerButton;
        private IExtension extensionObject;
        /// <summary>
        /// An askID of 0 is skipped on the wire; 7 is written as 08 07.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"askID", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int askID
        {
            get
            {
                return this._askID;
            }
            set
            {
                this._askID = value;
            }
        }

        /// <summary>
        /// The answerButton has key byte 10, so a value of 1 is 10 01 and a value of 0 is omitted.
        /// A negative value takes ten bytes.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"answerButton", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int answerButton
        {
            get
            {
                return this._answerButton;
            }
            set
            {
                this._answerButton = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
