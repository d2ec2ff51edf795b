/*
 * Builds the Halloween raid result screen on top of Panel_ResultBase. Initialize runs the base
 * setup and then lays out every player with a podium. Refresh runs the base redraw and then fills
 * the difficulty label and the exp and gold counters. The layout reads _players and
 * _playerSkinList, index for index. Stat rows come only from the two score overrides at the
 * bottom: my own score and the first defense record's team score.
 */
using UnityEngine;
using UnityEngine.UI;
using sylefen;
using static Constants;

/// <summary>
/// 디펜스2 게임 결과창 [MW2_Defense2_Result] 관련 로직
/// </summary>
public class Panel_HalloweenRaidResult : Panel_ResultBase {

    /// <summary>
    /// Y축 상하간격
    /// </summary>
    private const float _intervalY = 90f;

    [SerializeField]
    private Text _modeDifficulty;
    [SerializeField]
    private GameObject _playerPodium;
    [SerializeField]
    private GameObject _playerPodiumImages;
    [SerializeField]
    private GameObject _expLight;
    [SerializeField]
    private GameObject _goldLight;

    private Color EASY_COLOR = new Color(0xCF / 255f, 0xCF / 255f, 0xCF / 255f);
    private Color NORMAL_COLOR = new Color(0xDE / 255f, 0xEC / 255f, 0xF9 / 255f);
    private Color HARD_COLOR = new Color(0xFF / 255F, 0x21 / 255f, 0x21 / 255f);

    private Vector3 podiumPos = new Vector3(10f, -113f, 0f);

    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="roomResultData">결과창에 전달할 데이터</param>
    public override void Initialize(RoomResultData roomResultData) {
        base.Initialize(roomResultData);
        SetPlayer();
    }

    /// <summary>
    /// result data 새로 셋팅하는 함수
    /// </summary>
    public override void Refresh() {
        base.Refresh();
        SetTextUI();
    }

    /// <summary>
    /// 난이도 텍스트, 명예 및 경험치 설정
    /// </summary>
    private void SetTextUI() {
        TPlayer myPlayer = _roomResultData.MyTPlayer;

        int modeNum;
        // Easy picks key suffix 1 and EASY_COLOR, Hard picks 9 and HARD_COLOR, and any other mode
        // value falls through to suffix 5 with NORMAL_COLOR.
        if(_roomResultData.Mode == (int)ModeCategory.Halloween_Raid_Easy) {
            modeNum = 1;
            _modeDifficulty.color = EASY_COLOR;
        }
        else if(_roomResultData.Mode == (int)ModeCategory.Halloween_Raid_Hard) {
            modeNum = 9;
            _modeDifficulty.color = HARD_COLOR;
        }
        else {
            modeNum = 5;
            _modeDifficulty.color = NORMAL_COLOR;
        }

        _modeDifficulty.text = LocalizerUtility.Localized($"Defense2_Difficulty_{modeNum}");

        // In observer mode both counters are hidden and CheckBounsData is not called.
        if(Scene_Game.Get().ObserverMode == true) {
            _expLight.SetActive(false);
            _goldLight.SetActive(false);
        }
        else {
            SetNumberText(_expLight, _roomResultData.MyTPlayer.gameResult.exp);
            SetNumberText(_goldLight, _roomResultData.MyTPlayer.gameResult.gold);

            // GetChild(1) needs each light object to have at least two children; the second child
            // of each is handed to CheckBounsData.
            CheckBounsData(myPlayer, _expLight.transform.GetChild(1), _goldLight.transform.GetChild(1));
        }
    }

    /// <summary>
    /// 유저 생성
    /// </summary>
    private void SetPlayer() {
        Vector3 playerPos;
        float interval = 130f;

        for(int i = 0; i < _players.Count; i++) {
            // More than four players are placed in a zigzag: x grows by 130 per slot and odd slots
            // sit 90 higher (y 20 or 110). Four or fewer sit on one row at y 50, 200 apart.
            if(_players.Count > 4) {
                float startPosY = 20f;
                if(i % 2 == 1) {
                    startPosY += _intervalY;
                }
                playerPos = new Vector3(interval * i, startPosY, 0);
            }
            else {
                interval = 200f;
                playerPos = interval * i * Vector3.right + 50f * Vector3.up;
            }
            // CreatePodium reads _playerSkinList[i], so a skin for player i must exist by now, in
            // the same order as _players.
            CreateResultPlayer(_players[i], playerPos, _playerPodium.transform);
            CreatePodium(_players[i], _playerSkinList[i]);
            _playerSkinList[i].SetHighLightScale(0.65f, 0.8f);
        }

        // Shifts the container left by half the row width so the row is centred. With 3 players:
        // 200 / 2 * 2 = 200, giving x -200, 0 and 200. With 6 players: 65 * 5 = 325.
        _playerPodium.transform.localPosition -= new Vector3((interval / 2f) * (_players.Count - 1), 0f, 0f);
    }

    private void CreatePodium(TPlayer player, SkinGameView playerSkin) {
        var podium = Instantiate(_playerPodiumImages);

        podium.transform.SetParent(playerSkin.transform);
        // Sibling index 0 makes the podium the skin's first child, so the UI draws it behind the
        // skin's other children.
        podium.transform.SetSiblingIndex(0);
        podium.transform.localScale = Vector3.one;
        podium.transform.localPosition = podiumPos;

        Utility.SetActive(podium.transform.GetChild(0).GetComponent<Image>(), true);

        podium.SetActive(true);
    }

    /// <summary>
    /// 하단 내 점수 셋팅
    /// </summary>
    /// <param name="name">Exit 표기</param>
    protected override void MyScoreActiveSetting(string name) {
        CreateResultTextData(name, _roomResultData.MyTPlayer.game.score);
    }

    /// <summary>
    /// 하단 팀 점수 셋팅
    /// </summary>
    /// <param name="name">Exit 표기</param>
    protected override void TeamScoreActiveSetting(string name) {
        // Reads only the first entry of defenseRecords, so the list must hold at least one record.
        CreateResultTextData(name, _roomResultData.TRoom.defenseRecords[0].score);
    }
}
