// TUnit.enemyTag
public enum ENEMY_TAG
{
    NONE = 0,
    HUMAN = 1,
    ZOMBIE = 2,
    NPC = 3,
}
