// 방 모드 번호 (Room.mode)
public class RoomMode
{
    /// <summary>
    /// The numbers have gaps, so these values are not a range to loop over.
    /// </summary>
    public const int HORROR2 = 44;
    public const int BOOTH_MODE3_FASHION = 49;
    public const int RECORD = 66;
    public const int CATCH_MODE = 67;
    public const int OX_SURVIVAL = 68;
}
