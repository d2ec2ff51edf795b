/*
 * Fills one row of the incoming friend request list and routes accept or decline to Scene_Friend
 * by player ID. Init stores the scene and player, fills the labels, then hooks the row into the
 * scroll view's drag handling.
 */
using UnityEngine;
using sylefen;

public class FriendRequestCell : MonoBehaviour
{
    Scene_Friend _scene;
    TPlayer player;

    public UILabel name;
    public UISprite medal;
    public UILabel ladderLabel;

	public void Init(Scene_Friend scene, UIScrollView scrollView, TPlayer tplayer)
	{
		_scene = scene;
		player = tplayer;
		
		refresh();
		GetComponent<UIDragScrollView>().scrollView = scrollView;
	}

    /// <summary>
    /// Writes the name, ladder text and medal using the same rules as the friend list row. It does
    /// nothing when no player was given.
    /// </summary>
    void refresh()
    {
        if (player == null) {
            return;
        }

        name.text = string.Format("Lv.{0} {1}", player.@public.level, Utility.NickColor(player.@public.name, player.@public.nameColor));        

        if (player.@public.ladderMarkID == -1) {
            ladderLabel.text = LocalizerUtility.Localized("None");
        } else {
            string ladderRankStr = player.detailInfo.ladderRank == -1 ? LocalizerUtility.Localized("OutOfRank") : string.Format("{0}{1}", player.detailInfo.ladderRank, LocalizerUtility.Localized("RankSlot"));
            ladderLabel.text = string.Format("{0} ({1}{2}, {3})", LocalizerUtility.Localized(string.Format("Emblem{0}", player.@public.ladderMarkID)), player.@public.ladderScore, LocalizerUtility.Localized("Point"), ladderRankStr);
        }

        medal.atlas = DataManager.get().medalAtlas;
        // Level clamped to 1..100 selects the medal sprite.
        medal.spriteName = Mathf.Min(100, Mathf.Max(1, player.@public.level)).ToString();
        medal.MarkAsChanged();
    }

    public void OnAccept()
    {
        _scene.FriendRequestAccept(player.id);
    }

    public void OnDisaccept()
    {
        _scene.FriendRequestDisaccept(player.id);
    }
}
