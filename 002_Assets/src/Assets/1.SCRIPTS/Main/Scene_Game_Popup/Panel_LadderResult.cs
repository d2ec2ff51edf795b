using UnityEngine;
using UnityEngine.UI;
using sylefen;

/// <summary>
/// 래더전 결과창 [game_ui_gameresult_02] 관련 로직
/// </summary>
public class Panel_LadderResult : Panel_ResultBase {

    /// <summary>
    /// 무승부 간격 x
    /// </summary>
    private const float _drawIntervalX = 130f;
    /// <summary>
    /// 무승부 간격 y
    /// </summary>
    private const float _drawIntervalY = 90f;

    ////////////////////////////////////////////////////////////////////////////
    // 전체 적용
    /// <summary>
    /// 승리 Red팀
    /// </summary>
    [SerializeField]
    private Image _resultWinMyRed;
    /// <summary>
    /// 패배 Red팀
    /// </summary>
    [SerializeField]
    private Image _resultLoseMyRed;
    /// <summary>
    /// 승리 Blue팀
    /// </summary>
    [SerializeField]
    private Image _resultWinMyBlue;
    /// <summary>
    /// 패배 Blue팀
    /// </summary>
    [SerializeField]
    private Image _resultLoseMyBlue;
    /// <summary>
    /// 무승부
    /// </summary>
    [SerializeField]
    private Image _resultDrawMyTeam;
    ////////////////////////////////////////////////////////////////////////////

    ////////////////////////////////////////////////////////////////////////////
    // 관전자 모드에만 적용
    /// <summary>
    /// 승리 Red팀
    /// </summary>
    [SerializeField]
    private Image _resultWinRed;
    /// <summary>
    /// 승리 Blue팀
    /// </summary>
    [SerializeField]
    private Image _resultWinBlue;
    /// <summary>
    /// 무승부
    /// </summary>
    [SerializeField]
    private Image _resultDraw;
    ////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 유저 Podium
    /// </summary>
    [SerializeField]
    private GameObject _podium;
    /// <summary>
    /// 무승부여도 1명일 경우 Podium 이미지
    /// </summary>
    [SerializeField]
    private Image _podiumTop4;
    /// <summary>
    /// 경험치 이펙트
    /// </summary>
    [SerializeField]
    private GameObject _expLight;
    /// <summary>
    /// 레이팅점수 이펙트
    /// </summary>
    [SerializeField]
    private GameObject _ladderLight;

    private readonly Vector3[] rankPlayerPos =
        { new Vector3(-300f, 125f), new Vector3(-100f, 105f), new Vector3(100f, 95f), new Vector3(300f, 85f) };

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
        ActiveResultImage();
        SetTextUI();
    }

    /// <summary>
    /// 결과 이미지 관련 셋팅
    /// </summary>
    private void ActiveResultImage() {
        TPlayer myPlayer = _roomResultData.MyTPlayer;
        // A winnerTeam below 0 means a draw. In that case isWinner is false for everyone and only
        // the draw images show.
        bool isWinner = _roomResultData.TRoom.winnerTeam == myPlayer.game.team;
        Utility.SetActive(_resultWinMyRed, myPlayer.game.team == (int)TeamType.Red && isWinner);
        Utility.SetActive(_resultWinMyBlue, myPlayer.game.team == (int)TeamType.Blue && isWinner);
        // The lose images need a real winner, so a draw never shows a loss.
        Utility.SetActive(_resultLoseMyRed, myPlayer.game.team == (int)TeamType.Red && !isWinner && _roomResultData.TRoom.winnerTeam >= 0);
        Utility.SetActive(_resultLoseMyBlue, myPlayer.game.team == (int)TeamType.Blue && !isWinner && _roomResultData.TRoom.winnerTeam >= 0);
        Utility.SetActive(_resultDrawMyTeam, _roomResultData.TRoom.winnerTeam < 0);

        // These three images follow only the winning team and ignore the player's own team.
        Utility.SetActive(_resultWinRed, _roomResultData.TRoom.winnerTeam == (int)TeamType.Red);
        Utility.SetActive(_resultWinBlue, _roomResultData.TRoom.winnerTeam == (int)TeamType.Blue);
        Utility.SetActive(_resultDraw, _roomResultData.TRoom.winnerTeam < 0);
    }

    /// <summary>
    /// 텍스트 UI들 셋팅
    /// </summary>
    private void SetTextUI() {
        TPlayer myPlayer = _roomResultData.MyTPlayer;

        SetNumberText(_expLight, myPlayer.gameResult.exp);
        SetNumberText(_ladderLight, myPlayer.gameResult.ladderScore); // 래더는 레이팅입니다

        // Ladder has no gold effect, so null is passed in its place.
        CheckBounsData(myPlayer, _expLight.transform.GetChild(1), null);
    }

    /// <summary>
    /// Podium에 유저 표시
    /// </summary>
    private void SetRankPlayer() {
        bool noWinner = _roomResultData.TRoom.winnerTeam < 0;

        if(noWinner) { // 무승부일때 
            // In a draw every player is placed on _podium in a zigzag 130 apart: even indices at y
            // -20, odd indices at y 70 (-20 + _drawIntervalY).
            Utility.SetActive(_podiumTop4, false);
            for(int i = 0; i < _players.Count; i++) {

                float startPosY = -20f;
                if(i % 2 == 1) {
                    startPosY += _drawIntervalY;
                }

                Vector3 playerPos = (_drawIntervalX * i) * Vector3.right +
                    startPosY * Vector3.up;

                CreateResultPlayer(_players[i], playerPos, _podium.transform);
            }

            // Centers the row. For example, 4 players span 390 (3 * 130), so the shift is 195. The
            // shift is subtracted from the current position and adds up if this runs again.
            _podium.transform.localPosition -= new Vector3((_drawIntervalX / 2) * (_players.Count - 1), 0f, 0f);

        } else { // 무승부가 아니면
            // Winning-team players sort first, then by ascending rank within each group.
            _players.Sort((TPlayer a, TPlayer b) => {
                int aWinner = _roomResultData.TRoom.winnerTeam == a.game.team ? 1 : 0;
                int bWinner = _roomResultData.TRoom.winnerTeam == b.game.team ? 1 : 0;
                int cmp = -(aWinner.CompareTo(bWinner));

                if(cmp == 0) {
                    return a.gameResult.rank.CompareTo(b.gameResult.rank);
                }

                return cmp;
            });

            // Winners come first after the sort, so their indices run from 0, and rankPlayerPos[i]
            // gives the first winner -300, the next -100, and so on. This needs at most four
            // winners, the length of rankPlayerPos.
            for(int i = 0; i < _players.Count; i++) {
                if(_roomResultData.TRoom.winnerTeam != _players[i].game.team) {
                    continue;
                }

                CreateResultPlayer(_players[i], rankPlayerPos[i], _podiumTop4.transform);
            }
        }
    }

    // 래더전만 따로 셋팅하기 때문에 isPersonal과 무관하게 셋팅 가능
    protected override void OniKillActiveSetting(string name) {
        CreateResultTextData(name, _roomResultData.MyTPlayer.game.oniKill);
        // 팀전에서의 처치 수
    }

    protected override void HumanKillActiveSetting(string name) {
        CreateResultTextData(name, _roomResultData.MyTPlayer.game.humanKill);
        // 팀전에서의 처치 수
    }

    protected override void SurvivalActiveSetting(string name) {
        CreateResultTextData(name, _roomResultData.MyTPlayer.game.survival);
    }
}
