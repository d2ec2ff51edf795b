// TPet.state
public static class PetState
{
    /// <summary>
    /// Zero, matching the default value a C# int starts with.
    /// </summary>
    public const int NONE = 0;
    public const int SUMMON = 1;
}
