/*
 * Fills one row of the friend list from a TPlayer and handles its info button. Init stores the
 * scene, player and info panel, then refresh writes the labels at once. Whether the friendship is
 * mutual (biFriend) decides which parts are shown. For a pending one-sided request, the info
 * button offers to cancel it instead of opening the info panel.
 */
using UnityEngine;
using System;
using sylefen;

public class FriendMemberCell : MonoBehaviour {
    public UILabel name;
    public UILabel coupleName;
    public UISprite medal;
    public UILabel recentTime;
    public UILabel comment;

    public GameObject ladder;
    public GameObject clan;
    public UILabel ladderLabel;
    public UILabel clanLabel;

    public GameObject waiting;

    Scene_Friend scene;
    TPlayer player;

    public Panel_FriendInfo friendInfo;

    /// <summary>
    /// The scroll view argument is not used here; the row is populated immediately through refresh.
    /// </summary>
    public void init(Scene_Friend scene, UIScrollView scrollView, TPlayer tplayer, Panel_FriendInfo friendInfo)
	{
        this.scene = scene;

		this.player = tplayer;
        this.friendInfo = friendInfo;
		
		refresh();
	}
    
    void refresh() {
        if (friendInfo == null) { // 씬이 언로드되었다면
            return;
        }

        // Level and coloured nickname; the printed width is measured right after so the couple
        // label can be placed after it.
        name.text = string.Format("Lv.{0} {1}", player.@public.level, Utility.NickColor(player.@public.name, player.@public.nameColor));
        float nameWidth = name.printedSize.x;

        string coupleNameStr = player.friend.coupleName;
        if (!string.IsNullOrEmpty(coupleNameStr)) {
            coupleName.text = string.Format("{0} {1}", LocalizerUtility.Localized("Heart"), coupleNameStr);
            Utility.SetActive(coupleName, true);
            // Puts the couple label 10 units to the right of the name's rendered end, so a longer
            // name pushes it further out.
            coupleName.transform.localPosition = name.transform.localPosition + new Vector3(nameWidth + 10.0f, 0, 0);
        } else {
            Utility.SetActive(coupleName, false);
        }   
        
        // A clan ID above zero counts as membership; zero or negative shows the localized "None"
        // in white.
        bool haveClan = player.@public.clanID > 0;
        clanLabel.text = haveClan ? player.@public.clanName : LocalizerUtility.Localized("None");
        clanLabel.color = haveClan ? Color.green : Color.white;        
		
        // A mark ID of -1 means no ladder entry. Otherwise the text reads like "Emblem3
        // (1200Point, 5RankSlot)" with localized words, and a rank of -1 becomes "OutOfRank".
        if (player.@public.ladderMarkID == -1) {
            ladderLabel.text = LocalizerUtility.Localized("None");
        } else {
            string ladderRankStr = player.detailInfo.ladderRank == -1 ? LocalizerUtility.Localized("OutOfRank") : string.Format("{0}{1}", player.detailInfo.ladderRank, LocalizerUtility.Localized("RankSlot"));
            ladderLabel.text = string.Format("{0} ({1}{2}, {3})", LocalizerUtility.Localized(string.Format("Emblem{0}", player.@public.ladderMarkID)), player.@public.ladderScore, LocalizerUtility.Localized("Point"), ladderRankStr);
        }

        // Recent time, comment and clan are shown only for mutual friends. Ladder also needs the
        // personal ladder feature enabled. The waiting marker is the opposite case.
        Utility.SetActive(recentTime, player.friend.biFriend);
        Utility.SetActive(comment, player.friend.biFriend);
        clan.SetActive(player.friend.biFriend);
        ladder.SetActive(GameManager.Get().PersonalLadderEnabled && player.friend.biFriend);
        waiting.SetActive(!player.friend.biFriend);

        medal.atlas = DataManager.get().medalAtlas;
        // The medal sprite name is the level clamped to 1..100, e.g. level 0 gives "1" and level
        // 150 gives "100".
        medal.spriteName = Math.Min(100, Math.Max(1, player.@public.level)).ToString();
        medal.MarkAsChanged();

        DateTime UTCBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // lastConnectedAt is read as milliseconds since the Unix epoch in UTC and converted to
        // local time before the elapsed time is formatted.
        DateTime lastLoginTime = UTCBaseTime.AddMilliseconds(player.@public.lastConnectedAt).ToLocalTime();

        recentTime.text = player.@public.nowAccess ? LocalizerUtility.Localized("Online") : Utility.ToPrettyFormat(DateTime.Now - lastLoginTime);
		    
        comment.text = player.detailInfo.comment;
    }

    /// <summary>
    /// For a one-sided request, this asks for confirmation and, on YES, has the scene delete the
    /// friend entry. It returns before the info panel is opened.
    /// </summary>
    public void OnInfo() {
        if (!player.friend.biFriend) {
            GameManager.Get().showAlert(LocalizerUtility.Localized("AlertCancelFriendRequest"), Panel_Alert.ButtonType.YES_NO, (alert, result) => {
                if (result == Panel_Alert.Result.YES) {
                    scene.PostFriendDelete(player);
                }
            });
            return;
        }
        friendInfo.ShowInfo(player);
    }     
}
