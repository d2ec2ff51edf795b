/*
 * Single-player story record row: the name is the entry's name, or the local player's name wrapped
 * in a yellow rich-text tag when the record's player_id matches the local player id, and the value
 * is the record time formatted by Utility.beautyTime. Rows flagged as the first record in the
 * inspector skip the name highlight and color name and value with FIRST_RECORD_COLOR.
 */
using UnityEngine;

using sylefen;

public class RankingCellSingleStoryMode : RankingCellBase
{
    protected const string HIGHLIGHT_FORMAT = "<color=yellow>{0}</color>";
    [SerializeField]
    private bool _isFirstRecord = false;

    public override void Initialize(RankingBase rankingInfo)
    {
        base.Initialize(rankingInfo);
    }

    protected override void SetName()
    {
        string myPlayerName = GameManager.Get().myPlayer.tplayer.@public.name;

        if (!_isFirstRecord && IsMyRecord())
        {
            string highLightName = string.Format(HIGHLIGHT_FORMAT, myPlayerName);
            _name.text = highLightName;
        }
        else
        {
            // If the entry is not a SingleStoryModeRanking, the name text is left unchanged rather
            // than falling back to the base step.
            SingleStoryModeRanking resStoryMode = this._rankingInfo as SingleStoryModeRanking;
            if (resStoryMode != null)
            {
                _name.text = resStoryMode.name;
            }
        }
    }

    protected override void Refresh()
    {
        base.Refresh();

        SingleStoryModeRanking resStoryMode = this._rankingInfo as SingleStoryModeRanking;
        if (resStoryMode != null)
        {
            // The cast to int drops any fractional part of the time before formatting.
            _value.text = Utility.beautyTime((int)resStoryMode.time);

            if (_isFirstRecord)
            {
                _name.color = FIRST_RECORD_COLOR;
                _value.color = FIRST_RECORD_COLOR;
            }
            else
            {
                _name.color = Color.white;
                // The ranking Text may be absent on this prefab; the first-record branch does not
                // touch it at all.
                if (_ranking != null)
                {
                    _ranking.color = Color.white;
                }
                _value.color = Color.green;
            }
        }
    }

    protected bool IsMyRecord()
    {
        long myServerID = GameManager.Get().myPlayer.tplayer.id;
        SingleStoryModeRanking resSingleStoryMode = this._rankingInfo as SingleStoryModeRanking;
        if (resSingleStoryMode != null)
        {
            return resSingleStoryMode.player_id == myServerID;
        }

        return false;
    }

    protected static Color FIRST_RECORD_COLOR = new Color(255f / 255f, 192f / 255f, 0f / 255f);
}
