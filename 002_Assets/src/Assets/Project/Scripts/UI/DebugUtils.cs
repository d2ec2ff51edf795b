public static class DebugUtils
{
    // 개발용 짧은 알림
    public static void Toast(string message)
    {
        Utility.Log("[Toast] " + message);
    }
}
