namespace sylefen
{
    // TUnit.state bit flags (same bits as the game's UnitState)
    public static class UnitState
    {
        [global::ProtoBuf.ProtoContract(Name=@"state")]
        public enum state
        {
            /// <summary>
            /// Value must stay 128 to match 1 &lt;&lt; 7. Test the flag with state &amp; ICE.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"ICE", Value=128)]
            ICE = 1 << 7,
        }
    }

}
