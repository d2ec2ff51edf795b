/*
 * Drives the client side of the single-player story mode: it mirrors the server's save record
 * (episode, inventory, trophies, play time) into a ModeInfo and keeps the revive-item, inventory,
 * trophy and waiting-room panels in step with it. SetModeInfo is the entry point for new save
 * data; it first calls Clear, which compares the old episode with the new one before the episode
 * field is overwritten. Episode 1 adds a discovery mechanic: setting isDiscovered starts a
 * 30-second countdown in Update that asks the server to call the crow, swaps the lab prefab and
 * switches the music. On the episode-1 start map a MiniGame_MealBattle is created on map level
 * changes, started and ended through ANIMATION_END events, and blocks shooting while it plays.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using sylefen;

public class Mode39Manager_SINGLE_STORY : ModeManagerBase
{
    const string FOOD_OBJECT_PREF = "FOOD_";
    const string DIALOG_OBJECT_PREF = "DIALOG_";
    const string DIALOG_OBJECT_ONCE_PREF = "DIALOG_ONCE_";
    const string CHECKPOINT_PREF = "CHECKPOINT_";

    public const string TROPHY_NAME = "Trophy";
    public const string TROPHY_SPRITE_NAME = "Olivia_Item_03";
    /// <summary>
    /// Current trophy count inside an NGUI colour tag, then a slash and the maximum; SetCoinUI
    /// fills it, so 3 of 10 shows a tinted "3" followed by "/10".
    /// </summary>
    const string TROPHY_UI_STRING = "[FFFE01]{0}[-]/{1}";

    /// <summary>
    /// Local copy of one episode's save state; episode, waitingFieldID and startMap use -1 for "not
    /// set", and maxTrophy keeps its default of 0 until SetModeInfo copies it.
    /// </summary>
    public class ModeInfo
    {
        public int episode;
        public bool hasSaveData;
        public int waitingFieldID;
        public Dictionary<int, int> inventoryItems;
        public int trophy;
        public int savedTrophy;
        public int needGasAmount;
        public bool normalQuit;
        public float playTime;
        public int startMap;
        public int progressPercent;
        public int maxTrophy;
        public bool reviveItemBonus;

        public ModeInfo()
        {
            episode = -1;
            waitingFieldID = -1;
            hasSaveData = false;
            inventoryItems = new Dictionary<int, int>();
            trophy = 0;
            savedTrophy = 0;
            needGasAmount = 0;
            normalQuit = false;
            playTime = 0f;
            startMap = -1;
            progressPercent = 0;
            reviveItemBonus = false;
        }
    }

    readonly ModeInfo _modeinfo = new ModeInfo();
    /// <summary>
    /// Best record per episode, keyed by episode number and replaced whole on every SetBestRecords
    /// call.
    /// </summary>
    readonly Dictionary<int, TSingleModeInfo> _episodeRecordDic = new Dictionary<int, TSingleModeInfo>();

    /// <summary>
    /// Map objects whose DIALOG_ONCE_ dialog has already shown; emptied when the room enters the
    /// WAITING state, so once-only dialogs fire again after each return to waiting.
    /// </summary>
    List<MapData.MapObject> _shownDialogList = new List<MapData.MapObject>();

    /// <summary>
    /// Whether the revive-item UI has been built for the current episode; Clear resets it on an
    /// episode change so InitReviveItemUI rebuilds the slots.
    /// </summary>
    bool _inited = false;
    /// <summary>
    /// Revive items for the current episode, reloaded by Clear only when the episode changes; these
    /// items get dedicated slots and are skipped by the general inventory UI.
    /// </summary>
    public List<ResourceItem> reviveItemList = new List<ResourceItem>();
    private List<InventoryItemPrefab> revivieItemUI = new List<InventoryItemPrefab>();
    /// <summary>
    /// UI entries for held items that are not revive items, kept sorted by item ID and laid out by
    /// MakeInventryUIAlign.
    /// </summary>
    private List<InventoryItemPrefab> otherInventoryItemUI = new List<InventoryItemPrefab>();

    /// <summary>
    /// Set once Start has loaded the panels; RefreshGUI calls Start itself when it is still false.
    /// </summary>
    private bool _uiLoad = false;
    
    /// <summary>
    /// The z value is dropped when the Vector3 is stored into a Vector2.
    /// </summary>
    static readonly Vector2 MISSION_POS = new Vector3(-170f, -120f, 0f);

    private const int CROW_ID = 7015;
    private const int CROW_BOSS_ID = 7016;
    private const int LAB_ID = 704;
    /// <summary>
    /// Tile unit of the lab object, captured in HandleMakeItemTile so its opened and closed
    /// children can follow isDiscovered.
    /// </summary>
    ItemTileUnit _labItemUnit = null;

    /// <summary>
    /// Seconds left before the crow call is sent; -1 means not running.
    /// </summary>
    float _discoveredTimer = -1f;
    /// <summary>
    /// Seconds left before player control is given back after a crow summon; -1 means not running.
    /// </summary>
    float _controllerTimer = -1f;

    bool _isDiscovered = false;
    public bool isDiscovered
    {
        get { return _isDiscovered; }
        // Setting true arms the 30-second discovery countdown and false disarms it; either way the
        // lab prefab is switched to match.
        set
        {
            _isDiscovered = value;
            if (_isDiscovered)
            {
                _discoveredTimer = 30f;
            }
            else
            {
                _discoveredTimer = -1f;
            }
            SetActiveEp2LabPrefab();
        }
    }
    public bool isExistCrow;

    public Dictionary<int, TSingleModeInfo> episodeRecordDic
    {
        get { return _episodeRecordDic; }
    }

	public  Mode39Manager_SINGLE_STORY(Room room) : base(room) {
	}

    public ModeInfo GetModeInfo()
    {
        return _modeinfo;
    }

    /// <summary>
    /// Replaces the local save state with the server's. A null record is ignored. Clear must run
    /// before episode is overwritten, since it compares against the old episode. If the inventory
    /// lists the same item ID twice, the later amount wins. The UI refreshes at the end read the
    /// fields just copied.
    /// </summary>
    public void SetModeInfo(TSingleModeInfo modeInfo)
    {
        if (modeInfo == null)
        return;

        Clear(modeInfo.episode);

        _modeinfo.episode = modeInfo.episode;
        _modeinfo.hasSaveData = modeInfo.hasSaveData;
        _modeinfo.waitingFieldID = modeInfo.waitingField;

        for (int i = 0; i < modeInfo.inventory.Count; ++i)
        {
            TSingleItem item = modeInfo.inventory[i];
            if (_modeinfo.inventoryItems.ContainsKey(item.itemID) == true)
            {
                _modeinfo.inventoryItems[item.itemID] = item.amount;
            }
            else
            {
                _modeinfo.inventoryItems.Add(item.itemID, item.amount);
            }
        }
        _modeinfo.needGasAmount = modeInfo.needGasAmount;
        _modeinfo.normalQuit = modeInfo.normalQuit;
        _modeinfo.trophy = modeInfo.trophy;
        _modeinfo.savedTrophy = modeInfo.savedTrophy;
        _modeinfo.playTime = modeInfo.playTime;
        _modeinfo.startMap = modeInfo.startMap;
        _modeinfo.progressPercent = modeInfo.progressPercent;
		_modeinfo.maxTrophy = modeInfo.maxTrophy;
        _modeinfo.reviveItemBonus = modeInfo.reviveItemBonus;
        SetReviveItemUI();
        SetCoinUI();
        HandleInventoryItemUI();
        RefreshWaitingPanels();
    }

    /// <summary>
    /// A record list holding one episode twice keeps the last entry.
    /// </summary>
    public void SetBestRecords(List<TSingleModeInfo> bestRecords)
    {
        _episodeRecordDic.Clear();
        for (int i = 0; i < bestRecords.Count; ++i)
        {
            _episodeRecordDic[bestRecords[i].episode] = bestRecords[i];
        }
        RefreshWaitingPanels();
    }

    /// <summary>
    /// Only acts while the room is in state 0 and a scene exists; the waiting panels show the
    /// waiting field's map name and the loaded episode.
    /// </summary>
    void RefreshWaitingPanels()
    {
        if (room.state == 0 && scene != null)
        {
            ResourceMap map = ResourceManager.Get().getMapByID(_modeinfo.waitingFieldID);
            if (map != null)
            {
                scene.nameLabel.text = map.name;
            }

            if (scene.singleStoryStartPanel != null)
            {
                scene.singleStoryStartPanel.Refresh((SingleStoryConstants.Episode)_modeinfo.episode, _modeinfo.hasSaveData);
            }
            if (scene.singleStoryModeSelectPanel != null)
            {
                scene.singleStoryModeSelectPanel.Refresh((SingleStoryConstants.Episode)_modeinfo.episode);
            }
        }
    }

    /// <summary>
    /// Inventory amounts are always emptied. UI and episode-specific state are reset only when the
    /// new episode differs: revive items are reloaded, the revive UI list is emptied so
    /// InitReviveItemUI rebuilds it, discovery and crow flags are cleared through the property
    /// (which also stops the timer), and general inventory entries are destroyed.
    /// </summary>
    void Clear(int episode)
    {
        _modeinfo.inventoryItems.Clear();

        if (_modeinfo.episode != episode)
        {
            reviveItemList = ResourceManager.Get().GetSaveDataItemsWithType(episode, ResourceItem.SaveItemType.Revive);
            revivieItemUI.Clear();
            _inited = false;
            isDiscovered = false;
            isExistCrow = false;

            if (otherInventoryItemUI.Count > 0)
            {
                for (int i = 0; i < otherInventoryItemUI.Count; i++)
                {
                    if (otherInventoryItemUI[i] != null)
                    {
                        scene.DestroyInventoryItemUI(otherInventoryItemUI[i]);
                    }
                }
            }
            otherInventoryItemUI.Clear();
        }
    }


    /// <summary>
    /// Loads each NGUI or UGUI panel only if the scene does not already hold one, so repeated calls
    /// do not create duplicates.
    /// </summary>
    public override void Start()
    {
        base.Start();

        if (scene.SingleGamePanelPanel == null)
        {
            scene.SingleGamePanelPanel = scene.LoadNGUIPrefab<Panel_SingleGamePanel>("SingleGameLoad", new Vector3(0, -60, 0));
        }

        if (scene.singleGameLoadData == null)
        {
            scene.singleGameLoadData = scene.LoadNGUIPrefab<Panel_LoadData>("LoadDataUI", new Vector3(0, 140, 0));
        }

        if (scene.singleGotItem == null)
        {
            scene.singleGotItem = scene.LoadNGUIPrefab<Panel_SingleGotItem>("SingleGotItem", new Vector3(0, 60, 0));
        }

        if (scene.SingleSaveData == null)
        {
            scene.SingleSaveData = scene.LoadNGUIPrefab<SingleSaveData>("SingleSaveData", new Vector3(0, 240, 0));
        }

        if (scene.ssEp2Sight == null)
        {
            scene.ssEp2Sight = scene.LoadUGUIPrefab("Animations/SingleStoryMode/SS_Ep2_Sight", new Vector3(0, 0f, 450), null);
        }
        _uiLoad = true;
    }

    public override void Update(float dt)
    {
        base.Update(dt);

        CheckDiscoveredTimer(dt);

        // Once 0.7 s have passed since SummonCrowEffect, control is given back; if a crow exists
        // at that moment control stays off, and the timer is not re-armed.
        if (_controllerTimer > 0f)
        {
            _controllerTimer -= dt;
            if (_controllerTimer <= 0f)
            {
                if(isExistCrow)
                    return;

                Scene_Game.Get().SetController(true);
            }
        }
    }

    /// <summary>
    /// WAITING resets the once-only dialog list; FINISH fades the screen out over half a second.
    /// </summary>
    public override void HandleBeginState(int state)
    {
        base.HandleBeginState(state);
        if (state == (int)Constants.StateType.WAITING)
        {
            _shownDialogList.Clear();
        }
        else if (state == (int)Constants.StateType.FINISH)
        {
            scene.FadeOut(0.5f, null);
        }
    }

    /// <summary>
    /// The local player stops on hit. The crow boss stops too and, half a second later, plays its
    /// damaged animation unless a special action is running by then.
    /// </summary>
    public override bool HandleUnitAttacked(MovableUnit attacker, MovableUnit attacked, int skillId)
    {
        if (attacked.isMe)
        {
            attacked.stop();
        }

        if (attacked.unitInfo.@base.dataID == CROW_BOSS_ID)
        {
            attacked.stop();
            Utility.DoAfterSecond(() =>
            {
                if (!attacked.duringSpecialAction)
                {
                    attacked.SetAction("damaged", false, false, true);
                }
            }, 0.5f);
        }
        return base.HandleUnitAttacked(attacker, attacked, skillId);
    }

    /// <summary>
    /// Rebuilds the whole mode UI for the current room state; it loads panels first if Start has
    /// not run.
    /// </summary>
    public override void RefreshGUI()
    {
        base.RefreshGUI();

        if (_uiLoad == false)
        {
            Start();
        }

        // Writes the backing field directly, so the discovery countdown and the lab prefab are
        // left as they were.
        _isDiscovered = false;
        isExistCrow = false;

        scene.SingleGamePanelPanel.Init(this, scene);
        scene.singleGameLoadData.Init(this);

        if (scene.playersPanel != null)
        {
            Utility.SetActive(scene.playersPanel, false);
        }

        if (scene.macroPanel != null)
        {
            scene.macroPanel.SetActive(false);
        }

        if (scene.modeLabel != null)
        {
            Utility.SetActive(scene.modeLabel, false);
        }

        if (Utility.IsActive(scene.SingleGamePanelPanel))
        {
            scene.SingleGamePanelPanel.Refresh(!room.isStarted);
        }


        Utility.SetActive(scene.missionPanel, room.isStarted);
        scene.missionPanel.transform.localPosition = MISSION_POS;

        ResourceMap map = ResourceManager.Get().getMapByID(scene.terrain.dataID);
        if (map != null)
        {
            if (!map.IsWaitingField())
            {
                scene.missionPanel.SetMission(map.desc, true);
            }
        }

        // Without map data the menu stays enabled.
        scene.singleStoryMenuButton.isEnabled = map == null || map.disableSingleMenu == false;

        if(scene.waitingPanel != null)
            scene.waitingPanel.SetActive(false);


        if (Constants.SINGLEMODE && Constants.DEVELOPMENT_MODE == false)
        {
            Utility.SetActive(scene.chattingManager, false);
        }
        else
        {
            Utility.SetActive(scene.chattingManager, scene.isDuringEffect == false && (GameManager.Get().SingleModeChatOn || room.isStarted == false));
        }

        // The start panel's height depends on aspect ratio: a 4:3 screen (1.33) is below 1.4 and
        // gets y = -80, while 16:9 (1.78) gets y = -60.
        if (scene.singleStoryStartPanel == null)
        {
            var popup = Resources.Load<GameObject>("Panel_SingleStoryStart");
            var rect = GameObject.Instantiate<GameObject>(popup).GetComponent<RectTransform>();
            rect.SetParent(scene.canvas.transform);
            var width = Screen.width;
            var height = Screen.height;
            var ratio = (float)width / (float)height;

            if (ratio < 1.4f)
            {
                rect.anchoredPosition = new Vector2(0, -80);
            }
            else
            {
                rect.anchoredPosition = new Vector2(0, -60);
            }

            rect.localScale = Vector3.one;
            scene.singleStoryStartPanel = rect.GetComponent<Panel_SingleStoryStart>();
        }
        // Shown only in the waiting state while the black overlay is off and no settings window is
        // open; moving it to the first sibling draws it under the other canvas children.
        Utility.SetActive(scene.singleStoryStartPanel, room.state == 0 &&
            scene.black.isActiveAndEnabled == false && (Panel_Setting.Get() == null || Panel_Setting.Get().isOpen == false));
        scene.singleStoryStartPanel.transform.SetAsFirstSibling();

        // A freshly created mode-select panel is closed at the end of RefreshGUI, after
        // RefreshWaitingPanels has filled it, so it starts hidden.
        bool isSetModeSelect = false;
        if (scene.singleStoryModeSelectPanel == null)
        {
            GameObject modePopup = Resources.Load<GameObject>("Panel_SingleStoryModeSelect");
            var rect = GameObject.Instantiate<GameObject>(modePopup).GetComponent<RectTransform>();
            rect.SetParent(scene.canvas.transform);
            rect.anchoredPosition = Vector2.zero;
            rect.localScale = Vector3.one;
            scene.singleStoryModeSelectPanel = rect.GetComponent<Panel_SingleStoryModeSelect>();
            isSetModeSelect = true;
        }

        if (room.state != 0)
        {
            scene.singleStoryModeSelectPanel.Close();
        }
        // Last sibling draws the mode-select panel over everything else on the canvas.
        scene.singleStoryModeSelectPanel.transform.SetAsLastSibling();

        scene.inventoryPanel.SetActive(room.state == 3);

        InitReviveItemUI();

        RefreshWaitingPanels();

        RequestCrowVariable();

        if (isSetModeSelect == true)
        {
            scene.singleStoryModeSelectPanel.Close();
        }
    }

    /// <summary>
    /// In episode 1 during play the player sprite gets a CopiedGameSprite mirrored on the Y axis;
    /// it is added once and then only toggled, and turned off in every other case.
    /// </summary>
    public override void HandleRoomStateChanged(TRoom p)
    {
        base.HandleRoomStateChanged(p);

        if (scene != null )
        {
            if(scene.player != null)
            {
                var copiedSprite = scene.player.sprite.GetComponent<CopiedGameSprite>();
                if (room.isStarted && _modeinfo.episode == 1)
                {
                    if (copiedSprite == null)
                    {
                        copiedSprite = scene.player.sprite.gameObject.AddComponent<CopiedGameSprite>();
                        copiedSprite.Init(new Vector3(1f, -1f, 1f), -10);
                    }
                    copiedSprite.Active(true);
                }
                else if (copiedSprite != null)
                {
                    copiedSprite.Active(false);
                }
            }
        }

        HandleStateChanged(p.state);
    }

    /// <summary>
    /// Entering PLAYING destroys any meal battle left from before.
    /// </summary>
    void HandleStateChanged(int state)
    {
        if (state == (int)Constants.StateType.PLAYING)
        {
            if (_mealBattle != null)
                _mealBattle.Destroy();
        }
    }

	public override bool EnableSkipBtn() {
        return scene.isDuringEffect && scene.playingAnimation.skippable;
	}

    /// <summary>
    /// In episode 1 discovery counts as being near a zombie, which is what switches GetModeMusic to
    /// the warning track.
    /// </summary>
    public override bool NearZombie(MovableUnit unit)
    {
        if (_modeinfo.episode == 1)
        {
            if (isDiscovered)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Boss maps of episode 2 keep their own map music even while discovered.
    /// </summary>
    public override string GetModeMusic(bool nearZombie)
    {
        if (_modeinfo.episode == 1 && nearZombie && !SingleStoryConstants.IsEp2BossMap(scene.terrain.dataID))
        {
            return "BGM_OLIVIA_EP2_WARNING";
        }
        return ResourceManager.Get().getMapByID(scene.terrain.dataID).startMusic;
    }

    public override bool ShowUnitName(MovableUnit unit, bool originValue)
    {
        if (room.isStarted == true)
        {
            return false;
        }
        return originValue;
    }

    /// <summary>
    /// Episodes 0 and 1 give skill 3000 in the first slot and leave the second empty; while a meal
    /// battle is playing in episode 1 the mini game supplies the skills instead.
    /// </summary>
    public override ResourceSkill[] GetSkills()
	{
		if (room.isStarted)
        {
            if (_modeinfo.episode == 0)
            {
                return new ResourceSkill[2] { ResourceManager.Get().getSkillByID(3000), null };
            }
            else if (_modeinfo.episode == 1)
            {
                if (_mealBattle != null && _mealBattle.IsPlaying)
                {
                    return _mealBattle.GetSkills();
                }
                else
                {
                    return new ResourceSkill[2] { ResourceManager.Get().getSkillByID(3000), null };
                }
            }
            else
            {
                return base.GetSkills();
            }
        }
        else
        {
            return base.GetSkills();
        }
	}

    /// <summary>
    /// The DIALOG_ONCE_ test must come before DIALOG_, since every once-only name also starts with
    /// DIALOG_. The numeric suffix is the dialog ID: "DIALOG_ONCE_12" opens dialog 12.
    /// </summary>
    public override void HandleMapObjectTouched(MapData.MapObject mapObject, ResourceSkill skill)
    {
        if (mapObject.name.StartsWith(DIALOG_OBJECT_ONCE_PREF))
        {
            // In episode 1, dialogs are refused while discovered unless the player is dead.
            if (!CheckBeforeStartEffect())
            {
                return;
            }

            if (_shownDialogList.Contains(mapObject))
            {
                return;
            }

            _shownDialogList.Add(mapObject);

            // A suffix that does not parse is logged and dialog -1 is requested.
            int clientDialogID = -1;
            try
            {
                clientDialogID = int.Parse(mapObject.name.Substring(DIALOG_OBJECT_ONCE_PREF.Length));
            }
            catch (Exception)
            {
                Debug.LogError("Mode39 " + scene.terrain.dataID + " " + mapObject.name + " ERROR");
            }

            Scene_Game.Get().npcDialog.ShowClientDialog(clientDialogID, true, null);
        }
        else if (mapObject.name.StartsWith(DIALOG_OBJECT_PREF))
        {
            if (!CheckBeforeStartEffect())
            {
                return;
            }

            int clientDialogID = -1;
            try
            {
                clientDialogID = int.Parse(mapObject.name.Substring(DIALOG_OBJECT_PREF.Length));
            }
            catch (Exception)
            {
                Debug.LogError("Mode39 " + scene.terrain.dataID + " " + mapObject.name + " ERROR");
            }

            Scene_Game.Get().npcDialog.ShowClientDialog(clientDialogID, true, null);
        }
        else if (_mealBattle != null && _mealBattle.IsPlaying && mapObject.name.StartsWith(FOOD_OBJECT_PREF))
        {
            // No parse guard here, so a non-numeric suffix throws. Food names are 1-based:
            // "FOOD_3" becomes schedule index 2.
            int scheduleIndex = int.Parse(mapObject.name.Substring(FOOD_OBJECT_PREF.Length));
            _mealBattle.HandleSkill(scheduleIndex - 1, skill.id);
        }
    }

    /// <summary>
    /// A map level with no matching checkpoint object (level 2 looks for "CHECKPOINT_2") on the
    /// episode-1 start map creates the meal battle, or re-initialises the existing one.
    /// </summary>
    public override void HandleMapLevel(int level)
    {
        base.HandleMapLevel(level);

        if (scene.terrain.GetMapObjectByName(string.Format("{0}{1}", CHECKPOINT_PREF, level)) == null)
        {
            if (_modeinfo.episode == 1 && scene.terrain.dataID == EP2_START_MAP)
            {
                if (_mealBattle == null)
                {
                    _mealBattle = new MiniGame_MealBattle();
                }
                else
                {
                    _mealBattle.Init();
                }
            }
        }
    }

    public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
    {
        base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);

        // Range -1 overrides whatever the base set.
        range = -1f;

        if (_modeinfo.episode == 1)
        {
            showQuad = false;
        }
    }

	/// <summary>
	/// Any non-null tile with an action list reports true, whether or not a CROW action was found;
	/// each GEN action with param "CROW" triggers a summon.
	/// </summary>
	public override bool HandleRequestItemTileAction(ItemTile itemTile) {
		if (itemTile == null) {
			return false;
		}
        var actions = itemTile.data.actions;
        if (actions == null) return false;

        for (int i = 0; i < actions.Count; ++i)
        {
            var action = actions[i];
            switch (action.type)
            {
                case ResourceItemTile.ActionType.GEN:
                    if (action.param == "CROW")
                    {
                        SummonCrowEffect();
                    }
                    break;
            }
        }
		return true;
	}

    /// <summary>
    /// Only the lab tile is kept, and its prefab is synced with the current discovery state at
    /// once.
    /// </summary>
    public override void HandleMakeItemTile(ItemTileUnit itemTile)
    {
        if (itemTile.itemTile.data.id == LAB_ID)
        {
            _labItemUnit = itemTile;
            SetActiveEp2LabPrefab();
        }
    }

    /// <summary>
    /// After ending a skippable animation the ANIMATION_END event is raised by hand, so the
    /// meal-battle handling runs as if the animation had finished.
    /// </summary>
    public override void OnClickSkipBtn()
	{
		base.OnClickSkipBtn();

		if (scene.playingAnimation == null)
        {
            return;
        }

		if (!scene.playingAnimation.skippable)
        {
            return;
        }

        scene.EndAnimation(true);
		HandleClientGameEvent(Constants.ClientGameEvent.ANIMATION_END, null);
    }

    /// <summary>
    /// Needs the item in both the inventory and the episode's revive list; count &gt; amount - 1
    /// means at least amount, so holding 1 passes for amount 1 and holding 0 fails.
    /// </summary>
    public bool HasEnoughReviveItem(ResourceItem item, int amount = 1)
    {
        if (_modeinfo == null)
        {
            return false;
        }

        if (_modeinfo.inventoryItems.ContainsKey(item.id) == true &&
                    reviveItemList.Contains(item) == true &&
                    _modeinfo.inventoryItems[item.id] > amount - 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds one UI slot per revive item only on the first call after an episode change; later
    /// calls do nothing until Clear resets _inited.
    /// </summary>
    public void InitReviveItemUI()
    {
        if(_inited == false)
        {
            scene.ClearReviveItemUI();

            for (int i = 0; i < reviveItemList.Count; ++i)
            {
                var ripItem = reviveItemList[i];
                var item = scene.InitReviveItemUI(ripItem);
                revivieItemUI.Add(item);
            }

            SetReviveItemUI();
            
            _inited = true;
        }
    }

    /// <summary>
    /// Items not held show 0.
    /// </summary>
    public void SetReviveItemUI()
    {
        for (int i = 0; i < revivieItemUI.Count; ++i)
        {
            var item = revivieItemUI[i];
            if (_modeinfo.inventoryItems.ContainsKey(item.itemID) == true)
            {
                item.SetAmountText(_modeinfo.inventoryItems[item.itemID]);
            }
            else
            {
                item.SetAmountText(0);
            }
        }
    }

    //로드데이터 아이템에 데이터 넣기
    public void SetLoadDataReviveItemUI(InventoryItemPrefab ui, bool format = false)
    {
        // An item that is not held is shown with amount 0.
        int amount = 0;
        if (_modeinfo.inventoryItems.ContainsKey(ui.itemID))
        {
            amount = _modeinfo.inventoryItems[ui.itemID];
        }
        ui.SetLoadDataAmountText(amount, format);
    }

    /// <summary>
    /// Syncs the general inventory UI with the held items: entries for items no longer held are
    /// destroyed, and entries are added for held items that have data and are not revive items.
    /// Layout is redone only if something changed.
    /// </summary>
    public void HandleInventoryItemUI()
    {
        if (scene == null)
        {
            return;
        }

        // 갖고있지않은 아이템 지우기
        var removedItemList = new List<InventoryItemPrefab>();
        bool isNeedAlign = false;
        for (int i = 0; i < otherInventoryItemUI.Count; ++i)
        {
            var item = otherInventoryItemUI[i];
            if (!_modeinfo.inventoryItems.ContainsKey(item.itemID))
            {
                removedItemList.Add(item);
                isNeedAlign = true;
            }
        }

        // Removal runs in a second loop so otherInventoryItemUI is not modified while it is being
        // scanned.
        for (int i = 0; i < removedItemList.Count; ++i)
        {
            scene.DestroyInventoryItemUI(removedItemList[i]);
            otherInventoryItemUI.Remove(removedItemList[i]);
        }

        var itemIDList = _modeinfo.inventoryItems.Keys.ToList();
        for (int i = 0; i < itemIDList.Count; ++i)
        {
            var itemID = itemIDList[i];
            if (!otherInventoryItemUI.Exists(item => item.itemID == itemID))
            {
                var item = ResourceManager.Get().getItemByID(itemID);
                if (item != null)
                {
                    if (reviveItemList.Contains(item))
                    {
                        continue;
                    }
                    var newItem = scene.InitInventoryItemUI(item);
                    otherInventoryItemUI.Add(newItem);
                    isNeedAlign = true;
                }
            }
        }

        if (isNeedAlign)
        {
            MakeInventryUIAlign();
        }
    }

    /// <summary>
    /// 아이템 정렬
    /// </summary>
    void MakeInventryUIAlign()
    {
        // Sorted by item ID, then placed left to right with each x being the sum of earlier icon
        // widths: widths 40 and 50 give x = 0, 40 and 90.
        otherInventoryItemUI.Sort((a, b) => a.itemID.CompareTo(b.itemID));

        float curX = 0f;
        for (int i = 0; i < otherInventoryItemUI.Count; i++)
        {
            otherInventoryItemUI[i].transform.localPosition = new Vector3(curX, 0, 0);
            curX += otherInventoryItemUI[i].icon.width;
        }
    }

    public void SetCoinUI()
    {
        if (scene != null)
        {
			scene.singleCoinAmount.text = string.Format(TROPHY_UI_STRING, _modeinfo.trophy, _modeinfo.maxTrophy);
        }
    }

    /// <summary>
    /// Minutes, seconds, then tenths of a second: 125.37 seconds gives 2, 5 and 3, formatted as
    /// "2:05:03".
    /// </summary>
    public string GetPlayTime()
    {
        float time = _modeinfo.playTime;
        return string.Format("{0}:{1:00}:{2:00}", (int)(time / 60), (int)(time % 60), (int)((time - (int)time) * 10));
    }

    /// <summary>
    /// A dead player can always start an effect; otherwise episode 1 blocks effects while
    /// discovered.
    /// </summary>
    public bool CheckBeforeStartEffect()
    {
        if(scene.player.Contains(UnitState.DEAD, true))
        {
            return true;
        }

        if (_modeinfo.episode == 1 && this.isDiscovered == true)
        {
            return false;
        }

        return true;
    }

    const int EP2_START_MAP = 7100;
    MiniGame_MealBattle _mealBattle;
    public override bool HandleShootSkill(int skillID, long targetPlayerId, Vector3 pos, Vector3 dir, bool shootSpecial)
    {
        if (_mealBattle != null && _mealBattle.IsPlaying)
            return false; //공격 방해
        return true;
    }

    /// <summary>
    /// On ANIMATION_END on the episode-1 start map, the nullable IsWin picks the step: null starts
    /// the meal battle, true destroys it, and false makes the player take 200 self-damage.
    /// </summary>
    public override void HandleClientGameEvent(Constants.ClientGameEvent eventID, string[] paramList) {
		switch (eventID) {
			case Constants.ClientGameEvent.ANIMATION_END:
                    if (_modeinfo.episode == 1 && scene.terrain.dataID == EP2_START_MAP)
                    {
                        if (_mealBattle != null)
                        {
                            if (_mealBattle.IsWin == null)
                            {
                                _mealBattle.StartGame();
                            }
                            else if (_mealBattle.IsWin == true)
                            {
                                _mealBattle.Destroy();
                            }
                            else if (_mealBattle.IsWin == false)
                            {
                                Scene_Game.Get().player.SendSelfAttacked(null, 200);
                            }
                        }
                    }
                break;
        }
	}

    /// <summary>
    /// Expects _mealBattle to exist.
    /// </summary>
    public void Win()
    {
        _mealBattle.EndGame(true);
    }

    /// <summary>
    /// Asks the server for episode-2 state only during play in episode 1 and when no animation is
    /// running.
    /// </summary>
    void RequestCrowVariable()
    {
        if (!room.isStarted)
        {
            return;
        }

        if (_modeinfo.episode != 1)
        {
            return;
        }

        if (scene.playingAnimation != null)
        {
            return;
        }

        ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
        {
            type = (int)Constants.ClientCustomEvent.SINGLE_EP2_GET_VARIABLE
        });
    }

    /// <summary>
    /// Counts down only in episode 1 while discovered, with no crow present, and off the boss maps.
    /// The crow call is sent once, when the timer crosses zero; it is re-armed only by setting
    /// isDiscovered again.
    /// </summary>
    void CheckDiscoveredTimer(float dt)
    {
        if (_modeinfo.episode != 1)
        {
            return;
        }

        if(isDiscovered == false)
            return;

        if(isExistCrow == true)
            return;

        if (SingleStoryConstants.IsEp2BossMap(scene.terrain.dataID))
        {
            return;
        }

        if (_discoveredTimer > 0f)
        {
            _discoveredTimer -= dt;
            if (_discoveredTimer <= 0f)
            {
                ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
                {
                    type = (int)Constants.ClientCustomEvent.SINGLE_EP2_LAB_CROW_CALL
                });
            }
        }
    }

	/// <summary>
	/// Input is disabled at once; Update gives it back 0.7 s later unless a crow exists then.
	/// </summary>
	public void SummonCrowEffect () {
        Scene_Game.Get().SetController(false);

        _controllerTimer = 0.7f;
	}

    /// <summary>
    /// Child 0 of the lab prefab is the closed state, shown while undiscovered; child 1 is the
    /// opened state, shown while discovered.
    /// </summary>
    void SetActiveEp2LabPrefab()
    {
        if (_labItemUnit != null)
        {
            var go = _labItemUnit.animPrefabGameObject;
            if (go != null)
            {
                var closed = go.transform.GetChild(0);
                if (closed != null)
                {
                    closed.gameObject.SetActive(!isDiscovered);
                }
                var opened = go.transform.GetChild(1);
                if (opened != null)
                {
                    opened.gameObject.SetActive(isDiscovered);
                }
            }
        }
    }
}
