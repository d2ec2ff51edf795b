// TUnit.enemyTag
public enum ENEMY_TAG
{
    HUMAN = 0, // Mode19Manager_ICE: tag 0 thaws a frozen ally, Mode38 FIND_PET: tag 0 the master
    ZOMBIE = 1, // MovableUnit 2561: a human is infected by tag 1; Scene_Game 85: aooni music unless tag 1
    NPC = 2, // MiniGame_MealBattle: its NPC enemy gets tag 2; MovableUnit 3409 shows tag 2's names
}
