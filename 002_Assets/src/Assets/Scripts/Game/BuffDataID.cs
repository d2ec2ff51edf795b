// 클라이언트가 따로 처리하는 버프의 데이터 ID (BuffNN_* 의 NN)
public enum BuffDataID
{
    AUTO_MOVE = 22,
    CONFUSION = 24,         // Buff24_ForceGoStraght: 앞으로만 간다
    REVERSE_CONTROL = 27,   // Buff27_DirectionFlip: 방향이 뒤집힌다
    CHANGESKIN = 23,
    DIRECTION_FLIP = 27,
    CHANGE_WING = 29,
}
