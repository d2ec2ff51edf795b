/*
 * Drives the personal-match result screen from Panel_ResultBase. Initialize sorts players by rank
 * and seats the top finishers on one of two podium images. Refresh fills the rank text and the exp
 * and gold counters. Each stat-row override decides from the room's mode ID whether to add a row
 * and which TPlayer.game value it shows; a row that does not apply is simply not created. Because
 * _players is sorted in place, every later use of the list sees it in rank order.
 */
using UnityEngine;
using UnityEngine.UI;
using sylefen;
using static Constants;

/// <summary>
/// 개인전 결과창 [game_ui_gameresult_03] 관련 로직
/// </summary>
public class Panel_IndividualResult : Panel_ResultBase {

    /// <summary>
    /// 순위 텍스트 
    /// </summary>
    [SerializeField]
    private Text _rankText;
    /// <summary>
    /// 1등 Podium 이미지
    /// </summary>
    [SerializeField]
    private Image _podiumTop1;
    /// <summary>
    /// 3등 Podium 이미지
    /// </summary>
    [SerializeField]
    private Image _podiumTop3;

    [SerializeField]
    private GameObject _expLight;
    [SerializeField]
    private GameObject _goldLight;

    // 1, 2, 3등 위치
    private readonly Vector3[] rankPlayerPos = 
        { new Vector3(0f, 125f), new Vector3(-200f, 105f), new Vector3(200f, 95f) };

    /// <summary>
    /// 발광원, 감염자변신 모드인지 판단
    /// </summary>
    /// <param name="mode">모드ID</param>
    /// <returns>true : 발광원, 감염자변신모드, false : 기타 모드</returns>
    private bool IsOniKillActiveMode(int mode) {
        // Shared mode list for the oni-kill row; the human-kill and survival checks below extend
        // it with further modes.
        return Mode.OniKillInfectionMode(mode) || mode == (int)ModeCategory.DEATHMATCH
            || mode == (int)ModeCategory.ONIKILL
            || mode == (int)ModeCategory.TUTORIAL
            || mode == (int)ModeCategory.KingOfTheHill; // 만드레이크 모드
    }

    /// <summary>
    /// 1등끼리 결과창 보여줘야 하는 태그
    /// </summary>
    /// <param name="mode">모드ID</param>
    /// <returns>true : 1등끼리 결과창, false : 3등까지 결과창</returns>
    private bool IsPodiumTop1ActiveMode(int mode) {
        return mode == (int)ModeCategory.Infinity; // 엘리트 전
    }
     
    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="roomResultData">결과창에 전달할 데이터</param>
    public override void Initialize(RoomResultData roomResultData) {
        base.Initialize(roomResultData);
        SetRankPlayer();
    }

    /// <summary>
    /// result data 새로 셋팅하는 함수
    /// </summary>
    public override void Refresh() {
        base.Refresh();
        SetTextUI();
    }

    /// <summary>
    /// 텍스트 UI들 셋팅
    /// </summary>
    private void SetTextUI() {
        TPlayer myPlayer = _roomResultData.MyTPlayer;

        // Observers get neither rank nor counters. A party mode keeps the rank line but hides both
        // counters.
        if(Scene_Game.Get().ObserverMode == true) {
            Utility.SetActive(_rankText, false);
            _expLight.SetActive(false);
            _goldLight.SetActive(false);
        }
        else {
            // The localized Rank text is used as a format string, with the rank as argument {0}.
            _rankText.text = string.Format(LocalizerUtility.Localized("Rank"), myPlayer.gameResult.rank);
            if(Mode.IsPartyMode(_roomResultData.Mode)) {
                _expLight.SetActive(false);
                _goldLight.SetActive(false);
            }
            else {
                SetNumberText(_expLight, myPlayer.gameResult.exp);
                SetNumberText(_goldLight, myPlayer.gameResult.gold);

                CheckBounsData(myPlayer, _expLight.transform.GetChild(1), _goldLight.transform.GetChild(1));
            }
        }
    }

    /// <summary>
    /// Podium에 유저 표시
    /// </summary>
    private void SetRankPlayer() {
        // Ascending by rank, so the smallest rank number ends up at index 0, which both branches
        // below seat first.
        _players.Sort((TPlayer a, TPlayer b) => {
            return a.gameResult.rank.CompareTo(b.gameResult.rank);
        });

        // 특정 모드는 1등끼리 결과창 보여줌
        if(IsPodiumTop1ActiveMode(_roomResultData.Mode)) {
            Utility.SetActive(_podiumTop1, true);
            Utility.SetActive(_podiumTop3, false);

            // Only the first player is shown here, so this branch expects at least one player.
            CreateResultPlayer(_players[0], rankPlayerPos[0], _podiumTop1.transform);    
        }
        else {
            Utility.SetActive(_podiumTop1, false);
            Utility.SetActive(_podiumTop3, true);

            // Caps the loop at three because rankPlayerPos has three slots. With two players, only
            // the centre and left spots are filled.
            int loopCount = _players.Count < 3 ? _players.Count : 3;
            for(int j = 0; j < loopCount; j++) {
                CreateResultPlayer(_players[j], rankPlayerPos[j], _podiumTop3.transform);
            }
        }
    }

    protected override void OniKillActiveSetting(string name) {
        if(IsOniKillActiveMode(_roomResultData.Mode)) {
            CreateResultTextData(name, _roomResultData.MyTPlayer.game.oniKill);
        }
    }

    protected override void HumanKillActiveSetting(string name) {
        // Human kills show for every oni-kill mode plus RUNNING_MAN, EliteStronghold and
        // MagneticField. The survival check below uses the same list without EliteStronghold.
        if(IsOniKillActiveMode(_roomResultData.Mode) || _roomResultData.Mode == (int)ModeCategory.RUNNING_MAN 
            || _roomResultData.Mode == (int)ModeCategory.EliteStronghold 
            || _roomResultData.Mode == (int)ModeCategory.MagneticField) {
            CreateResultTextData(name, _roomResultData.MyTPlayer.game.humanKill);
        }
    }

    protected override void SurvivalActiveSetting(string name) {
        if(IsOniKillActiveMode(_roomResultData.Mode) || _roomResultData.Mode == (int)ModeCategory.RUNNING_MAN 
            || _roomResultData.Mode == (int)ModeCategory.MagneticField) {
            CreateResultTextData(name, _roomResultData.MyTPlayer.game.survival);
        }
    }

    protected override void DeathActiveSetting(string name) {
        if(_roomResultData.Mode == (int)ModeCategory.EliteStronghold) {
            CreateResultTextData(name, _roomResultData.MyTPlayer.game.deathCount);
        }
    }

    protected override void ScoreActiveSetting(string name) {
        if(_roomResultData.Mode == (int)ModeCategory.Infinity || _roomResultData.Mode == (int)ModeCategory.EliteStronghold) {
            CreateResultTextData(name, _roomResultData.MyTPlayer.game.score);
        }
        else if(_roomResultData.Mode == (int)ModeCategory.PetRescue) {
            // A score of -1 shows 0 under FailedToEscape; any other score is shown under
            // RescuedPet. Both branches ignore the passed name.
            if(_roomResultData.MyTPlayer.game.score == -1) {
                CreateResultTextData(LocalizerUtility.Localized("FailedToEscape"), 0);
            }
            else {
                CreateResultTextData(LocalizerUtility.Localized("RescuedPet"), _roomResultData.MyTPlayer.game.score);
            }
        }
    }

    protected override void ArriveTimeActiveSetting(string name) {
        if(_roomResultData.Mode == (int)ModeCategory.GetMap) { // 준비물 찾기 모드   
            // The score is split into two zero-padded fields, score / 100 and score % 100: 1234
            // gives 12:34, and 905 gives 09:05.
            string min = string.Format("{0:D2}:{1:D2}", _roomResultData.MyTPlayer.game.score / 100, _roomResultData.MyTPlayer.game.score % 100);
            // A score of 0 shows RETIRE in grey with 00:00 instead of the passed name.
            if(_roomResultData.MyTPlayer.game.score == 0) {
                CreateResultTextData("RETIRE", min, Color.gray);
            }
            else {
                CreateResultTextData(name, min);
            }
        }
    }
}
