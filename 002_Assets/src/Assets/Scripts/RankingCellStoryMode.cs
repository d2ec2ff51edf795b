/*
 * Team story record row: shows the members string, the localized score and stage round, and for
 * non-first records highlights the local player's name inside the members text when any of the
 * four player ids matches the local id. First-record rows color name, value and stage with
 * FIRST_RECORD_COLOR instead.
 */
using UnityEngine;
using UnityEngine.UI;

using sylefen;

public class RankingCellStoryMode : RankingCellBase
{
    [SerializeField]
    private Text _stage;

    protected const string RANKING = "Scene_Ranking_Score";
    protected const string STAGE_FORMAT = "Scene_Ranking_StoryModeStage";
    protected const string HIGHLIGHT_FORMAT = "<color=yellow>{0}</color>";
    [SerializeField]
    private bool _isFirstRecord = false;

    protected override void SetName()
    {
        StoryModeRanking res = this._rankingInfo as StoryModeRanking;
        if (res != null)
        {
            string converted = res.members;

            if (!_isFirstRecord && IsMyRecord())
            {
                string myPlayerName = GameManager.Get().myPlayer.tplayer.@public.name;
                string highLightName = string.Format(HIGHLIGHT_FORMAT, myPlayerName);
                // Replace wraps every occurrence of the player's name in the members string, so
                // the highlight appears inline among the other members.
                converted = converted.Replace(myPlayerName, highLightName);
            }

            _name.text = converted;
        }
        else
        {
            base.SetName();
        }
    }

    protected override void Refresh()
    {
        base.Refresh();

        StoryModeRanking res = this._rankingInfo as StoryModeRanking;
        if (res != null)
        {
            _value.text = string.Format(LocalizerUtility.Localized(RANKING), res.score);
            _stage.text = string.Format(LocalizerUtility.Localized(STAGE_FORMAT), res.round);

            if (_isFirstRecord)
            {
                _name.color = FIRST_RECORD_COLOR;
                _value.color = FIRST_RECORD_COLOR;
                _stage.color = FIRST_RECORD_COLOR;
            }
            else
            {
                _name.color = Color.white;
                // The ranking Text may be absent on this prefab, hence the null check; the
                // first-record branch leaves its color as it was.
                if (_ranking != null)
                {
                    _ranking.color = Color.white;
                }
                _value.color = Color.green;
                _stage.color = Color.white;
            }
        }
    }

    protected bool IsMyRecord()
    {
        long myServerID = GameManager.Get().myPlayer.tplayer.id;
        StoryModeRanking res = this._rankingInfo as StoryModeRanking;
        if (res != null)
        {
            // A match in any of the four player slots counts as the local player's record.
            return res.player1_id == myServerID
                || res.player2_id == myServerID
                || res.player3_id == myServerID
                || res.player4_id == myServerID;
        }

        return false;
    }

    protected static Color FIRST_RECORD_COLOR = new Color(255f / 255f, 192f / 255f, 0f / 255f);
}
