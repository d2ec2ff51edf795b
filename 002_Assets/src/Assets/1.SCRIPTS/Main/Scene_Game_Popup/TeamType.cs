// TPlayerGame.team
public enum TeamType
{
    /// <summary>
    /// Zero, so an unassigned TeamType field reads as None.
    /// </summary>
    None = 0,
    Red = 1,
    Blue = 2,
}
