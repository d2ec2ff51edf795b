/*
 * Clan ladder row: after the base steps it fills score, tier and clan emblem from a
 * ClanLadderRanking and highlights the row when the entry name equals the local player's clan
 * name. Any other entry type only hides the emblem images and leaves the score text untouched.
 */
using UnityEngine;
using UnityEngine.UI;

using sylefen;

public class RankingCellClanLadder : RankingCellBase
{
    [SerializeField]
    private Image _clanBg;
    [SerializeField]
    private Image _clanMark;
    [SerializeField]
    private Image _myClan;
    [SerializeField]
    private Text _tier;

    private bool _isMyClan = false;

    protected const string CLAN_BACKGROUND_PREFIX = "Data/Sprites/ClanMarkUGUI/Background_{0}.png";
    protected const string CLAN_MARK_PREFIX = "Data/Sprites/ClanMarkUGUI/Mark_{0}.png";

    protected const string SCORE = "Scene_Ranking_Score";

    protected override void Refresh()
    {
        // Base runs first so rank and name are set before the clan-specific fields and colors.
        base.Refresh();

        ClanLadderRanking ladder = this._rankingInfo as ClanLadderRanking;
        if (ladder != null)
        {
            _value.text = string.Format(LocalizerUtility.Localized(SCORE), ladder.value);
            SetMyClan(ladder.name == GameManager.Get().myPlayer.tplayer.@public.clanName);

            _tier.text = Utility.GetClanLadderRankingName(ladder.ladderLevel);
            SetClanMark(ladder);
        }
        else
        {
            Utility.SetActive(_clanBg, false);
            Utility.SetActive(_clanMark, false);
        }
    }

    private void SetMyClan(bool isMyClan)
    {
        _isMyClan = isMyClan;

        Utility.SetActive(_myClan, isMyClan);
        // Every text turns yellow for one's own clan; otherwise the score is green and the rest
        // white, and the divider line is hidden only on the highlighted row.
        _ranking.color = isMyClan ? YELLOW : Color.white;
        _name.color = isMyClan ? YELLOW : Color.white;
        _tier.color = isMyClan ? YELLOW : Color.white;
        _value.color = isMyClan ? YELLOW : Color.green;

        Utility.SetActive(_line, !isMyClan);
    }

    private void SetClanMark(ClanLadderRanking rankingInfo)
    {
        // mark1 supplies the background and mark0 the foreground mark; an id of 0 or less hides
        // that layer. For mark1ID 3 the path becomes Data/Sprites/ClanMarkUGUI/Background_3.png.
        if (rankingInfo.mark1ID > 0)
        {
            Sprite bg = Utility.LoadResource<Sprite>(string.Format(CLAN_BACKGROUND_PREFIX, rankingInfo.mark1ID), true);
            _clanBg.sprite = bg;

            // The layer is visible only if the sprite actually loaded.
            Utility.SetActive(_clanBg, bg != null);

            // Without a color value the Image keeps whatever tint it already had.
            if (rankingInfo.mark1Color != null)
            {
                _clanBg.color = Utility.ColorFrom(rankingInfo.mark1Color);
            }
        }
        else
        {
            Utility.SetActive(_clanBg, false);
        }

        if (rankingInfo.mark0ID > 0)
        {
            Sprite mark = Utility.LoadResource<Sprite>(string.Format(CLAN_MARK_PREFIX, rankingInfo.mark0ID), true);
            _clanMark.sprite = mark;

            Utility.SetActive(_clanMark, mark != null);

            if (rankingInfo.mark0Color != null)
            {
                _clanMark.color = Utility.ColorFrom(rankingInfo.mark0Color);
            }
        }
        else
        {
            Utility.SetActive(_clanMark, false);
        }
    }
}
