/*
 * Links one clan member row to the clan scene and to that member's player record, and handles the
 * row's ban and info buttons. init must run before onBan or OnInfo, because both read the scene
 * and player it stores.
 */
using UnityEngine;
using sylefen;

public class ClanMemberCell : MonoBehaviour
{
    private Scene_Clan scene;
    private TPlayer tplayer;

    public Panel_FriendInfo friendInfo;

    public UILabel rank, level, name, recent, mineral, ladder, clanLadderScoreLabel;
    public UISprite medal;

    public GameObject scoreBox;

    public void init(Scene_Clan scene, UIScrollView scrollView, TPlayer tplayer)
    {
        this.scene = scene;
        this.tplayer = tplayer;

        // Lets a drag that starts on this row scroll the given list.
        GetComponent<UIDragScrollView>().scrollView = scrollView;
    }

    public void onBan()
    {
        MyPlayer p = GameManager.Get().myPlayer;
        
        // Sub-owners get their own alert text and are banned by name through the scene's sub-admin
        // call. Other members go through the scene's ban-from-info handler.
        if (Utility.IsSubOwner(tplayer.id, p.mTClan))
        {
            GameManager.Get().showAlert(string.Format(LocalizerUtility.Localized("AlertBanClanAdmin"), tplayer.@public.name),
                Panel_Alert.ButtonType.YES_NO, (alert, result) => {
                    if (result == 1)
                        scene.PostBanSemiAdmin(tplayer.@public.name);
                });
        }
        else
        {
            GameManager.Get().showAlert(string.Format(LocalizerUtility.Localized("AlertBanClanMember"), tplayer.@public.name),
                Panel_Alert.ButtonType.YES_NO, (alert, result) => {
                    if (result == 1)
                        scene.OnClickBanPlayerFromInfo();
                });
        }
    }

    public void OnInfo()
    {
        friendInfo.ShowInfo(tplayer);
    }
}
