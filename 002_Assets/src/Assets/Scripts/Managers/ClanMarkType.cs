// ResourceClanMark.type
public enum ClanMarkType
{
    /// <summary>
    /// Compared against ResourceClanMark.type; 0 is a mark and 1 is a background.
    /// </summary>
    MARK = 0,
    BACKGROUND = 1,
}
