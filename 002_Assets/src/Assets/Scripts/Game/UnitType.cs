// TUnit.type
public enum UnitType
{
    PLAYER = 0,
    MONSTER = 1,
    NPC = 2,
    NPC_ENEMY = MONSTER,    // ModeManager_Offline.CreateUnit: Scene_Game.CreateUnit makes them as MONSTER / NPC
    NPC_FRIEND = NPC,
    OBJECT = 5,
}
