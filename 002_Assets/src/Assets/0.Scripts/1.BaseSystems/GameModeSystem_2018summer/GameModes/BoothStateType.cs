// 부스 모드 진행 단계 (BoothModeManagerBase.state)
public static class BoothStateType
{
    public const int GameReset = 0;
    public const int State1Start = 1;
    public const int State1Run = 2;
    public const int State2Start = 3;
    public const int State3Start = 4;
    public const int State3End = 7;         // the won result (State.RESULT_SUCCESS): Mode54's GameResult reads it, runs only at 6 and 7
    public const int GameResult = 6;
}
