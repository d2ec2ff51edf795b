/*
 * Runs the lobby mailbox. It asks the server for posts with REQUEST_POSTBOX, and OnGetPostResult
 * stores the returned list, updates the badge and rebuilds the scrolling list. When the lobby
 * allows video ads, a virtual ad row is placed first, so list index 0 is the ad and post i sits at
 * index i+1; the badge counts that row too. Single claims are answered in OnGetSuccess, which
 * removes the post locally and opens a result popup chosen by post type. OnGetAll claims every
 * NORMAL post at once with postID -1, and OnGetAllSuccess drops those posts locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using sylefen;

public class Panel_PostBox : PopupPanel
{
    public GameObject cellPrefab;
    public UIDraggablePanel2 draggablePanel;
    public GameObject postBoxBadge;
    public UILabel postBoxBadgeLabel;

    /// <summary>
    /// Stays null until the first OnGetPostResult. OnGetSuccess and DestroyAll index it directly,
    /// so they need a list to have arrived first.
    /// </summary>
    List<TPost> _posts;

    public void Initialize()
    {
        RequestPosts();
    }

    public void RequestPosts()
    {
        ClientManager.SendPacket(Packet.Type.REQUEST_POSTBOX, new RequestPostbox { });
    }

    public void Refresh()
    {
        // The old rows are cleared before any early return, so an empty box never shows stale
        // cells.
        draggablePanel.RemoveAll();
        draggablePanel.ResetPosition();

        // The list is left empty only when there are no posts and no ad row to show.
        if (_posts == null || _posts.Count == 0)
        {
            if (!Scene_Lobby.Get().isCanWatchVideoAdv)
            {
                return;
            }
        }

        // For example, 3 posts with ads allowed give 4 rows: row 0 is the ad and row 2 shows
        // _posts[1].
        int total = (_posts != null ? _posts.Count : 0) + (Scene_Lobby.Get().isCanWatchVideoAdv ? 1 : 0);

        // The callback binds each row's PostBoxCell, by its index, to either the ad row or a post.
        draggablePanel.Init(total, (item, index) => {
            if (Scene_Lobby.Get().isCanWatchVideoAdv)
            {
                if (index == 0)
                {
                    PostBoxCell cell = item.Target.GetComponent<PostBoxCell>();
                    cell.InitializeVideoAdv(this, draggablePanel);
                }
                else
                {
                    TPost post = _posts[index - 1];

                    PostBoxCell cell = item.Target.GetComponent<PostBoxCell>();
                    cell.Initialize(post, this, draggablePanel);
                }
            }
            else
            {
                TPost post = _posts[index];

                PostBoxCell cell = item.Target.GetComponent<PostBoxCell>();
                cell.Initialize(post, this, draggablePanel);
            }
        }, false);
    }

    public void OnGetAll ()
    {
        if (_posts == null || _posts.Count == 0)
        {
            return;
        }

        bool _hasPost = false;

        // Claim-all is sent only if at least one NORMAL post exists. Other types are claimed one
        // at a time through their own cell.
        for (int i = 0; i < _posts.Count; i++) {
            if (_posts[i].type == (int)PostBoxCellType.NORMAL) {
                _hasPost = true;
                break;
            }
        }

        if (_hasPost) {
            Singleton<PopupManager>.Get().ShowLoadingAlert();
            RequestGetPost requestPacket = new RequestGetPost ();
            // A postID of -1 asks for all posts at once.
            requestPacket.postID = -1;
            ClientManager.SendPacket (Packet.Type.REQUEST_GET_POST, requestPacket);
        }
    }

    public void OnClose ()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Passing refresh as false updates only the badge and keeps the rows as they are.
    /// </summary>
    public void OnGetPostResult (List<TPost> posts, bool refresh = true)
    {
        _posts = posts;
        RefreshBadge();
        if (refresh) Refresh();
    }

    public void OnGetAllSuccess (string message)
    {
        // DestroyAll removes exactly the NORMAL posts that claim-all took, then rebuilds the list.
        DestroyAll();
        GameManager.Get().showAlert(message, Panel_Alert.ButtonType.OKAY, null);
        RefreshBadge();
    }

    public void OnGetSuccess(long postID, string message, int gachaSkinID, int gachaSkinDayCount, TGacha2 gacha2)
    {
        int index = 0;

        TPost post = null;

        // Linear search by postID. If nothing matches, the loop ends with index equal to Count and
        // the method returns without changes.
        for (index = 0; index < _posts.Count; index++) {
            post = _posts[index];
            if (post.postID == postID) {
                break;
            }
        }

        if (index >= 0 && index < _posts.Count) {
            _posts.RemoveAt(index);
        } else {
            return;
        }

        // A rolled skin replaces the post's item and count, so the popups below show the skin and
        // its day count.
        if (gachaSkinID > 0) {
            post.itemID = gachaSkinID;
            post.itemCount = gachaSkinDayCount;
        }

        // The list and badge are rebuilt before any result popup opens.
        Refresh();
        RefreshBadge();

        // The popup depends on the post type. Types not listed here, such as the couple,
        // event-gift and best-friend posts, get no popup.
        switch ((PostBoxCellType)post.type) {
            case PostBoxCellType.VIDEO_ADV_MISSION:
            case PostBoxCellType.VIDEO_ADV_SUPPORT:
            case PostBoxCellType.VIDEO_ADV_RIDE_TICKET:
                if (Scene_Lobby.Get() != null)
                {
                    Scene_Lobby.Get().videoAdvResult.Show(post);
                }
                break;
            case PostBoxCellType.GET_ITEM_CHAT_BALLOON_GACHA:
                Scene_Lobby.Get().chatballoonGachaPanel.ShowItems(new List<int> { post.itemID }, new List<int> { post.itemCount });
                break;
            case PostBoxCellType.AWESOME_PACK:
            case PostBoxCellType.AWESOME_PACK_GOD:
                {
                    Popup_Gacha popup_Gacha = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Gacha>(PopupManager.Type.Popup_AwesomePack, false, true);
                    if (popup_Gacha != null)
                    {
                        popup_Gacha.Initialize(new List<GainedItems>{
						    new GainedItems(new List<int>() { post.itemID }, new List<int>() { post.itemCount })
					    }, post.type == (int)PostBoxCellType.AWESOME_PACK_GOD ? "awesome_god.png" : "awesome.png");
                    }
                    // The postbox is fetched again from the server after an awesome-pack reward.
                    RequestPosts();
                    break;
                }
            case PostBoxCellType.NAME_TAG:
            case PostBoxCellType.NAME_TAG_GOD:
                {
                    Popup_NameTag popup_NameTag = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_NameTag>(PopupManager.Type.Popup_NameTag, false, true);
                    if (popup_NameTag != null)
                    {
                        // The god variant switches the popup's capsule look before its items are
                        // set.
                        if (post.type == (int)PostBoxCellType.NAME_TAG_GOD)
                        {
                            popup_NameTag.SetGodCapsule();
                        }
                        popup_NameTag.Initialize(new List<GainedItems>{
						    new GainedItems(new List<int>() { post.itemID }, new List<int>() { post.itemCount })
					    });
                    }
                    break;
                }
            case PostBoxCellType.NORMAL:
                GameManager.Get().showAlert(message, Panel_Alert.ButtonType.OKAY, null);
                break;
            case PostBoxCellType.AWESOME_PACK_BUNNY:
            case PostBoxCellType.AWESOME_PACK_GATBUNNY:
                {
                    Popup_Gacha popup_Gacha = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Gacha>(PopupManager.Type.Popup_AwesomePack, false, true);
                    if (popup_Gacha != null)
                    {
                        popup_Gacha.Initialize(new List<GainedItems>{
						    new GainedItems(new List<int>() { post.itemID }, new List<int>() { post.itemCount })
					    }, post.type == (int)PostBoxCellType.AWESOME_PACK_GATBUNNY ? "awesome_gatbunny.png" : "awesome_bunny.png");
                    }
                    RequestPosts();
                    break;
                }
            case PostBoxCellType.AWESOME_CUBE:
                // A cube result opens only when the server sent gacha data; without it nothing is
                // shown.
                if (gacha2 != null)
                {
                    Popup_Cube cubeGacha = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Cube>(PopupManager.Type.Popup_Cube, false, true);
                    if (cubeGacha != null)
                    {
                        List<GainedItems> gainedItemLlist = new List<GainedItems>();
                        gainedItemLlist.Add(new GainedItems(gacha2.itemID, gacha2.count, gacha2.tier));
                        cubeGacha.Initialize(gainedItemLlist);
                    }
                }
                break;
        }
    }

    void DestroyAll()
    {
        // Iterating backwards keeps RemoveAt from skipping the element that shifts into the
        // removed slot.
        for (int i = _posts.Count - 1; i >= 0; i--)
        {
            if (_posts[i].type == (int)PostBoxCellType.NORMAL)
            {
                _posts.RemoveAt(i);
            }
        }
        Refresh();
    }

    public void RefreshBadge ()
    {
        // Same count as in Refresh, so the badge includes the virtual ad row.
        int total = (_posts != null ? _posts.Count : 0) + (Scene_Lobby.Get().isCanWatchVideoAdv ? 1 : 0);

        postBoxBadge.SetActive(total > 0);
        postBoxBadgeLabel.text = total.ToString();        
    }

    /// <summary>
    /// Returns true when it consumed the back press by closing the box.
    /// </summary>
    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }

        OnClose();
        return true;
    }
}
