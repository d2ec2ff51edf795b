/*
 * Carries a numbered prompt with an answer-type code, a message string and a list of answer
 * strings as a protobuf-net message with tags 1 to 4. The list field is read-only and repeated,
 * and the scalar fields are skipped while at their defaults.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="AskQuestion")]
    public class AskQuestion : global::ProtoBuf.IExtensible
    {
        
        private int _askID;
        private int _answerType;
        private string _message = string.Empty;
        /// <summary>
        /// The list is created once and never replaced, so callers fill it through the answers
        /// getter instead of assigning a new list.
        /// </summary>
        private readonly List<string> _answers = new List<string>();
        private IExtension extensionObject;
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

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"answerType", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int answerType
        {
            get
            {
                return this._answerType;
            }
            set
            {
                this._answerType = value;
            }
        }

        /// <summary>
        /// The message is length-delimited under key byte 1A and is omitted while it is still
        /// string.Empty.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"message", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string message
        {
            get
            {
                return this._message;
            }
            set
            {
                this._message = value;
            }
        }

        /// <summary>
        /// Each answer goes out as its own tag-4 entry, key byte 22; the list ["A","B"] becomes 22
        /// 01 41 22 01 42, and an empty list writes nothing. On reading, protobuf-net appends to
        /// the existing list, so merging into an instance that already holds answers adds to them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name=@"answers", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public List<string> answers
        {
            get
            {
                return this._answers;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
