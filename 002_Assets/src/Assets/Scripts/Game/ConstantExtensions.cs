// 디펜스2 직업 스킬 판별 (스킬 데이터 ID 대역)
public static class ConstantExtensions
{
    /// <summary>
    /// Both ends are inclusive, so 1010 to 1019 covers ten IDs; when from is greater than to, every
    /// ID returns false.
    /// </summary>
    private static bool InRange(int skillID, int from, int to)
    {
        return skillID >= from && skillID <= to;
    }

    public static bool IsRangerCriticalSkill(int skillID)
    {
        return skillID == 1000;
    }

    public static bool IsRangerSlowSkill(int skillID)
    {
        return skillID == 1001;
    }

    /// <summary>
    /// Matches 1010 through 1019; IsFirmanSkill combines this band with the press band.
    /// </summary>
    public static bool IsFirmanSwingSkill(int skillID)
    {
        return InRange(skillID, 1010, 1019);
    }

    public static bool IsArcherSkill(int skillID)
    {
        return InRange(skillID, 1020, 1029);
    }

    /// <summary>
    /// Two separate bands are accepted, 1030–1039 and 1090–1099, so 1095 also counts as a medic
    /// skill.
    /// </summary>
    public static bool IsMedicSkill(int skillID)
    {
        return InRange(skillID, 1030, 1039) || InRange(skillID, 1090, 1099);
    }

    public static bool IsChairmanSkill(int skillID)
    {
        return InRange(skillID, 1040, 1049);
    }

    // 뒤치기: 1050 (뒤에서 맞으면 1051), 2005 (뒤에서 맞으면 2006)
    public static bool IsBackAttackerSkill(int skillID)
    {
        // Only these two exact IDs match; 1051 and 2006, mentioned above, return false.
        return skillID == 1050 || skillID == 2005;
    }

    public static bool IsSuperStarMikeSkill(int skillID)
    {
        return InRange(skillID, 1060, 1069);
    }

    public static bool IsHitmanWeakSkill(int skillID)
    {
        return skillID == 1070;
    }

    public static bool IsHitmanStrongSkill(int skillID)
    {
        return skillID == 1071;
    }

    public static bool IsSingersongwriterLoveSong(int skillID)
    {
        return InRange(skillID, 1080, 1089);
    }

    public static bool IsSwordManDashSkill(int skillID)
    {
        return InRange(skillID, 1150, 1159);
    }

    // 소방관 물대포: 누르는 동안 게이지(연료)를 쓰는 스킬
    public static bool IsPressSkill(this int skillID)
    {
        // Written as an extension, so callers can write skillID.IsPressSkill(); it matches 1100
        // through 1109.
        return InRange(skillID, 1100, 1109);
    }

    // 소방관 스킬 (휘두르기, 물대포)
    public static bool IsFirmanSkill(this int skillID)
    {
        // True for 1010–1019 or 1100–1109, so 1105 is true and 1050 is false.
        return IsFirmanSwingSkill(skillID) || IsPressSkill(skillID);
    }

    // 치어리더 응원 버프: 버프가 도는 동안 특수 동작을 쓸 수 없다
    public static bool IsCheerLeaderBuffSkill(this int skillID)
    {
        // The range is inclusive, from 1120 to 1129.
        return InRange(skillID, 1120, 1129);
    }
}
