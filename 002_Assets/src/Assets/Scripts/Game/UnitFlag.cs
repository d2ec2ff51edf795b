// 유닛 플래그 비트 (TUnit.flag)
[System.Flags]
public enum UnitFlag
{
    CAN_RESPAWN = 1 << 0,
    SUICIDE = 1 << 1,
    HOST_ZOMBIE = 1 << 2,
}
