/// <summary>
/// Plain data holder for a room entry: server, room ID, mode, secret flags, follow type and channel
/// type.
/// </summary>
public class FollowRoom
{
    public FollowRoomType followRoomType;
    public int type;
    public long roomID;
    public int mode;
    public bool ignoreScret;
    public bool hasSecret;
    public int serverID = -1;

    /// <summary>
    /// Every field is assigned here, so serverID's -1 initializer is always overwritten;
    /// channelType is stored in type.
    /// </summary>
    public FollowRoom(int serverID, long roomID, int mode, bool ignoreScret, bool hasSecret = false, FollowRoomType followRoomType = FollowRoomType.ID, int channelType = 0)
    {
        this.serverID = serverID;
        this.roomID = roomID;
        this.mode = mode;
        this.ignoreScret = ignoreScret;
        this.hasSecret = hasSecret;
        this.followRoomType = followRoomType;
        this.type = channelType;
    }
}
