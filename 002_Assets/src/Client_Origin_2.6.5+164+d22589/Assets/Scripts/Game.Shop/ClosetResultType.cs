// ClosetResult.type
public enum ClosetResultType
{
    /// <summary>
    /// Explicit values make a ClosetResult.type of 0 cast to BUY_SUCCESS and 1 to UPDATE.
    /// </summary>
    BUY_SUCCESS = 0,
    UPDATE = 1,
}
