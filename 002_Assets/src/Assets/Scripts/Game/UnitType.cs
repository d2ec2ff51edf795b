// TUnit.type
public enum UnitType
{
    PLAYER = 0,
    MONSTER = 1,
    NPC = 2,
    NPC_ENEMY = 3,
    NPC_FRIEND = 4,
    OBJECT = 5,
}
