/*
 * Popup showing a friend's profile: name, level medal, kill counts, clan, overall and ladder
 * ranking, and time since last login. ShowInfo fills everything from the given TPlayer and then
 * activates the panel. Ladder rows depend on the personal ladder feature flag. Closing or pressing
 * back hides it.
 */
using UnityEngine;
using sylefen;
using System;

public class Panel_FriendInfo : PopupPanel
{
    public UILabel myName;
    public UISprite myMedal;
    public UILabel myLevel;
    public UILabel myClan;
    public UILabel myKda;
    public UILabel myAllRanking;
    public UILabel myLadderRanking;
    public UILabel myLadderScore;
    public UILabel myRecentLogin;

    public UILayoutComponent ladderRanking;
    public UILayoutComponent ladderScore;

    /// <summary>
    /// The player last passed to ShowInfo, kept for other code to read.
    /// </summary>
    public TPlayer Player {
        get;
        set;
    }

    public void ShowInfo(TPlayer player) {
        Player = player;

        myName.text = player.@public.name;
        myLevel.text = string.Format("Lv. {0}", player.@public.level);

        myMedal.atlas = DataManager.get().medalAtlas;
        // Medal sprite is the level clamped to 1..100, e.g. 0 becomes "1".
        myMedal.spriteName = Math.Min(100, Math.Max(1, player.@public.level)).ToString();
        myMedal.MarkAsChanged();

        myKda.text = string.Format("{0} {1}\n{2} {3}\n{4} {5}",
                                    LocalizerUtility.Localized("Oni"),
                                    player.detailInfo.oniKill,
                                    LocalizerUtility.Localized("Hiroshi"),
                                    player.detailInfo.humanKill, 
                                    LocalizerUtility.Localized("Survival"), 
                                    player.detailInfo.survival);

        myClan.text = string.IsNullOrEmpty(player.@public.clanName) ? LocalizerUtility.Localized("None") : player.@public.clanName;

        // Overall rank below zero counts as unranked. Ladder rank is shown only when above zero,
        // so both 0 and -1 read as "OutOfRank".
        myAllRanking.text = player.detailInfo.rank < 0 ? LocalizerUtility.Localized("OutOfRank") : player.detailInfo.rank + LocalizerUtility.Localized("RankSlot");
        myLadderRanking.text = player.detailInfo.ladderRank > 0 ? player.detailInfo.ladderRank + LocalizerUtility.Localized("RankSlot") : LocalizerUtility.Localized("OutOfRank");
        myLadderScore.text = string.Format("{0}{1}", player.@public.ladderScore, LocalizerUtility.Localized("Point"));

        DateTime UTCBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // lastConnectedAt is taken as UTC milliseconds since 1970 and shown as the elapsed time
        // from now.
        DateTime lastLoginTime = UTCBaseTime.AddMilliseconds(player.@public.lastConnectedAt).ToLocalTime();        
        myRecentLogin.text = Utility.ToPrettyFormat(DateTime.Now - lastLoginTime);

        // The panel is activated before the ladder rows, so their visibility follows the flag each
        // time the panel opens.
        gameObject.SetActive(true);
        Utility.SetActive(ladderRanking, GameManager.Get().PersonalLadderEnabled);
        Utility.SetActive(ladderScore, GameManager.Get().PersonalLadderEnabled);
    }

    public void OnClose() {
        Utility.SetActive(this, false);
    }

    /// <summary>
    /// Returns false when already closed, so the caller can handle back itself.
    /// </summary>
    public override bool OnBack() {
        if (!isOpen) return false;

        OnClose();
        return true;
    }
}
