/*
 * Builds a drill-down popup of public rooms. The top level shows an optional recent-mode cell and
 * the Story, Individual and Team categories. Clicking a non-join cell pushes its CategoryInfo onto
 * history and rebuilds the grid for that level from roomInfos, and the prev button pops the last
 * entry. Each rebuild runs Refresh, which destroys and recreates the grid children, then
 * AdJustView, which hides them, then UpUI or DownUI, which reveals and animates them. Join cells
 * hand their fastJoinID, mode and map list to Scene_Lobby.joinRoom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using sylefen;
using UnityEngine;

public class PublicJoinPanel : PopupPanel
{
    /// <summary>
    /// Index and key pair for each top category; the IDX values are the topIdx values that other
    /// methods compare, sometimes as the literals 1, 2 and 3.
    /// </summary>
    private class PublicRoomConstants
    {
        public const int RECNT_IDX = 0;
        public const int STORY_IDX = 1;
        public const int INDIVIDUAL_IDX = 2;
        public const int TEAM_IDX = 3;

        public const string RECENT = "recent";
        public const string STORY = "StoryMode";
        public const string INDIVIDUAL = "IndividualMode";
        public const string TEAM = "TeamMode";
    }

    /// <summary>
    /// One selectable node of the drill-down, used both as the data behind a cell and as a history
    /// entry; when it is the last history entry, categoryType decides which builder
    /// MakeSemiCategory runs.
    /// </summary>
    public class CategoryInfo{
        public class CategoryType
        {
            public const int TOP = 0;
            public const int STORY = 1;
            public const int STORY_EP = 2;
            public const int STORY_EP_DETAIL = 3;
            public const int NORMAL = 4;
        }

        /// <summary>
        /// Defaults to 0 (TOP), so the name-only entries in topCategory count as TOP without
        /// setting it.
        /// </summary>
        public int categoryType;
        public int topIdx;
        public int fastJoinID;
        public string name;
        /// <summary>
        /// When true, clicking the cell joins a room instead of pushing the category onto history.
        /// </summary>
        public bool isJoin;
        public bool isRandom;
        public int roomCount;
        public int mode;

        /// <summary>
        /// -1 means not set.
        /// </summary>
        public int storyMode = -1;
        public int storyModeEP = -1;
        public int storyModeLevel = -1;
        /// <summary>
        /// 0 lets the cell join; any other value is the number formatted into CAN_USE_MODE for the
        /// alert, and only MakeLevel sets it.
        /// </summary>
        public int canUseMode = 0;
        /// <summary>
        /// Map ids gathered into this category; they are passed to joinRoom as the candidate maps
        /// and stay empty for non-story modes.
        /// </summary>
        public List<int> maps = new List<int>();

        /// <summary>
        /// Used for top categories, the random cell and normal-mode cells; name is a localization
        /// key.
        /// </summary>
        public CategoryInfo(string name, bool isJoin = false, int topIdx = -1)
        {
            this.topIdx = topIdx;
            this.name = name;
            this.isJoin = isJoin;
        }

        /// <summary>
        /// Used for story nodes; name stays null here.
        /// </summary>
        public CategoryInfo(int mode, int storyMode = -1, int storyModeEP = -1, int storyModeLevel = -1)
        {
            this.mode = mode;
            this.storyMode = storyMode;
            this.storyModeEP = storyModeEP;
            this.storyModeLevel = storyModeLevel;
        }

        public CategoryInfo()
        {
        }
    }

    /// <summary>
    /// Image paths, filled with a category name, a mode number, or a story mode and episode.
    /// </summary>
    private const string CATEGORY_TOP_IMAGE = "Data/Sprites/ModeImages/Common/public_room_{0}.png";
    private const string NORMAL_GAME_IMAGE = "Data/Sprites/ModeImages/create_room_mode_{0}.png";
    private const string STORY_MAIN_IMAGE = "Data/Sprites/ModeImages/StoryMode/public_room_story{0}.png";
    private const string STORY_EP_IMAGE = "Data/Sprites/ModeImages/StoryMode/public_room_story{0}_ep{1}.png";

    private const string RANDOM_PLAY = "RandomPlay";
    private const string PANEL_NAME = "PublicJoinPanelName";
    private const string PUBLIC_ROOM_COUNT = "PublicRoomCount";
    private const string STORYMODE_EP = "StoryModeEp";
    /// <summary>
    /// Filled with canUseMode, so a value of 1 gives "Alert_1_UseMode".
    /// </summary>
    private const string CAN_USE_MODE = "Alert_{0}_UseMode";

    /// <summary>
    /// Rooms of this mode are grouped by story map through StoryModeConstants instead of getting
    /// one cell per room.
    /// </summary>
    private const int ENDLESS_GAME = 22;

    [SerializeField] private UILabel panelName;

    [SerializeField] private UIScrollView publicGameScrollView;
    [SerializeField] private UIGrid publicGameGrid;
    [SerializeField] private GameObject prevButton;
    [SerializeField] private UILabel chooseMode;
    [SerializeField] private GameObject historyTxtObject;
    [SerializeField] private UILabel historyTxtMain;
    [SerializeField] private UILabel historyTxtSub;

    [SerializeField] private UISprite light;
    [SerializeField] private UISprite lightfx;
    [SerializeField] private GameObject publicRoomPrefab;

    private const float ANIM_TIME = 0.25f;
    private Vector3 START_POS = new Vector3(-132,-130,0);
    private Vector3 END_POS = new Vector3(-132,-80,0);

    /// <summary>
    /// Chosen by topIdx 1, 2 and 3 for the cell name, the history title and the light.
    /// </summary>
    private Color STORY_COLOR = new Color(1,0.094f,0.757f);
    private Color INDIVIDUAL_COLOR = new Color(1,0.847f,0);
    private Color TEAM_COLOR = new Color(0.263f,0.663f,1);

    private const string GLOW_NAME = "public_room_{0}_glow";
    private const string LEVEL_STRING = "Ep_Level_{0}";
    /// <summary>
    /// The recent or random cell, kept out of nowCells so SetCellsActive toggles it separately and
    /// a random join never picks it.
    /// </summary>
    private PublicJoinCell firstCell;
    private Scene_Lobby _scene;
    private bool _duringAnim;
    /// <summary>
    /// Set by HandleExtraUI when below the top level; the coroutines show the light only when it is
    /// true.
    /// </summary>
    private bool _isCanActiveLight;

    /// <summary>
    /// Stack of chosen categories. history[0] is always a top category, because the only other
    /// top-level cell (recent) joins instead of pushing; its name picks the glow and its topIdx the
    /// colour.
    /// </summary>
    private List<CategoryInfo> history = new List<CategoryInfo>();
    /// <summary>
    /// Latest room list from RefreshRoomInfo, read by every cell builder.
    /// </summary>
    private List<TPublicRoom> roomInfos = new List<TPublicRoom>();
    /// <summary>
    /// Cells of the current level, not counting firstCell; the random join picks from this list.
    /// </summary>
    private List<PublicJoinCell> nowCells = new List<PublicJoinCell>();
    private CategoryInfo[] topCategory = new[] {
        new CategoryInfo(PublicRoomConstants.RECENT, true, PublicRoomConstants.RECNT_IDX),
        new CategoryInfo(PublicRoomConstants.STORY, false, PublicRoomConstants.STORY_IDX),
        new CategoryInfo(PublicRoomConstants.INDIVIDUAL, false, PublicRoomConstants.INDIVIDUAL_IDX),
        new CategoryInfo(PublicRoomConstants.TEAM, false, PublicRoomConstants.TEAM_IDX)
    };

    /// <summary>
    /// History is cleared so the panel always opens at the top level. Refresh must run before
    /// AdJustView so the newly built cells are the ones hidden until UpUI shows them.
    /// </summary>
    public void Open(Scene_Lobby scene){
        _scene = scene;

        history.Clear ();

        Utility.SetActive(this, true);

        Refresh ();

        AdJustView ();

        StartCoroutine(UpUI());
    }

    /// <summary>
    /// Returns the scroll view to its start and hides every cell; UpUI or DownUI shows them again
    /// after the tweens are reset.
    /// </summary>
    void AdJustView(){
        publicGameScrollView.ResetPosition ();
        publicGameScrollView.UpdatePosition ();

        SetCellsActive(false);
    }

    /// <summary>
    /// Entry animation. While _duringAnim is true, RefreshRoomInfo stores new rooms without
    /// rebuilding. Restarting the tweens with DORestart(true) snaps the objects back to their start
    /// values, and DOTween.KillAll then stops every active tween, not only this panel's.
    /// </summary>
    IEnumerator UpUI(){

        _duringAnim = true;

        yield return new WaitForEndOfFrame ();
    
        // Restart all animate and kill them
        publicGameScrollView.transform.DORestart (true);
        lightfx.transform.DORestart (true);
        prevButton.transform.DORestart(true);
        historyTxtObject.transform.DORestart(true);

        yield return new WaitForEndOfFrame ();
        DOTween.KillAll (false);
        yield return new WaitForEndOfFrame ();

        if (_isCanActiveLight) {
            Utility.SetActive(light, true);
        }
        SetCellsActive(true);

        // The flash plays only below the top level: X scale goes 0.1 → 1.5 in 0.1 s then → 2.5 in
        // 0.5 s, while a parallel sequence takes alpha to 0.65 then to 0.
        if (history.Count > 0) {
            Utility.SetActive(lightfx, true);
            lightfx.transform.localScale = new Vector3 (0.1f, 0.1f, 1);
            lightfx.alpha = 0.1f;

            Sequence first = DOTween.Sequence();
            Sequence second = DOTween.Sequence ();

            first.Append (lightfx.transform.DOScaleX (1.5f, 0.1f));
            first.Append (lightfx.transform.DOScaleX (2.5f, 0.5f));

            second.Append(DOTween.ToAlpha(() => lightfx.color, x => lightfx.color = x, 0.65f, 0.1f));
            second.Append(DOTween.ToAlpha(() => lightfx.color, x => lightfx.color = x, 0f, 0.5f));

            first.Play ();
            second.Play ();
        }

        // Slide-in over ANIM_TIME (0.25 s): prev button 230 → 235, scroll view -230 → -80, history
        // text 110 → 130. The light fade takes 0.35 s, so it is still running when _duringAnim
        // clears.
        prevButton.transform.localPosition = new Vector3 (prevButton.transform.localPosition.x, 230, 0);
        prevButton.transform.DOLocalMoveY(235, ANIM_TIME);


        publicGameScrollView.transform.localPosition = new Vector3 (publicGameScrollView.transform.localPosition.x,-230, 0);
        publicGameScrollView.transform.DOLocalMoveY(-80, ANIM_TIME);

        historyTxtObject.transform.localPosition = new Vector3 (historyTxtObject.transform.localPosition.x,110, 0);
        historyTxtObject.transform.DOLocalMoveY(130, ANIM_TIME);

        light.alpha = 0.1f;
        DOTween.ToAlpha(() => light.color, x => light.color = x, 0.65f, 0.35f);

        // Rooms that arrived during the animation are kept in roomInfos but appear only at the
        // next Refresh.
        yield return new WaitForSeconds (ANIM_TIME);

        _duringAnim = false;
    }

    /// <summary>
    /// Back animation: kills tweens first, then drops the scroll view from 70 to -80. The flash,
    /// prev button and history text are not animated.
    /// </summary>
    IEnumerator DownUI(){

        _duringAnim = true;

        yield return new WaitForEndOfFrame ();

        Utility.SetActive(lightfx, false);
        // Restart all animate and kill them
        DOTween.KillAll (false);

        yield return new WaitForEndOfFrame ();
        publicGameScrollView.transform.DORestart (true);

        yield return new WaitForEndOfFrame ();
        if (_isCanActiveLight) {
            Utility.SetActive (light, true);
        }

        SetCellsActive (true);

        publicGameScrollView.transform.localPosition = new Vector3 (publicGameScrollView.transform.localPosition.x, 70, 0);
        publicGameScrollView.transform.DOLocalMoveY(-80, ANIM_TIME);

        light.alpha = 0.1f;
        DOTween.ToAlpha(() => light.color, x => light.color = x, 0.65f, 0.35f);

        yield return new WaitForSeconds (ANIM_TIME);

        _duringAnim = false;
    }

    /// <summary>
    /// Returns false while closed so other back handlers can run; otherwise the lobby's cancel
    /// handler closes the panel.
    /// </summary>
    public override bool OnBack(){
        if(!isOpen) return false;

        Scene_Lobby.Get().OnClickPublicJoinCancel();
        return true;
    }

    /// <summary>
    /// The list is stored even when no rebuild follows, so the next Refresh or drill-down uses it.
    /// </summary>
    public void RefreshRoomInfo(List<TPublicRoom> packetPublicRooms){
        roomInfos = packetPublicRooms;

        if(_duringAnim) return;

        if (Utility.IsActive(this)) {
            Refresh ();
        }
    }

    public void SetCellsActive(bool set){
        for (int i = 0; i < nowCells.Count; i++) {
            Utility.SetActive (nowCells [i], set);
        }

        if (firstCell != null) {
            Utility.SetActive (firstCell, set);
        }
    }

    // Refresh all about Public Room
    public void Refresh(){
        // Without a channel the title keeps its previous text.
        if (GameManager.Get ().channel != null) {
            panelName.text = string.Format(LocalizerUtility.Localized (PANEL_NAME), GameManager.Get ().channel.name);
        }

        // Prev is shown only below the top level.
        prevButton.SetActive(history.Count > 0);

        nowCells.Clear();

        // Destroy instantiate object when reset UI
        Utility.SetActive(lightfx, false);
        // Unity's Destroy takes effect at the end of the frame, so childCount and the indexes stay
        // stable during this loop.
        for (int i = 0; i < publicGameGrid.transform.childCount; i++) {
            Transform trans = publicGameGrid.transform.GetChild (i);
            Destroy (trans.gameObject);
        }

        #region Handle Make Category
        // The top level uses 234×211 cells; deeper builders set their own cell size. MakeRandom
        // runs first so the random cell comes before the category cells.
        if (history.Count == 0) {
            publicGameGrid.cellWidth = 234;
            publicGameGrid.cellHeight = 211;

            MakeTopCategory ();
        } else if(history.Count>0) {
            MakeRandom ();
            MakeSemiCategory (history [history.Count - 1]);

        }
        #endregion

        // Makes UIGrid lay out the new children on its next update.
        publicGameGrid.repositionNow = true;

        HandleExtraUI ();
    }

    /// <summary>
    /// The "choose mode" label is shown at the top level and the history text below it. The light
    /// is hidden here and turned back on by UpUI or DownUI when _isCanActiveLight is set.
    /// </summary>
    void HandleExtraUI(){
        Utility.SetActive (chooseMode, history.Count < 1);

        historyTxtObject.SetActive (!Utility.IsActive (chooseMode));
        Utility.SetActive (light, false);

        _isCanActiveLight = (history.Count > 0);

        if (history.Count > 0) {
            MakeHistoryMainText ();
            MakeHistorySubText ();
        }
    }

    /// <summary>
    /// The title is the current level's name, coloured by the top category in history[0]. A topIdx
    /// outside 1 to 3 keeps the previous colour.
    /// </summary>
    void MakeHistoryMainText(){
        historyTxtMain.text = LocalizerUtility.Localized(history [history.Count - 1].name);

        if (history [0].topIdx == 1) {
            historyTxtMain.color = STORY_COLOR;
            light.color = STORY_COLOR;
        } else if (history [0].topIdx == 2) {
            historyTxtMain.color = INDIVIDUAL_COLOR;
            light.color = INDIVIDUAL_COLOR;
        } else if (history [0].topIdx == 3) {
            historyTxtMain.color = TEAM_COLOR;
            light.color = TEAM_COLOR;
        }
        light.alpha = 0.65f;
    }

    /// <summary>
    /// Joins every entry except the last with " / "; for example [StoryMode, A, B] gives "StoryMode
    /// / A" in localized form, and a single entry gives an empty string.
    /// </summary>
    void MakeHistorySubText(){
        string text = string.Empty;

        for (int i = 0; i < history.Count-1; i++) {
            text += LocalizerUtility.Localized(history [i].name);

            if (i != history.Count - 2) {
                text += " / ";
            }
        }

        historyTxtSub.text = text;
    }

    /// <summary>
    /// The recent slot (topIdx 0) sets firstCell only when GameManager has a RecentMode. Every
    /// other entry becomes a TOP cell that holds the shared topCategory object and is added to
    /// nowCells.
    /// </summary>
    void MakeTopCategory(){
        for (int i = 0; i < topCategory.Length; i++ ) {
            PublicJoinCell createdCell = null;

            if (topCategory [i].topIdx == 0) {
                if (GameManager.Get ().RecentMode != null) {
                    firstCell = MakeRecent ();
                }
            } else {
                createdCell = MakeCell (PublicJoinController.CellType.TOP);
                createdCell.background.mainTexture = _scene.GetTexture (string.Format (CATEGORY_TOP_IMAGE, topCategory [i].name));
                createdCell.background.MakePixelPerfect ();
                createdCell.modeName.text = LocalizerUtility.Localized(topCategory [i].name);
                createdCell.categoryInfo = topCategory [i];

                if (topCategory [i].topIdx == 1) {
                    createdCell.modeName.color = STORY_COLOR;
                } else if (topCategory [i].topIdx == 2) {
                    createdCell.modeName.color = INDIVIDUAL_COLOR;
                } else if (topCategory [i].topIdx == 3) {
                    createdCell.modeName.color = TEAM_COLOR;
                }
            }

            if (createdCell != null) {
                nowCells.Add (createdCell);
            }
        }
    }

    /// <summary>
    /// Clears RecentMode and returns null when the channel type is non-zero or the mode is no
    /// longer a public-join game. Otherwise it uses the first room in roomInfos with the same mode,
    /// and returns null when no room matches. The cell joins directly through that room's
    /// fastJoinID.
    /// </summary>
    PublicJoinCell MakeRecent(){
        CategoryInfo target = GameManager.Get ().RecentMode;

        if (GameManager.Get().channel.type != 0) {
            GameManager.Get ().RecentMode = null;
            return null;
        }

        if (!Constants.Mode.IsPublicJoinGame (target.mode)) {
            GameManager.Get ().RecentMode = null;
            return null;
        }

        TPublicRoom targetRoom = null;

        for(int i=0;i< roomInfos.Count; i++){
            TPublicRoom room = roomInfos [i];

            if (target.mode != room.mode)
                continue;

            // For story rooms the match must also be a map recorded in the recent category; other
            // modes accept any room of that mode.
            if (target.mode == ENDLESS_GAME && !target.maps.Contains(room.map)) continue;

            targetRoom = room;
            break;
        }

        if (targetRoom != null) {
            PublicJoinCell createdCell = MakeCell(PublicJoinController.CellType.RECENT);
            createdCell.categoryInfo = new CategoryInfo (targetRoom.mode);
            createdCell.categoryInfo.fastJoinID = targetRoom.fastJoinID;
            createdCell.categoryInfo.isJoin = true;

            // A normal mode gets the mode image, name and description. A story room gets the
            // episode image, a three-line description and its own map, so the join targets that
            // map.
            if (targetRoom.mode != ENDLESS_GAME) {
				createdCell.background.mainTexture = _scene.GetTexture (string.Format (NORMAL_GAME_IMAGE, targetRoom.mode));
				createdCell.background.MakePixelPerfect ();

				string modeName = Constants.Mode.GetModeName (targetRoom.mode);

                createdCell.modeName.text = modeName;
                createdCell.modeDesc.text = Constants.Mode.GetModeDesc (targetRoom.mode);
                createdCell.categoryInfo.categoryType = CategoryInfo.CategoryType.NORMAL;

                createdCell.publicRoomCount.text = string.Format (LocalizerUtility.Localized (PUBLIC_ROOM_COUNT), targetRoom.roomCount);
            } else {
                int modeByMap = StoryModeConstants.GetModeByMap (targetRoom.map);
                int epByMap = StoryModeConstants.GetAbsoluteEpsiode (targetRoom.map);
                int levelByMap = StoryModeConstants.GetLevel (targetRoom.map);

                createdCell.background.mainTexture = _scene.GetTexture (string.Format (STORY_EP_IMAGE, modeByMap, epByMap));
                createdCell.background.MakePixelPerfect ();

				string modeName = Constants.Mode.GetModeName (targetRoom.mode);

                createdCell.modeName.text = modeName;
                string desc = MakeRecentStoryString (modeByMap, epByMap, levelByMap);
                createdCell.modeDesc.text = desc;
                createdCell.categoryInfo.maps.Add (targetRoom.map);
                createdCell.categoryInfo.categoryType = CategoryInfo.CategoryType.STORY_EP;

                createdCell.publicRoomCount.text = string.Format (LocalizerUtility.Localized (PUBLIC_ROOM_COUNT), targetRoom.roomCount);
            }
            return createdCell;
        }

        return null;
    }

    /// <summary>
    /// Merges ENDLESS_GAME rooms into at most two cells, slot 0 or 1 by IsHeroes. Counts are summed
    /// and fastJoinID is overwritten, so the last room wins. Example: maps a (classic, 2 rooms), b
    /// (heroes, 1) and c (classic, 4) give slot 0 = {a,c} with 6 rooms and c's fastJoinID, and slot
    /// 1 = {b} with 1 room.
    /// </summary>
    void MakeStory(){
        publicGameGrid.cellWidth = 236;
        publicGameGrid.cellHeight = 288;

        CategoryInfo[] infos = new CategoryInfo[2];

        for(int i=0;i< roomInfos.Count; i++){
            TPublicRoom room = roomInfos [i];

            if (room.mode != ENDLESS_GAME)
                continue;

            CategoryInfo targetInfo = null;
            int modeIdx = 0;

            // Classic = 0, Heroes = 1
            if (StoryModeConstants.IsHeroes (room.map))
                modeIdx = 1;

            targetInfo = infos [modeIdx];

            if (targetInfo == null) {
                targetInfo = new CategoryInfo ();
            }

            targetInfo.maps.Add (room.map);
            targetInfo.roomCount += room.roomCount;
            targetInfo.fastJoinID = room.fastJoinID;
            targetInfo.storyMode = modeIdx;

            infos [modeIdx] = targetInfo;
        }

        // Empty slots are skipped, so a missing story mode makes no cell.
        for (int i=0; i<infos.Length;i++) {
            CategoryInfo info = infos [i];
            if (info != null) {
                PublicJoinCell createdCell = MakeCell (PublicJoinController.CellType.COMMON);
                string modeName = StoryModeConstants.GetModeName (info.storyMode);
                Texture modeIamge = _scene.GetTexture (string.Format (STORY_MAIN_IMAGE, info.storyMode));
                createdCell.HandleStoryInfo (info, CategoryInfo.CategoryType.STORY, modeName, info.roomCount, modeIamge);

                nowCells.Add (createdCell);
            }
        }
    }

    /// <summary>
    /// Groups rooms of the selected story mode by absolute episode, in the order first seen. The
    /// first room's fastJoinID is kept, and later rooms add their count and map.
    /// </summary>
    void MakeEpisode(CategoryInfo categoryInfo){
        if (categoryInfo.storyMode == 1) {
            publicGameGrid.cellWidth = 202;
        } else {
            publicGameGrid.cellWidth = 236;
        }

        publicGameGrid.cellHeight = 288;

        List<CategoryInfo> infos = new List<CategoryInfo> ();

        for(int i=0;i< roomInfos.Count; i++){
            TPublicRoom room = roomInfos [i];

            if (room.mode != ENDLESS_GAME)
                continue;

            int modeByMap = StoryModeConstants.GetModeByMap (room.map);

            if (categoryInfo.storyMode == modeByMap) {
                bool same = false;
                int epByMap = StoryModeConstants.GetAbsoluteEpsiode (room.map);

                // Episodes in infos are unique, so at most one entry matches even though the loop
                // does not break.
                for (int j = 0; j < infos.Count; j++) {
                    CategoryInfo info = infos [j];

                    if (info.storyModeEP == epByMap) {
                        same = true;
                        info.roomCount += room.roomCount;
                        info.maps.Add (room.map);
                    }
                }

                if (!same) {
                    CategoryInfo newInfo = new CategoryInfo (categoryInfo.mode, categoryInfo.storyMode, epByMap);
                    newInfo.fastJoinID = room.fastJoinID;
                    newInfo.maps.Add (room.map);
                    newInfo.roomCount += room.roomCount;
                    infos.Add (newInfo);
                }
            }
        }

        for (int i=0; i<infos.Count;i++) {
            CategoryInfo info = infos [i];
            PublicJoinCell createdCell = MakeCell (PublicJoinController.CellType.COMMON);
            string modeName = string.Format(LocalizerUtility.Localized (STORYMODE_EP), info.storyModeEP);

            Texture modeIamge = _scene.GetTexture (string.Format (STORY_EP_IMAGE, info.storyMode, info.storyModeEP));
            createdCell.HandleStoryInfo (info, CategoryInfo.CategoryType.STORY_EP, modeName, info.roomCount, modeIamge);

            nowCells.Add (createdCell);
        }
    }

    /// <summary>
    /// Makes one cell per room of the selected mode and episode, without merging; roomCount is
    /// assigned, not summed. Rooms whose GetResMapLevel is negative are skipped.
    /// </summary>
    void MakeLevel(CategoryInfo categoryInfo){
        publicGameGrid.cellWidth = 236;
        publicGameGrid.cellHeight = 288;

        List<CategoryInfo> infos = new List<CategoryInfo> ();
        bool hasHard = false;

        for(int i=0;i< roomInfos.Count; i++){
            TPublicRoom room = roomInfos [i];

            if (room.mode != ENDLESS_GAME)
                continue;

            int modeByMap = StoryModeConstants.GetModeByMap (room.map);

            if (categoryInfo.storyMode == modeByMap) {
                int epByMap = StoryModeConstants.GetAbsoluteEpsiode (room.map);
                if (categoryInfo.storyModeEP == epByMap) {
                    int lvByMap = StoryModeConstants.GetResMapLevel (room.map);
                    if (lvByMap < 0)
                        continue;

                    if (lvByMap == 2) hasHard = true;


                    CategoryInfo newInfo = new CategoryInfo (categoryInfo.mode, categoryInfo.storyMode, categoryInfo.storyModeEP, lvByMap);

                    newInfo.maps.Add (room.map);
                    newInfo.fastJoinID = room.fastJoinID;
                    newInfo.roomCount = room.roomCount;

                    infos.Add (newInfo);
                }
            }
        }

        // Runs as a second pass because hasHard is known only after every room has been checked.
        // Each cell's canUseMode comes from its single map.
        for (int i=0; i<infos.Count;i++) {
            CategoryInfo info = infos [i];

            PublicJoinCell createdCell = MakeCell (PublicJoinController.CellType.STORY_EP);
            string modeName = LocalizerUtility.Localized (string.Format (LEVEL_STRING, info.storyModeLevel));
            Texture modeIamge = _scene.GetTexture (string.Format (STORY_EP_IMAGE, info.storyMode, info.storyModeEP));
            createdCell.HandleStoryInfo (info, CategoryInfo.CategoryType.STORY_EP_DETAIL, modeName, info.roomCount, modeIamge,true);

            createdCell.categoryInfo.canUseMode = CanUseMode (info.maps [0]);

            // When no level-2 room exists, level-1 cells hide their sub description.
            if (!hasHard && createdCell.categoryInfo.storyModeLevel == 1) {
                Utility.SetActive (createdCell.subModeDesc, false);
            }

            nowCells.Add (createdCell);
        }
    }

    /// <summary>
    /// Makes one joinable cell per room, skipping sub-category modes; the cell's name is the
    /// display name returned by GetModeName.
    /// </summary>
    void MakeNormalGame(int idx){
        publicGameGrid.cellWidth = 202;
        publicGameGrid.cellHeight = 288;

        bool isNormal = idx != PublicRoomConstants.TEAM_IDX;

        for (int i = 0; i < roomInfos.Count; i++) {
            TPublicRoom room = roomInfos [i];

            // isNormal is true for Individual, so Individual keeps rooms with isTeam false and
            // Team keeps rooms with isTeam true.
            if (room.isTeam == isNormal) continue;
            if (Constants.Mode.isSubCategoryMode (room.mode)) continue;

            PublicJoinCell createdCell = MakeCell(PublicJoinController.CellType.COMMON);

			createdCell.background.mainTexture = _scene.GetTexture(string.Format(NORMAL_GAME_IMAGE, room.mode));
			createdCell.background.MakePixelPerfect();

			string modeName = Constants.Mode.GetModeName (room.mode);
            createdCell.modeName.text = modeName;
            createdCell.modeDesc.text = Constants.Mode.GetModeDesc(room.mode);

            createdCell.categoryInfo = new CategoryInfo(modeName);
            createdCell.categoryInfo.categoryType = CategoryInfo.CategoryType.NORMAL;
            createdCell.categoryInfo.mode = room.mode;
            createdCell.categoryInfo.fastJoinID = room.fastJoinID;
            createdCell.categoryInfo.isJoin = true;

            createdCell.publicRoomCount.text = string.Format(LocalizerUtility.Localized(PUBLIC_ROOM_COUNT), room.roomCount);

            nowCells.Add(createdCell);
        }
    }

    /// <summary>
    /// Adds a prefab instance under the grid, lets the controller pick the variant for type, and
    /// applies the glow. The caller must store the result in nowCells or firstCell itself.
    /// </summary>
    PublicJoinCell MakeCell(int type){
        GameObject createdObject = NGUITools.AddChild(publicGameGrid.gameObject, publicRoomPrefab);

        PublicJoinController controller = createdObject.GetComponent<PublicJoinController>();
        controller.Init(this,type);
        Utility.SetActive (controller, true);

        MakeGlow (controller.nowCell);

        return controller.nowCell;
    }


    #region CallByListener
    /// <summary>
    /// A join cell joins when canUseMode is 0 and shows an alert otherwise. Any other cell pushes
    /// its category and rebuilds the next level with the entry animation.
    /// </summary>
    public void OnClickCell(PublicJoinCell clickedCell){
        AudioController.Play ("SE_PUBLIC_JOIN_SELECT");

        if (clickedCell.categoryInfo.isJoin) {
            if (clickedCell.categoryInfo.canUseMode == 0) {
                JoinRoom (clickedCell.categoryInfo);
            }else {
                MakeAlert (clickedCell.categoryInfo.canUseMode);
            }
        } else {
            history.Add (clickedCell.categoryInfo);

            Refresh ();
            AdJustView ();

            StartCoroutine(UpUI());
        }
    }

    /// <summary>
    /// Chooses the builder from the last history entry. Other category types add nothing beyond the
    /// random cell.
    /// </summary>
    void MakeSemiCategory(CategoryInfo category) {
        if (category.categoryType == CategoryInfo.CategoryType.TOP) {
            if (category.topIdx == PublicRoomConstants.STORY_IDX) {
                MakeStory ();
            } else if (category.topIdx == PublicRoomConstants.INDIVIDUAL_IDX || category.topIdx == PublicRoomConstants.TEAM_IDX) {
                MakeNormalGame (category.topIdx);
            }
        } else if (category.categoryType == CategoryInfo.CategoryType.STORY) {
            MakeEpisode (category);
        } else if (category.categoryType == CategoryInfo.CategoryType.STORY_EP) {
            MakeLevel (category);
        }
    }

    /// <summary>
    /// Popping is skipped on an empty history, and the level is rebuilt either way.
    /// </summary>
    public void OnClickPrev(){
        AudioController.Play ("SE_PUBLIC_JOIN_PREV");

		if (history.Count > 0) history.RemoveAt (history.Count - 1);
		
        Refresh ();
        AdJustView ();

        StartCoroutine (DownUI ());
    }
    #endregion

    /// <summary>
    /// Placed first below the top level. Its description lists the history path one entry per line,
    /// and its category joins through the random branch of JoinRoom.
    /// </summary>
    void MakeRandom(){
        PublicJoinCell createdCell = MakeCell (PublicJoinController.CellType.RANDOM);

        createdCell.randomDesc.text = MakeHistoryString ();
        createdCell.modeName.text = LocalizerUtility.Localized (RANDOM_PLAY);

        CategoryInfo category = new CategoryInfo (RANDOM_PLAY, true);
        category.isRandom = true;
        createdCell.categoryInfo = category;

        firstCell = createdCell;
    }

    /// <summary>
    /// Only below the top level; for example history[0] named StoryMode gives the sprite
    /// "public_room_StoryMode_glow".
    /// </summary>
    void MakeGlow(PublicJoinCell createdCell){
        if (history.Count > 0) {
            Utility.SetActive (createdCell.glow, true);
            createdCell.glow.spriteName = string.Format(GLOW_NAME, history [0].name);
        }
    }

    /// <summary>
    /// For a random join, one cell in nowCells is picked uniformly; with no cells nothing happens.
    /// If that cell has maps, the candidates are the maps of every cell that has them, filtered by
    /// CanUseMode == 0; if it has none, the list stays empty. The picked cell's fastJoinID and mode
    /// go to joinRoom with that list. Example: level cells {11}, {12}, {13} where 13 is blocked
    /// give [11, 12].
    /// </summary>
    void JoinRoom(CategoryInfo categoryInfo){
        if (categoryInfo.isRandom) {
            if (nowCells.Count > 0) {
                List<int> randomMaps = new List<int> ();

                PublicJoinCell targetCell = nowCells [UnityEngine.Random.Range (0, nowCells.Count)];

                if (targetCell.categoryInfo.maps.Count > 0) {
                    for (int i = 0; i < nowCells.Count; i++) {
                        PublicJoinCell cell = nowCells [i];
                        if (cell.categoryInfo.maps.Count > 0) {
                            randomMaps.AddRange (cell.categoryInfo.maps);
                        }
                    }
                }

                List<int> temp = new List<int> ();

                for (int i = 0; i < randomMaps.Count; i++) {
                    if (CanUseMode (randomMaps [i]) == 0) {
                        temp.Add (randomMaps [i]);
                    }
                }

                _scene.joinRoom(targetCell.categoryInfo.fastJoinID, false, targetCell.categoryInfo.mode, false,false,temp);
            }
        } else {
            List<int> maps = categoryInfo.maps;
            _scene.joinRoom(categoryInfo.fastJoinID, false, categoryInfo.mode, false, false,maps);
        }
    }

    /// <summary>
    /// Joins the localized history names with '\n'.
    /// </summary>
    string MakeHistoryString(){
        string str = string.Empty;

        for (int i = 0; i < history.Count; i++) {
            CategoryInfo info = history [i];

            str += LocalizerUtility.Localized(info.name);
            if (i != history.Count - 1)
                str += '\n';
        }

        return str;
    }

    /// <summary>
    /// Three lines: story mode name, localized episode and localized level.
    /// </summary>
    string MakeRecentStoryString(int mode,int ep, int level){
        string str = string.Empty;

        str += StoryModeConstants.GetModeName (mode);
        str += "\n";
        str += string.Format(LocalizerUtility.Localized (STORYMODE_EP), ep);
        str += "\n";
        str += LocalizerUtility.Localized (string.Format(LEVEL_STRING, level));

        return str;
    }

    /// <summary>
    /// Returns 1 for a hard-mode map whose StoryModeConstants.GetTicketCount is below 1, else 0;
    /// the result selects the alert text.
    /// </summary>
    private int CanUseMode(int map){
        if (StoryModeConstants.IsHardMode (map) && StoryModeConstants.GetTicketCount (map) < 1)
            return 1;

        return 0;
    }

    /// <summary>
    /// Shows a one-button alert with no callback.
    /// </summary>
    private void MakeAlert(int useMode){
        string alert = LocalizerUtility.Localized (string.Format (CAN_USE_MODE,useMode));

        PopupManager manager = Singleton<PopupManager>.Get ();
        manager.ShowOneBtnAlert (alert, null);
    }
}
