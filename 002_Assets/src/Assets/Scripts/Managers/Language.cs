namespace Global
{
    // 게임 언어. 서버에는 (int) 값으로 보낸다 (lang).
    public enum Language
    {
        KOREAN = 0,
        ENGLISH = 1,
        JAPANESE = 2,
        THAI = 3,
        CHINESE_TRADITIONAL = 4,
    }
}
