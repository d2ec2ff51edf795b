/*
 * Shows ranking lists fetched over HTTP for each rank type and renders them in a scrolling table.
 * A tab handler clears the defense-2 mode UI, resizes the clipped list area and highlights its
 * tab. It then starts the RequestRanking coroutine with the RankType index for that tab.
 * RequestRanking keeps each parsed JSON array in _dataCache for the life of the scene, so
 * returning to a tab needs no new download. The row callback formats each entry by its "type"
 * field (player, df, df2, or anything else as a clan). It highlights rows that belong to the
 * current player or their clan.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventRanking : RankingBase
{
    public int player_id;
    public int level;
    /// <summary>
    /// Seeds the entry from the current player: rank -1 and value 0 before any server data arrives.
    /// </summary>
    public EventRanking()
    {
        MyPlayer myPlayer = GameManager.Get().myPlayer;
        this.player_id = (int)myPlayer.id;
        this.level = myPlayer.tplayer.@public.level;
        this.rank = -1;
        this.value = 0;
        this.name = myPlayer.tplayer.@public.name;
    }
}

public class Scene_Ranking_old : Scene_Base
{
    /// <summary>
    /// These index values are sent to the server as the ranking idx and also key _dataCache.
    /// </summary>
    private struct RankType
    {
        public static int Exp = 0;
        public static int Ladder = 4;
        public static int ClanLadder = 5;
        public static int Defense = 6;
        public static int Defense2 = 100;
        public static int Heroes = 110;
    }

    private int _defense2ModeIdx;

    private int _ladderModeIdx;

    [SerializeField]
    private GameObject _expTap;
    [SerializeField]
    private GameObject _playerLadderTap;
    [SerializeField]
    private GameObject _clanLadderTap;
    [SerializeField]
    private GameObject _defense1Tap;
    [SerializeField]
    private GameObject _storyModeTap;
    [SerializeField]
    private GameObject _defense2ModeUI;

    [SerializeField]
    private UIWidget _dragScrollViewWidget;
    [SerializeField]
    private BoxCollider _dragScrollViewCollider;
    [SerializeField]
    private UIPanel _panel;

    [SerializeField]
    private UILabel _defense2Episode;
    [SerializeField]
    private UILabel _defense2Mode;
    [SerializeField]
    private UILabel _ladderRankType;
    [SerializeField]
    private UISprite _longLine;

    public UIDraggablePanel2 table;
    public UILabel helpLabel;

    public UISprite[] menuTabs;

    private const int CURRENT_DEFAULT = 941;

    private int _currentType;

    /// <summary>
    /// Caches parsed responses by rank index; only non-empty responses are stored, so a failed or
    /// empty load is requested again on the next visit.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, SimpleJSON.JSONArray> _dataCache = new Dictionary<int, JSONArray>();

    public override void Awake()
    {
        // Without the init scene loaded, the scene switches there and returns before base.Awake,
        // so nothing else in this scene is set up.
        if (!GameManager.Get().isSceneInitLoaded)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Init");
            return;
        }
        base.Awake();

        ActiveTaps();

        // The experience ranking is shown first on entry.
        this.OnGetRanking0();

        AndroidManager.ShowBannerAd(true);

        if (GameManager.Get().showSnow)
            ShowBackgroundParticle(true);
    }

    public override void OnBack()
    {
        // If OnBackBase reports that it handled the back action, the scene stays; otherwise it
        // returns to the lobby.
        if (OnBackBase())
        {
            return;
        }
        AwesomeSceneManager.Get().LoadLobby(false);
    }

    public void OnGetRanking0()
    {
        ShowDefense2RankingUI(false);
        SetPanelAndTable(false);

        StartCoroutine(RequestRanking(RankType.Exp));
        OnClickTab(0);
    }

    public void OnGetRanking1()
    {
        ShowDefense2RankingUI(false);
        SetPanelAndTable(false);

        StartCoroutine(RequestRanking(RankType.Ladder));
        OnClickTab(1);
    }

    public void OnGetRanking2()
    {
        ShowDefense2RankingUI(false);
        SetPanelAndTable(false);

        StartCoroutine(RequestRanking(RankType.ClanLadder));
        OnClickTab(2);
    }

    public void OnGetRanking3()
    {
        ShowDefense2RankingUI(false);
        SetPanelAndTable(false);

        StartCoroutine(RequestRanking(RankType.Defense));
        OnClickTab(3);
    }

    public void OnGetRanking4()
    {
        // Unlike the other tabs, this one does not call RequestRanking, so _currentType keeps its
        // previous value.
        ShowDefense2RankingUI(true);
        SetPanelAndTable(true);
        SetDefense2Label();
        SetSelectMode();

        RefreshDefense2();
        OnClickTab(4);
    }

    private void OnClickTab(int index)
    {
        for (int i = 0; i < menuTabs.Length; i++)
        {
            // The selected tab gets the "_p" sprite and every other tab gets the "_n" sprite.
            menuTabs[i].spriteName = i == index ? "list_tap_a_p" : "list_tap_a_n";
        }
    }

    public IEnumerator RequestRanking(int idx)
    {
        // Set before any yield, so _currentType reflects the latest request even while a download
        // is still running.
        _currentType = idx;

        SimpleJSON.JSONArray lst = null;

        if (_dataCache.ContainsKey(idx))
        {
            lst = _dataCache[idx];
        }
        else
        {
            string url = string.Format("http://ranking-server.example/ranking.php?idx={0}&area={1}", new object[]
            {
                idx,
                Global.GlobalManager.Get().NationShortName()
            });
            Utility.Log(url);
            WWW www = new WWW(url);
            // The loading alert stays up until the response arrives and is then hidden through
            // hideLoadingAlert.
            this.loadingAlert = GameManager.Get().showAlert(LocalizerUtility.Localized("Loading"), Panel_Alert.ButtonType.NONE, null);
            yield return www;
            this.hideLoadingAlert();

            string text = System.Text.Encoding.UTF8.GetString(www.bytes);
            // An empty body or the literal text "null" leaves lst null and caches nothing, so the
            // table below is cleared and stays empty.
            if (!Utility.IsNullOrEmpty(text) && !text.Equals("null"))
            {
                JSONNode dat = JSON.Parse(text);
                lst = dat.AsArray;
                _dataCache[idx] = lst;
            }
            www.Dispose();
        }

        long myPlayerID = GameManager.Get().myPlayer.id;
        // -1 is used when the player has no clan, so clan rows are matched only against a real
        // clan id.
        long myClanID = GameManager.Get().myPlayer.hasClan ? GameManager.Get().myPlayer.mTClan.id : -1;

        // The table is cleared on every request, cached or not, before it is filled again with
        // lst.Count rows.
        table.RemoveAll();
        if (lst != null)
            table.Init(lst.Count, delegate (UIListItem item, int index)
            {
                // The callback captures lst and idx, so each row is formatted by the request that
                // built the table.
                JSONObject ranking = (JSONObject)lst[index];

                GameObject row = item.Target;
                RankingCell cell = row.GetComponent<RankingCell>();
                string type = ranking["type"];
                UILabel rank = cell.rank as UILabel;
                UILabel name = cell.name as UILabel;
                UILabel score = cell.score as UILabel;
                UISprite medal = cell.medal;
                UISprite medalBG = cell.medalBG;
                bool me = false;
                bool clan = false;

                if (type.CompareTo("player") == 0)
                {
                    rank.text = string.Format(LocalizerUtility.Localized("RankPlace"), ranking["rank"].AsInt);
                    name.text = "" + string.Format("Lv.{0} {1}", ranking["level"].AsInt, (string)ranking["name"]);
                    // For player rows the score format depends on the requested ranking: index 0
                    // shows the raw value, while Ladder and 8 also show the emblem name for
                    // newLadderLevel.
                    if (idx == 0)
                    {
                        score.text = string.Format("[00FF00]{0}", "" + (string)ranking["value"]);
                    }
                    else if (idx == RankType.Ladder || idx == 8)
                    {
                        score.text = string.Format("[00FF00]{0} [FFFF00]({1})", "" + (string)ranking["value"], Utility.GetNewEmblemName(ranking["newLadderLevel"].AsInt));
                    }
                    Utility.SetActiveNGUI(medalBG, false);
                    medal.atlas = DataManager.get().medalAtlas;
                    // The medal sprite name is the level clamped to 1..100: level 150 shows "100"
                    // and level 0 shows "1".
                    medal.spriteName = Math.Min(100, Math.Max(1, ranking["level"].AsInt)).ToString();
                    medal.MakePixelPerfect();
                    medal.width = 18;
                    medal.height = 18;
                    medal.transform.localScale = Vector3.one * 2;
                    medal.color = Color.white;

                    if (ranking["player_id"].AsInt == myPlayerID)
                        me = true;
                }
                else if (type.CompareTo("df") == 0)
                {
                    rank.text = string.Format(LocalizerUtility.Localized("RankPlace"), ranking["rank"].AsInt);
                    name.text = "" + (string)ranking["members"];
                    // Defense rows show the members text, the round reached and the formatted
                    // time; these rows are never marked as the player's own.
                    score.text = string.Format("[00FF00]{0}R [FFFF00]{1}", ranking["round"].AsInt, Utility.beautyTime2(ranking["time"].AsFloat));
                    medal.atlas = DataManager.get().medalAtlas;
                    medal.spriteName = "90";
                    medal.MakePixelPerfect();
                    medal.width = 18;
                    medal.height = 18;
                    medal.transform.localScale = Vector3.one * 2;
                    medal.color = Color.white;
                    Utility.SetActiveNGUI(medalBG, false);
                }
                else if (type.CompareTo("df2") == 0)
                {
                    rank.text = string.Format(LocalizerUtility.Localized("RankPlace"), ranking["rank"].AsInt);
                    name.text = "" + (string)ranking["members"];
                    // The stage shown is round minus one: round 5 is displayed as Stage4.
                    score.text = string.Format("[00FF00]{0}{1} [FFFF00](Stage{2})", ranking["score"].AsInt, LocalizerUtility.Localized("Point"), ranking["round"].AsInt - 1);
                    medal.atlas = DataManager.get().medalAtlas;
                    medal.spriteName = "90";
                    medal.MakePixelPerfect();
                    medal.width = 18;
                    medal.height = 18;
                    medal.transform.localScale = Vector3.one * 2;
                    medal.color = Color.white;
                    Utility.SetActiveNGUI(medalBG, false);

                    // A team row counts as the player's own if any of its four player ids matches.
                    if (ranking["player1_id"].AsInt == myPlayerID || ranking["player2_id"].AsInt == myPlayerID
                        || ranking["player3_id"].AsInt == myPlayerID || ranking["player4_id"].AsInt == myPlayerID)
                        me = true;
                }

                else
                {
                    // Every other type is drawn as a clan row: the clan mark and its background
                    // come from the clan mark atlas, with colours parsed from integer strings.
                    rank.text = string.Format(LocalizerUtility.Localized("RankPlace"), ranking["rank"].AsInt);
                    name.text = string.Format("{0}", (string)ranking["name"]);
                    score.text = string.Format("[00FF00]{0} [FFFF00]({1})", "" + (string)ranking["value"], Utility.GetNewEmblemName(ranking["newLadderLevel"].AsInt));
                    medal.atlas = DataManager.get().clanMarkAtlas;
                    medal.spriteName = "Mark_" + (string)ranking["mark0ID"];
                    medal.width = 32;
                    medal.height = 32;
                    medal.color = Utility.ColorFrom(long.Parse((string)ranking["mark0Color"]));
                    medal.transform.localScale = Vector3.one;
                    Utility.SetActiveNGUI(medalBG, true);
                    medalBG.atlas = DataManager.get().clanMarkAtlas;
                    medalBG.spriteName = "Background_" + (string)ranking["mark1ID"];
                    medalBG.color = Utility.ColorFrom(long.Parse((string)ranking["mark1Color"]));
                    // The background is placed at the mark's position so the two sprites overlap.
                    medalBG.transform.localPosition = medal.transform.localPosition;

                    clan = true;
                    if (ranking["clan_id"].AsInt == myClanID)
                        me = true;
                }

                cell.focus.SetActive(me);

                // The player's own rows get a yellow name and rank, other clan rows a green name,
                // and everything else stays white.
                name.color = me ? Color.yellow : (clan ? Color.green : Color.white);
                rank.color = me ? Color.yellow : Color.white;
            }, false);
    }

    private void ShowDefense2RankingUI(bool show)
    {
        _defense2ModeUI.SetActive(show);
        // Every tab switch resets the defense-2 mode to CURRENT_DEFAULT and the ladder mode to 0.
        _defense2ModeIdx = CURRENT_DEFAULT;
        _ladderModeIdx = 0;
    }

    public void OnClickNextDefense2Ranking()
    {
        if (_currentType >= RankType.Defense2)
        {
        }
    }

    public void OnClickPreviousDefense2Ranking()
    {
        if (_currentType >= RankType.Defense2)
        {
        }
    }

    private void SetPanelAndTable(bool defense2)
    {
        if (defense2)
        {
            // The defense-2 layout is 300 high and centred at y -50, so it spans -200..100 instead
            // of -200..200. The bottom edge stays put and the top drops by 100 for the mode UI.
            _panel.baseClipRegion = new Vector4(0f, 0f, 830f, 300f);
            _panel.clipOffset = new Vector2(0f, 0f);

            _dragScrollViewWidget.height = 300;
            _dragScrollViewCollider.size = new Vector3(900f, 300f, 1f);

            _dragScrollViewWidget.transform.localPosition = new Vector3(0f, -50f, 0f);
            _panel.transform.localPosition = new Vector3(0f, -50f, 0f);
        }
        else
        {
            _panel.baseClipRegion = new Vector4(0f, 0f, 830f, 400f);
            _panel.clipOffset = new Vector2(0f, 0f);

            _dragScrollViewWidget.height = 400;
            _dragScrollViewCollider.size = new Vector3(900f, 400f, 1f);

            _dragScrollViewWidget.transform.localPosition = Vector3.zero;
            _panel.transform.localPosition = Vector3.zero;
        }
    }

    private void RefreshDefense2()
    {

    }

    private void SetDefense2Label()
    {

    }

    private void SetSelectMode(bool isDefense2 = true)
    {

    }

    private void SetLadderRankText()
    {
        // Ladder mode 0 selects the weekend label key and any other value selects the season key.
        _ladderRankType.text = LocalizerUtility.L(_ladderModeIdx == 0 ? "WeekendLadderRank" : "SeasonLadderRank");
    }

    private void ActiveTaps()
    {
        // The line width starts at 175 and grows by 340 and then 170 when PersonalLadderEnabled is
        // on, for 685 in total.
        int width = 175;

        if (GameManager.Get().PersonalLadderEnabled)
            width += 340;

        if (GameManager.Get().PersonalLadderEnabled)
            width += 170;

        _longLine.width = width;
    }
}
