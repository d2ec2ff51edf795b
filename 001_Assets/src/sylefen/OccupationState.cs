/*
 * Carries a battle snapshot: an in-battle flag, a current-team integer and two float gauges, all
 * optional with zero-like defaults. protobuf-net skips any field still at its default. A state
 * with inBattle false, team 0 and both gauges at 0 therefore serializes to an empty body, and
 * decoding an empty body gives that same state.
 */
namespace sylefen
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    
    [Serializable(), ProtoContract(Name="OccupationState")]
    public class OccupationState : global::ProtoBuf.IExtensible
    {
        
        private bool _inBattle;
        private int _currentTeam;
        private float _redGauge;
        private float _blueGauge;
        private IExtension extensionObject;
        /// <summary>
        /// Only a true value is written; false is the default and is omitted.
        /// </summary>
        [DefaultValue((bool)false)]
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"inBattle", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool inBattle
        {
            get
            {
                return this._inBattle;
            }
            set
            {
                this._inBattle = value;
            }
        }

        /// <summary>
        /// Team 0 is the default, so it cannot be told apart on the wire from a team that was never
        /// set.
        /// </summary>
        [DefaultValue(0)]
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"currentTeam", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public int currentTeam
        {
            get
            {
                return this._currentTeam;
            }
            set
            {
                this._currentTeam = value;
            }
        }

        /// <summary>
        /// FixedSize makes each gauge a four-byte fixed32 field. A value of 0.5 costs five bytes
        /// including the one-byte tag, and 0f is omitted entirely.
        /// </summary>
        [DefaultValue(0f)]
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"redGauge", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public float redGauge
        {
            get
            {
                return this._redGauge;
            }
            set
            {
                this._redGauge = value;
            }
        }

        /// <summary>
        /// Same layout as redGauge under field 4, so both gauges are sent independently.
        /// </summary>
        [DefaultValue(0f)]
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"blueGauge", DataFormat=global::ProtoBuf.DataFormat.FixedSize)]
        public float blueGauge
        {
            get
            {
                return this._blueGauge;
            }
            set
            {
                this._blueGauge = value;
            }
        }

        /// <summary>
        /// Lazily created store for undeclared fields.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
}
