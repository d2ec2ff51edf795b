/*
 * Runs a story tutorial made of four stages, each started by attacking one of the switch units on
 * the starting map. Start creates the map with a human player, places a switch unit on each
 * SWITCH_ map object, resets stage state and fades in the opening dialog. Attacking a switch calls
 * StartStage, which records the stage, its spawn point and its NPC, spawns that stage's ENEMY
 * units, and plays StageOpening to teleport the player and show the mission. Touching a GOAL
 * object records a clear and shows a closing dialog. Dialog actions and the skip button drive
 * respawns, camera moves and ReturnToHome, which calls ResetStage to destroy the stage units and
 * return to the waiting state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ModeManager_Tutorial_Story : ModeManager_Offline
{
    public ModeManager_Tutorial_Story(Room room) : base(room) {
    }

    #region CONSTANT
    private const int MAP_ID = 6001;
    private const float FADE_TIME = 1f;

    private const int PLAYER_UNIT_HUMAN = 1301;
    private const int MISSION_UNIT_ARCHER = 1302;
    private const int MISSION_UNIT_CHAIRMAN = 1303;
    private const int MISSION_UNIT_FIREMAN = 1304;
    private const int MISSION_UNIT_MEDIC_1 = 1305;
    private const int MISSION_UNIT_MEDIC_2 = 1306;

    private const int SWITCH_ARCHER_ID = 1011;
    private const int SWITCH_MEDIC_ID = 1012;
    private const int SWITCH_CHAIR_ID = 1013;
    private const int SWITCH_FIRE_ID = 1014;

    private const int NPC_ARCHER_ID = 5204;
    private const int NPC_MEDIC_ID = 5201;
    private const int NPC_CHAIR_ID = 5200;
    private const int NPC_FIRE_ID = 5203;

    private const string ENEMY_PREF = "ENEMY";
    private const string EXIT_OBJECT = "EXIT";
    private const string SWITCH_ARCHER_NAME = "SWITCH_C";
    private const string SWITCH_MEDIC_NAME = "SWITCH_D";
    private const string SWITCH_CHAIR_NAME = "SWITCH_E";
    private const string SWITCH_FIRE_NAME = "SWITCH_F";
    private const string SPAWN_ARCHER = "SPAWN_1";
    private const string SPAWN_FIREMAN = "SPAWN_4";
    private const string SPAWN_CHAIRMAN = "SPAWN_3";
    private const string SPAWN_MEDIC = "SPAWN_2";
    private const string GOAL = "GOAL";
    #endregion CONSTANT

    #region PRIVATE_MEMBER_VAR
    /// <summary>
    /// Stage in progress, NULL between stages. OnClickSkipBtn, Goal, Update and the per-stage
    /// dialog switches all branch on it.
    /// </summary>
    private STAGE _curStage                         = STAGE.NULL;
    /// <summary>
    /// Spawn marker of the current stage. StageOpening and RespawnMyPlayer need it set by
    /// StartStage, and ResetStage clears it.
    /// </summary>
    private GameObject _curSpawnPos;
    private MovableUnit _curNPCUnit;
    /// <summary>
    /// Last coroutine started by StartStage or by a ReturnToHome dialog action, kept so the skip
    /// button can stop it.
    /// </summary>
    private Coroutine _playingCoroutine;

    /// <summary>
    /// Stages recorded by GOAL touches. It is never cleared, so it accumulates across resets, and
    /// ReturnToHome compares its size with STAGE.COUNT.
    /// </summary>
    private List<STAGE> _clearsStage                = new List<STAGE>();
    /// <summary>
    /// Units spawned for the current stage; ResetStage destroys them and empties the list.
    /// </summary>
    private List<MovableUnit> _stageUnits           = new List<MovableUnit>();

    /// <summary>
    /// Number of skip-button presses over the whole session; it is only ever incremented.
    /// </summary>
    private int _skipCount                          = 0;
    #endregion PRIVATE_MEMBER_VAR

    public override void Start() {
        this.CreateUnitAndMap(PLAYER_UNIT_HUMAN, MAP_ID, true, false);
        // Switches must exist before any stage can start, because stages begin only when a switch
        // unit is attacked.
        this.SpawnSwitch();

        this.ResetStage();
        this.StartCoroutine(this.Opening());
    }

    public override void RefreshGUI() {
        Scene_Game.Get().macroPanel.SetActive(false);
        Scene_Game.Get().waitingPanel.SetActive(false);
        Utility.SetActive(Scene_Game.Get().playersPanel, false);
        Utility.SetActive(Scene_Game.Get().chattingManager, false);
        Scene_Game.Get().gameTopPanel.SetActive(false);

        this.SetController(false);
        this.SetSkillButtons(false);
    }

    /// <summary>
    /// Each frame, the mission panel is shown only while both the common panel and the controller
    /// are active. The fireman panel additionally requires the FIREMAN stage.
    /// </summary>
    public override void Update(float dt) {
        base.Update(dt);

        if (Utility.IsActive(Scene_Game.Get().commonPanel) && Utility.IsActive(Scene_Game.Get().controller)) {
            Utility.SetActive(Scene_Game.Get().missionPanel, true);
            Utility.SetActive(Scene_Game.Get().defense2Fireman, this._curStage == STAGE.FIREMAN);
        } else {
            Utility.SetActive(Scene_Game.Get().missionPanel, false);
            Utility.SetActive(Scene_Game.Get().defense2Fireman, false);
        }
    }

    public override void HandleMapObjectTouched(MapData.MapObject mapObject, ResourceSkill skill = null) {
        base.HandleMapObjectTouched(mapObject, null);

        if (mapObject.name.Equals(EXIT_OBJECT)) {
            this.Exit();
        } else if (mapObject.name.StartsWith(GOAL)) {
            if (!this._clearsStage.Contains(this._curStage))
                this._clearsStage.Add(this._curStage);
            this.Goal();
        }
    }

    public override void HandleUnitTouched(MovableUnit unit) {
        base.HandleUnitTouched(unit);

        // Revives a MISSION_UNIT_MEDIC_2 unit that StartStage flagged as down: touching it clears
        // the flag, starts its healing state and plays the medic sound. Units that are not flagged
        // are ignored.
        if ((unit.resourceUnit == MISSION_UNIT_MEDIC_2) && unit.isDefense2Die) {
            unit.SetDefense2Die(false);
            unit.SetMedicHealing(true);
            AudioController.Play("SE_MEDIC");
        }
    }

    public override bool HandleUnitAttacked(MovableUnit attacker, MovableUnit attacked, int skillId) {
        // Returns false only when the base rejects the attack; otherwise it returns true whatever
        // was hit.
        if (!base.HandleUnitAttacked(attacker, attacked, skillId))
            return false;

        if (attacked.isMe) {
            this.HandleMyPlayerAttacked();
            return true;
        } else if (this.IsSwitch(attacked.resourceUnit)) {
            this.StartStage(attacked.resourceUnit);
            return true;
        }

        return true;
    }

    public override void HandleDialogAction(ResourceDialog dialog, int selection) {
        base.HandleDialogAction(dialog, selection);

        // A selection of -1 selects the dialog's own action.
        ResourceDialog.Action action = selection == -1 ? dialog.action : dialog.selections[selection].action;
        
        if (action == ResourceDialog.Action.ExitGame) {
            Scene_Game.Get().OnClickSkipCredits();
        } else if (action == ResourceDialog.Action.CameraToNPC) {
            // Needs _curNPCUnit, which StartStage sets from GetUnitByDataID and ResetStage clears.
            Scene_Game.Get().followCamera.SetTarget(this._curNPCUnit.gameObject);
        } else if (action == ResourceDialog.Action.CameraReset) {
            Scene_Game.Get().followCamera.SetTarget(null);
        } else if (action == ResourceDialog.Action.Respawn) {
            this.RespawnMyPlayer();
        } else if (action == ResourceDialog.Action.ReturnToHome) {
            // Stored so that a later skip can stop this return.
            this._playingCoroutine = this.StartCoroutine(this.ReturnToHome());
        }
    }

    /// <summary>
    /// Every press counts toward the easter egg in ReturnToHome. Outside a stage the base skip
    /// handling runs. Inside a stage, any stored coroutine is stopped first so it cannot keep
    /// fading, moving or re-enabling controls alongside the new return home.
    /// </summary>
    public override void OnClickSkipBtn() {
        this._skipCount++;

        // The skip button is hidden here and shown again by ResetStage.
        scene.skipCreditBtn.SetActive(false);
        scene.followCamera.SetTarget(null);
        Utility.SetActive(scene.npcDialog, false);

        if (this._curStage == STAGE.NULL)
            base.OnClickSkipBtn();
        else {
            if (this._playingCoroutine != null) {
                this.StopCoroutine(this._playingCoroutine);
                this._playingCoroutine = null;
            }
            this.StartCoroutine(this.ReturnToHome());
        }
    }

    /// <summary>
    /// Returns the same track whatever nearZombie is.
    /// </summary>
    public override string GetModeMusic(bool nearZombie) {
        return "BGM_INFECTION";
    }

    //PRIVATE METHOD
    private void StartStage(int switchID) {
        // Maps a switch ID to its stage. curUnitId holds the skill the player equips for that
        // stage (1000, 1021, 1010 or 1030). It stays -1 for an unknown ID, and then nothing else
        // is done.
        int curUnitId = -1;
        if (switchID == SWITCH_ARCHER_ID) {
            curUnitId = 1000;
            this._curStage = STAGE.ARCHER;
            this._curSpawnPos = Scene_Game.Get().terrain.GetMapObjectByName(SPAWN_ARCHER);
            this._curNPCUnit = Scene_Game.Get().GetUnitByDataID(NPC_ARCHER_ID);
            this._stageUnits.AddRange(this.SpwanEnemies(MISSION_UNIT_ARCHER));

        } else if (switchID == SWITCH_FIRE_ID) {
            curUnitId = 1021;
            this._curStage = STAGE.FIREMAN;
            this._curSpawnPos = Scene_Game.Get().terrain.GetMapObjectByName(SPAWN_FIREMAN);
            this._curNPCUnit = Scene_Game.Get().GetUnitByDataID(NPC_FIRE_ID);
            this._stageUnits.AddRange(this.SpwanEnemies(MISSION_UNIT_FIREMAN));
            // Only the fireman stage sets the player's skill gauge, to 1.
            scene.player.skillGuage = 1;

        } else if (switchID == SWITCH_CHAIR_ID) {
            curUnitId = 1010;
            this._curStage = STAGE.CHAIRMAN;
            this._curSpawnPos = Scene_Game.Get().terrain.GetMapObjectByName(SPAWN_CHAIRMAN);
            this._curNPCUnit = Scene_Game.Get().GetUnitByDataID(NPC_CHAIR_ID);
            this._stageUnits.AddRange(this.SpwanEnemies(MISSION_UNIT_CHAIRMAN));

        } else if (switchID == SWITCH_MEDIC_ID) {
            curUnitId = 1030;
            this._curStage = STAGE.MEDIC;
            this._curSpawnPos = Scene_Game.Get().terrain.GetMapObjectByName(SPAWN_MEDIC);
            this._curNPCUnit = Scene_Game.Get().GetUnitByDataID(NPC_MEDIC_ID);
            // The medic stage spawns two unit sets. The MEDIC_2 units start downed through
            // SetDefense2Die(true) and are revived by touch in HandleUnitTouched.
            this._stageUnits.AddRange(this.SpwanEnemies(MISSION_UNIT_MEDIC_1));
            List<MovableUnit> units = this.SpwanEnemies(MISSION_UNIT_MEDIC_2);
            this._stageUnits.AddRange(units);

            for (int i = 0; i < units.Count; i++) {
                units[i].SetDefense2Die(true);
            }
        }

        if (curUnitId != -1) {
            this.EquipSkill(curUnitId, -1);
            this.SetController(false);
            this.SetSkillButtons(false);
            // Controls stay off until StageOpening finishes its fades and turns them back on.
            this._playingCoroutine = this.StartCoroutine(this.StageOpening());
        }
    }

    /// <summary>
    /// Creates one unit for each map object named ENEMY followed by the requested ID, at that
    /// object's x and y. For example, ENEMY1302 parses to 1302 and spawns for the archer stage. A
    /// suffix that does not parse leaves addID at 0, which matches none of the mission IDs.
    /// </summary>
    private List<MovableUnit> SpwanEnemies(int unitID) {
        List<MapData.MapObject> objects = Scene_Game.Get().terrain.mapData.mObjects;
        List<MovableUnit> list = new List<MovableUnit>();
        for (int i = 0; i < objects.Count; i++) {
            MapData.MapObject mapObject = objects[i];
            if (mapObject.name.StartsWith(ENEMY_PREF)) {
                int addID;
                int.TryParse(mapObject.name.Substring(ENEMY_PREF.Length), out addID);
                if (addID == unitID)
                    list.Add(this.CreateUnit(addID, 1, mapObject.x, mapObject.y));
            }
        }
        return list;
    }

    /// <summary>
    /// Places a switch unit on each map object named SWITCH_C, SWITCH_D, SWITCH_E or SWITCH_F,
    /// using the matching switch ID. Other objects keep -1 and are skipped.
    /// </summary>
    private void SpawnSwitch() {
        List<MapData.MapObject> objects = Scene_Game.Get().terrain.mapData.mObjects;
        for (int i = 0; i < objects.Count; i++) {
            MapData.MapObject mapObject = objects[i];

            int addID = -1;
            if (mapObject.name.Equals(SWITCH_ARCHER_NAME))
                addID = SWITCH_ARCHER_ID;
            else if (mapObject.name.Equals(SWITCH_FIRE_NAME))
                addID = SWITCH_FIRE_ID;
            else if (mapObject.name.Equals(SWITCH_CHAIR_NAME))
                addID = SWITCH_CHAIR_ID;
            else if (mapObject.name.Equals(SWITCH_MEDIC_NAME))
                addID = SWITCH_MEDIC_ID;

            if (addID != -1)
                this.CreateUnit(addID, 2, mapObject.x, mapObject.y);
        }
    }

    private bool IsSwitch(int unitID) {
        return unitID == SWITCH_ARCHER_ID ||
            unitID == SWITCH_CHAIR_ID ||
            unitID == SWITCH_FIRE_ID ||
            unitID == SWITCH_MEDIC_ID;
    }

    /// <summary>
    /// Returns to the waiting state: equips default skill 100, clears the stage, destroys the stage
    /// units, empties the shown-dialog list, hides any open dialog, shows the skip button, sets the
    /// waiting mission text and removes invincibility. _clearsStage and _skipCount are left
    /// untouched.
    /// </summary>
    private void ResetStage() {
        this.EquipSkill(100, -1);

        this._curStage = STAGE.NULL;
        this._curSpawnPos = null;
        this._curNPCUnit = null;

        for (int i = 0; i < this._stageUnits.Count; i++) {
            if (this._stageUnits[i] != null)
                this._stageUnits[i].destroy();
        }
        
        this._stageUnits.Clear();
        this._shownDialogList.Clear();
        
        if (Utility.IsActive(Scene_Game.Get().npcDialog))
            Scene_Game.Get().npcDialog.HideDialog();
        
        Scene_Game.Get().skipCreditBtn.SetActive(true);
        Scene_Game.Get().missionPanel.SetMission(LocalizerUtility.Localized("Story_Tutorial_Mission_Wait"), true);
        Scene_Game.Get().player.SetInvincible(false);
    }

    /// <summary>
    /// Fades in over 1.5 seconds (FADE_TIME 1 × 1.5) and waits that long before the welcome dialog
    /// and the controls appear.
    /// </summary>
    private IEnumerator Opening() {
        Scene_Game.Get().FadeIn(FADE_TIME*1.5f);
        
        yield return new WaitForSeconds(FADE_TIME*1.5f);

        Scene_Game.Get().npcDialog.ShowClientDialog(1100, true);

        this.SetController(true);
        this.SetSkillButtons(true);

        Scene_Game.Get().missionPanel.SetMission(LocalizerUtility.Localized("Story_Tutorial_Mission_Wait"), true);
    }

    private void Exit() {
        Scene_Game.Get().npcDialog.ShowClientDialog(1102, true);
    }

    /// <summary>
    /// Fades out for 1 second, teleports the player to _curSpawnPos while the screen is dark, then
    /// fades in for another second. Only after that does it show the stage's dialog and mission, so
    /// about 2 seconds pass before the controls return.
    /// </summary>
    private IEnumerator StageOpening() {
        Scene_Game.Get().FadeOut(FADE_TIME);

        yield return new WaitForSeconds(FADE_TIME);
        
        Scene_Game.Get().player.gamePosition = Utility.ToGamePos(this._curSpawnPos.transform.localPosition);
        Scene_Game.Get().FadeIn(FADE_TIME);

        yield return new WaitForSeconds(FADE_TIME);
        switch (this._curStage) {
            case STAGE.ARCHER: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1110, true);
                Scene_Game.Get().missionPanel.SetMission(LocalizerUtility.Localized("Story_Tutorial_Mission_Archer"), true);
                break;
            }
            case STAGE.FIREMAN: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1140, true);
                Scene_Game.Get().missionPanel.SetMission(LocalizerUtility.Localized("Story_Tutorial_Mission_Fire"), true);
                break;
            }
            case STAGE.CHAIRMAN: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1130, true);
                Scene_Game.Get().missionPanel.SetMission(LocalizerUtility.Localized("Story_Tutorial_Mission_Chair"), true);
                break;
            }
            case STAGE.MEDIC: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1120, true);
                Scene_Game.Get().missionPanel.SetMission(LocalizerUtility.Localized("Story_Tutorial_Mission_Medic"), true);
                break;
            }
        }

        this.SetController(true);
        this.SetSkillButtons(true);
    }

    /// <summary>
    /// Shows the stage-specific dialog for being hit and makes the player invincible. A later
    /// Respawn dialog action moves the player back and removes invincibility.
    /// </summary>
    private void HandleMyPlayerAttacked() {
        switch(this._curStage){
            case STAGE.ARCHER: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1112, true);
                break;
            }
            case STAGE.FIREMAN: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1144, true);
                break;
            }
            case STAGE.CHAIRMAN: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1133, true);
                break;
            }
            case STAGE.MEDIC: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1123, true);
                break;
            }
        }

        Scene_Game.Get().player.SetInvincible(true);
    }

    private void RespawnMyPlayer() {
        // The screen is blacked out, the player is moved to the stage spawn point, and the view
        // fades back in over FADE_TIME.
        Scene_Game.Get().BlackOut();

        Scene_Game.Get().player.gamePosition = Utility.ToGamePos(this._curSpawnPos.transform.localPosition);
        Scene_Game.Get().FadeIn(FADE_TIME);
        Scene_Game.Get().player.SetInvincible(false);
    }

    /// <summary>
    /// Touching a goal outside a stage does nothing here.
    /// </summary>
    private void Goal() {
        if (this._curStage == STAGE.NULL)
            return;

        switch (this._curStage) {
            case STAGE.ARCHER: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1113, true);
                break;
            }
            case STAGE.FIREMAN: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1145, true);
                break;
            }
            case STAGE.CHAIRMAN: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1134, true);
                break;
            }
            case STAGE.MEDIC: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1124, true);
                break;
            }
        }
        // Invincibility lasts until ResetStage or a respawn clears it.
        Scene_Game.Get().player.SetInvincible(true);
    }

    /// <summary>
    /// Hides the controls, fades out, puts the player on the map's start position facing (0, 1),
    /// then fades in. The easter-egg check is an equality, so it matches only while exactly 10
    /// skips have been made. When it matches, the coroutine exits before ResetStage, leaving the
    /// controls hidden.
    /// </summary>
    private IEnumerator ReturnToHome() {
        this.SetController(false);
        this.SetSkillButtons(false);

        Scene_Game.Get().FadeOut(FADE_TIME);
        yield return new WaitForSeconds(FADE_TIME);

        MapData.MapObject home = Scene_Game.Get().terrain.mapData.GetStartPosition();
        Scene_Game.Get().player.gamePosition = new Vector2(home.x, home.y);
        Scene_Game.Get().player.gameDirection = new Vector2(0, 1);

        Scene_Game.Get().FadeIn(FADE_TIME);
        yield return new WaitForSeconds(FADE_TIME);

        if (this._skipCount == 10) {
            this.ShowEasterEgg();
            yield break;
        }

        // STAGE.COUNT is 4, so the completion dialog shows once _clearsStage holds four entries.
        if (this._clearsStage.Count == (int)STAGE.COUNT) {
            Scene_Game.Get().npcDialog.ShowClientDialog(1103, true);
        }

        this.ResetStage();
        
        // The common panel and the controls come back one frame after the reset.
        yield return new WaitForEndOfFrame();

        Utility.SetActive(scene.commonPanel, true);
        this.SetController(true);
        this.SetSkillButtons(true);
    }

    /// <summary>
    /// Creates unit 249 at the EXIT object's position facing left, drops back to the NULL stage and
    /// shows dialog 1104.
    /// </summary>
    private void ShowEasterEgg() {
        GameObject exit = Scene_Game.Get().terrain.GetMapObjectByName(EXIT_OBJECT);

        MovableUnit egg = this.CreateUnit(249, 2, 0, 0);
        egg.gamePosition = Utility.ToGamePos(exit.transform.localPosition);
        egg.gameDirection = Vector2.left;
        
        this._curStage = STAGE.NULL;
        Scene_Game.Get().npcDialog.ShowClientDialog(1104, true);
    }

    /// <summary>
    /// NULL is -1 and the four stages are 0 to 3, so COUNT equals 4, the number of stages.
    /// </summary>
    private enum STAGE {
        NULL = -1,
        ARCHER,
        FIREMAN,
        CHAIRMAN,
        MEDIC,
        COUNT
    }
}
