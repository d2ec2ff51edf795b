// 코트 색 = 팀 (TPlayerGame.team)
public static class CourtColor
{
    public const int Red = (int)TeamType.Red;
    public const int Blue = (int)TeamType.Blue;
}
