/*
 * Shows one mailbox row and handles its button. PostBoxCellType names the integer codes stored in
 * TPost.type. A cell is bound either to a server post through Initialize or to the virtual
 * video-ad row through InitializeVideoAdv. Each binding picks one of three looks (normal, couple
 * or video ad) by swapping atlas, sprites, labels and positions. OnGet either plays a video ad,
 * trying AdMob and then Tapjoy, or acts on the post by opening the couple popup, opening an event
 * URL or sending REQUEST_GET_POST.
 */
using UnityEngine;
using sylefen;

/// <summary>
/// These values are compared with the integer TPost.type, so each number must stay exactly as it
/// is. The values 12 to 16 have no member here.
/// </summary>
public enum PostBoxCellType {
    NORMAL = 0,
    VIDEO_ADV_MISSION = 1,
    VIDEO_ADV_SUPPORT = 2,
    COUPLE_CONFESSION = 3,
    COUPLE_RESULT = 4,
    EVENT_GIFT_ALL = 5,
    EVENT_GIFT_EACH = 6,
    BEST_FRIEND_START = 7,
    VIDEO_ADV_RIDE_TICKET = 8,
    GET_ITEM_CHAT_BALLOON_GACHA = 9,
    AWESOME_PACK_GOD = 10,
    NAME_TAG = 11,
    AWESOME_PACK = 17,
    AWESOME_PACK_BUNNY = 18,
    AWESOME_PACK_GATBUNNY = 19,
    AWESOME_CUBE = 20,
    NAME_TAG_GOD = 21,
}

public class PostBoxCell : MonoBehaviour
{
    /// <summary>
    /// Static caches shared by every cell: the first access loads the prefab from Resources and
    /// later accesses reuse it.
    /// </summary>
    static GameObject _NEW_UI_ASSET;
    static GameObject _COUPLE_SYSTEM_UI;

    public static UIAtlas NewUIAsset {
        get {
            if (_NEW_UI_ASSET == null) {
                _NEW_UI_ASSET = Resources.Load("NewUI/NewAsset/NewUIAsset", typeof(GameObject)) as GameObject;
            }
            return _NEW_UI_ASSET.GetComponent<UIAtlas>();
        }
    }
    public static UIAtlas CoupleSystemUI
    {
        get
        {
            if (_COUPLE_SYSTEM_UI == null)
            {
                _COUPLE_SYSTEM_UI = Resources.Load("NewUI/NewAsset/Couple/CoupleSystemUI", typeof(GameObject)) as GameObject;
            }
            return _COUPLE_SYSTEM_UI.GetComponent<UIAtlas>();
        }
    }

    public UILabel content;
    public UILabel coupleContent;
    public UILabel remainTimeLabel;
    public UILabel remainTime;
    public UILabel getBtnLabel;
    public UISprite icon;
    public UIDragScrollView dragScrollView;
    public GameObject remainGameObj;

    public UISprite cellBackgroud;
    public UITexture coupleBackgroud;
    public UISprite iconBackground;
    public UISprite btnBackground;
    public UIImageButton imageBtn;
    public UISprite remainBackground;

    Panel_PostBox _parent;
    TPost _post;
    /// <summary>
    /// Decides which path OnGet takes. Each binding sets it explicitly, so no flag is left over
    /// from a previous binding.
    /// </summary>
    bool _isVideoAdv;

    public TPost post { get { return _post; } }

    public void Initialize(TPost post, Panel_PostBox parent, UIDraggablePanel2 draggablePanel)
    {
        _post = post;
        _parent = parent;
        dragScrollView.scrollView = draggablePanel;
        _isVideoAdv = false;

        // Couple posts use the couple look. Best-friend posts use the normal look with a different
        // button caption.
        if (_post.type == (int)PostBoxCellType.COUPLE_CONFESSION || _post.type == (int)PostBoxCellType.COUPLE_RESULT)
        {
            RefreshCouplePost();
        }
        else if (_post.type == (int)PostBoxCellType.BEST_FRIEND_START)
        {
            Refresh();
            // Must come after Refresh, which sets the caption to "PostGet".
            getBtnLabel.text = LocalizerUtility.Localized("PostShow");
        }
        else
        {
            Refresh();
        }
    }

    public void InitializeVideoAdv(Panel_PostBox parent, UIDraggablePanel2 draggablePanel)
    {
        _parent = parent;
        // Links the row to the list so that dragging on the row scrolls the list.
        dragScrollView.scrollView = draggablePanel;
        _isVideoAdv = true;

        RefreshVideoAdv();
    }

    #region Refresh Cell Views
    /// <summary>
    /// 우편 셀 뷰 갱신하기
    /// </summary>
    void Refresh()
    {
        // A cell with no post shows an UnknownError alert and keeps its previous look.
        if (_post == null)
        {
            GameManager.Get().showAlert(LocalizerUtility.Localized("UnknownError"), Panel_Alert.ButtonType.OKAY);
            return;
        }
        // The atlas is set first so the sprite names below resolve in the normal-style atlas.
        SetAtlas(NewUIAsset);

        Utility.SetActive(content, true);
        Utility.SetActive(coupleContent, false);
        content.text = _post.message.Trim();

        Utility.SetActive(cellBackgroud, true);
        coupleBackgroud.gameObject.SetActive(false);

        getBtnLabel.text = LocalizerUtility.Localized("PostGet");
        imageBtn.normalSprite = "btn_e_n";
        imageBtn.hoverSprite = "btn_e_n";
        imageBtn.pressedSprite = "btn_e_p";
        imageBtn.disabledSprite = "btn_e_n";
        btnBackground.spriteName = "btn_e_n";

        // Event gifts get the gift icon and every other type the message icon.
        icon.spriteName = (_post.type == (int)PostBoxCellType.EVENT_GIFT_ALL || _post.type == (int)PostBoxCellType.EVENT_GIFT_EACH) ? "gift_icon_01" : "message_icon_01";
        icon.MakePixelPerfect();
        icon.transform.localPosition = new Vector2(5f, -5f);
        iconBackground.spriteName = "message_icon_box";
        iconBackground.transform.localPosition = new Vector2(-260f, 2f);

        remainGameObj.SetActive(true);
        // Remaining time is untilAt minus the current time. For example, untilAt 5000 at time 1400
        // passes a span of 3600 to ItemBeautyTime; the bracketed hex prefix sets the label's
        // colour.
        long span = (long)(_post.untilAt - Utility.getTime());
        remainTime.text = string.Format("[00e100]{0}", Utility.ItemBeautyTime(span));
        remainTimeLabel.text = string.Format("[FFFFFF]{0}", LocalizerUtility.Localized("RemainTime"));
        remainBackground.spriteName = "time_box";
    }

    /// <summary>
    /// 커플 컨펙션 셀 뷰 갱신하기
    /// </summary>
    void RefreshCouplePost()
    {
        if (_post == null)
        {
            GameManager.Get().showAlert(LocalizerUtility.Localized("UnknownError"), Panel_Alert.ButtonType.OKAY);
            return;
        }
        // Same steps as Refresh, with the couple atlas, the heart icon, pink and brown colours and
        // the couple background.
        SetAtlas(CoupleSystemUI);

        Utility.SetActive(content, false);
        Utility.SetActive(coupleContent, true);
        coupleContent.text = _post.message.Trim();

        Utility.SetActive(cellBackgroud, false);
        coupleBackgroud.gameObject.SetActive(true);

        getBtnLabel.text = LocalizerUtility.Localized("See");
        imageBtn.normalSprite = "btn_e_n";
        imageBtn.hoverSprite = "btn_e_n";
        imageBtn.pressedSprite = "btn_e_p";
        imageBtn.disabledSprite = "btn_e_n";
        btnBackground.spriteName = "btn_e_n";

        icon.spriteName = "hart_icon_01";
        icon.MakePixelPerfect();
        icon.transform.localPosition = new Vector2(1f, -3f);
        iconBackground.spriteName = "message_icon_box2";
        iconBackground.transform.localPosition = new Vector2(-260f, 0f);

        remainGameObj.SetActive(true);
        long span = (long)(_post.untilAt - Utility.getTime());
        remainTime.text = string.Format("[C70578]{0}", Utility.ItemBeautyTime(span));
        remainTimeLabel.text = string.Format("[322021]{0}", LocalizerUtility.Localized("RemainTime"));
        remainBackground.spriteName = "time_box2";
    }

    void RefreshBestFriendPost()
    {

    }

    /// <summary>
    /// 영상 광고 셀 뷰 갱신하기
    /// </summary>
    void RefreshVideoAdv()
    {
        SetAtlas(NewUIAsset);

        Utility.SetActive(content, true);
        Utility.SetActive(coupleContent, false);
        content.text = LocalizerUtility.Localized("WatchVideoAdv");

        Utility.SetActive(cellBackgroud, true);
        coupleBackgroud.gameObject.SetActive(false);

        getBtnLabel.text = LocalizerUtility.Localized("Watch");
        imageBtn.normalSprite = "btn_e_n";
        imageBtn.hoverSprite = "btn_e_n";
        imageBtn.pressedSprite = "btn_e_p";
        imageBtn.disabledSprite = "btn_e_n";
        btnBackground.spriteName = "btn_e_n";

        icon.spriteName = "video_icon_01";
        icon.MakePixelPerfect();
        icon.transform.localPosition = new Vector2(5f, -1f);
        iconBackground.spriteName = "message_icon_box";
        iconBackground.transform.localPosition = new Vector2(-260f, 2f);

        // The ad row has no expiry, so the timer block is hidden.
        remainGameObj.SetActive(false);
    }

    /// <summary>
    /// Only these four sprites take their atlas from the chosen style.
    /// </summary>
    void SetAtlas(UIAtlas atlas)
    {
        icon.atlas = atlas;
        iconBackground.atlas = atlas;
        btnBackground.atlas = atlas;
        remainBackground.atlas = atlas;
    }
    #endregion

    #region
    /// <summary>
    /// 보상 받기 혹은 광고 보기
    /// </summary>
    public void OnGet ()
    {
        if (_isVideoAdv)
        {
            ShowVideoAds();
        }
        else
        {
            if (_post == null) {
				GameManager.Get().showAlert(LocalizerUtility.Localized("UnknownError"), Panel_Alert.ButtonType.OKAY);
                return;
            }

            // Couple posts open the confession flow instead of being claimed directly.
            if (_post.type == (int)PostBoxCellType.COUPLE_CONFESSION || _post.type == (int)PostBoxCellType.COUPLE_RESULT)
            {
                bool isAlreadyCouple = !Utility.IsNullOrEmpty(GameManager.Get().myPlayer.tplayer.@public.coupleName);
                // A confession received while already in a couple is declined automatically: a
                // refusal goes to the sender and the post is claimed so it leaves the box.
                if (_post.type == (int)PostBoxCellType.COUPLE_CONFESSION && isAlreadyCouple)
                {
                    GameManager.Get().showAlert(LocalizerUtility.Localized("AlreadyCouple"), Panel_Alert.ButtonType.OKAY);
                    ClientManager.SendPacket(Packet.Type.ANSWER_CONFESSION, new AnswerConfession { playerID = _post.fromPlayerID, accept = false });
                    ClientManager.SendPacket(Packet.Type.REQUEST_GET_POST, new RequestGetPost { postID = _post.postID });
                }
                else
                {
                    // Builds the two-part confession view: an NGUI panel under the lobby root and
                    // a uGUI panel under the confession canvas, which Init links together with the
                    // post.
                    GameObject mailPrefab = Resources.Load("Data/GUI/Scene_Lobby/Popup_Couple", typeof(GameObject)) as GameObject;
                    GameObject confessionPopupPrefab = Resources.Load("Data/GUI/Scene_Lobby/Popup_Confession_UI", typeof(GameObject)) as GameObject;
                    Scene_Lobby scene_Lobby = Scene_Lobby.Get();

                    GameObject mailObj = NGUITools.AddChild(scene_Lobby.gameObject, mailPrefab);
                    Panel_Confession panel_Confession = mailObj.GetComponent<Panel_Confession>();
                    panel_Confession.transform.localPosition = new Vector2(0, 40);

                    Panel_Confession_UI panel_Confession_UI = GameObject.Instantiate(confessionPopupPrefab).GetComponent<Panel_Confession_UI>();
                    // Passing false keeps the prefab's local layout instead of its world position.
                    panel_Confession_UI.transform.SetParent(scene_Lobby.confessionCanvas.transform, false);
                    panel_Confession.Init(panel_Confession_UI, _post);
                }
            }
            else if (_post.type == (int)PostBoxCellType.EVENT_GIFT_ALL)
            {
                // An all-users event gift opens the URL stored in param and claims the post. A
                // per-user gift opens its URL but is not claimed, so it stays in the box.
                string url = _post.param;
                Application.OpenURL(url);
                ClientManager.SendPacket(Packet.Type.REQUEST_GET_POST, new RequestGetPost { postID = _post.postID });
            }
            else if (_post.type == (int)PostBoxCellType.EVENT_GIFT_EACH)
            {
                string url = _post.param;
                Application.OpenURL(url);
            }
            else
            {
                // Other posts show the loading alert and send a claim for this post ID.
                Singleton<PopupManager>.Get().ShowLoadingAlert();
                ClientManager.SendPacket(Packet.Type.REQUEST_GET_POST, new RequestGetPost { postID = _post.postID });
            }
        }
    }

    void ShowVideoAds()
    {
        ShowAdmob();
    }

    /// <summary>
    /// AdMob is tried first. Its failure callback starts Tapjoy, and a Tapjoy failure ends in the
    /// VideoAdFailed alert.
    /// </summary>
    void ShowAdmob()
    {
        Singleton<AdmobVideoAdManager>.Get().ShowAd(OnVideoAdSuccess, ShowTapjoy);
    }

    void ShowTapjoy()
    {
        Singleton<TapjoyVideoAdManager>.Get().ShowAd(OnVideoAdSuccess, OnVideoAdAllFailed);
    }

    void OnVideoAdSuccess()
    {
        // After a watched ad, a USE_ITEM_REQ packet with the fixed dataID below is sent.
        Packet packet = new Packet();
		packet.type = Packet.Type.USE_ITEM_REQ;
		UseItem data = new UseItem();
        data.dataID = 1013;
		Utility.AppendValue(packet, data);
		ClientManager.SendPacket(packet, true);

        // The badge and list are redrawn. The ad row goes away only if the lobby's video-ad flag
        // has changed by then.
        if (_parent != null)
        {
            _parent.RefreshBadge();
            _parent.Refresh();
        }

        GameManager.Get().showAlert(LocalizerUtility.Localized("VideoAdvComplete"), Panel_Alert.ButtonType.OKAY);
    }

    void OnVideoAdAllFailed()
    {
        GameManager.Get().showAlert(LocalizerUtility.Localized("VideoAdFailed"), Panel_Alert.ButtonType.OKAY);
    }
    #endregion
}
