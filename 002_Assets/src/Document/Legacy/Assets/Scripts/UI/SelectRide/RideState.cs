// TRide.state
public static class RideState
{
    /// <summary>
    /// Zero, the value a C# int holds until set.
    /// </summary>
    public const int NONE = 0;
    public const int RIDE = 1;
}
