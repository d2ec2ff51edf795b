// 결과 패킷의 status 값
public static class LMPacketResult
{
    public const int SUCCESS = 0;

    public static bool isSuccess(int status)
    {
        return status == SUCCESS;
    }
}
