// 결과 화면이 구분하는 모드 번호
public enum ModeCategory
{
    /// <summary>
    /// Values are explicit and have gaps, so changing a number changes which mode it matches.
    /// </summary>
    DEATHMATCH = 14,
    ONIKILL = 15,
    KingOfTheHill = 16,
    RUNNING_MAN = 17,
    Booth_Raid = 24,
    Infinity = 27,
    EliteStronghold = 28,
    MagneticField = 29,
    GetMap = 31,
    PetRescue = 55,
    Halloween_Raid_Easy = 57,
    Halloween_Raid_Hard = 58,
    TUTORIAL = 100,
}
