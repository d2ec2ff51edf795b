// ResourceItem.type 값
public enum ItemType
{
    /// <summary>
    /// This takes its value from ResourceItem.Type.RIDE, so a change there changes RIDE.
    /// </summary>
    RIDE = ResourceItem.Type.RIDE,
}
