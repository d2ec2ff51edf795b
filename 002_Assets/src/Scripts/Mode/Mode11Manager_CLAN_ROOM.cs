/// <summary>
/// Clan room mode that keeps the base mask settings but always turns the circle mask off.
/// </summary>
public class Mode11Manager_CLAN_ROOM : ModeManagerBase
{
    public Mode11Manager_CLAN_ROOM(Room room) : base(room)
    {
    }

    public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad,
        ref bool enableMask)
    {
        base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
        enableMask = false;
    }
}
