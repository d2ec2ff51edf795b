namespace sylefen
{
    // room mode numbers as the server sends them in TRoom.mode (Constants.ModeID)
    public static class MODE
    {
        /// <summary>
        /// Must equal the number the server sends; changing it breaks matching.
        /// </summary>
        public const int PLAZA = 18;
    }

}
