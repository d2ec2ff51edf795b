/*
 * Defines a protobuf-net request with eight fields numbered 1 to 8: an account type, user ID,
 * password, name, email, device ID, language code and client version. All string fields start as
 * the empty string and all integers as 0, matching their DefaultValue attributes. Only fields the
 * caller sets to something else are written. The class does no validation or transformation, so
 * the strings travel as given, encoded as UTF-8.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="CreateAccount")]
    public class CreateAccount : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// A plain integer with no enum attached; whatever value the caller assigns is sent.
        /// </summary>
        private int _accountType;
        private string _userID = string.Empty;
        private string _password = string.Empty;
        private string _name = string.Empty;
        private string _email = string.Empty;
        private string _deviceID = string.Empty;
        private int _lang;
        private int _clientVersion;
        private IExtension extensionObject;
        /// <summary>
        /// accountType 0 equals the default and is not written, so the receiver sees the same thing
        /// as for an unset field.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"accountType", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int accountType
        {
            get
            {
                return this._accountType;
            }
            set
            {
                this._accountType = value;
            }
        }

        /// <summary>
        /// Field 2 is a length-prefixed string, and an empty userID is left out entirely.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"userID", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string userID
        {
            get
            {
                return this._userID;
            }
            set
            {
                this._userID = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"password", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string password
        {
            get
            {
                return this._password;
            }
            set
            {
                this._password = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"name", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"email", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string email
        {
            get
            {
                return this._email;
            }
            set
            {
                this._email = value;
            }
        }

        /// <summary>
        /// A null deviceID is skipped on write. After a round trip it comes back as the empty
        /// string, because the backing field of a newly read object starts empty.
        /// </summary>
        [DefaultValue("")]
        [global::ProtoBuf.ProtoMember(6, IsRequired=false, Name=@"deviceID", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public string deviceID
        {
            get
            {
                return this._deviceID;
            }
            set
            {
                this._deviceID = value;
            }
        }

        /// <summary>
        /// lang and clientVersion are varints. A clientVersion of 300 is written as key 0x40
        /// followed by 0xAC 0x02.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(7, IsRequired=false, Name=@"lang", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int lang
        {
            get
            {
                return this._lang;
            }
            set
            {
                this._lang = value;
            }
        }

        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(8, IsRequired=false, Name=@"clientVersion", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int clientVersion
        {
            get
            {
                return this._clientVersion;
            }
            set
            {
                this._clientVersion = value;
            }
        }

        /// <summary>
        /// Fields with numbers this class does not declare are kept here rather than lost when the
        /// object is read and written again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
