/// <summary>
/// Exposes ResourceItem's PRODUCT event item type under a GameConst name.
/// </summary>
public static class GameConst
{
    public static class EventItemType
    {
        public const ResourceItem.EventItemType PRODUCT = ResourceItem.EventItemType.PRODUCT;
    }
}
