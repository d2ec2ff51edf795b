using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using sylefen;
using ProtoBuf;
using DeviceInfo = Hardware.Info;
using Global;
using Path = System.IO.Path;
using DG.Tweening;

public partial class Scene_Game : Scene_Base
{
    public void ToggleRedPanel(bool forceDontAnimate)
    {
        if (GameManager.Get().HidePlayerListEnabled == false)
        {
            return;
        }

        if (_redPanelToggle == false)
        {
            if (GameManager.Get().HidePlayerListAnimationEnabled == true && !forceDontAnimate)
            {
                playersPanelTweenPosition.ResetToBeginning();
                playersPanelTweenPosition.from = new Vector3(500.0f, -10.0f, 0.0f);
                playersPanelTweenPosition.to = new Vector3(100.0f, -10.0f, 0.0f);
                playersPanelTweenPosition.PlayForward();

                playersPanelTweenAlpha.ResetToBeginning();
                playersPanelTweenAlpha.from = 1.0f;
                playersPanelTweenAlpha.to = 0.0f;
                playersPanelTweenAlpha.PlayForward();
            }
            else
            {
                playersPanel.alpha = 0.0f;
            }
        }
        else
        {
            if (GameManager.Get().HidePlayerListAnimationEnabled == true && !forceDontAnimate)
            {
                playersPanelTweenPosition.ResetToBeginning();
                playersPanelTweenPosition.from = new Vector3(100.0f, -10.0f, 0.0f);
                playersPanelTweenPosition.to = new Vector3(500.0f, -10.0f, 0.0f);
                playersPanelTweenPosition.PlayForward();

                playersPanelTweenAlpha.ResetToBeginning();
                playersPanelTweenAlpha.from = 0.0f;
                playersPanelTweenAlpha.to = 1.0f;
                playersPanelTweenAlpha.PlayForward();
            }
            else
            {
                playersPanel.alpha = 1.0f;
            }
        }
        _redPanelToggle = !_redPanelToggle;
    }

    public void DoUpgrade()
    {
        Packet packet = new Packet();
        packet.type = Packet.Type.UPGRADE_REQUEST;
        WeaponUpgrade weaponUpgrade = new WeaponUpgrade();

        Utility.AppendValue(packet, weaponUpgrade);
        ClientManager.SendPacket(packet, true);

        npcDialog.isDialogWait = false;
    }

    public void CloseUpgrade()
    {
        Utility.SetActiveNGUI(upgradePanel, false);
    }

    public void SetSkillBtn(bool set)
    {
        _enableSkillBtn = set;
        if (!set)
        {
            player.CancelSkillCasting();
        }
    }

    public void SetController(bool set)
    {
        _enableController = set;
        if (!set)
        {
            GameManager.Get().controller.clickingKey = -1;
        }
    }

    public void InactiveFrontUI()
    {
        InactivePanelDead();
        InactivePanelInjury();
        InactivePanelRespawnSuccess();
        InactivePanelMedicSuccess();
    }

    public void InactivePanelDead()
    {
        if (panel_dead != null)
        {
            Destroy(panel_dead);
            panel_dead = null;
        }
    }

    public void InactivePanelInjury()
    {
        if (panel_injury != null)
        {
            Destroy(panel_injury);
            panel_injury = null;
        }
    }

    public void InactivePanelRespawnSuccess()
    {
        if (panel_respawnSuccess != null)
        {
            Destroy(panel_respawnSuccess);
            panel_respawnSuccess = null;
        }
    }

    public void InactivePanelMedicSuccess()
    {
        if (panel_medicSuccess != null)
        {
            Destroy(panel_medicSuccess);
            panel_medicSuccess = null;
        }
    }

    public void ShowDeadUI(bool set)
    {
        if (set)
        {
            panel_dead = Instantiate(panel_deadPrefab, _panelFront);
        }
        else
        {
            InactivePanelDead();
        }
    }

    public void ShowInjuryUI(bool set)
    {   
        if (player != null && player.Contains(UnitState.RETIRED) == true)
        {
            set = false;
        }

        if (set == true && panel_injury != null && Utility.IsActive(panel_injury) == true)
        {
            return;
        }
        else if (set == false && (panel_injury == null || Utility.IsActive(panel_injury) == false))
        {
            return;
        }

        ResourceMap resourceMap = ResourceManager.Get().getMapByID(terrain.dataID);
        if (resourceMap.cannotSurvive == true)
        {
            return;
        }

        ShowDeadUI(false);

        if (set)
        {
            panel_injury = Instantiate(panel_injuryPrefab, _panelFront);
            InactivePanelMedicSuccess();
            InactivePanelRespawnSuccess();
        }
        else
        {
            InactivePanelInjury();
        }
        
        chattingManager.GetComponent<UIPanel>().depth = set ? 1000 : 110;
        if (chattingManager.ingameChatDefault != null)
        {
            chattingManager.ingameChatDefault.scrollViewSmall.GetComponent<UIPanel>().depth = set ? 1010 : 120;
            chattingManager.ingameChatDefault.scrollViewMedium.GetComponent<UIPanel>().depth = set ? 1010 : 120;
            chattingManager.ingameChatDefault.scrollViewBig.GetComponent<UIPanel>().depth = set ? 1010 : 120;
        }
    }

    public void ShowRespawnSuccessUI(bool set)
    {
        if (set == true)
        {
            panel_respawnSuccess = Instantiate(panel_respawnSuccessPrefab, _panelFront);
        }
        else
        {
            InactivePanelRespawnSuccess();
        }
    }

    public void ShowMedicSuccessUI(bool set)
    {
        if (set == true)
        {
            panel_medicSuccess = Instantiate(panel_medicSuccessPrefab, _panelFront);
        }
        else
        {
            InactivePanelMedicSuccess();
        }

        if (StoryModeConstants.IsDF2EP3Stage1(terrain.dataID) == false && room.modeManager.IsFixedView() == false && followCamera.target.name != "CAM_POS")
        {
            followCamera.SetTarget(player.gameObject);
        }
    }

    public void OnClickGameSetting()
    {
        TRoom troom = GameManager.Get().room.troom;
        if (troom.masterPlayerID != GameManager.Get().myPlayer.id) return;
        if (troom.state != 0) return;

        _gameSettingPanel.Show();
    }

    public void OnClickReportButton()
    {
        _reportPanel.Show(1);
    }

    public void UpdateGameSetting()
    {
        if (_gameSettingButton == null) return;

        if (room.state == 0 || room.state == 8)
        {
            if (!Constants.Mode.IsPlazaContentsMode(room.mode) && 
                room.mode != 12 && 
                room.mode != 43 && Constants.Mode.IsBoothMode(room.mode) == false)
            {
                _gameSettingButton.SetActive(true);
            }
            else
            {
                _gameSettingButton.SetActive(false);
                return;
            }
        }
        else
        {
            _gameSettingButton.SetActive(false);
            return;
        }

        _mapImage.atlas = DataManager.get().gameSettingAtlas;
        ResourceMap map = ResourceManager.Get().getMapByID(room.troom.selectedMap);
        if (map != null)
        {
            _mapImage.spriteName = string.Format("map_{0:00}", map.theme);
            if (room.troom.mode == (int)Constants.GameMode.VERSUS_DOTA)
            {
                _mapNameText.text = LocalizerUtility.Localized(map.name);
            }
            else
            {
                _mapNameText.text = LocalizerUtility.Localized(string.Format("_theme_{0:00}_name", map.theme));
            }
        }
        else if (room.troom.selectedMap == -1)
        {
            _mapImage.spriteName = "map_00";
            _mapNameText.text = LocalizerUtility.Localized("_theme_00_name");
        }

        int maxRound = room.troom.maxRound;
        if (map != null && room.mode == (int)Constants.GameMode.STORY_MODE_DF2)
        {
            Utility.SetActive(_roundText, false);
            Utility.SetActive(_mapDifficulty, true);
            _mapDifficulty.spriteName = string.Format("difficulty_{0}", map.df2Difficulty);
            _mapDifficulty.MakePixelPerfect();
        }
        else
        {
            Utility.SetActive(_roundText, true);
            Utility.SetActive(_mapDifficulty, false);
            if (maxRound == (int)Constants.StoryModeInfo.MAX_ROUND || maxRound == 100)
            {
                _roundText.text = string.Format("{0} " + LocalizerUtility.Localized("Stage"), 4);
            }
            else
            {
                _roundText.text = string.Format("{0} " + LocalizerUtility.Localized("Round"), maxRound);
            }
        }
    }

    public void SetGrayscale(bool set)
    {
        _showGrayscale = set;
    }

    public void OnBonustime()
    {
        BonusTime bonusTimeObject = Instantiate(_bonusTime, _panelFront);
        Utility.SetActive(bonusTimeObject, true);
        bonusTimeObject.Play();
    }

    void SetCameraToTarget()
    {
        if (_duringCameraMoveEffect)
        {
            return;
        }

        CheckObserveIndexOverPlayer();
        for (int i = 0; i < room.playerList.Count; i++)
        {
            TPlayer currentPlayer = room.playerList[_observeTargetIndex];

            MovableUnit targetAsPlayer = GetUnitByPlayerID(currentPlayer.id);
            if (targetAsPlayer == null || targetAsPlayer.isActiveAndEnabled == false || targetAsPlayer.Contains(UnitState.CLEARED))
            {
                SetObserveIndexNext();
                continue;
            }

            followCamera.SetTarget(targetAsPlayer.gameObject);
            break;
        }
        RefreshPlayerList(false);
    }

    public void OnClickNextObserve()
    {
        if (isDuringEffect)
        {
            return;
        }

        SetObserveIndexNext();
        SetCameraToTarget();
    }

    void CheckObserveIndexOverPlayer()
    {
        if (_observeTargetIndex >= room.playerList.Count)
        {
            _observeTargetIndex = 0;
        }
    }
    void SetObserveIndexNext()
    {
        _observeTargetIndex++;
        CheckObserveIndexOverPlayer();
    }

    IEnumerator ObserveInit()
    {
        yield return new WaitForSeconds(0.01f);
        SetCameraToTarget();
    }

    void ObserveNextCatchSwitch()
    {
        if (catchSwitchPos.Length == 0)
        {
            return;
        }
        
        _catchSwitchIdx += 1;
        if (_catchSwitchIdx >= catchSwitchPos.Length)
        {
            _catchSwitchIdx = 0;
        }

        followCamera.SetFix(true, catchSwitchPos[_catchSwitchIdx]);
    }

    void ObserveCatchEscape()
    {
        if (catchEscapePos == default(Vector2))
        {
            return;
        }

        followCamera.SetFix(true, catchEscapePos);
    }

    public void OnClickOpenActionList()
    {
        if (player.vehicle != null)
        {
            ShowCenterLabel(LocalizerUtility.Localized("CantActionDuringRiding"), (int)CenterLabelDepth.RED_ANNOUNCEMENT);
            return;
        }

        if (player.HasBuff((int)Constants.BuffCategory.SIMPLE_POTION))
        {
            ShowCenterLabel(LocalizerUtility.Localized("CantActionDuringPotion"), (int)CenterLabelDepth.RED_ANNOUNCEMENT);
            return;
        }

        if (player.HasBuff(26))
        {
            ShowCenterLabel(LocalizerUtility.Localized("CantActionDuringDribble"), (int)CenterLabelDepth.RED_ANNOUNCEMENT);
            return;
        }

        _actionTimer = 1.0f;
        _specialActionButton.target.color = Color.gray;
        _specialActionButton.isEnabled = false;

        if (specialActionList.CanAction())
        {
            specialActionList.ShowList();
        }
        else
        {
            _actionTimer = 0.0f;
        }
    }
	
	public void OnClickCreateTent()
    {
        if (!GameManager.Get().IsTestServer() && GameManager.Get().channel.type != 2)
        {
            return;
        }

        if (!player.inTentArea)
        {
            ShowCenterLabel(string.Format("[FFFF00]{0}", LocalizerUtility.L("NotInTentArea")), (int)Constants.CenterLabelDepth.RED_ANNOUNCEMENT);
            return;
        }

        if (_partyTentPanel == null)
        {
            UnityEngine.GameObject resource = (UnityEngine.GameObject)(Resources.Load("Data/GUI/Scene_Game/Panel_PartyTentMaking", typeof(GameObject)));
            _partyTentPanel = NGUITools.AddChild(this.gameObject, resource).GetComponent<Panel_PartyTentMaking>();
            _partyTentPanel.Init();
        }
        _partyTentPanel.Refresh();
        Utility.SetActive(_partyTentPanel, true);

        Refresh();
        _enableController = false;
	}

    public void OnClickSelectPet()
    {
        if (!GameManager.Get().IsTestServer())
        {
            if (GameManager.Get().channel.type != 2)
            {
                return;
            }

            if (GameManager.Get().room.state != 0)
            {
                return;
            }
        }

        if (_selectPetPanel == null)
        {
            UnityEngine.GameObject resource = (UnityEngine.GameObject)(Resources.Load("Data/GUI/Scene_Game/Panel_SelectPet", typeof(GameObject)));
            _selectPetPanel = NGUITools.AddChild(this.gameObject, resource).GetComponent<Panel_SelectPet>();
        }
        Utility.SetActive(_selectPetPanel, true);
        _selectPetPanel.RefreshSummonUI();

        Refresh();
        _enableController = false;
    }

    public void PetUnsummon()
    {
        if (player.unitInfo.pet == null)
        {
            return;
        }

        Packet packet = new Packet();
        packet.type = Packet.Type.PET_REQUEST;
        PetRequest request = new PetRequest();
        request.type = (int)PetRequest.PacketType.UNSUMMON;

        Utility.AppendValue(packet, request);
        ClientManager.SendPacket(packet, true);
    }

    public void OffRide()
    {
        if (player.unitInfo.ride == null)
        {
            return;
        }

        Packet packet = new Packet();
        packet.type = Packet.Type.RIDE_REQUEST;
        RideRequest request = new RideRequest();
        request.type = (int)RideRequest.PacketType.UNSUMMON;
        request.itemID = player.unitInfo.ride.unitID;

        Utility.AppendValue(packet, request);
        ClientManager.SendPacket(packet, true);
    }

    public void ScreenShot()
    {
#if UNITY_ANDROID
        if (AndroidManager.IsPermitted (AndroidManager.AndroidPermission.WRITE_EXTERNAL_STORAGE)) 
        {
            OnScreenShot();
        } 
        else if (AndroidManager.ShouldShowExplanation (AndroidManager.AndroidPermission.WRITE_EXTERNAL_STORAGE)) 
        {
            GameManager.Get().showAlert (LocalizerUtility.Localized ("ScreenShotNoPermission"), Panel_Alert.ButtonType.OKAY, PermissionExplanationCallback);
        } 
        else 
        {
            AndroidManager.RequestPermission (AndroidManager.AndroidPermission.WRITE_EXTERNAL_STORAGE, OnScreenShot, NoPermissionToScreenShot);
        }
#elif UNITY_IPHONE || UNITY_EDITOR
        OnScreenShot();
#endif
    }

    public void OnClickPlazaUI()
    {
        bool show = !Utility.IsActive(_plazaUIPanel);
        _plazaUIPanel.Show(show);
        _plazaContentsButton.Show(show);
    }

    public void OnClickSelectRide()
    {
        if (!GameManager.Get().IsTestServer() && GameManager.Get().channel.type != 2)
        {
            return;
        }
        if (GameManager.Get().room.state != 0)
        {
            return;
        }

        foreach (BuffBase buff in player.buffs)
        {
            if (Constants.BuffType.CannotUsePlazaContents(buff.dataID))
            {
                ShowCenterLabel(LocalizerUtility.Localized("CantRidingDuringPotion"), (int)CenterLabelDepth.RED_ANNOUNCEMENT);
                return;
            }
        }

        if (_selectRidePanel == null)
        {
            UnityEngine.GameObject resource = (UnityEngine.GameObject)(Resources.Load("Data/GUI/Scene_Game/Panel_SelectRide", typeof(GameObject)));
            _selectRidePanel = NGUITools.AddChild(canvas.gameObject, resource).GetComponent<Panel_SelectRide>();
        }

        Utility.SetActive(_selectRidePanel, true);
        _selectRidePanel.RefreshUI();

        Refresh();
        _enableController = false;
    }

    public void OnClickSelectCloset()
    {
        if (!GameManager.Get().IsTestServer() && GameManager.Get().channel.type != 2)
        {
            return;
        }
        if (GameManager.Get().room.state != 0)
        {
            return;
        }

        foreach (BuffBase buff in player.buffs)
        {
            if (Constants.BuffType.CannotUsePlazaContents(buff.dataID))
            {
                ShowCenterLabel(LocalizerUtility.Localized("CantClosetDuringPotion"), (int)CenterLabelDepth.RED_ANNOUNCEMENT);
                return;
            }
        }

        if (Constants.Mode.IsPlazaContentsMode(room.mode))
        {
            if (player.vehicle != null)
            {
                ShowCenterLabel(LocalizerUtility.Localized("CantClosetDuringRiding"), (int)CenterLabelDepth.RED_ANNOUNCEMENT);
                return;
            }
        }

        if (_selectClosetPanel == null)
        {
            UnityEngine.GameObject resource = (UnityEngine.GameObject)(Resources.Load("Data/GUI/Scene_Game/Panel_SelectCloset", typeof(GameObject)));
            _selectClosetPanel = NGUITools.AddChild(canvas.gameObject, resource).GetComponent<Panel_SelectCloset>();
            _selectClosetPanel.RefreshUI();
        }

        Utility.SetActive(_selectClosetPanel, true);
             
        Refresh();
        _enableController = false;
        SendUseClosetEffect(true);

    }

    public void PermissionExplanationCallback(Panel_Alert alert, int result)
    {
        AndroidManager.RequestPermission (AndroidManager.AndroidPermission.WRITE_EXTERNAL_STORAGE, OnScreenShot, NoPermissionToScreenShot);
    }

    public void ShowScreenshotButton(bool showIfProper)
    {
        if (showIfProper)
        {
            Utility.SetActive(
                _screenShotButton,
                (Constants.Mode.IsPlazaContentsMode(this.room.mode) ||                  
                    Constants.Mode.IsBoothMode(this.room.mode) ||
                    (this.room.mode == (int)Constants.GameMode.PESTER_V2 && this.room.isStarted)) && !_plazaUIPanelOn);
        }
        else
        {
            Utility.SetActive(_screenShotButton, false);
        }
    }

    public void OnScreenShot()
    {
        StartCoroutine(ScreenShotInner());
    }

    public void NoPermissionToScreenShot()
    {

    }


    IEnumerator ScreenShotInner()
    {
        BoxCollider btnCollider = _screenShotButton.GetComponent<BoxCollider>();
        btnCollider.enabled = false;

        //Hide Panels
        Utility.SetActive(commonPanel, false);
        Utility.SetActive(inGamePanel, false);
        Utility.SetActive(rpgPanel, false);
        Utility.SetActive(chattingManager, false);

        Texture2D waterMark = null;
        if (GameManager.Get().CurrentEvent == Constants.EventKey.EVENT_4TH_ANNIVERSARY)
        {
            waterMark = Utility.LoadResource<UnityEngine.Texture2D>(GlobalUtility.GlobalAssetFullName("ETC/4thAnnivWatermark.png"), true);
        }

        if (waterMark == null)
        {
            waterMark = Utility.LoadResource<UnityEngine.Texture2D>(GlobalUtility.GlobalAssetFullName("ETC/Watermark.png"), true);
        }
        _badgeSprite.mainTexture = waterMark;
        Utility.SetActive(_badgeSprite, true);
        
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        string path = Application.persistentDataPath;
        DateTime dt = DateTime.Now;
        string fileName = string.Format("ZH_{0}{1:00}{2:00}_{3:00}{4:00}{5:00}.png", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);

        string fullPath = System.IO.Path.Combine(path, fileName);

        bool success = true;

        try
        {
            Utility.Log("Try Save ScreenShotFile to " + fullPath);
            Application.CaptureScreenshot(fileName);

        }
        catch (Exception e)
        {
            Utility.LogException(e);
            success = false;
        }

        ShowCenterLabel(LocalizerUtility.Localized(success ? "ScreenShotSuccess" : "ScreenShotFailure"), (int)Constants.CenterLabelDepth.RED_ANNOUNCEMENT);

        //Reveal Panels
        Utility.SetActive(commonPanel, true);
        Utility.SetActive(inGamePanel, true);
        Utility.SetActive(rpgPanel, true);

        if (Constants.SINGLEMODE && !Constants.DEVELOPMENT_MODE)
        {
            Utility.SetActive(chattingManager, false);
        }
        else
        {
            Utility.SetActive(chattingManager, true);
        }

        Utility.SetActive(_badgeSprite, false);

        Refresh();

        Utility.SetActive(_whiteOutSprite, true);
        _whiteOutSprite.GetComponent<TweenAlpha>().ResetToBeginning();
        TweenAlpha.Begin(_whiteOutSprite.gameObject, 0.3f, 0.0f);

        yield return new WaitForSeconds(0.3f);
        Utility.SetActive(_whiteOutSprite, false);
        _whiteOutSprite.color = new Color(255, 255, 255, 255);

        btnCollider.enabled = true;

        float expiredTime = 0.0f;
        while (File.Exists(fullPath) == false)
        {
            yield return new WaitForEndOfFrame();
            expiredTime += Time.deltaTime;

            if (expiredTime > 10.0f)
            {
                ShowCenterLabel(LocalizerUtility.Localized("ScreenShotFatalFailure"), (int)Constants.CenterLabelDepth.RED_ANNOUNCEMENT);
                yield break;
            }
        }

        //Screenshot Saved! Now Post Processing : Copy to gallery and Refresh Gallery.
#if UNITY_ANDROID
        AndroidScreenshotPostProc(fullPath, fileName);
#endif

        ResetPlayersLabel(true);

        yield break;
    }

    private void AndroidScreenshotPostProc(string filePath, string fileName)
    {
        string targetDir = "/storage/emulated/0/Pictures/ZombieHighschoolImage";
        if (System.IO.Directory.Exists(targetDir) == false)
        {
            try
            { System.IO.Directory.CreateDirectory(targetDir); }
            catch (Exception)
            { }
        }

        if (System.IO.Directory.Exists(targetDir) == false)
        {
            ExceptionHandler.Get().PostError("Cannot Access Screenshot Directory. Persistent data path: " + Application.persistentDataPath);
            ShowCenterLabel(LocalizerUtility.Localized("ScreenShotFatalFailure"), (int)Constants.CenterLabelDepth.RED_ANNOUNCEMENT);
            return;
        }

        string destFilePath = string.Format("{0}/{1}", targetDir, fileName);
        if (System.IO.File.Exists(destFilePath))
        {
            System.IO.File.Delete(destFilePath);
        }

        System.IO.File.Move(filePath, destFilePath);

        Utility.Log("" + System.IO.Directory.GetParent(destFilePath));

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.MEDIA_SCANNER_SCAN_FILE", uri.CallStatic<AndroidJavaObject>("parse", "file://" + destFilePath));
        currentActivity.Call("sendBroadcast", intent);

        Utility.Log("Refresh Android Gallery for : " + destFilePath);
    }

    // 플레이어 이름표를 켜고 끈다. 켤 때는 유닛마다 보일 이름표만 다시 보인다.
    public void ResetPlayersLabel(bool set)
    {
        List<PlayerUnit> players = GetPlayerUnits();
        for (int i = 0; i < players.Count; i++)
        {
            players[i].SetLabels(set);
            if (set)
            {
                players[i].updateLayout(false, true);
            }
        }
    }

    public void updateProgress(float nowPos)
    {
        progressPanel.UpdateProgress(nowPos);
        updateInvisibleWalls();
    }

    void updateInvisibleWalls()
    {
        for (int i = 0; i < oldInvisibleWalls.Count; i++)
        { // move and remove unneccesary walls

            Vector2 newPos = new Vector2(followCamera.transform.position.x + (followCamera.orthoWidth / 2) + 32, followCamera.transform.position.y + (i * 32));
            terrain.SetItemTile(oldInvisibleWalls[i].pos, oldInvisibleWalls[i].tile, true,-1, -1);
            oldInvisibleWalls[i].tile = terrain.GetItemTile(newPos);
            oldInvisibleWalls[i].pos = newPos;
            terrain.SetItemTile(newPos, invisibleWall,true,-1,-1);
        }
    }

    private void ShowBossHp()
    {
        List<MovableUnit> bossUnits = new List<MovableUnit>();

        int count = units.Count;
        for (int i = 0; i < count; i++)
        {
            MovableUnit currentUnit = units[i];

            ResourceUnit resUnit = ResourceManager.Get().getUnitByID(currentUnit.resourceUnit);
            if (resUnit != null && resUnit.isBoss)
            {
                bossUnits.Add(currentUnit);
            }
        }

        Utility.SetActive(BossHP, false);
        Utility.SetActive(BossHPPair[0], false);
        Utility.SetActive(BossHPPair[1], false);

        
        if (bossUnits.Count == 1)
        {
            Utility.SetActive(BossHP, true);
            BossHP.Init(bossUnits[0]);
        }
        else if (bossUnits.Count == 2)
        {
            Utility.SetActive(BossHPPair[0], true);
            Utility.SetActive(BossHPPair[1], true);

            MovableUnit boss1 = bossUnits[0];
            MovableUnit boss2 = bossUnits[1];

            if (boss1.resourceUnit < boss2.resourceUnit)
            {
                BossHPPair[0].Init(boss1);
                BossHPPair[1].Init(boss2);
            }
            else
            {
                BossHPPair[0].Init(boss2);
                BossHPPair[1].Init(boss1);
            }
        }
    }

    public void OnClickSkipCredits()
    {
        room.modeManager.OnClickSkipBtn();
        if (_duringCredits)
        {
            ClearCredits();
            ResourceMap map = ResourceManager.Get().getMapByID(terrain.dataID);
            if (map.lastEndingEffectID != -1)
            {
                SetGrayscale(false);
                ShowInjuryUI(false);
                if (panelMedic != null) Utility.SetActive(panelMedic, false);
                if (panelFix != null) Utility.SetActive(panelFix, false);
                PlayAnimation(map.lastEndingEffectID);
            }
            else
            {
                StartCoroutine(PopGameResult());
            }
        }
    }

    public void RefreshMedicPanel()
    {
        if (room == null) return;
        if (player == null || player.unitInfo == null) return;
        if (ObserverMode || room.modeManager.IsFixedView() || followCamera.target.name == "CAM_POS")
        {
            if (panelMedic != null) Utility.SetActive(panelMedic, false);
            return;
        }

        TPlayer tPlayer = room.GetTPlayerByID(player.unitInfo.playerID);
        bool val = !player.Contains(UnitState.DEAD)
            && !isDuringEffect
            && (tPlayer.game.role == 2 || StoryModeConstants.IsHeroes(terrain.dataID) ||
            Constants.Mode.IsAllPlayerRespawnMode(room.mode) || room.mode == 56);

        if (val && panelMedic == null) panelMedic = Instantiate(panelMedicPrefab, inGamePanel.transform);
        if (val)
            Utility.SetActive(panelMedic, true);
        else if (panelMedic != null)
            Utility.SetActive(panelMedic, false);
    }

    public void RefreshSoccerPanel()
    {
        if (room == null) return;
        if (player == null || player.unitInfo == null) return;
        if (ObserverMode)
        {
            if (panelSoccer != null) Utility.SetActive(panelSoccer, false);
            return;
        }

        if (room.mode == 56)
        {
            if (panelSoccer == null) panelSoccer = Instantiate(panelSoccerPrefab, inGamePanel.transform);
            Utility.SetActive(panelSoccer, true);
        }
        else if (panelSoccer != null)
        {
            Destroy(panelSoccer);
        }
    }

    public void RefreshFixPanel()
    {
        if (room == null) return;
        if (player == null || player.unitInfo == null) return;
        if (ObserverMode)
        {
            if (panelFix != null) Utility.SetActive(panelFix, false);
            return;
        }

        bool val = StoryModeConstants.IsHeroesEP4Stage3(terrain.dataID);
        if (val && panelFix == null)
        {
            panelFix = Instantiate(panelFixPrefab, inGamePanel.transform);
        }
        if (val)
            Utility.SetActive(panelFix, true);
        else if (panelFix != null)
            Utility.SetActive(panelFix, false);
    }

    public void OnClickMatchingCancel()
    {
        return;
    }

    IEnumerator TimeBonus(string text)
    {
        timerBonus.SetActive(true);
        timierBonusLabel.text = text;
        yield return new WaitForSeconds(2.0f);
        timerBonus.SetActive(false);
        yield break;
    }

    void SetInGameObserver(bool set)
    {
    }

    public void SendUseClosetEffect(bool set)
    {
        ClientManager.SendPacket(Packet.Type.USE_CLOSET_EFFECT, new UseClosetEffect { UnitID = (int)player.id , Set = set ? 1 : 0 });
    }

    public InventoryItemPrefab InitReviveItemUI(ResourceItem item)
    {
        InventoryItemPrefab newItem = Instantiate(InventoryItemPrefab);

        newItem.transform.SetParent(singleReviveItems.transform);
        newItem.transform.localScale = Vector3.one;
        newItem.transform.localPosition = Vector3.zero;
        Utility.SetActive(newItem, true);
        InventoryItemPrefab newItemPrefab = newItem.GetComponent<InventoryItemPrefab>();
        newItemPrefab.Init(item, global::InventoryItemPrefab.PrefabType.REVIVE_ITEM_UI, true);

        return newItemPrefab;
    }
    public InventoryItemPrefab InitInventoryItemUI(ResourceItem item)
    {
        InventoryItemPrefab newItem = Instantiate(InventoryItemPrefab);

        newItem.transform.SetParent(singleOtherItems.transform);
        newItem.transform.localScale = Vector3.one;
        newItem.transform.localPosition = Vector3.zero;
        Utility.SetActive(newItem, true);
        InventoryItemPrefab newItemPrefab = newItem.GetComponent<InventoryItemPrefab>();
        newItemPrefab.Init(item, global::InventoryItemPrefab.PrefabType.INVENTORY_ITEM_UI, true);

        return newItemPrefab;
    }

    public void DestroyInventoryItemUI(InventoryItemPrefab prefab)
    {
        if (prefab != null && prefab.gameObject != null)
        {
            DestroyImmediate(prefab.gameObject);
        }
    }
}
