// 가운데 안내 문구의 깊이 (ShowCenterLabel)
public class CenterLabelDepth
{
    /// <summary>
    /// These are plain int constants, and an unset int depth is NORMAL.
    /// </summary>
    public const int NORMAL = 0;
    public const int RED_ANNOUNCEMENT = 1;
}
