public static class Define
{
    // 로비 이벤트 종류 (lobbyEvent.type)
    public enum CUSTOM_LOBBY_EVENT_ID
    {
        /// <summary>
        /// The values are explicit and not contiguous: 3 is not used here.
        /// </summary>
        ANNIV3RD = 2,
        ANNIV4 = 4,
    }
}
