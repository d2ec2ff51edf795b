// 부스 모드 동작 (BoothModeManagerBase.actionCount)
public static class BoothActiontType
{
    public const int Action1 = 1;
    public const int Action2 = 2;
}
