/*
 * Drives the ranking screen. A menu tab picks a ranking kind, and Refresh hides every optional
 * widget before calling one Refresh method. That method shows the player's own record row, moves
 * the top of the scroll area and requests a ranking list by URL. Replies come back through the
 * GetRanking coroutine, are split into rows with SimpleJSON, parsed into RankingBase subclasses
 * with JsonUtility and laid out as cells from a prefab. The story and single story menus share one
 * tab manager and the _currentStoryMode field, whose value is sent as the idx query parameter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using sylefen;
using System.Text;

[RequireComponent(typeof(Canvas))]
public class Scene_Ranking : Scene_Base {
    /// <summary>
    /// Set in Awake and returned by Get; an instance whose Awake redirects to Scene_Init never
    /// assigns it.
    /// </summary>
    private static Scene_Ranking _singleton;

    public static Scene_Ranking Get() {
        return _singleton;
    }

    private const string SCENE_RANKING = "Scene_Ranking";
    /// <summary>
    /// Localization key for story tab labels; it is used as a format string whose {0} receives the
    /// tab's 1-based position.
    /// </summary>
    private const string STORYMODE_EPISODE = "StoryModeEp";
    // 랭킹 주소: 설정 GAME_RANKING_URL (기본값: 패치 서버 주소 + "ranking_v5.php", 이 기계)
    private static string RANKING_URL_FORMAT { get { return (System.Environment.GetEnvironmentVariable("GAME_RANKING_URL") ?? Constants.UPDATE_URL_PREFIX + "ranking_v5.php") + "?idx={1}&area={2}"; } }

    #region Inspector

    [SerializeField]
    private Topbar _topbar;

    [SerializeField]
    private TabManager _menuTabManager;
    [SerializeField]
    private TabManager _personalLadderTabManager;
    [SerializeField]
    private TabManager _storyModeTabManager;
    [SerializeField]
    private RectTransform _storyModeTabManagerRectTransform;
    [SerializeField]
    private TabManager _storyModeDifficulty;
    [SerializeField]
    private RectTransform _storyModeDifficultyRectTransform;

    [SerializeField]
    private GameObject _personalLadderMenu;
    [SerializeField]
    private GameObject _clanLadderMenu;
    [SerializeField]
    private GameObject _defense2Menu;
    [SerializeField]
    private GameObject _heroesMenu;
    [SerializeField]
    private GameObject _singleStoryMenu;
    [SerializeField]
    private GameObject _eventMenu;

    [SerializeField]
    private RankingCellLevel _rankingCellLevelMyRecord;
    [SerializeField]
    private RankingCellPersonalLadder _rankingCellPersonalLadderMyRecord;
    [SerializeField]
    private RankingCellClanLadder _rankingCellClanLadderMyRecord;
    [SerializeField]
    private RankingCellStoryMode _rankingCellStoryModeRanker;
    [SerializeField]
    private RankingCellSingleStoryMode _rankingCellSingleStoryModeRanker;
    [SerializeField]
    private RankingCellEvent _rankingCellEventMyRecord;

    [SerializeField]
    private ScrollRect _scrollRect;
    [SerializeField]
    private RectTransform _scrollRectRectTransform;
    [SerializeField]
    private FreeWidthGridLayout _layout;

    [SerializeField]
    private RankingCellLevel _rankingCellLevelPrefab;
    [SerializeField]
    private RankingCellPersonalLadder _rankingCellPersonalLadderPrefab;
    [SerializeField]
    private RankingCellClanLadder _rankingCellClanLadderPrefab;
    [SerializeField]
    private RankingCellStoryMode _rankingCellStoryModePrefab;
    [SerializeField]
    private RankingCellSingleStoryMode _rankingCellSingleStoryModePrefab;
    [SerializeField]
    private RankingCellEvent _rankingCellEventPrefab;
    [SerializeField]
    private Text _rankingCellPersonalLadderDescPrefab;
    [SerializeField]
    private Text _clanLadderDesc;
    [SerializeField]
    private Text _ladderInfoDesc;
    [SerializeField]
    private GameObject _ladderInfoBackground;
    [SerializeField]
    private Image _ladderInfo;
    [SerializeField]
    private Text _ladderClosed;

    #endregion Inspector


    /// <summary>
    /// Values double as button indexes of _menuTabManager, since OnClickMenu casts the clicked
    /// index straight to Menu, so the button order must match these numbers.
    /// </summary>
    public enum Menu {
        LEVEL = 0,
        PERSONAL_LADDER = 1,
        CLAN_LADDER = 2,
        DEFENSE2 = 3,
        HEROES = 4,
        SINGLE_STORY = 5,
        EVENT = 6,
    }

    public enum PersonalLadderTab {
        RANKING,
        LADDER_INFO,
    }

    /// <summary>
    /// Sent as the idx query value. Story modes send their own mode keys instead, and single story
    /// sends SINGLE_STORY plus the episode value, so an episode value of 1 gives 10001.
    /// </summary>
    public enum RankingType {
        LEVEL = 0,
        PERSONAL_LADDER = 4,
        CLAN_LADDER = 5,
        DEFENSE = 6,
        DEFENSE2 = 100,
        HEROES = 110,
        SINGLE_STORY = 10000,
        EVENT = 20000,
    }

    /// <summary>
    /// Compared against the int openLadderState from the login result; the ranking views treat both
    /// CLOSED and CLOSED_NOT_INITED as closed.
    /// </summary>
    public enum LadderState {
        CLOSED = 0,
        OPEN = 1,
        CLOSED_NOT_INITED = 2
    }

    private Menu _currentMenu;
    private TabManager currentTabManager {
        get {
            if (_currentMenu == Menu.PERSONAL_LADDER)
                return _personalLadderTabManager;
            if (_currentMenu == Menu.DEFENSE2)
                return _storyModeTabManager;

            return null;
        }
    }

    /// <summary>
    /// -1 means no tab has been chosen, so the first OnClickTab passes its duplicate check whatever
    /// index it brings.
    /// </summary>
    private int _currentTab = -1;
    /// <summary>
    /// The idx sent for story and single story requests, filled by SetCurrentStoryMode or
    /// SetCurrentSingleStoryEpisode; it is -1 when nothing can be selected.
    /// </summary>
    private int _currentStoryMode = -1;
    /// <summary>
    /// 0 is easy and 1 is hard, as SetCurrentStoryMode reads it.
    /// </summary>
    private int _currentStoryModeDifficulty = -1;

    /// <summary>
    /// The player's own rows are built once in Awake and shown above the list; _myClanLadderRanking
    /// stays null for a player without a clan, and _myEventRanking is built only when event ranking
    /// is enabled.
    /// </summary>
    private LevelRanking _myLevelRanking;
    private PersonalLadderRanking _myPersonalLadderRanking;
    private ClanLadderRanking _myClanLadderRanking;
    private EventRanking _myEventRanking;
    private int openLadderState {
        get {
            return GameManager.Get().loginResult.openLadderState;
        }
    }

    void Awake() {
        // When the init scene has not been loaded, control goes to Scene_Init, and the rest of
        // Awake, including base.Awake and the singleton assignment, is skipped.
        if (!GameManager.Get().isSceneInitLoaded) {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Init");
            return;
        }


        base.Awake();

        _singleton = this;

        AndroidManager.ShowBannerAd(false);

        if (GameManager.Get().showSnow)
            ShowBackgroundParticle(true);

        InitTabManagers();

        _topbar.SetSceneName(LocalizerUtility.Localized(SCENE_RANKING));

        // A menu button is reachable only while its feature flag is on.
        _personalLadderMenu.SetActive(GameManager.Get().PersonalLadderEnabled);
        _clanLadderMenu.SetActive(GameManager.Get().ClanLadderEnabled);
        _defense2Menu.SetActive(GameManager.Get().Defense2Enabled);
        _heroesMenu.SetActive(GameManager.Get().HeroesEnabled);
        _singleStoryMenu.SetActive(GameManager.Get().SingleStoryEnabled);
        _eventMenu.SetActive(GameManager.Get().EventRankingEnabled);

        // The own rows must exist before Start runs the first Refresh, which hands them to the
        // record cells.
        InitMyRanking();
        InitMyLevelRanking();
    }

    void Start() {
        _currentMenu = Menu.LEVEL;

        // Reset so that any tab click after the first load counts as a change.
        _currentTab = -1;
        // _currentMenu is already LEVEL, so if this click reaches OnClickMenu it returns early;
        // Refresh is therefore called directly to load the first list.
        _menuTabManager.OnClick(0, true);
        Refresh(false, false);
    }

    private void InitTabManagers() {
        // OnClickTab serves both the ladder tabs and the story tabs. Only one of the two managers
        // is visible at a time, because ClearUI hides both and each view turns on at most one.
        _menuTabManager.Init(OnClickMenu, false);
        _storyModeTabManager.Init(OnClickTab, false);
        _personalLadderTabManager.Init(OnClickTab, false);
        _storyModeDifficulty.Init(OnToggleDifficulty, false);
    }
    
    /// <summary>
    /// Clicking the current menu does nothing. Otherwise Refresh runs with menuChanged, so the new
    /// menu resets its tab or rebuilds its story tabs.
    /// </summary>
    public void OnClickMenu(int idx) {
        if ((Menu)idx == _currentMenu)
            return;

        _currentMenu = (Menu)idx;
        Refresh(true, false);
    }

    /// <summary>
    /// A new tab index refreshes with tabChanged, which resets story difficulty to easy; the ladder
    /// view reads the index directly as a PersonalLadderTab value.
    /// </summary>
    public void OnClickTab(int idx) {
        if (_currentTab == idx)
            return;

        _currentTab = idx;
        Refresh(false, true);
    }

    /// <summary>
    /// Refresh with both flags false keeps the selected tab and leaves the new difficulty in place,
    /// so only the requested list changes.
    /// </summary>
    public void OnToggleDifficulty(int idx) {
        if (_currentStoryModeDifficulty == idx)
            return;

        _currentStoryModeDifficulty = idx;
        Refresh();
    }

    public void Refresh(bool menuChanged = false, bool tabChanged = false) {
        // Every optional widget is hidden first, so each Refresh method only has to turn on what
        // its own view uses.
        ClearUI();
        
        if (_currentMenu == Menu.LEVEL)
            RefreshLevel();
        else if (_currentMenu == Menu.PERSONAL_LADDER)
            RefreshPersonalLadder(menuChanged, tabChanged);
        else if (_currentMenu == Menu.CLAN_LADDER)
            RefreshClanLadder();
        else if (_currentMenu == Menu.DEFENSE2)
            RefreshStoryMode(StoryModeConstants.Mode.DEFENSE2, menuChanged, tabChanged);
        else if (_currentMenu == Menu.HEROES)
            RefreshStoryMode(StoryModeConstants.Mode.HEROES, menuChanged, tabChanged);
        else if (_currentMenu == Menu.SINGLE_STORY)
            RefreshSingleStoryMode(SingleStoryConstants.Episode.OLIVIA_EP1, menuChanged, tabChanged);
        else if (_currentMenu == Menu.EVENT)
            RefreshEvent();
    }

    private void RefreshLevel() {
        Utility.SetActive(_rankingCellLevelMyRecord, true);
        _rankingCellLevelMyRecord.Initialize(_myLevelRanking);
        // offsetMax.y is the gap between the scroll rect's top and its parent's top anchor. -125
        // leaves room for the record row, and each view sets its own value because ClearUI does
        // not reset it.
        _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -125);
        // Slot {1} receives the ranking type and slot {2} the nation short name, so the query
        // reads idx=0 with area set to that name.
        string url = string.Format(RANKING_URL_FORMAT, Global.GlobalManager.Get().NationShortName(), (int)RankingType.LEVEL, Global.GlobalManager.Get().NationShortName());
        RefreshJson<LevelRanking, RankingCellLevel>(url, _rankingCellLevelPrefab.rectTransform);
    }

    private void RefreshPersonalLadder(bool menuChanged = false, bool tabChanged = false) {
        // A menu switch always opens tab 0 (the ranking) and records it, because _currentTab may
        // still hold an index from the story tabs.
        if (menuChanged) {
            _personalLadderTabManager.OnClick(0, false);
            _currentTab = 0;
        }

        Utility.SetActive(_personalLadderTabManager, true);

        // Tab 0 shows the ranking unless the state is one of the two closed values, while the info
        // tab needs exactly OPEN. With a state value of 3, for example, tab 0 shows the ranking
        // and tab 1 shows the closed notice.
        if (_currentTab == 0) {
            if ((openLadderState == (int)LadderState.CLOSED) || (openLadderState == (int)LadderState.CLOSED_NOT_INITED))
                RefreshLadderClosed();
            else
                RefreshPersonalLadderRanking();
        } else {
            if (openLadderState == (int)LadderState.OPEN)
                RefreshPersonalLadderInfo();
            else
                RefreshLadderClosed();
        }
    }

    /// <summary>
    /// Hides the list and shows the closed notice; ClearUI reverses both on the next refresh.
    /// </summary>
    private void RefreshLadderClosed() {
        Utility.SetActive(_scrollRect, false);
        Utility.SetActive(_ladderClosed, true);
    }

    private void RefreshPersonalLadderRanking() {
        Utility.SetActive(_rankingCellPersonalLadderMyRecord, true);
        _rankingCellPersonalLadderMyRecord.Initialize(_myPersonalLadderRanking);
        // -175 places the list lower than in the level view, leaving room for both the tab bar and
        // the record row.
        _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -175);
        string url = string.Format(RANKING_URL_FORMAT, Global.GlobalManager.Get().NationShortName(), (int)RankingType.PERSONAL_LADDER, Global.GlobalManager.Get().NationShortName());
        RefreshJson<PersonalLadderRanking, RankingCellPersonalLadder>(url, _rankingCellPersonalLadderPrefab.rectTransform);
    }

    private void RefreshPersonalLadderInfo() {
        Utility.SetActive(_scrollRect, false);
        Utility.SetActive(_ladderInfoDesc, true);

        // When the sprite loads, the image is shown at its native size scaled to 90 percent; when
        // it does not, the background holding the image stays hidden and only the text remains.
        Sprite spr = Utility.LoadResource<Sprite>(Global.GlobalUtility.GlobalAssetFullName("ETC/LadderInfo.jpg"), true);
        if(spr != null)
        {        
            _ladderInfo.sprite = spr;
            _ladderInfo.SetNativeSize();
            _ladderInfo.transform.localScale = new Vector2(0.9f, 0.9f);
            _ladderInfoBackground.SetActive(true);
        }
        else
        {
            _ladderInfoBackground.SetActive(false);
        }
    }

    private void RefreshClanLadder() {
        if ((openLadderState == (int)LadderState.CLOSED) || (openLadderState == (int)LadderState.CLOSED_NOT_INITED)) {
            RefreshLadderClosed();
            return;
        }

        Utility.SetActive(_clanLadderDesc, true);
        // Without a clan the record row is hidden and the list starts higher, at -125 instead of
        // -160.
        if (_myClanLadderRanking != null) {
            Utility.SetActive(_rankingCellClanLadderMyRecord, true);
            _rankingCellClanLadderMyRecord.Initialize(_myClanLadderRanking);
            _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -160);
        } else {
            Utility.SetActive(_rankingCellClanLadderMyRecord, false);
            _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -125);
        }

        string url = string.Format(RANKING_URL_FORMAT, Global.GlobalManager.Get().NationShortName(), (int)RankingType.CLAN_LADDER, Global.GlobalManager.Get().NationShortName());
        RefreshJson<ClanLadderRanking, RankingCellClanLadder>(url, _rankingCellClanLadderPrefab.rectTransform);
    }

    private void RefreshStoryMode(StoryModeConstants.Mode mode, bool menuChanged, bool tabChanged) {
        // Difficulty returns to easy on a menu or tab change, but not when the difficulty toggle
        // itself triggered the refresh.
        if (menuChanged || tabChanged) {
            _storyModeDifficulty.OnClick(0, false);
            _currentStoryModeDifficulty = 0;
        }

        bool hasTab = HasTab(mode);
        Utility.SetActive(_storyModeTabManager, hasTab);

        // Tab buttons are rebuilt only on a menu change; a tab or difficulty change keeps the
        // existing buttons, so the current selection survives.
        if (menuChanged && hasTab)
            RefreshStoryModeTabManager(mode);

        // This must run after the tabs are rebuilt, because with several modes it reads the
        // selected tab. It must also run before the hard-mode check, which reads the resolved
        // _currentStoryMode.
        SetCurrentStoryMode(mode);

        bool hardModeAvailable = StoryModeConstants.IsHardModeAvailable(_currentStoryMode);
        _storyModeDifficultyRectTransform.gameObject.SetActive(hardModeAvailable);
        // There are four layouts. With tabs, the toggle sits at y -153 and the list at -175, or
        // the list is at -140 when no toggle is shown. Without tabs, the toggle sits at -90 and
        // the list at -115, or the list is at -79.
        if (hasTab) {
            if (hardModeAvailable) {
                _storyModeDifficultyRectTransform.anchoredPosition = new Vector3(-470, -153);
                _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -175);
            } else {
                _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -140);
            }
        } else {
            if (hardModeAvailable) {
                _storyModeDifficultyRectTransform.anchoredPosition = new Vector3(-470, -90);
                _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -115);
            }
            else
                _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -79);
        }

        // When nothing is selectable, _currentStoryMode is -1 and that value is sent as idx.
        string url = string.Format(RANKING_URL_FORMAT, Global.GlobalManager.Get().NationShortName(), _currentStoryMode, Global.GlobalManager.Get().NationShortName());
        // The first cell, built from the ranker prefab, shows last month's winner, and the regular
        // rows follow below it.
        RefreshJsonWithLastMonthWinner<StoryModeRanking, RankingCellStoryMode>(
            url,
            _rankingCellStoryModePrefab.rectTransform,
            _rankingCellStoryModeRanker.rectTransform
        );
    }

    private void SetCurrentStoryMode(StoryModeConstants.Mode mode) {
        List<int> availableModes = null;
        if (mode == StoryModeConstants.Mode.DEFENSE2)
            availableModes = StoryModeConstants.availableDF2Normal;
        else if (mode == StoryModeConstants.Mode.HEROES)
            availableModes = StoryModeConstants.availableHeroesNormal;

        // An unknown mode gives -1 and returns before the difficulty mapping.
        if (availableModes == null) {
            _currentStoryMode = -1;
            return;
        }

        // With one mode, its key is used and no tabs are shown. With more, the key comes from the
        // selected tab's resource, which RefreshStoryModeTabManager set; a missing selection gives
        // -1 and skips the hard mapping.
        int count = availableModes.Count;
        if (count <= 0)
            _currentStoryMode = -1;
        else if (count == 1)
            _currentStoryMode = availableModes[0];
        else {
            TabComponent comp = _storyModeTabManager.selected;
            if (comp == null) {
                _currentStoryMode = -1;
                return;
            }

            _currentStoryMode = (int)comp.resource;
        }

        // 0 : 쉬움, 1 : 어려움
        if (_currentStoryModeDifficulty == 1)
            _currentStoryMode = StoryModeConstants.EasyNormalToHard(_currentStoryMode);
    }

    /// <summary>
    /// Returns true only when more than one single story mode is available.
    /// </summary>
    private bool HasTab(SingleStoryConstants.Episode episode) {
        List<int> availableModes = SingleStoryConstants.availableModes;
        
        if (availableModes == null) return false;

        int count = availableModes.Count;
        if (count <= 0) {
            Utility.Log("Defense2 Episode Count returns : " + count);
            return false;
        }
        if (count == 1) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only when two or more normal modes exist; DEFENSE2 and HEROES each read their own list,
    /// and any other mode returns false.
    /// </summary>
    private bool HasTab(StoryModeConstants.Mode mode) {
        List<int> availableModes = null;
        if (mode == StoryModeConstants.Mode.DEFENSE2)
            availableModes = StoryModeConstants.availableDF2Normal;
        else if (mode == StoryModeConstants.Mode.HEROES)
            availableModes = StoryModeConstants.availableHeroesNormal;

        if (availableModes == null) return false;

        int count = availableModes.Count;
        if (count <= 0) {
            Utility.Log("Defense2 Episode Count returns : " + count);
            return false;
        }
        if (count == 1) {
            return false;
        }
        return true;
    }

    private void RefreshStoryModeTabManager(StoryModeConstants.Mode mode) {
        List<int> availableModes = null;
        if (mode == StoryModeConstants.Mode.DEFENSE2)
            availableModes = StoryModeConstants.availableDF2Normal;
        else if (mode == StoryModeConstants.Mode.HEROES)
            availableModes = StoryModeConstants.availableHeroesNormal;

        if (availableModes == null) return;

        // Each label is the localized episode format filled with the button's 1-based position, so
        // the second entry gets 2. Its resource is the mode key that SetCurrentStoryMode reads
        // back.
        List<TabComponentData> list = new List<TabComponentData>();
        for (int i = 0; i < availableModes.Count; i++) {
            int mode_key = availableModes[i];
            list.Add(new TabComponentData(string.Format(LocalizerUtility.Localized(STORYMODE_EPISODE), i + 1), mode_key));
        }
        _storyModeTabManager.AddButtons(list, true);
    }

    private void RefreshSingleStoryModeTabManager(SingleStoryConstants.Episode episode) {
        List<int> availableModes = SingleStoryConstants.availableModes;
        
        if (availableModes == null) return;

        // The resource is SINGLE_STORY plus the episode value, so the selected tab already holds
        // the idx to request; the label shows "EP", the episode number and the title.
        List<TabComponentData> list = new List<TabComponentData>();
        for (int i = 0; i < availableModes.Count; i++) {
            SingleStoryConstants.Episode ep = SingleStoryConstants.GetEpisode(availableModes[i]);
            list.Add(new TabComponentData(string.Format("EP{0} {1}", SingleStoryConstants.GetEpNum(ep), SingleStoryConstants.GetTitle(ep)), (int)RankingType.SINGLE_STORY + (int)ep));
        }
        _storyModeTabManager.AddButtons(list, true);
    }

    /// <summary>
    /// Shares the story tab manager and _currentStoryMode with the story views, so switching
    /// between those menus rebuilds the buttons through menuChanged.
    /// </summary>
    private void RefreshSingleStoryMode(SingleStoryConstants.Episode episode, bool menuChanged, bool tabChanged) {

        bool hasTab = HasTab(episode);
        Utility.SetActive(_storyModeTabManager, hasTab);

        if (menuChanged && hasTab)
            RefreshSingleStoryModeTabManager(episode);
        // Runs after the rebuild so that the selected tab belongs to the single story list.
        SetCurrentSingleStoryEpisode();

        // This view has no difficulty toggle, so there are only two layouts: -140 below the tab
        // bar and -79 without it.
        if (hasTab) {
     
            _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -140);
        } else {

            _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -79);
        }

        string url = string.Format(RANKING_URL_FORMAT, Global.GlobalManager.Get().NationShortName(), _currentStoryMode, Global.GlobalManager.Get().NationShortName());
        RefreshJsonWithLastMonthWinner<SingleStoryModeRanking, RankingCellSingleStoryMode>(
            url,
            _rankingCellSingleStoryModePrefab.rectTransform,
            _rankingCellSingleStoryModeRanker.rectTransform
        );
    }

    private void SetCurrentSingleStoryEpisode() {
        List<int> availableModes = SingleStoryConstants.availableModes;

        if (availableModes == null) {
            _currentStoryMode = -1;
            return;
        }

        // A single mode skips the tabs; its entry is converted to an episode and SINGLE_STORY is
        // added to give the idx.
        int count = availableModes.Count;
        if (count <= 0)
            _currentStoryMode = -1;
        else if (count == 1)
            _currentStoryMode = (int)RankingType.SINGLE_STORY + (int)SingleStoryConstants.GetEpisode(availableModes[0]);
        else {
            TabComponent comp = _storyModeTabManager.selected;
            if (comp == null) {
                _currentStoryMode = -1;
                return;
            }

            _currentStoryMode = (int)comp.resource;
        }
    }

    private void RefreshEvent() {
        _scrollRectRectTransform.offsetMax = new Vector2(_scrollRectRectTransform.offsetMax.x, -125);
        string url = string.Format(RANKING_URL_FORMAT, Global.GlobalManager.Get().NationShortName(), (int)RankingType.EVENT, Global.GlobalManager.Get().NationShortName());
        // The callback runs only after a non-empty list has been laid out. It looks for the
        // player's id and copies that rank; if the player is absent, the rank stays -1 from
        // InitMyEventRanking. A failed or empty reply never shows the own row.
        RefreshJson<EventRanking, RankingCellEvent>(url, _rankingCellEventPrefab.rectTransform, true, true, (List<EventRanking> lst) => {
            int myId = (int)GameManager.Get().myPlayer.id;
            for (int i = 0; i < lst.Count; i++) {
                EventRanking rnk = lst[i];
                if (rnk.player_id == myId) {
                    _myEventRanking.rank = rnk.rank;
                    break;
                }
            }

            Utility.SetActive(_rankingCellEventMyRecord, true);
            _rankingCellEventMyRecord.Initialize(_myEventRanking);
        });
    }

    private void ClearUI() {
        DeactiveTabs();

        _storyModeDifficultyRectTransform.gameObject.SetActive(false);

        Utility.SetActive(_rankingCellLevelMyRecord, false);
        Utility.SetActive(_rankingCellPersonalLadderMyRecord, false);
        Utility.SetActive(_rankingCellClanLadderMyRecord, false);
        Utility.SetActive(_rankingCellEventMyRecord, false);

        Utility.SetActive(_clanLadderDesc, false);

        _ladderInfoBackground.SetActive(false);
        Utility.SetActive(_ladderInfoDesc, false);

        Utility.SetActive(_ladderClosed, false);
        // The scroll rect is re-enabled here because the closed view and the info view hide it.
        Utility.SetActive(_scrollRect, true);

        // In Unity's normalized scroll position, 1 is the top, so each view opens at the first
        // rank.
        _scrollRect.verticalNormalizedPosition = 1f;
    }

    private void DeactiveTabs() {
        Utility.SetActive(_storyModeTabManager, false);
        Utility.SetActive(_personalLadderTabManager, false);
    }

    /// <summary>
    /// Receives every parsed row after its cells have been added.
    /// </summary>
    private delegate void JsonCallback<T>(List<T> lst);

    private void RefreshJsonWithMyValue<T, S>(
        string url,
        RectTransform prefab,
        RankingCellBase myValue
    ) where T : RankingBase, new() where S : RankingCellBase {
        var playerID = GameManager.Get().myPlayer.id;
        string url2 = url + "&lastMonthWinner=" + playerID;

        Utility.Log("Try get my value : " + url2);

        Clear();

        Popup_Loading.Show();

        StartCoroutine(GetRanking(url2, (json) => {
            if (!Utility.IsNullOrEmpty(json) && !json.ToLower().Equals("null")) {
                var rawRanking = SimpleJSON.JSON.Parse(json);
                T obj = new T();

                if (rawRanking != null && rawRanking.Count > 0) {
                    var array = rawRanking.AsArray;
                    if (array != null && array.Count > 0) {
                        var first = array[0];
                        string json2 = first.ToString();

                        obj = JsonUtility.FromJson<T>(json2);
                    }
                }

                S cell = myValue as S;
                if (cell != null) {
                    cell.Initialize(obj);
                } else {
                    RefreshJson<T, S>(url, prefab, false, true);
                }

                RefreshJson<T, S>(url, prefab, false, false);
            } else {
                RefreshJson<T, S>(url, prefab, false, true);
            }
        }));
    }

    private void RefreshJsonWithLastMonthWinner<T, S>(
        string url,
        RectTransform prefab,
        RectTransform ranker
    ) where T : RankingBase where S : RankingCellBase {
        // The same URL with lastMonthWinner=1 returns last month's winners, and only the first
        // entry is used.
        string url2 = url + "&lastMonthWinner=1";

        Utility.Log("Try get last month winner : " + url2);
        // The layout is cleared only here. The regular list is then appended with clear set to
        // false, so the winner cell stays first.
        Clear();
        // RefreshJson's reply handler closes this loading popup, which is why the follow-up calls
        // pass showLoading as false.
        Popup_Loading.Show();

        StartCoroutine(GetRanking(url2, (json) => {
            // json is last month winner ranking

            if (!Utility.IsNullOrEmpty(json) && !json.ToLower().Equals("null")) {
                var rawRanking = SimpleJSON.JSON.Parse(json);
                if (rawRanking == null || rawRanking.Count <= 0) {
                    RefreshJson<T, S>(url, prefab, false);
                    return;
                }
                var array = rawRanking.AsArray;
                if (array == null || array.Count <= 0) {
                    RefreshJson<T, S>(url, prefab, false);
                    return;
                }
                var first = array[0];
                string json2 = first.ToString();
                var obj = JsonUtility.FromJson<T>(json2);
                var cell = _layout.AddFromPrefab<S>(ranker);

                if (cell != null) {
                    cell.Initialize(obj);
                } else {
                    RefreshJson<T, S>(url, prefab, false);
                }

                RefreshJson<T, S>(url, prefab, false, false);
            } else {
                RefreshJson<T, S>(url, prefab, false, true);
            }
        }));
    }

    private void RefreshJson<T, S>(
        string url,
        RectTransform prefab,
        bool showLoading = true,
        bool clear = true,
        JsonCallback<T> callback = null
    )
    where T : RankingBase
    where S : RankingCellBase {
        Utility.Log("Try get ranking : " + url);

        if (clear) Clear();
        if (showLoading) Popup_Loading.Show();

        StartCoroutine(GetRanking(url, (json) => {
            // The loading popup is closed on every reply, including calls that did not open it.
            PopupManager.Get().CloseLoading();

            // An empty string, which GetRanking passes on a network error, shows the failure
            // popup. A reply that parses to nothing or to an empty collection just leaves the list
            // empty and skips the callback.
            if (!Utility.IsNullOrEmpty(json)) {
                var rawRanking = SimpleJSON.JSON.Parse(json);
                if (rawRanking == null || rawRanking.Count <= 0) return;

                var array = rawRanking.AsArray;

                List<T> rankings = new List<T>();
                // JsonUtility maps single objects rather than top-level arrays, so each SimpleJSON
                // element is turned back into text and parsed into T on its own.
                for (int i = 0; i < array.Count; i++) {
                    var item = array[i];
                    string json2 = item.ToString();
                    T _obj = JsonUtility.FromJson<T>(json2);
                    rankings.Add(_obj);
                }

                // Cells are added in reply order, so the server's order is the display order; a
                // row whose cell is null is skipped.
                for (int i = 0; i < rankings.Count; i++) {
                    var cell = _layout.AddFromPrefab<S>(prefab);
                    if (cell != null)
                        cell.Initialize(rankings[i]);
                }

                if (callback != null)
                    callback.Invoke(rankings);
            } else {
                Popup_OneBtn.Show(LocalizerUtility.Localized("Scene_Ranking_Web_Failed"));
            }
        }));
    }

    private IEnumerator GetRanking(string url, System.Action<string> callback) {
        WWW www = new WWW(url);

        yield return www;

        // Any transport error is reported as an empty string, which RefreshJson treats as a
        // failure.
        if (www.error != null) {
            if (callback != null)
                callback(string.Empty);
        } else {
            // The body is decoded from the raw bytes as UTF-8.
            string str = Encoding.UTF8.GetString(www.bytes);
            if (callback != null)
                callback(str);
        }
    }

    private void InitMyRanking() {
        InitMyLevelRanking();
        InitMyPersonalLadderRanking();
        InitMyClanLadderRanking();
        // The event row is built only when event ranking is enabled, which is also the only case
        // in which the event menu is visible.
        if (GameManager.Get().EventRankingEnabled)
            InitMyEventRanking();
    }

    private void InitMyLevelRanking() {
        var header = GameManager.Get().myPlayer.tplayer;

        _myLevelRanking = new LevelRanking();
        _myLevelRanking.rank = header.@private.rank;
        _myLevelRanking.exp = header.@private.exp;
        _myLevelRanking.name = header.@public.name;
        // The value column shows experience points, the same number stored in exp.
        _myLevelRanking.value = header.@private.exp;
        _myLevelRanking.level = header.@public.level;
    }

    private void InitMyPersonalLadderRanking() {
        var header = GameManager.Get().myPlayer.tplayer;

        _myPersonalLadderRanking = new PersonalLadderRanking();
        _myPersonalLadderRanking.name = header.@public.name;
        _myPersonalLadderRanking.level = header.@public.level;
        // Rank and score come from the player's current ladder, and the ladder level shown is
        // derived from the current season together with that rank and score.
        _myPersonalLadderRanking.rank = header.@public.ladder.currentLadderRank;
        _myPersonalLadderRanking.value = header.@public.ladder.currentLadderScore;
        _myPersonalLadderRanking.ladderLevel = Utility.FindPersonalLadderLevel(
                GameManager.Get().CurrentLadderSeason,
                header.@public.ladder.currentLadderRank,
                header.@public.ladder.currentLadderScore
            );
    }

    private void InitMyClanLadderRanking() {
        MyPlayer player = GameManager.Get().myPlayer;
        // Players without a clan get no row, leaving _myClanLadderRanking null, which
        // RefreshClanLadder checks.
        if (!player.hasClan) return;

        _myClanLadderRanking = new ClanLadderRanking();
        _myClanLadderRanking.name = player.mTClan.name;
        _myClanLadderRanking.clan_id = (int)player.mTClan.id;
        // Mark colours are stored as text because the row type holds them as strings.
        _myClanLadderRanking.mark0Color = player.mTClan.mark0Color.ToString();
        _myClanLadderRanking.mark1Color = player.mTClan.mark1Color.ToString();
        _myClanLadderRanking.mark0ID = player.mTClan.mark0ID;
        _myClanLadderRanking.mark1ID = player.mTClan.mark1ID;
        _myClanLadderRanking.value = player.mTClan.score;
        _myClanLadderRanking.ladderLevel = Utility.FindClanLadderLevel(GameManager.Get().CurrentLadderSeason, player.mTClan.rank, player.mTClan.score);
    }

    private void InitMyEventRanking() {
        var header = GameManager.Get().myPlayer.tplayer;

        _myEventRanking = new EventRanking();
        // -1 marks an unknown rank until RefreshEvent finds the player in the fetched list.
        _myEventRanking.rank = -1;
        _myEventRanking.level = header.@public.level;
        _myEventRanking.name = header.@public.name;
        _myEventRanking.player_id = (int)header.id;
        _myEventRanking.value = header.@private.eventValue;
    }

    private void Clear() {
        _layout.Clear();
    }

    public override void OnBack() {
        // If the base handler has already consumed the back action, nothing else happens;
        // otherwise the lobby loads.
        if (base.OnBackBase())
            return;

        AwesomeSceneManager.Get().LoadLobby(false);
    }

}
