/*
 * Shows the result screen for team modes. Initialize places players on a podium: every player in a
 * draw (`winnerTeam` below 0), otherwise only the players on the winning team. Refresh toggles the
 * win, lose and draw banners, fills exp and gold, and shows team scores only in RACCOON mode. The
 * stat-row overrides leave rows out by mode: kill and survival rows are left out in RACCOON and
 * partly in PRAISE, and the score row appears only in PRAISE. Team 0 is handled as red and team 1
 * as blue throughout.
 */
using System.Collections.Generic;
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class Panel_TeamResult : Panel_ResultBase
{
    /// <summary>
    /// Spacing for the zigzag layout used when the match is a draw.
    /// </summary>
    private const float _drawIntervalX = 130.0f;
    private const float _drawIntervalY = 90.0f;

    [SerializeField] private Image _resultWinMyRed;
    [SerializeField] private Image _resultLoseMyRed;
    [SerializeField] private Image _resultWinMyBlue;
    [SerializeField] private Image _resultLoseMyBlue;
    [SerializeField] private Image _resultDrawMyTeam;
    [SerializeField] private Image _resultWinRed;
    [SerializeField] private Image _resultWinBlue;
    [SerializeField] private Image _resultDraw;
    [SerializeField] private GameObject _podium;
    [SerializeField] private Image _podiumRed;
    [SerializeField] private Image _podiumBlue;
    [SerializeField] private GameObject _expLight;
    [SerializeField] private GameObject _goldLight;

    /// <summary> 팀 스코어 결과UI 최상위 게임오브젝트 </summary>
    [SerializeField] private GameObject _teamScoreResult;

    /// <summary> 붉은팀 점수 </summary>
    [SerializeField] private Text _teamScoreResultRed;

    /// <summary> 푸른팀 점수 </summary>
    [SerializeField] private Text _teamScoreResultBlue;

    public override void Initialize(RoomResultData roomResultData)
    {
        base.Initialize(roomResultData);

        SetWinnerPlayer();
    }

    public override void Refresh()
    {
        base.Refresh();

        ActiveResultImage();
        SetTextUI();
        TeamScoreActiveSetting();
    }

    private void ActiveResultImage()
    {
        TPlayer tPlayer = _roomResultData.MyTPlayer;
        // In a draw `winnerTeam` is negative, so this is false for both teams.
        bool isMyTeamWin = (_roomResultData.TRoom.winnerTeam == tPlayer.game.team);

        // The "My" banners need non-observer mode and pick red or blue from the player's own team.
        // The lose banners also require `winnerTeam >= 0`, so a draw never shows as a loss. The
        // neutral banners and podiums below ignore observer mode.
        Utility.SetActive(_resultWinMyRed, (tPlayer.game.team == 0 && isMyTeamWin && !Scene_Game.Get().ObserverMode));
        Utility.SetActive(_resultWinMyBlue, (tPlayer.game.team == 1 && isMyTeamWin && !Scene_Game.Get().ObserverMode));
        Utility.SetActive(_resultLoseMyRed, (tPlayer.game.team == 0 && !isMyTeamWin && _roomResultData.TRoom.winnerTeam >= 0 && !Scene_Game.Get().ObserverMode));
        Utility.SetActive(_resultLoseMyBlue, (tPlayer.game.team == 1 && !isMyTeamWin && _roomResultData.TRoom.winnerTeam >= 0 && !Scene_Game.Get().ObserverMode));
        Utility.SetActive(_resultDrawMyTeam, (_roomResultData.TRoom.winnerTeam < 0 && !Scene_Game.Get().ObserverMode));
        Utility.SetActive(_resultWinRed, _roomResultData.TRoom.winnerTeam == 0);
        Utility.SetActive(_resultWinBlue, _roomResultData.TRoom.winnerTeam == 1);
        Utility.SetActive(_resultDraw, (_roomResultData.TRoom.winnerTeam < 0));
        Utility.SetActive(_podiumRed, _roomResultData.TRoom.winnerTeam == 0);
        Utility.SetActive(_podiumBlue, _roomResultData.TRoom.winnerTeam == 1);
    }

    private void SetTextUI()
    {
        TPlayer tPlayer = _roomResultData.MyTPlayer;
        // Observer and party modes give no exp or gold panel.
        if (Scene_Game.Get().ObserverMode == true || Constants.Mode.IsPartyMode(_roomResultData.Mode))
        {
            _expLight.SetActive(false);
            _goldLight.SetActive(false);
        }
        else
        {
            SetNumberText(_expLight, tPlayer.gameResult.exp);
            SetNumberText(_goldLight, tPlayer.gameResult.gold);

            CheckBounsData(tPlayer, _expLight.transform.GetChild(1), _goldLight.transform.GetChild(1));
        }
    }

    private void SetWinnerPlayer()
    {
        // In a draw both podiums are hidden and every player is placed in a zigzag. X is 130 times
        // the index, and y is -20 for even indices and 70 for odd ones.
        bool isDraw = _roomResultData.TRoom.winnerTeam < 0;
        if (isDraw)
        {
            Utility.SetActive(_podiumRed, false);
            Utility.SetActive(_podiumBlue, false);
            for (int i = 0; i < _players.Count; i++)
            {
                float y = -20.0f;
                if (i % 2 == 1)
                {
                    y += _drawIntervalY;
                }

                Vector3 position = new Vector3(_drawIntervalX * i, y, 0.0f);

                CreateResultPlayer(_players[i], position, _podium.transform);
            }

            // 65 is half of `_drawIntervalX`, so this centres the row. For example, 4 players span
            // 0 to 390; shifting by 195 gives -195 to 195.
            _podium.transform.localPosition -= new Vector3(65.0f * (_players.Count - 1), 0.0f, 0.0f);
        }
        else
        {
            // Any `winnerTeam` other than 0 uses the blue podium.
            Image podium = _roomResultData.TRoom.winnerTeam == 0 ? _podiumRed : _podiumBlue;
            var winners = new List<TPlayer>();
            for (int i = 0; i < _players.Count; i++)
            {
                if (_players[i].game.team == _roomResultData.TRoom.winnerTeam)
                {
                    winners.Add(_players[i]);
                }
            }

            // Centres up to four winners on the podium. The x position is -300 + (4 - n) * 100 +
            // 200j. For 2 winners the offset is 200, giving -100 and 100; for 4 winners it gives
            // -300, -100, 100 and 300.
            float offsetX = (4 - winners.Count) * 100.0f;
            for (int j = 0; j < winners.Count; j++)
            {
                CreateResultPlayer(winners[j], new Vector3(-300.0f + offsetX + 200.0f * j, 115.0f), podium.transform);
            }
        }
    }
    
    protected override void OniKillActiveSetting(string name)
    {
        // No oni-kill row in PRAISE or RACCOON.
        if ((_roomResultData.Mode == (int)Constants.Mode.PRAISE) || (_roomResultData.Mode == (int)Constants.Mode.RACCOON))
        {
            return;
        }

        CreateResultTextData(name, _roomResultData.MyTPlayer.game.oniKill);
    }

    protected override void HumanKillActiveSetting(string name)
    {
        // The human-kill row is left out only in RACCOON.
        if ((_roomResultData.Mode == (int)Constants.Mode.RACCOON))
        {
            return;
        }
        
        CreateResultTextData(name, _roomResultData.MyTPlayer.game.humanKill);
    }

    protected override void SurvivalActiveSetting(string name)
    {
        // The survival row is left out in PRAISE and RACCOON, the same as the oni-kill row.
        if ((_roomResultData.Mode == (int)Constants.Mode.PRAISE) || (_roomResultData.Mode == (int)Constants.Mode.RACCOON))
        {
            return;
        }

        CreateResultTextData(name, _roomResultData.MyTPlayer.game.survival);
    }

    protected override void ScoreActiveSetting(string name)
    {
        // The score row appears only in PRAISE.
        if (_roomResultData.Mode == (int)Constants.Mode.PRAISE) 
        {
            CreateResultTextData(name, _roomResultData.MyTPlayer.game.score);
        }
    }

    private void TeamScoreActiveSetting()
    {
        // 모드-팀 데스매치
        if (_roomResultData.Mode == (int)Constants.Mode.RACCOON)
        {
            // The team-score references are each null-checked, so prefabs without this block still
            // work.
            if (_teamScoreResult != null)
            {
                _teamScoreResult.SetActive(true);
            }

            if (_teamScoreResultRed != null)
            {
                string scoreRed = "0";
                // Red's score is entry 0. If the list is missing or empty the text falls back to
                // "0".
                if (_roomResultData.TRoom.scores != null && _roomResultData.TRoom.scores.Count > 0)
                {
                    scoreRed = _roomResultData.TRoom.scores[0].ToString();
                }

                _teamScoreResultRed.text = scoreRed;
                Utility.SetActive(_teamScoreResultRed, true);
            }

            if (_teamScoreResultBlue != null)
            {
                string scoreBlue = "0";
                // Blue's score is entry 1, so the list needs at least two entries; otherwise it
                // shows "0".
                if (_roomResultData.TRoom.scores != null && _roomResultData.TRoom.scores.Count > 1)
                {
                    scoreBlue = _roomResultData.TRoom.scores[1].ToString();
                }

                _teamScoreResultBlue.text = scoreBlue;
                Utility.SetActive(_teamScoreResultBlue, true);
            }
        }
        else
        {
            // In every other mode the team-score block is hidden.
            if (_teamScoreResult != null)
            {
                _teamScoreResult.SetActive(false);
            }
        }
    }
}
