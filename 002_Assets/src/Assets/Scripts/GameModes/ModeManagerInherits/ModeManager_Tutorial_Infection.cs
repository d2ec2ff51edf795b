/*
 * Runs a scripted single-player infection tutorial as a numbered step machine. Start builds the
 * map with a human player unit and attaches four animators: one in the world canvas, one on the
 * follow camera, one on the controller and one on the first skill button. RefreshGUI hides the
 * regular game panels and both controls. The shared _step counter goes up by exactly one on each
 * HandleNextStep call, which comes from four sources: an ANIMATION_END client event, a dialog
 * choice whose action is NextStep, firing FAKE_ARROW_SKILL, or the first touch of a TRIGGER_ map
 * object once the player stops. Each step toggles controls, shows a dialog, fires an animator
 * trigger or moves the player, and step 24 returns to the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModeManager_Tutorial_Infection : ModeManager_Offline
{
    public ModeManager_Tutorial_Infection(Room room) : base(room) {
    }

    #region CONSTANT
    private const int MAP_ID                    = 6000;
    private const int PLAYER_UNIT_HUMAN         = 1301;
    private const int PLAYER_UNIT_ZOMBIE        = 179;
    private const int FAKE_ARROW_SKILL          = 954;

    private const string POSITION_PREFAB        = "POSITION_PREFAB";
    private const string TRIGGER_OBJECT_PREF    = "TRIGGER_";
    #endregion CONSTANT

    #region PRIVATE_MEMBER_VAR
    /// <summary>
    /// Current tutorial step. It is 0 before the first advance and is set only by
    /// HandleTutorialStep, so the next step is always _step + 1.
    /// </summary>
    private int _step                           = 0;
    private Animator _mainAnimator;
    private Animator _cameraAnimator;
    private Animator _controllerAnimator;
    private Animator _btnsAnimator;

    /// <summary>
    /// Trigger map objects that have already fired, so each TRIGGER_ object advances the tutorial
    /// at most once.
    /// </summary>
    private List<MapData.MapObject> _activatedTriggerList = new List<MapData.MapObject>();
    #endregion PRIVATE_MEMBER_VAR

    public override void Start() {
        CreateUnitAndMap(PLAYER_UNIT_HUMAN, MAP_ID, true, true);

        // SPAWN_MAIN_ANIMATOR
        GameObject aniRes           = Resources.Load<GameObject>("Animations/Tutorial/Tutorial_Infection");
        // Instantiated under the world canvas so its animation plays in map space. This animator
        // receives the trigger names from touched objects and the NEXT triggers of later steps.
        this._mainAnimator          = (NGUITools.AddChild(Scene_Game.Get().worldCanvas.gameObject, aniRes) as GameObject).GetComponent<Animator>();
        // Places the animation 16 units below the POSITION_PREFAB marker: a marker at (100, 200,
        // 0) puts it at (100, 184, 0).
        this._mainAnimator.transform.localPosition = Scene_Game.Get().terrain.GetMapObjectByName(POSITION_PREFAB).transform.localPosition - new Vector3(0, 16);

        // SPAWN_CAMERA_ANIMATOR
        aniRes                      = Resources.Load<GameObject>("Animations/Tutorial/Tutorial_Infection_Camera");
        // Child of the follow camera, used only in step 22 to play its NEXT trigger.
        this._cameraAnimator        = (NGUITools.AddChild(Scene_Game.Get().followCamera.gameObject, aniRes) as GameObject).GetComponent<Animator>();

        // SPAWN_CONTROLLER_ANIMATOR
        aniRes                      = Resources.Load<GameObject>("Animations/Tutorial/Tutorial_Infection_UI");
        // This UI animation is doubled in scale, but the copy on the skill button below is not.
        this._controllerAnimator    = (NGUITools.AddChild(Scene_Game.Get().controller, aniRes) as GameObject).GetComponent<Animator>();
        this._controllerAnimator.transform.localScale  = Vector3.one * 2;

        // SPAWN_SKILL_BTN_ANIMATOR
        aniRes                      = Resources.Load<GameObject>("Animations/Tutorial/Tutorial_Infection_UI");
        // A second copy of the same UI prefab, attached to the first skill button. SetSkillButtons
        // and HandleClickUI show and hide it.
        this._btnsAnimator          = (NGUITools.AddChild(Scene_Game.Get().skillButtons[0].gameObject, aniRes) as GameObject).GetComponent<Animator>();

        // DEFAULT
        this._step                  = 0;
    }

    public override void RefreshGUI() {
        Scene_Game.Get().macroPanel.SetActive(false);
        Scene_Game.Get().waitingPanel.SetActive(false);

        Utility.SetActive(Scene_Game.Get().playersPanel, false);
        Utility.SetActive(Scene_Game.Get().chattingManager, false);
        Scene_Game.Get().gameTopPanel.SetActive(false);

        // These calls go to this class's SetController and SetSkillButtons, so the attached
        // animation objects are hidden along with the controls.
        this.SetController(false);
        this.SetSkillButtons(false);
    }

    /// <summary>
    /// Declared private with the base's name, so calls from this class reach this version. It
    /// forwards to the base and also shows or hides the controller animation, and the null check
    /// covers calls made before Start creates that animation.
    /// </summary>
    private void SetController(bool set) {
        base.SetController(set);

        if (this._controllerAnimator != null)
            this._controllerAnimator.gameObject.SetActive(set);
    }

    /// <summary>
    /// Same pattern as SetController, applied to the skill buttons and their animation.
    /// </summary>
    private void SetSkillButtons(bool set) {
        base.SetSkillButtons(set);

        if (this._btnsAnimator != null)
            this._btnsAnimator.gameObject.SetActive(set);
    }

    public override void HandleMapObjectTouched(MapData.MapObject mapObject, ResourceSkill skill = null) {
        // enemyTag 1 is set in step 22 when the player becomes the zombie unit. From then on,
        // touches do nothing, not even the base handling.
        if (Scene_Game.Get().player.unitInfo.enemyTag == 1) 
            return; // ZOMBIE
            
        base.HandleMapObjectTouched(mapObject, null);
        // Example: touching TRIGGER_A strips the 8-character prefix and, once the player stops,
        // fires the main animator trigger A.
        if (mapObject.name.StartsWith(TRIGGER_OBJECT_PREF)) {
            if (this._activatedTriggerList.Contains(mapObject))
                return;

            this._activatedTriggerList.Add(mapObject);

            // The controller is switched off at once, so the player cannot keep walking while
            // TriggerAtStop waits for movement to end.
            Scene_Game.Get().controller.SetActive(false);
            Scene_Game.Get().StartCoroutine(this.TriggerAtStop(mapObject.name.Substring(TRIGGER_OBJECT_PREF.Length)));
        }
    }

    /// <summary>
    /// uiType 0 and 1 hide only the animation attached to the controller or the skill buttons,
    /// leaving the controls themselves active. Other values are ignored.
    /// </summary>
    public override void HandleClickUI(int uiType) {
        switch(uiType) {
            case (0): { this._controllerAnimator.gameObject.SetActive(false); break; } // controller
            case (1): { this._btnsAnimator.gameObject.SetActive(false); break; } // skillButtons
        }
    }

    public override bool HandleShootSkill(int skillID, long targetPlayerId, Vector3 pos, Vector3 dir, bool shootSpecial) {
        // Firing the fake arrow advances one step, and any other skill ID leaves the step
        // unchanged. The method returns false in every case.
        if (skillID == FAKE_ARROW_SKILL)
            this.HandleNextStep();

        return false;
    }

    public override void HandleDialogAction(ResourceDialog dialog, int selection) {
        base.HandleDialogAction(dialog, selection);

        // A selection of -1 means the dialog's own action is used. Otherwise the chosen entry's
        // action is used, so selection must be a valid index into selections.
        ResourceDialog.Action action = selection == -1 ? dialog.action : dialog.selections[selection].action;
        if (action == ResourceDialog.Action.NextStep)
            this.HandleNextStep();
    }

    public override void HandleClientGameEvent(Constants.ClientGameEvent eventID, string[] paramList) {
        base.HandleClientGameEvent(eventID, paramList);
        switch(eventID) {
            case (Constants.ClientGameEvent.ANIMATION_END): {
                this.HandleNextStep();
                break;
            }
            case (Constants.ClientGameEvent.SET_WARNING): {
                // bool.Parse accepts only "true" or "false" (case-insensitive) and throws on
                // anything else, and paramList needs at least one entry.
                this._setWarning = bool.Parse(paramList[0]);
                Scene_Game.Get().forceHasAooni = this._setWarning;
                break;
            }
        }
    }

    // PRIVATE METHOD
    private IEnumerator TriggerAtStop(string trigger) {
        // Polls once per frame until the player stops, so the trigger animation and the next step
        // start only after movement ends.
        while (Scene_Game.Get().player.isMoving) {
            yield return new WaitForEndOfFrame();
        }
        this._mainAnimator.SetTrigger(trigger);
        this.HandleNextStep();
    }

    private void HandleNextStep() {
        this.HandleTutorialStep(this._step+1);
    }

    /// <summary>
    /// Steps with no case, such as 0 or anything above 24, only store the number. Dialogs 1016 to
    /// 1023 alternate with main-animator NEXT triggers. Steps 6, 13 and 22 teleport the player to
    /// HOME_0, HOME_1 and HOME_2. The controller is turned on in steps 2, 7, 14 and 23, and the
    /// skill buttons in steps 9, 14 and 23.
    /// </summary>
    private void HandleTutorialStep(int step) {
        this._step = step;

        switch (step) {
            case 1: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1016, true);
                break;
            }
            case 2: {
                this.SetController(true);
                break;
            }
            case 3: {
                this.SetController(false);
                // The player is hidden while the main animation plays, and step 6 shows it again.
                Utility.SetActive(Scene_Game.Get().player, false);
                break;
            }
            case 4: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1017, true);
                break;
            }
            case 5: {
                this._mainAnimator.SetTrigger("NEXT");
                break;
            }
            case 6: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1018, true);
                Utility.SetActive(Scene_Game.Get().player, true);
                // The camera target is cleared before the player is teleported to HOME_0.
                Scene_Game.Get().followCamera.SetTarget(null);
                Scene_Game.Get().player.gamePosition
                = Utility.ToGamePos(Scene_Game.Get().terrain.GetMapObjectByName("HOME_0").transform.localPosition);
                break;
            }
            case 7: {
                this.SetController(true);
                break;
            }
            case 8: {
                this.SetController(false);
                Utility.SetActive(Scene_Game.Get().player, false);
                break;
            }
            case 9: {
                // Gives the player the fake arrow; using it in HandleShootSkill moves the tutorial
                // to step 10.
                this.EquipSkill(FAKE_ARROW_SKILL, -1);
                this.SetSkillButtons(true);
                break;
            }
            case 10: {
                this.SetSkillButtons(false);
                this._mainAnimator.SetTrigger("NEXT");
                break;
            }
            case 11: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1019, true);
                break;
            }
            case 12: {
                this._mainAnimator.SetTrigger("NEXT");
                break;
            }
            case 13: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1020, true);
                Utility.SetActive(Scene_Game.Get().player, true);
                Scene_Game.Get().followCamera.SetTarget(null);
                Scene_Game.Get().player.gamePosition
                = Utility.ToGamePos(Scene_Game.Get().terrain.GetMapObjectByName("HOME_1").transform.localPosition);
                break;
            }
            case 14: {
                this.SetController(true);
                this.EquipSkill(100, -1);
                this.SetSkillButtons(true);
                break;
            }
            case 15: {
                this.SetController(false);
                this.SetSkillButtons(false);
                break;
            }
            case 16: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1021, true);
                break;
            }
            case 17: {
                this._mainAnimator.SetTrigger("NEXT");
                Utility.SetActive(Scene_Game.Get().player, false);
                break;
            }
            case 18: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1022, true);
                break;
            }
            case 19: {
                this._mainAnimator.SetTrigger("NEXT");
                break;
            }
            case 20: {
                Scene_Game.Get().npcDialog.ShowClientDialog(1023, true);
                break;
            }
            case 21: {
                this._mainAnimator.SetTrigger("NEXT");
                break;
            }

            // Turns the player into the zombie: the unit data ID becomes PLAYER_UNIT_ZOMBIE and
            // enemyTag becomes 1, which makes HandleMapObjectTouched ignore all later touches.
            // HandleTUnit then applies the modified info to the player.
            case 22: {
                this._cameraAnimator.SetTrigger("NEXT");
                sylefen.TUnit unitInfo = Scene_Game.Get().player.unitInfo;
                unitInfo.@base.dataID = PLAYER_UNIT_ZOMBIE;
                unitInfo.enemyTag = 1;
                Scene_Game.Get().player.HandleTUnit(unitInfo, true);

                Scene_Game.Get().player.gamePosition
                = Utility.ToGamePos(Scene_Game.Get().terrain.GetMapObjectByName("HOME_2").transform.localPosition);
                Utility.SetActive(Scene_Game.Get().player, true);
                Scene_Game.Get().player.SetTransparent(false, false);
                Scene_Game.Get().followCamera.SetTarget(null);
                break;
            }
            case 23: {
                this.SetController(true);
                this.EquipSkill(900, -1);
                this.SetSkillButtons(true);
                // The localized text is wrapped in an NGUI colour tag for yellow.
                Scene_Game.Get().ShowCenterLabel(string.Format("[FFFF00]{0}", LocalizerUtility.Localized("IF_TutorialDialog_24")), 37);
                break;
            }
            case 24: {
                // Final step: the map cache is cleared before the lobby loads, which ends the
                // tutorial.
                Scene_Game.Get().terrain.ClearMapCache(true);
                AwesomeSceneManager.Get().LoadLobby(false);
                break;
            }
        }
    }
}
