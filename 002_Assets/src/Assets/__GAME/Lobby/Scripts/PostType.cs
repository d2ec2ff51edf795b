// TPost.type
public enum PostType
{
    /// <summary>
    /// Explicit values make a type of 0 cast to NORMAL and 1 to COUPLE_ACCEPT.
    /// </summary>
    NORMAL = 0,
    COUPLE_ACCEPT = 1,
}
