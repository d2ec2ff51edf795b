/*
 * Runs the lab screen, where a lab moves between researching, waiting and upgrading. Start asks
 * for the lab's info. handleEvent reads the reply into _lab and the config for the current and
 * next level. SetState turns the received status into a local State and saves it in PlayerPrefs.
 * Refresh then redraws the widgets for that state. Button handlers send LabRequest packets and set
 * flags. When the action result arrives, those flags choose an effect coroutine or
 * HandleLabResult. Timer ends and regained focus re-query the info, so the shown state follows
 * each new reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using sylefen;

public class Scene_Lab : Scene_Base
{
    /// <summary>
    /// Prefix of the PlayerPrefs key. SetState and GetSavedState append the current player's id to
    /// it, so each player on the device keeps a separate saved state.
    /// </summary>
    private const string LAB_STATE_KEY = "lab_state";

    /// <summary>
    /// DEFAULT through UPGRADING arrive as _lab.status in replies. RESEARCH_END and UPGRADE_END are
    /// produced only on this side, by ConvertSStateToCState or by explicit SetState calls.
    /// </summary>
    public enum State
    {
        NONE = -1,
        DEFAULT = 1,
        RESEARCHING = 2,
        WAITING = 3,
        UPGRADING = 4,
        RESEARCH_END = 5,
        UPGRADE_END = 6,
    }

    /// <summary>
    /// Stays NONE until the first lab info reply is handled; Refresh draws nothing state-specific
    /// while it is NONE.
    /// </summary>
    State _state = State.NONE;

    /// <summary>
    /// True when no lab config exists for level + 1. The Refresh methods check this before
    /// formatting prices from _resourceLabNext, which is null at max level.
    /// </summary>
    public bool isMaxLevel
    {
        get
        {
            return _resourceLabNext == null;
        }
    }

    /// <summary>
    /// When the init scene has not run yet, this loads Scene_Init and returns before base.Awake, so
    /// none of this scene's setup happens.
    /// </summary>
    public override void Awake()
    {
        if (GameManager.Get().isSceneInitLoaded == false)
        {
            SceneManager.LoadScene("Scene_Init");
            return;
        }

        base.Awake();

        AndroidManager.ShowBannerAd(false);
        if (GameManager.Get().showSnow)
        {
            ShowBackgroundParticle(true);
        }

        PlayBGM("BGM_CREDITS");
    }

    /// <summary>
    /// Order matters here. InitLabDolE builds _labDolEIdxs before any refresh can reach SetLabDolE.
    /// The first Refresh only draws the top bar because _lab is still null. The state-specific view
    /// appears when the RequestLabInfo reply is handled in handleEvent.
    /// </summary>
    void Start()
    {
        base.Start();

        InitLabDolE();

        Refresh();

        showLoadingAlert();
        RequestLabInfo();

        if (TutorialManager.Get().HaveToShowTutorial(this))
        {
            TutorialManager.Get().ShowTutorial(this);
        }
    }

    /// <summary>
    /// When OnBackBase reports the back press as handled, the scene stays; otherwise it returns to
    /// the lobby.
    /// </summary>
    public override void OnBack()
    {
        if (OnBackBase())
        {
            return;
        }

        AwesomeSceneManager.Get().LoadLobby(false);
    }

    /// <summary>
    /// Sends an empty LabQueryInfo; handleEvent reads the answer from packet type 256 as a
    /// LabQueryInfoResult.
    /// </summary>
    void RequestLabInfo()
    {
        Packet p = new Packet();
        p.type = (Packet.Type)255;

        LabQueryInfo lqi = new LabQueryInfo();
        Utility.AppendValue(p, lqi);

        ClientManager.SendPacket(p, true);
    }

    /// <summary>
    /// Every lab action goes through here. The type is stored first because SetAnimator reads
    /// _labRequestType after the reply (packet type 258) is handled, to choose the start animation.
    /// </summary>
    public void RequestLab(LabRequest.Type type)
    {
        _labRequestType = type;

        Packet p = new Packet();
        p.type = (Packet.Type)257;

        LabRequest lr = new LabRequest();
        lr.type = ((int)type);
        Utility.AppendValue(p, lr);

        ClientManager.SendPacket(p, true);
    }

    /// <summary>
    /// Only received packets are handled beyond the base class. Type 256 replaces the lab data,
    /// type 258 is the result of a RequestLab action, and type 151 only redraws the top bar.
    /// </summary>
    public override void handleEvent(GameEvent e)
    {
        base.handleEvent(e);
        GameEventType type = e.type;
        switch (type)
        {
            case GameEventType.SOCKET_GOT_PACKET:
                {
                    Packet p = e.args[0] as Packet;
                    if (p != null)
                    {
                        if ((int)p.type == 256)
                        {
                            hideLoadingAlert();

                            // Both config levels are reloaded from the received level before
                            // SetState and Refresh, because Refresh reads them through isMaxLevel
                            // and the price labels.
                            LabQueryInfoResult lqir = Utility.GetExtensible<LabQueryInfoResult>(p);
                            _lab = lqir.lab;
                            _resourceLab = ResourceManager.Get().GetLabByLevel(lqir.lab.level);
                            _resourceLabNext = ResourceManager.Get().GetLabByLevel(lqir.lab.level + 1);
                            // SetState converts the received status against the saved one. For
                            // example, a received DEFAULT after a saved RESEARCHING becomes
                            // RESEARCH_END here.
                            SetState(_lab.status);
                            Refresh();
                        }
                        else if ((int)p.type == 258)
                        {
                            hideLoadingAlert();

                            LabResult lr = Utility.GetExtensible<LabResult>(p);
                            // On success the click flags pick at most one follow-up, checked in
                            // this order: re-research, immediate upgrade, then purchase. The two
                            // effect paths apply the new lab data only after their animations
                            // finish.
                            if (LMPacketResult.isSuccess(lr.status))
                            {
                                _lab = lr.lab;

                                if (_isReResearching)
                                {
                                    StartReResearchEffect();
                                }
                                else if (_isUpgradeImmediate)
                                {
                                    StartUpgradeImmediateEffect();
                                }
                                else if (_isBuying)
                                {
                                    // Unlike the other two flags, which are cleared in their
                                    // Start... methods, this one is cleared here before the
                                    // purchase alert.
                                    _isBuying = false;

                                    Panel_Alert panel = GameManager.Get().showAlert(LocalizerUtility.Localized("AlertBuyItem"),
                                        Panel_Alert.ButtonType.OKAY);
                                    if (panel != null)
                                    {
                                        panel.SetFrontLayer();
                                    }

                                    HandleLabResult();
                                }
                                else
                                {
                                    HandleLabResult();
                                }
                            }
                            else
                            {
                                // A failed action clears all three flags, so a later successful
                                // reply is not routed into an effect for an action that never
                                // happened.
                                _isReResearching = false;
                                _isUpgradeImmediate = false;
                                _isBuying = false;

                                Panel_Alert panel = GameManager.Get().showAlert(lr.message, Panel_Alert.ButtonType.OKAY);
                                if (panel != null)
                                {
                                    panel.SetFrontLayer();
                                }
                            }
                        }
                        else if ((int)p.type == 151)
                        {
                            RefreshTopbar();
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Reloads config for the level now in _lab, which an upgrade reply may have raised.
    /// </summary>
    void HandleLevel()
    {
        _resourceLab = ResourceManager.Get().GetLabByLevel(_lab.level);
        _resourceLabNext = ResourceManager.Get().GetLabByLevel(_lab.level + 1);
    }

    /// <summary>
    /// Applies an action result. The level data must come first because Refresh reads it.
    /// SetAnimator runs last so its start trigger follows any trigger Refresh may fire.
    /// </summary>
    void HandleLabResult()
    {
        HandleLevel();
        SetState(_lab.status);
        Refresh();
        SetAnimator();
    }

    /// <summary>
    /// Uses the last saved state to detect an action that finished while nothing was watching.
    /// Saved RESEARCHING with a received DEFAULT or WAITING gives RESEARCH_END. Saved UPGRADING
    /// with a received DEFAULT gives UPGRADE_END. Every other pair returns the received state
    /// unchanged.
    /// </summary>
    static public State ConvertSStateToCState(State sState)
    {
        var cState = Scene_Lab.GetSavedState();
        if ((sState == State.DEFAULT || sState == State.WAITING) && cState == State.RESEARCHING)
        {
            sState = State.RESEARCH_END;
        }
        if (sState == State.DEFAULT && cState == State.UPGRADING)
        {
            sState = State.UPGRADE_END;
        }
        return sState;
    }

    /// <summary>
    /// With force the value is stored as given; without it the value goes through
    /// ConvertSStateToCState. Either way the result is written to PlayerPrefs, where it becomes the
    /// saved state for the next conversion.
    /// </summary>
    public void SetState(int newState, bool force = false)
    {
        _state = (State)newState;
        if (!force)
        {
            _state = ConvertSStateToCState(_state);
        }
        PlayerPrefs.SetInt(LAB_STATE_KEY + GameManager.Get().myPlayer.tplayer.id, (int)_state);
    }

    /// <summary>
    /// The top bar is always refreshed. The rest waits for lab data and a known state.
    /// RefreshCommon resets the shared widgets first, so each state method only sets what differs.
    /// </summary>
    void Refresh()
    {
        topBar.sceneNameLabel.text = LocalizerUtility.Localized("Scene_Lab");
        RefreshTopbar();

        if (_lab == null || _state == State.NONE)
        {
            return;
        }

        RefreshCommon();

        switch (_state)
        {
            case State.DEFAULT: RefreshDefault(); break;
            case State.RESEARCHING: RefreshResearching(); break;
            case State.WAITING: RefreshWaiting(); break;
            case State.UPGRADING: RefreshUpgrading(); break;
            case State.RESEARCH_END: RefreshResearchEnd(); break;
            case State.UPGRADE_END: RefreshUpgradeEnd(); break;
            default: break;
        }
    }

    /// <summary>
    /// Resets the widgets that some states change back to their normal look: level text, the
    /// upgrade level and arrow hidden, the normal panel sprites, the status label shown, the
    /// research label, the left skin hidden and the buy button enabled. The helper sprites are
    /// shown for the current level.
    /// </summary>
    void RefreshCommon()
    {
        _curLevel.text = string.Format("Lv. {0}", _lab.level);

        Utility.SetActive(_orgLevel, false);
        Utility.SetActive(_upgradingArrow, false);

        _qualObject.spriteName = "lab_panel_a_n";
        _qualification.color = Color.white;
        _statusBackground.spriteName = "lab_panel_b_n";

        Utility.SetActive(_statusLabel, true);

        _researchButtonLabel.text = LocalizerUtility.Localized("Scene_Lab_ResearchBtn");

        Utility.SetActive(_leftSkin, false);

        _buySkinButton.isEnabled = true;

        SetLabDolE();
    }

    /// <summary>
    /// Idle lab. The timer is cleared. The mineral upgrade button is enabled only when
    /// _lab.condition holds. The immediate upgrade button is enabled whenever another level exists.
    /// </summary>
    void RefreshDefault()
    {
        _timerLabel.text = LocalizerUtility.Localized("Scene_Lab_Time");
        _timer.Clear();

        Utility.SetActive(_qualObject, true);
        if (isMaxLevel)
        {
            _check.spriteName = "lab_check_b";
            _qualification.text = string.Empty;
        }
        else
        {
            _check.spriteName = _lab.condition ? "lab_check_p" : "lab_check_n";
            _qualification.text = _lab.conditionDesc;

            _qualLabel.color = ACTIVE_COLOR_TITLE;
        }

        _statusLabel.text = isMaxLevel ? LocalizerUtility.Localized("Scene_Lab_Max_Level") : LocalizerUtility.Localized("Scene_Lab_DefaultStatus");
        _statusLabel.color = Color.white;

        _buySkin.SetActive(false);

        if (isMaxLevel)
        {
            _leftButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _leftButton.isEnabled = false;
            _leftButton.textLabel.color = DISABLE_COLOR;

            _rightButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _rightButton.isEnabled = false;
            _rightButton.textLabel.color = DISABLE_COLOR;
        }
        else
        {
            // Safe to read _resourceLabNext here because isMaxLevel is false in this branch.
            _leftButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn"), _resourceLabNext.requiredMineral);
            _rightButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn_Immediately"), _resourceLabNext.immediateUpgradePrice);

            _leftButton.isEnabled = _lab.condition;
            _rightButton.isEnabled = true;

            _leftButton.textLabel.color = _lab.condition ? Color.white : DISABLE_COLOR;
            _rightButton.textLabel.color = Color.white;
        }

        Utility.SetActive(_skinNameBg, false);

        Utility.SetActive(_researchButton, true);
        _researchButton.isEnabled = true;
    }

    /// <summary>
    /// Research in progress. The timer counts to _lab.completeTime and calls OnTimerEnd. The right
    /// button offers to finish at once for the current level's timeReducePrice. The upgrade and
    /// qualification widgets are greyed out.
    /// </summary>
    void RefreshResearching()
    {
        _timerLabel.text = LocalizerUtility.Localized("Scene_Lab_Time");
        _timer.Play(_lab.completeTime, OnTimerEnd);

        Utility.SetActive(_qualObject, true);

        if (isMaxLevel)
        {
            _check.spriteName = "lab_check_b";
            _qualification.text = string.Empty;
            _qualification.color = DISABLE_COLOR;
            _qualObject.spriteName = "lab_panel_a_b";
        }
        else
        {
            _check.spriteName = "lab_check_b";
            _qualification.text = _lab.conditionDesc.RemoveColor();

            _qualLabel.color = DISABLE_COLOR;
            _qualification.color = DISABLE_COLOR;
            _qualObject.spriteName = "lab_panel_a_b";
        }

        _statusBackground.spriteName = "lab_panel_b_b";


        _statusLabel.text = LocalizerUtility.Localized("Scene_Lab_Researching");
        _statusLabel.color = DISABLE_COLOR;

        _buySkin.SetActive(false);

        if (isMaxLevel)
        {
            _leftButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _leftButton.isEnabled = false;
            _leftButton.textLabel.color = DISABLE_COLOR;
        }
        else
        {
            _leftButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn"), _resourceLabNext.requiredMineral);
            _leftButton.isEnabled = false;
            _leftButton.textLabel.color = DISABLE_COLOR;
        }

        _rightButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_ResearchBtn_Immediately"), _resourceLab.timeReducePrice);
        _rightButton.isEnabled = true;
        _rightButton.textLabel.color = Color.white;

        Utility.SetActive(_skinNameBg, false);

        Utility.SetActive(_researchButton, true);
        _researchButton.enabled = false;
        _researchButtonLabel.text = LocalizerUtility.Localized("Scene_Lab_Researching");

        // The flag is set by OnClickResearch. On the refresh right after starting, the loop
        // trigger is skipped because SetAnimator fires Skin_Start next. Entering the scene during
        // research plays Skin_Upgrading directly.
        if (_isResearchStarting)
        {
            _isResearchStarting = false;
        }
        else
        {
            _labAnimator.SetTrigger("Skin_Upgrading");
        }
    }

    /// <summary>
    /// A researched item is waiting to be bought or renewed. The timer counts to the renewal time,
    /// and the buy panel, skin name and left skin describe the item _lab.itemID.
    /// </summary>
    void RefreshWaiting()
    {
        ResourceItem r = ResourceManager.Get().getItemByID(_lab.itemID);

        _timerLabel.text = LocalizerUtility.Localized("Scene_Lab_Research_Renew_Time");
        _timer.Play(_lab.completeTime, OnTimerEnd);

        if (isMaxLevel)
        {
            _check.spriteName = "lab_check_b";
            _qualification.text = string.Empty;
        }
        else
        {
            _check.spriteName = _lab.condition ? "lab_check_p" : "lab_check_n";
            _qualification.text = _lab.conditionDesc;

            _qualLabel.color = ACTIVE_COLOR_TITLE;
        }

        Utility.SetActive(_statusLabel, false);

        _buySkin.SetActive(true);
        if (r != null)
        {
            // The price is the item's labPrice reduced by the discount fraction, and the
            // percentage is shown as a whole number. Example: labPrice 1000 and discount 0.25 give
            // RoundToInt(750) = 750 and (int)25 = 25.
            _buySkinPrice.text = string.Format(LocalizerUtility.Localized("Scene_Lab_ResearchEnd_BuySkin"), 
                r.labTierName.RemoveColor(), Mathf.RoundToInt( r.labPrice * (1 - _lab.discount) ), (int)(_lab.discount * 100));
        }

        if (isMaxLevel)
        {
            _leftButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _leftButton.isEnabled = false;
            _leftButton.textLabel.color = DISABLE_COLOR;

            _rightButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _rightButton.isEnabled = false;
            _rightButton.textLabel.color = DISABLE_COLOR;
        }
        else
        {
            _leftButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn"), _resourceLabNext.requiredMineral);
            _rightButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn_Immediately"), _resourceLabNext.immediateUpgradePrice);

            _leftButton.isEnabled = (_lab.condition && !isMaxLevel);
            _rightButton.isEnabled = true;

            _leftButton.textLabel.color = _lab.condition ? Color.white : DISABLE_COLOR;
            _rightButton.textLabel.color = Color.white;
        }

        Utility.SetActive(_researchButton, true);
        _researchButton.isEnabled = true;

        if (r != null)
        {
            Utility.SetActive(_skinNameBg, true);

            // Without a sub name, the name sits centered. With one, realName moves down 10 units
            // and the sub name is shown with it.
            if (r.subName.IsNullOrEmpty())
            {
                _skinName.text = r.name;
                _skinName.transform.localPosition = new Vector2(0f, 0f);

                Utility.SetActive(_skinSubName, false);
            }
            else
            {
                _skinName.text = r.realName;
                _skinSubName.text = r.subName;
                _skinName.transform.localPosition = new Vector2(0f, -10f);

                Utility.SetActive(_skinSubName, true);
            }

            ResourceUnit u = ResourceManager.Get().getUnitByID(r.unitID);
            if (u != null)
            {
                Utility.SetActive(_leftSkin, true);
                _leftSkin.resourceSprite = u.sprite;
                // Uses the "down" action when the unit sprite has no "idle" action.
                if (_leftSkin.HasAction("idle"))
                {
                    _leftSkin.actionName = "idle";
                }
                else
                {
                    _leftSkin.actionName = "down";
                }

                // Items of type 101 are drawn at scale 2, all others at scale 1.
                if (r.type == 101)
                {
                    _leftSkin.SetFixedScale(true, new Vector2(2, 2));
                }
                else
                {
                    _leftSkin.SetFixedScale(true, new Vector2(1, 1));
                }
            }
        }

        // In this state the research button renews the research for _lab.reresearchPrice, after
        // the confirmation in OnClickResearch.
        _researchButtonLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_Research_Renew"), _lab.reresearchPrice);
    }

    /// <summary>
    /// Upgrade in progress. The big label shows the target level and the small one the current
    /// level, e.g. level 4 shows "Lv. 5" above "Lv. 4" with the arrow. All buttons are disabled,
    /// the research button is hidden and the helpers are hidden.
    /// </summary>
    void RefreshUpgrading()
    {
        _curLevel.text = string.Format("Lv. {0}", (_lab.level + 1));

        Utility.SetActive(_orgLevel, true);
        _orgLevel.text = string.Format("Lv. {0}", _lab.level);
        _orgLevel.MakePixelPerfect();
        Utility.SetActive(_upgradingArrow, true);

        _timerLabel.text = LocalizerUtility.Localized("Scene_Lab_Time");
        _timer.Play(_lab.completeTime, OnTimerEnd);

        Utility.SetActive(_qualObject, true);

        if (isMaxLevel)
        {
            _check.spriteName = "lab_check_b";
            _qualification.text = string.Empty;
            _qualObject.spriteName = "lab_panel_a_b";
        }
        else
        {
            _check.spriteName = "lab_check_b";
            _qualification.text = _lab.conditionDesc.RemoveColor();

            _qualification.color = DISABLE_COLOR;
            _qualLabel.color = DISABLE_COLOR;
            _qualObject.spriteName = "lab_panel_a_b";
        }

        _statusBackground.spriteName = "lab_panel_b_b";


        _statusLabel.text = LocalizerUtility.Localized("Scene_Lab_Upgrading");
        _statusLabel.color = DISABLE_COLOR;

        _buySkin.SetActive(false);

        if (isMaxLevel)
        {
            _leftButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _leftButton.isEnabled = false;
            _leftButton.textLabel.color = DISABLE_COLOR;

            _rightButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _rightButton.isEnabled = false;
            _rightButton.textLabel.color = DISABLE_COLOR;
        }
        else
        {
            _leftButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn"), _resourceLabNext.requiredMineral);
            _rightButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn_Immediately"), _resourceLabNext.immediateUpgradePrice);

            _leftButton.isEnabled = false;
            _rightButton.isEnabled = false;

            _leftButton.textLabel.color = DISABLE_COLOR;
            _rightButton.textLabel.color = DISABLE_COLOR;
        }

        Utility.SetActive(_skinNameBg, false);

        Utility.SetActive(_researchButton, false);
        _researchButton.isEnabled = false;
        _researchButtonLabel.text = LocalizerUtility.Localized("Scene_Lab_Researching");

        // Set by OnClickLeftBtn. As with research, the loop trigger is skipped on the first
        // refresh because SetAnimator fires Lab_Start afterwards.
        if (_isUpgradeStarting)
        {
            _isUpgradeStarting = false;
        }
        else
        {
            _labAnimator.SetTrigger("Lab_Upgrading");
        }

        SetLabDolE(false);
    }

    /// <summary>
    /// Research finished but not yet collected. Everything is greyed out except the research
    /// button, whose click in OnClickResearch moves the lab to WAITING.
    /// </summary>
    void RefreshResearchEnd()
    {
        _timerLabel.text = LocalizerUtility.Localized("Scene_Lab_Time");
        _timer.Clear();

        Utility.SetActive(_qualObject, true);

        if (isMaxLevel)
        {
            _check.spriteName = "lab_check_b";
            _qualification.text = string.Empty;
            _qualObject.spriteName = "lab_panel_a_b";
        }
        else
        {
            _check.spriteName = "lab_check_b";
            _qualification.text = _lab.conditionDesc.RemoveColor();

            _qualification.color = DISABLE_COLOR;
            _qualLabel.color = DISABLE_COLOR;
            _qualObject.spriteName = "lab_panel_a_b";
        }

        _statusBackground.spriteName = "lab_panel_b_b";

        _statusLabel.text = LocalizerUtility.Localized("Scene_Lab_ResearchEnd");
        _statusLabel.color = DISABLE_COLOR;

        _buySkin.SetActive(false);

        if (isMaxLevel)
        {
            _leftButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _leftButton.isEnabled = false;
            _leftButton.textLabel.color = DISABLE_COLOR;
        }
        else
        {
            _leftButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn"), _resourceLabNext.requiredMineral);
            _leftButton.isEnabled = false;
            _leftButton.textLabel.color = DISABLE_COLOR;
        }

        _rightButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_ResearchBtn_Immediately"), _resourceLab.timeReducePrice);
        _rightButton.isEnabled = false;
        _rightButton.textLabel.color = DISABLE_COLOR;

        Utility.SetActive(_skinNameBg, false);

        Utility.SetActive(_researchButton, true);
        _researchButton.isEnabled = true;
        _researchButtonLabel.text = LocalizerUtility.Localized("Scene_Lab_ResearchEnd");
    }

    /// <summary>
    /// Draws the same widgets as DEFAULT, then plays the completion animation and sound. It stores
    /// DEFAULT with force, so the saved state is no longer UPGRADING, and the next received DEFAULT
    /// does not produce UPGRADE_END again.
    /// </summary>
    void RefreshUpgradeEnd()
    {
        _timerLabel.text = LocalizerUtility.Localized("Scene_Lab_Time");
        _timer.Clear();

        Utility.SetActive(_qualObject, true);

        if (isMaxLevel)
        {
            _check.spriteName = "lab_check_b";
            _qualification.text = string.Empty;
        }
        else
        {
            _check.spriteName = _lab.condition ? "lab_check_p" : "lab_check_n";
            _qualification.text = _lab.conditionDesc;

            _qualLabel.color = ACTIVE_COLOR_TITLE;
        }

        _statusLabel.text = isMaxLevel ? LocalizerUtility.Localized("Scene_Lab_Max_Level") : LocalizerUtility.Localized("Scene_Lab_DefaultStatus");
        _statusLabel.color = Color.white;

        _buySkin.SetActive(false);

        if (isMaxLevel)
        {
            _leftButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _leftButton.isEnabled = false;
            _leftButton.textLabel.color = DISABLE_COLOR;

            _rightButton.textLabel.text = LocalizerUtility.Localized("Scene_Lab_Max_Level");
            _rightButton.isEnabled = false;
            _rightButton.textLabel.color = DISABLE_COLOR;
        }
        else
        {
            _leftButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn"), _resourceLabNext.requiredMineral);
            _rightButton.textLabel.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UpgradeBtn_Immediately"), _resourceLabNext.immediateUpgradePrice);

            _leftButton.isEnabled = _lab.condition;
            _rightButton.isEnabled = true;

            _leftButton.textLabel.color = _lab.condition ? Color.white : DISABLE_COLOR;
            _rightButton.textLabel.color = Color.white;
        }

        Utility.SetActive(_skinNameBg, false);

        Utility.SetActive(_researchButton, true);
        _researchButton.isEnabled = true;

        _labAnimator.SetTrigger("Lab_Complete");
        SetState((int)State.DEFAULT, true);

        AudioController.Play("SE_BUY_SKIN");
    }

    #region udbButton

    /// <summary>
    /// Ignored until lab info has arrived; the popup is initialized with the current lab level.
    /// </summary>
    public void OnClickList()
    {
        if (_lab == null)
        {
            return;
        }

        Popup_GettableSkinList panel = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_GettableSkinList>(PopupManager.Type.Popup_GettableSkinList, true, true);
        panel.Initialize(_lab.level);
    }

    /// <summary>
    /// Hands the current lab data to the purchase panel; nothing happens before lab info has
    /// arrived.
    /// </summary>
    public void OnClickBuySkin()
    {
        if (_lab == null)
        {
            return;
        }

        _buyInfSkin.Show(_lab);
    }

    /// <summary>
    /// The flag makes the type 258 reply show the purchase alert before applying the new lab data.
    /// </summary>
    public void BuySkin()
    {
        _isBuying = true;
        showLoadingAlert(LocalizerUtility.Localized("Buying"));
        RequestLab(LabRequest.Type.BUY_ITEM);
    }

    /// <summary>
    /// The meaning depends on the state. WAITING asks to renew the research, DEFAULT starts
    /// research, and RESEARCH_END collects the finished result. Other states do nothing.
    /// </summary>
    public void OnClickResearch()
    {
        if (_lab == null)
        {
            return;
        }

        if (_state == State.WAITING)
        {
            // Blocks a second confirmation dialog while one is open. The callback clears the flag
            // whatever the answer.
            if (_duringResearchPanel)
            {
                return;
            }
            _duringResearchPanel = true;

            Panel_Alert panel = GameManager.Get().showAlert(LocalizerUtility.Localized("Scene_Lab_Research_Renew_Confirm"), Panel_Alert.ButtonType.YES_NO, delegate (Panel_Alert alert, int result)
            {
                if (result == 1)
                {
                    _isReResearching = true;
                    RequestLab(LabRequest.Type.RESEARCH_RENEW);
                }
                _duringResearchPanel = false;
            });
            if (panel != null)
            {
                panel.gameObject.SetFrontLayerRecursively();
            }
        }
        else if (_state == State.DEFAULT)
        {
            RequestLab(LabRequest.Type.RESEARCHING);
            // Makes the next RefreshResearching skip its loop trigger.
            _isResearchStarting = true;
        }
        else if (_state == State.RESEARCH_END)
        {
            // No request is sent here. WAITING is saved locally and the animation plays. Reload
            // then fetches the real state after one second.
            AudioController.Play("SE_BUY_SKIN");
            SetState((int)State.WAITING);
            StartCoroutine(Reload());
            _labAnimator.SetTrigger("Skin_Complete");
        }
    }

    /// <summary>
    /// In DEFAULT or WAITING, asks for confirmation and then requests the mineral upgrade.
    /// _isUpgradeStarting is set when the dialog opens, before the answer.
    /// </summary>
    public void OnClickLeftBtn()
    {
        switch (_state)
        {
            case State.DEFAULT:
            case State.WAITING:
                {
                    Panel_Alert p = GameManager.Get().showAlert(LocalizerUtility.Localized("Scene_Lab_Really_Upgrade"),
                        Panel_Alert.ButtonType.YES_NO, delegate (Panel_Alert alert, int result)
                        {
                            if (result == 1)
                            {
                                RequestLab(LabRequest.Type.UPGRADING);
                            }
                        });
                    p.gameObject.SetFrontLayerRecursively();
                    _isUpgradeStarting = true;
                    break;
                }
        }
    }

    /// <summary>
    /// In DEFAULT and WAITING this offers an immediate upgrade. The flag is set before the dialog
    /// and then overwritten by the answer, so only a yes leaves it true for the reply. In
    /// RESEARCHING it offers to finish the research immediately.
    /// </summary>
    public void OnClickRightBtn()
    {
        switch (_state)
        {
            case State.DEFAULT:
                {
                    _isUpgradeImmediate = true;
                    Panel_Alert p = GameManager.Get().showAlert(LocalizerUtility.Localized("Scene_Lab_Really_IUpgrade"),
                        Panel_Alert.ButtonType.YES_NO, delegate (Panel_Alert alert, int result)
                        {
                            _isUpgradeImmediate = (result == 1);
                            if (result == 1)
                            {
                                RequestLab(LabRequest.Type.UPGRADE_IMMEDIATELY);
                            }
                        });
                    p.gameObject.SetFrontLayerRecursively();
                    break;
                }
            case State.RESEARCHING:
                {
                    Panel_Alert p = GameManager.Get().showAlert(LocalizerUtility.Localized("Scene_Lab_Really_IResearch"),
                        Panel_Alert.ButtonType.YES_NO, delegate (Panel_Alert alert, int result)
                        {
                            if (result == 1)
                            {
                                RequestLab(LabRequest.Type.RESEARCH_IMMEDIATELY);
                            }
                        });
                    p.gameObject.SetFrontLayerRecursively();
                    break;
                }
            case State.WAITING:
                {
                    _isUpgradeImmediate = true;
                    Panel_Alert p = GameManager.Get().showAlert(LocalizerUtility.Localized("Scene_Lab_Really_IUpgrade"),
                        Panel_Alert.ButtonType.YES_NO, delegate (Panel_Alert alert, int result)
                        {
                            _isUpgradeImmediate = (result == 1);
                            if (result == 1)
                            {
                                RequestLab(LabRequest.Type.UPGRADE_IMMEDIATELY);
                            }
                        });
                    p.gameObject.SetFrontLayerRecursively();
                    break;
                }
        }
    }

    #endregion

    /// <summary>
    /// Called when the countdown reaches its target. In WAITING the renewal time has come, so the
    /// skin name is hidden and the skin fades out. In every state the lab info is re-queried.
    /// </summary>
    void OnTimerEnd()
    {
        if (_state == State.WAITING)
        {
            Utility.SetActive(_skinNameBg, false);
            _researchButton.isEnabled = false;
            StartCoroutine(DoSkinTweenAlpha());
        }

        StartCoroutine(Reload());
    }

    /// <summary>
    /// Shows the loading alert, waits one second, then sends the info request.
    /// </summary>
    IEnumerator Reload()
    {
        showLoadingAlert();
        yield return new WaitForSeconds(1f);
        RequestLabInfo();
    }

    /// <summary>
    /// Re-queries whenever the app regains focus, since time may have passed while it was away.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus == true)
        {
            showLoadingAlert();
            RequestLabInfo();
        }
    }

    /// <summary>
    /// Puts the loading alert on the front layer so it covers this scene's panels.
    /// </summary>
    public override Panel_Alert showLoadingAlert(string text = null)
    {
        Panel_Alert alert = base.showLoadingAlert(text);
        alert.gameObject.SetFrontLayer();
        return alert;
    }

    /// <summary>
    /// The flag is cleared before the coroutine starts, so later replies take the normal path.
    /// </summary>
    void StartUpgradeImmediateEffect()
    {
        _isUpgradeImmediate = false;
        StartCoroutine(UpgradeImmediateEffect());
    }

    /// <summary>
    /// Locks all buttons and plays Lab_Start. After 3 seconds it sets UPGRADE_END, which the
    /// conversion leaves unchanged, then reloads the level data and refreshes, which runs
    /// RefreshUpgradeEnd.
    /// </summary>
    IEnumerator UpgradeImmediateEffect()
    {
        _labAnimator.SetTrigger("Lab_Start");
        Utility.SetActive(_skinNameBg, false);
        Utility.SetActive(_researchButton, false);
        _researchButton.isEnabled = false;

        _leftButton.isEnabled = false;
        _rightButton.isEnabled = false;
        _buySkinButton.isEnabled = false;

        _leftButton.textLabel.color = DISABLE_COLOR;
        _rightButton.textLabel.color = DISABLE_COLOR;
        _researchButtonLabel.text = LocalizerUtility.Localized("Scene_Lab_Researching");

        yield return new WaitForSeconds(3f);

        SetState((int)State.UPGRADE_END);
        HandleLevel();
        Refresh();
    }

    /// <summary>
    /// The skin fade and the re-research animation run in parallel.
    /// </summary>
    void StartReResearchEffect()
    {
        _isReResearching = false;
        StartCoroutine(DoSkinTweenAlpha());
        StartCoroutine(ReResearchEffect());
    }

    /// <summary>
    /// Locks the buttons, plays Skin_Start for 3 seconds and then Skin_Complete for 1 second. It
    /// then re-enables the buttons and applies the new lab data. For this request type, SetAnimator
    /// fires no further trigger.
    /// </summary>
    IEnumerator ReResearchEffect()
    {
        _researchButton.isEnabled = false;
        _buySkinButton.isEnabled = false;

        _leftButton.isEnabled = false;
        _rightButton.isEnabled = false;

        _leftButton.textLabel.color = DISABLE_COLOR;
        _rightButton.textLabel.color = DISABLE_COLOR;

        Utility.SetActive(_skinNameBg, false);
        _labAnimator.SetTrigger("Skin_Start");

        yield return new WaitForSeconds(3f);
        _labAnimator.SetTrigger("Skin_Complete");
        yield return new WaitForSeconds(1f);

        AudioController.Play("SE_BUY_SKIN");

        _researchButton.isEnabled = true;
        _buySkinButton.isEnabled = true;

        _leftButton.isEnabled = true;
        _rightButton.isEnabled = true;

        _leftButton.textLabel.color = Color.white;
        _rightButton.textLabel.color = Color.white;

        HandleLabResult();
    }

    /// <summary>
    /// Plays the left skin's fade from the start, waits 2 seconds, then rewinds and disables the
    /// tween.
    /// </summary>
    IEnumerator DoSkinTweenAlpha()
    {
        _leftSkinTweenAlpha.enabled = true;
        _leftSkinTweenAlpha.ResetToBeginning();
        _leftSkinTweenAlpha.PlayForward();
        yield return new WaitForSeconds(2f);
        _leftSkinTweenAlpha.ResetToBeginning();
        _leftSkinTweenAlpha.enabled = false;
    }

    /// <summary>
    /// Returns NONE when nothing has been saved for this player id.
    /// </summary>
    static public State GetSavedState()
    {
        return (State)PlayerPrefs.GetInt(LAB_STATE_KEY + GameManager.Get().myPlayer.tplayer.id, (int)State.NONE);
    }

    #region LabDolE
    /// <summary>
    /// The index list is shuffled by moving a random element to the end 10 times; it fixes the
    /// order in which helpers appear as the level grows. Each helper gets sprite "Scientist0" plus
    /// its position + 1 and loops the "down" action.
    /// </summary>
    void InitLabDolE()
    {
        int[] initIndexes = { 0, 1, 2, 3 };
        _labDolEIdxs = new List<int>(initIndexes);
        for (int i = 0; i < 10; ++i)
        {
            int shuffleIdx = UnityEngine.Random.Range(0, _labDolEIdxs.Count);
            int selectedIdx = _labDolEIdxs[shuffleIdx];
            _labDolEIdxs.RemoveAt(shuffleIdx);
            _labDolEIdxs.Add(selectedIdx);
        }

        for (int i = 0; i < _labDolEs.Length; ++i)
        {
            var dolE = _labDolEs[i];
            dolE.resourceSprite = ResourceManager.Get().GetSprite("Scientist0" + ( i + 1 ) );
            dolE.actionName = "down";
            dolE.Play(-1);
        }
    }

    /// <summary>
    /// Hides every helper, then, when show is true, shows min(level / 5, 3) + 1 of them in shuffled
    /// order. Example: levels 0–4 show 1, level 7 shows 2, and level 15 or higher shows 4.
    /// </summary>
    void SetLabDolE(bool show = true)
    {
        for (int i = 0; i < _labDolEs.Length; ++i)
        {
            Utility.SetActive(_labDolEs[i], false);
        }

        if (show)
        {
            int maxDolE = Mathf.Min(_lab.level / 5, 3) + 1;
            for (int i = 0; i < maxDolE; ++i)
            {
                Utility.SetActive(_labDolEs[_labDolEIdxs[i]], true);
            }
        }
    }
    #endregion

    /// <summary>
    /// The last request type sent through RequestLab.
    /// </summary>
    sylefen.LabRequest.Type _labRequestType;

    /// <summary>
    /// Only a started research or a mineral upgrade fires a start trigger; all other request types
    /// leave the animator alone.
    /// </summary>
    void SetAnimator()
    {
        switch (_labRequestType)
        {
            case LabRequest.Type.RESEARCHING:
                {
                    _labAnimator.SetTrigger("Skin_Start");
                    break;
                }
            case LabRequest.Type.UPGRADING:
                {
                    _labAnimator.SetTrigger("Lab_Start");
                    break;
                }
        }
    }

    [SerializeField]
    Panel_TopBar topBar;

    [SerializeField]
    UILabel _curLevel;

    [SerializeField]
    UILabel _orgLevel;

    [SerializeField]
    UIFixedChangeSprite _upgradingArrow;

    [SerializeField]
    UILabel _timerLabel;

    /// <summary>
    /// Counts down to the time given to Play and calls OnTimerEnd when it finishes; Clear stops it.
    /// </summary>
    [SerializeField]
    DigitalTimer _timer;

    [SerializeField]
    UISprite _qualObject;

    [SerializeField]
    UILabel _qualification;

    [SerializeField]
    UILabel _qualLabel;

    [SerializeField]
    UISprite _check;

    [SerializeField]
    GameObject _buySkin;

    [SerializeField]
    UIImageButton _buySkinButton;
    [SerializeField]
    UILabel _buySkinPrice;

    [SerializeField]
    UISprite _statusBackground;

    [SerializeField]
    UILabel _statusLabel;

    [SerializeField]
    UIImageButton _leftButton;

    [SerializeField]
    UIImageButton _rightButton;

    [SerializeField]
    UIImageButton _researchButton;

    [SerializeField]
    UILabel _researchButtonLabel;

    [SerializeField]
    UISprite _skinNameBg;

    [SerializeField]
    UILabel _skinName;

    [SerializeField]
    UILabel _skinSubName;

    [SerializeField]
    GameSprite _leftSkin;

    [SerializeField]
    TweenAlpha _leftSkinTweenAlpha;

    [SerializeField]
    Panel_BuyInfSkin _buyInfSkin;

    [SerializeField]
    Animator _labAnimator;

    /// <summary>
    /// Helper sprites. SetLabDolE indexes them with shuffled values up to 3.
    /// </summary>
    [SerializeField]
    GameSprite[] _labDolEs;

    /// <summary>
    /// The lab from the last reply; it stays null until then, and every click handler that reads it
    /// checks for null first.
    /// </summary>
    sylefen.TLab _lab;
    ResourceLab _resourceLab;
    /// <summary>
    /// Null at max level; isMaxLevel is based on that.
    /// </summary>
    ResourceLab _resourceLabNext;

    List<int> _labDolEIdxs;

    /// <summary>
    /// Flags set by click handlers and read when the next action result or refresh arrives.
    /// </summary>
    bool _isBuying;
    bool _isResearchStarting;
    bool _isUpgradeStarting;
    bool _isReResearching;
    bool _isUpgradeImmediate;
    bool _duringResearchPanel;

    /// <summary>
    /// Text color for disabled buttons and greyed-out labels.
    /// </summary>
    Color DISABLE_COLOR = new Color(0.2627451F, 0.25882354F, 0.25882354F);
    Color ACTIVE_COLOR_TITLE = new Color(0.47058824F, 0.6509804F, 0.7882353F);
    Color ACTIVE_COLOR_BODY = new Color(0, 0.6509804F, 1);


}
