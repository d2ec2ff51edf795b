// 디펜스 모드 유닛 퇴장 플래그 (HandleUnitLeft 의 flag)
[System.Flags]
public enum DefenseTileValue
{
    NONE = 0,
    NPC_COLLECT_GOODS = 1 << 0,
    NPC_COLLECT_SMELLITEM = 1 << 1,
}
