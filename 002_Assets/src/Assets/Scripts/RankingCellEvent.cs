/*
 * Event ranking row: for an EventRanking it shows level and name, the localized event value and a
 * level icon, and highlights the row whose name matches the local player's name; other entries
 * fall back to the base name and hide the icon.
 */
using UnityEngine;
using UnityEngine.UI;

using sylefen;

public class RankingCellEvent : RankingCellBase
{
    [SerializeField]
    private Image _levelIcon;
    [SerializeField]
    private Image _me;

    protected const string LEVEL_ICON_PREFIX = "Data/Sprites/Icon_Level/Icon_Level_{0}.png";

    protected const string RANKING = "Scene_Ranking_Event";

    protected override void SetName()
    {
        EventRanking res = this._rankingInfo as EventRanking;
        if (res != null)
        {
            _name.text = string.Format(LocalizerUtility.Localized(LEVEL_AND_NAME), res.level, res.name);
        }
        else
        {
            base.SetName();
        }
    }

    protected override void Refresh()
    {
        // Base Refresh already calls this class's SetName through virtual dispatch, so only value,
        // highlight and icon remain here.
        base.Refresh();

        EventRanking res = this._rankingInfo as EventRanking;
        if (res != null)
        {
            _value.text = string.Format(LocalizerUtility.Localized(RANKING), res.value);
            SetMyRank(res.name == GameManager.Get().myPlayer.tplayer.@public.name);
            // For level 12 the icon path becomes Data/Sprites/Icon_Level/Icon_Level_12.png.
            Sprite levelIcon = Utility.LoadResource<Sprite>(string.Format(LEVEL_ICON_PREFIX, res.level), true);
            _levelIcon.sprite = levelIcon;
            Utility.SetActive(_levelIcon, true);
        }
        else
        {
            Utility.SetActive(_levelIcon, false);
        }
    }

    private void SetMyRank(bool isMe)
    {
        Utility.SetActive(_me, isMe);
        _ranking.color = isMe ? YELLOW : Color.white;
        _name.color = isMe ? YELLOW : Color.white;
        _value.color = isMe ? YELLOW : Color.green;

        Utility.SetActive(_line, !isMe);
    }
}
