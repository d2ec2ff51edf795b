/// <summary>
/// Holds TileType, which separates tile sprites (0) from item sprites (1).
/// </summary>
public static class WorldSpecificFormatter
{
    // ResourceSprite.type
    public enum TileType
    {
        TILE = 0,
        ITEM = 1,
    }
}
