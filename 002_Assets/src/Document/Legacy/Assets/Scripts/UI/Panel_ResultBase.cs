/*
 * Builds the end-of-game result panel. Initialize stores the room result, creates the lists and
 * calls Refresh. In observer mode Refresh hides the player name and bottom box; otherwise it runs
 * a fixed sequence of empty virtual hooks that subclasses override to add stat entries. The
 * CreateResult helpers instantiate entries under _datas and lay them out left to right.
 * CheckBounsData stacks exp and gold bonus badges under two given parents. Podium avatars made by
 * CreateResultPlayer are kept in _playerSkinList for the lookups at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using sylefen;

public class Panel_ResultBase : MonoBehaviour {

    #region GameResult Info
    /// <summary>
    /// Horizontal layout of stat entries: the first sits at x = 20, and each later one sits 50 to
    /// the right of the previous entry's right edge, all at y = 55.
    /// </summary>
    private const float _resultDataIntervalX = 50f;
    private const float _resultDataInitX = 20f;
    private const float _resultDataInitY = 55f;

    /// <summary>
    /// Vertical layout of bonus badges: the first in each list sits at y = 30, and each later one
    /// sits 20 above the previous, all at x = -30.
    /// </summary>
    private const float _bonusDataIntervalY = 20f;
    private const float _bonusDataInitX = -30f;
    private const float _bonusDataInitY = 30f;

    #endregion

    #region SerializeField
    [SerializeField]
    protected Text _playerNameText;
    [SerializeField]
    protected GameObject _skinGameViewPrefab;
    [SerializeField]
    protected GameObject _bottomBox;

    // info
    [SerializeField]
    protected GameObject _datas;
    [SerializeField]
    protected GameObject _gameResultDataPrefab;
    [SerializeField]
    protected GameObject _gameBonusDataPrefab;
    #endregion

    /// <summary>
    /// Set by Initialize; _players is the room's player list, which the room-wide bonus checks
    /// scan.
    /// </summary>
    protected RoomResultData _roomResultData;
    protected List<TPlayer> _players;

    protected List<SkinGameView> _playerSkinList;

    // info
    private List<GameResultData> _resultDataList;
    /// <summary>
    /// Exp and gold badges are kept in separate lists so each column stacks on its own;
    /// CreateBonusData picks the list by its type argument.
    /// </summary>
    private List<GameBonusData> _bonusExpDataList;
    private List<GameBonusData> _bonusGoldDataList;

    /// <summary>
    /// Must run before any Create or Check helper, since those add to the lists created here.
    /// Calling it again starts fresh lists, but objects already instantiated stay in the hierarchy.
    /// </summary>
    public virtual void Initialize(RoomResultData roomResultData) {
        _roomResultData = roomResultData;
        _players = roomResultData.PlayerList;

        _playerSkinList = new List<SkinGameView>();
        _resultDataList = new List<GameResultData>();
        _bonusExpDataList = new List<GameBonusData>();
        _bonusGoldDataList = new List<GameBonusData>();

        Refresh();
    }

    /// <summary>
    /// In observer mode the stat hooks and the name are skipped entirely. Otherwise the hooks run
    /// in this order, so entries added by overrides appear left to right in the same order, each
    /// with its label already localized.
    /// </summary>
    public virtual void Refresh() {
        Scene_Game scene = Scene_Game.Get();
        if (scene.ObserverMode) {
            Utility.SetActive(_playerNameText, false);
            _bottomBox.SetActive(false);
        }
        else {
            OniKillActiveSetting(LocalizerUtility.Localized("OniKill"));
            HumanKillActiveSetting(LocalizerUtility.Localized("HumanKill"));
            SurvivalActiveSetting(LocalizerUtility.Localized("Survival"));
            DeathActiveSetting(LocalizerUtility.Localized("Death"));
            StageActiveSetting(LocalizerUtility.Localized("Stage"));
            SingleStorySetting();

            ScoreActiveSetting(LocalizerUtility.Localized("Score"));
            MyScoreActiveSetting(LocalizerUtility.Localized("MyScore"));
            TeamScoreActiveSetting(LocalizerUtility.Localized("TeamScore"));

            TotalTimeActiveSetting(LocalizerUtility.Localized("TotalTime"));
            ArriveTimeActiveSetting(LocalizerUtility.Localized("ArriveTime"));

            TPlayer myPlayer = _roomResultData.MyTPlayer;
            _playerNameText.text = myPlayer.@public.name;
        }
    }

    /// <summary>
    /// Empty in this class; an override can call the CreateResult helpers to add an entry with the
    /// given label.
    /// </summary>
    protected virtual void OniKillActiveSetting(string name) {
    }
    protected virtual void HumanKillActiveSetting(string name) {
    }
    protected virtual void SurvivalActiveSetting(string name) {
    }
    protected virtual void DeathActiveSetting(string name) {
    }
    protected virtual void StageActiveSetting(string name) {
    }
    protected virtual void SingleStorySetting() {
    }

    protected virtual void ScoreActiveSetting(string name) {
    }
    protected virtual void MyScoreActiveSetting(string name) {
    }
    protected virtual void TeamScoreActiveSetting(string name) {
    }

    protected virtual void TotalTimeActiveSetting(string name) {
    }
    protected virtual void ArriveTimeActiveSetting(string name) {
    }

    #region protected function
    /// <summary>
    /// Instantiates an avatar under parent at pos and records it, so GetUnitInPodium and
    /// IsMyPlayerInPodium can find it later. Scale is reset to one after SetParent, which by
    /// default keeps the world transform, so the avatar takes the parent's scale.
    /// </summary>
    protected void CreateResultPlayer(TPlayer player, Vector3 pos, Transform parent) {
        SkinGameView skinGameView = ((GameObject)Instantiate(_skinGameViewPrefab)).GetComponent<SkinGameView>();
        skinGameView.transform.SetParent(parent);
        skinGameView.transform.localScale = Vector3.one;
        skinGameView.transform.localPosition = pos;
        skinGameView.Init(player);
        _playerSkinList.Add(skinGameView);
    }
    /// <summary>
    /// The overloads differ only in converting ints with ToString and choosing a text or image
    /// label; entries without a colour argument default to white.
    /// </summary>
    protected void CreateResultTextData(string name, int value) {
        CreateResultData(name, value.ToString(), false, Color.white);
    }
    protected void CreateResultTextData(string name, string value) {
        CreateResultData(name, value, false, Color.white);
    }
    protected void CreateResultTextData(string name, string value, Color color) {
        CreateResultData(name, value, false, color);
    }
    protected void CreateResultImageData(string image, int value) {
        CreateResultData(image, value.ToString(), true, Color.white);
    }
    protected void CreateResultImageData(string image, string value) {
        CreateResultData(image, value, true, Color.white);
    }
    /// <summary>
    /// Shows a value against a goal, for example 3 and 5, both passed to InitGoal as strings.
    /// </summary>
    protected void CreateResultImageGoal(string image, int value, int goal) {
        CreateResultGoal(image, value.ToString(), goal.ToString(), true);
    }
    private void CreateResultData(string str, string value, bool isImage, Color color) {
        GameResultData data = CreateResultData();
        data.Init(str, value, isImage, color);
        _resultDataList.Add(data);
    }
    private void CreateResultGoal(string str, string value, string goal, bool isImage) {
        GameResultData data = CreateResultData();
        data.InitGoal(str, value, goal, isImage);
        _resultDataList.Add(data);
    }
    /// <summary>
    /// Positions each new entry after the last one added. With a first entry of width 100 at x =
    /// 20, the second goes to 50 + 20 + 100 = 170. The separator line is on for every entry but the
    /// first. Widths are read at creation time, so UpdateAllDataPosition must redo the layout if
    /// they change later.
    /// </summary>
    private GameResultData CreateResultData() {
        GameResultData newData = ((GameObject)Instantiate(_gameResultDataPrefab)).GetComponent<GameResultData>();
        newData.transform.SetParent(_datas.transform);
        newData.transform.localScale = Vector3.one;
        Utility.SetActive(newData, true);
        bool exist = _resultDataList.Count > 0;
        newData.SetDataLineActive(exist);

        float beforeX = exist ? _resultDataList[_resultDataList.Count - 1].transform.localPosition.x : 0f;
        float beforeWidth = exist ? _resultDataList[_resultDataList.Count - 1].GetWidth() : 0f;
        float newX = (exist ? _resultDataIntervalX : _resultDataInitX) + beforeX + beforeWidth;
        newData.transform.localPosition = new Vector3(newX, _resultDataInitY, 0f);
        return newData;
    }

    /// <summary>
    /// Badges are added in this fixed order, which sets their stacking order in each column. A null
    /// exp or gold parent turns every badge of that kind into a no-op through CreateBonusData.
    /// </summary>
    protected void CheckBounsData(TPlayer player, Transform exp = null, Transform gold = null) {
        CheckboostBonusExp(player, exp);
        CheckboostBonusGold(player, gold);
        CheckUpgradeBonusExp(exp);
        CheckUpgradeBonusGold(player, gold);
        CheckClanBonusExp(player, exp);
        CheckClanBonusGold(player, gold);
        CheckCoupleBonusExp(player, exp);
        CheckCoupleBonusGold(player, gold);
        CheckVipBonusExp(exp);
        CheckVipBonusGold(gold);
        CheckHotTimeBonusExp(exp);
        CheckHotTimeBonusGold(gold);
    }

    /// <summary>
    /// Boost badges appear whenever the player's ratio is above zero.
    /// </summary>
    protected void CheckboostBonusExp(TPlayer player, Transform parent) {
        if (player.gameResult.boostExpRatio > 0f) {
            CreateBonusData(parent, 1, "exp_boost");
        }
    }

    protected void CheckboostBonusGold(TPlayer player, Transform parent) {
        if (player.gameResult.boostGoldRatio > 0f) {
            CreateBonusData(parent, 2, "gold_boost");
        }
    }

    /// <summary>
    /// Unlike the other checks, this looks at every player in the room and adds one exp badge if
    /// any of them has a positive bonus level. The return stops after the first match, so the badge
    /// is added only once.
    /// </summary>
    protected void CheckUpgradeBonusExp(Transform parent) {
        foreach (TPlayer pl in _players) {
            if (pl.gameResult.expBonusLevel > 0) {
                CreateBonusData(parent, 1, "exp_upgrade");
                return;
            }
        }
    }

    protected void CheckUpgradeBonusGold(TPlayer player, Transform parent) {
        if (player.gameResult.bonusGold > 0) {
            CreateBonusData(parent, 2, "gold_upgrade");
        }
    }

    protected void CheckClanBonusExp(TPlayer player, Transform parent) {
        if (player.@public.clanID > 0) {
            CreateBonusData(parent, 1, "clan_bonus");
        }
    }

    protected void CheckClanBonusGold(TPlayer player, Transform parent) {
        if (player.@public.clanID > 0) {
            CreateBonusData(parent, 2, "clan_bonus");
        }
    }

    /// <summary>
    /// Matches by name: returns true if any room player's name equals this player's couple name,
    /// checked over the whole unfiltered list.
    /// </summary>
    private bool IsExistCoupleInRoom(TPlayer player) {
        foreach(TPlayer pl in _players) {
            if(pl.@public.name == player.@public.coupleName) {
                return true;
            }
        }
        return false;
    }

    protected void CheckCoupleBonusExp(TPlayer player, Transform parent) {
        if (IsExistCoupleInRoom(player)) {
            CreateBonusData(parent, 1, "couple_bonus");
        }
    }

    protected void CheckCoupleBonusGold(TPlayer player, Transform parent) {
        if (IsExistCoupleInRoom(player)) {
            CreateBonusData(parent, 2, "couple_bonus");
        }
    }

    protected void CheckVipBonusExp(Transform parent) {
        if (_roomResultData.TRoom.isVip) {
            CreateBonusData(parent, 1, "vip_bonus");
        }
    }

    protected void CheckVipBonusGold(Transform parent) {
        if (_roomResultData.TRoom.isVip) {
            CreateBonusData(parent, 2, "vip_bonus");
        }
    }

    /// <summary>
    /// Hot-time ratios come from the login result rather than the game result. A ratio of exactly 1
    /// adds nothing; only values above 1 add a badge.
    /// </summary>
    protected void CheckHotTimeBonusExp(Transform parent) {
        LoginResult loginResult = GameManager.Get().loginResult;
        float hotTimeExpRatio = loginResult.hottimeEXPRatio;
        if(hotTimeExpRatio > 1f) {
            CreateBonusData(parent, 1, "hotTime_bonus");
        }
    }

    protected void CheckHotTimeBonusGold(Transform parent) {
        LoginResult loginResult = GameManager.Get().loginResult;
        float hotTimeGoldRatio = loginResult.hottimeGoldRatio;
        if (hotTimeGoldRatio > 1f) {
            CreateBonusData(parent, 2, "hotTime_bonus");
        }
    }

    /// <summary>
    /// Type 1 goes to the exp list and any other value to the gold list. The first badge in a list
    /// gets y = 30 and true as Init's first argument. Later ones go 20 above the last, so a third
    /// exp badge lands at y = 70.
    /// </summary>
    protected void CreateBonusData(Transform parent, int type, string str) {
        if(parent == null) {
            return;
        }
        GameBonusData newData = ((GameObject)Instantiate(_gameBonusDataPrefab)).GetComponent<GameBonusData>();
        newData.transform.SetParent(parent);
        newData.transform.localScale = Vector3.one;
        newData.transform.localPosition = Vector3.zero;
        List<GameBonusData> list = (type == 1) ? _bonusExpDataList : _bonusGoldDataList;
        bool exist = list.Count == 0;
        float newY = exist ? _bonusDataInitY : list[list.Count - 1].transform.localPosition.y + _bonusDataIntervalY;
        newData.transform.localPosition = new Vector3(_bonusDataInitX, newY, 0f);
        newData.Init(exist, type, str);
        Utility.SetActive(newData, true);
        list.Add(newData);
    }

    /// <summary>
    /// Expects the number label to be the first child of obj. Positive values get a plus sign, so 5
    /// shows "+5"; zero and negative values show as they are, "0" or "-3".
    /// </summary>
    protected void SetNumberText(GameObject obj, int value) {
        obj.SetActive(true);
        Text text = obj.transform.GetChild(0).GetComponent<Text>();
        text.text = string.Format("{0}", (value > 0) ? "+" + value : string.Empty + value);
    }

    /// <summary>
    /// Recomputes every entry's x with the same rule as CreateResultData, in list order, so each
    /// position uses the already-updated previous one. This is needed after widths change, for
    /// example after SetAllDataValueFontSize.
    /// </summary>
    public void UpdateAllDataPosition() {
        for( int i=0; i<_resultDataList.Count; i++) {
            float beforeX = (i != 0) ? _resultDataList[i - 1].transform.localPosition.x : 0f;
            float beforeWidth = (i != 0) ? _resultDataList[i - 1].GetWidth() : 0f;
            float newX = (i != 0 ? _resultDataIntervalX : _resultDataInitX) + beforeX + beforeWidth;
            _resultDataList[i].transform.localPosition = new Vector3(newX, _resultDataInitY, 0f);
        }
    }

    public void SetAllDataValueFontSize(int size) {
        for( int i=0; i<_resultDataList.Count; i++) {
            _resultDataList[i].SetDataValueFontSize(size);
        }
    }

    /// <summary>
    /// Adds 50 per entry on top of the widths, including after the last entry, and leaves out the
    /// initial 20: widths 100 and 80 give 280.
    /// </summary>
    public float GetAllDataWidthSum() {
        float sum = 0f;
        for (int i = 0; i < _resultDataList.Count; i++) {
            sum += _resultDataList[i].GetWidth()+_resultDataIntervalX;
        }
        return sum;
    }

    public int GetDataCount() {
        return _resultDataList.Count;
    }

    /// <summary>
    /// Linear search by the avatar unit's id; returns null when no podium avatar matches.
    /// </summary>
    public SkinGameView GetUnitInPodium(long id) {
        for(int i=0; i<_playerSkinList.Count; i++) {
            if(_playerSkinList[i].GetUnit().id == id) {
                return _playerSkinList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Compares each avatar's player id with the local player's id; returns false when the podium
    /// is empty.
    /// </summary>
    public bool IsMyPlayerInPodium() {
        TPlayer myTPlayer = _roomResultData.MyTPlayer;
        for(int i=0; i<_playerSkinList.Count; i++) {
            if(_playerSkinList[i].GetPlayer().id == myTPlayer.id) {
                return true;
            }
        }
        return false;
    }

    #endregion

}
