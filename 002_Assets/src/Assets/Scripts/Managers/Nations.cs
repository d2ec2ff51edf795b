/*
 * None is -1, so default(Nations) is KOREA, not None.
 */
namespace Global
{
    // 서비스 국가 (빌드/지역별).
    public enum Nations
    {
        None = -1,
        KOREA = 0,
        TAIWAN = 1,
        USA = 2,
        INTERNATIONAL = 3,
    }
}
