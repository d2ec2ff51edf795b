// 눈싸움 모드 스킬 데이터 ID
public enum SkillType
{
    SNOWFIGHT_THROW = 2300,
    SNOWFIGHT_RESET = 2301,
}
