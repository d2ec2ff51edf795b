/*
 * Drives a tabbed friends screen with a friend list, incoming requests, a manage tab and a couple
 * tab. User actions send packets through ClientManager, and most of them show a loading alert
 * first. Replies arrive in handleEvent, which hides the alert, reports the outcome and, after a
 * successful change, asks for the friend data again. Each GET_FRIENDS_RESULT stores the friend
 * list on myPlayer and the incoming requests in incomingPlayers, then redraws the tab that idx
 * points at. Start sends the first request, so every tab works from empty data until that reply
 * arrives.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class Scene_Friend : Scene_Base
{
	public UISprite[] tabButtons;
	public UIPanel[] tabs;
	public Panel_TopBar topBar;

	/// <summary>
	/// Index of the tab currently shown (0 to 3). RefreshTab stores it, so a later
	/// GET_FRIENDS_RESULT redraws the same tab.
	/// </summary>
	private int idx;

	//friend list
	public UILabel recommnedUser;
	public UIDraggablePanel2 friendListScrollView;
	public Panel_FriendInfo friendInfo;

	public UIInput friendOneMadiInput;
	public UILabel friendCount;
	public UILabel friendRecommendLabel;
	public UIInput friendRecommendInput;
	public GameObject afterRecommendHide;

	//friend request
	public GameObject friendRequestCell;
	public UITable friendRequestTable;
	public UIScrollView friendReqScrollView;
	public UIDraggablePanel2 friendRequestScrollView;

	/// <summary>
	/// Incoming friend requests from the latest GET_FRIENDS_RESULT. It is replaced on every reply
	/// and stays null until the first one arrives.
	/// </summary>
	private System.Collections.Generic.List<sylefen.TPlayer> incomingPlayers;
    #region lover

    [SerializeField]
    private GameObject _haveCouplePanel;
    [SerializeField]
    private UISprite[] _dayNums = new UISprite[4];
    [SerializeField]
    private GameObject _dayNumObject;

    [SerializeField]
    private UILabel _myName;
    [SerializeField]
    private UILabel _loverName;
    [SerializeField]
    private GameSprite _myCharactor;
    [SerializeField]
    private GameSprite _loverCharactor;

    [SerializeField]
    private Animator _heartAni;

    [SerializeField]
    private GameObject _noCouplePanel;

    [SerializeField]
    private GameObject _letter;
    [SerializeField]
    private GameSprite _witch;
    [SerializeField]
    private UILabel _noCoupleMessage;
    [SerializeField]
    private UI2DSprite _noCoupleMessageGra;

    [SerializeField]
    private GameObject _loverBtn;
    #endregion
    [SerializeField]
    private UILabel _emptyFieldText;

	/// <summary>
	/// Name of the recommended player from the latest reply. It is left unchanged when a reply
	/// carries no recommendation.
	/// </summary>
	public string recommendedFriend;

	public GameObject recommendUILayer;

	/// <summary>
	/// Dispatches server replies by packet type. Replies that change friendships or the
	/// recommendation call requestGetFriend on success, and its GET_FRIENDS_RESULT reply refreshes
	/// the visible tab.
	/// </summary>
	public override void handleEvent(GameEvent e)
	{
		base.handleEvent(e);
		if (e.type == GameEventType.SOCKET_GOT_PACKET)
		{
			sylefen.Packet p = e.args[0] as sylefen.Packet;
			switch (p.type)
			{
				case sylefen.Packet.Type.REMOVE_FRIEND_RESULT:
				{
					sylefen.RemoveFriendResult rp = Utility.GetExtensible<sylefen.RemoveFriendResult>(p);
					hideLoadingAlert();
					if (LMPacketResult.isSuccess(rp.status))
					{
						GameManager.Get().showAlert(LocalizerUtility.Localized("RemoveFriendComplete"),
							Panel_Alert.ButtonType.OKAY);
						Utility.SetActive(this.friendInfo, false);
						this.requestGetFriend();
					}
					else
					{
						GameManager.Get().showAlert(rp.message, Panel_Alert.ButtonType.OKAY);
					}
				}
					break;

				case sylefen.Packet.Type.SET_FRIEND_COMMENT_RESULT:
				{
					sylefen.SetFriendCommentResult rp = Utility.GetExtensible<sylefen.SetFriendCommentResult>(p);
					hideLoadingAlert();
					if (LMPacketResult.isSuccess(rp.status))
					{
						GameManager.Get().showAlert(LocalizerUtility.Localized("OneMadiSaved"),
							Panel_Alert.ButtonType.OKAY);
					}
					else
					{
						GameManager.Get().showAlert(rp.message, Panel_Alert.ButtonType.OKAY);
					}
				}
					break;

				case sylefen.Packet.Type.SET_RECOMMEND_FRIEND_RESULT:
				{
					sylefen.SetRecommendFriendResult rp = Utility.GetExtensible<sylefen.SetRecommendFriendResult>(p);
					hideLoadingAlert();
					// On success the input is disabled and afterRecommendHide is hidden, so the
					// recommendation can't be sent again from this screen.
					if (LMPacketResult.isSuccess(rp.status))
					{
						GameManager.Get().showAlert(LocalizerUtility.Localized("RecommendFriendComplete"),
							Panel_Alert.ButtonType.OKAY);
						this.friendRecommendLabel.text = LocalizerUtility.Localized("RecommendUser");
						this.friendRecommendInput.enabled = false;
						this.afterRecommendHide.SetActive(false);
						this.requestGetFriend();
					}
					else
					{
						GameManager.Get().showAlert(rp.message, Panel_Alert.ButtonType.OKAY);
					}
				}
					break;

				case sylefen.Packet.Type.ADD_FRIEND_RESULT:
				{
					sylefen.AddFriendResult rp = Utility.GetExtensible<sylefen.AddFriendResult>(p);
					hideLoadingAlert();
					// The server message is shown whether or not the add succeeded. Only a success
					// triggers a reload.
					GameManager.Get().showAlert(rp.message, Panel_Alert.ButtonType.OKAY);
					if (LMPacketResult.isSuccess(rp.status))
					{
						this.requestGetFriend();
					}
				}
					break;

				case sylefen.Packet.Type.GET_FRIENDS_RESULT:
				{
					hideLoadingAlert();
					sylefen.GetFriendsResult rp = Utility.GetExtensible<sylefen.GetFriendsResult>(p);
					// myPlayer keeps the friend list, which RefreshFriendList reads from there
					// rather than from this reply.
					GameManager.Get().myPlayer.handleGetFriendsResult(rp);
					friendOneMadiInput.value = rp.myComment;
					if (rp.recommended != null)
					{
						this.recommendedFriend = rp.recommended.@public.name;
					}
                    this.incomingPlayers = rp.incomingPlayers;

					recommendUILayer.SetActive(rp.showRecommendFriend);

                    // Redraws whichever tab is active, so the user's tab choice survives a reload.
                    RefreshTab(idx);
				}
					break;
			}
		}
	}

	public override void Awake()
	{
		// Without the init scene loaded the screen switches to Scene_Init and returns before
		// base.Awake and any tab setup.
		if (!GameManager.Get().isSceneInitLoaded)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Init");
			return;
		}
		base.Awake();
		idx = 0;
        Utility.SetActive(this._emptyFieldText, false);

        this.ShowTab(this.idx);

        ClientManager.SendPacket(sylefen.Packet.Type.TRACK_PAGE, new sylefen.TrackPage() { page = "friend" });


		if (GameManager.Get().showSnow)
		{
			this.ShowBackgroundParticle(true);
		}
	}

	public override void Start()
	{
		base.Start();
		requestGetFriend();
        this._loverBtn.SetActive(GameManager.Get().CoupleEnabled);
	}

	/// <summary>
	/// Asks for the friend list, own comment, recommendation and incoming requests, and shows a
	/// loading alert that the GET_FRIENDS_RESULT handler hides.
	/// </summary>
	void requestGetFriend()
	{
		sylefen.Packet p = new sylefen.Packet();
		p.type = sylefen.Packet.Type.GET_FRIENDS;
		sylefen.GetFriends rp = new sylefen.GetFriends();
		Utility.AppendValue(p, rp);
		ClientManager.SendPacket(p, true);

		showLoadingAlert(LocalizerUtility.Localized("Loading"));
	}

	public override void OnBack()
	{
		// The base class gets the first chance to handle back. The lobby is loaded only when
		// OnBackBase returns false.
		if (this.OnBackBase())
		{
			return;
		}

		AwesomeSceneManager.Get().LoadLobby(false);
	}

	/// <summary>
	/// Shows the chosen tab and fills its content. Tab 2 gets no refresh here, so it only has its
	/// panel shown. The empty-field text is hidden first, and the list refreshers turn it back on
	/// when needed.
	/// </summary>
	void RefreshTab(int idx)
	{
		this.idx = idx;

		this.ShowTab(this.idx);

        Utility.SetActive(this._emptyFieldText, false);


		if (idx == 0)
		{
			this.RefreshFriendList();
		}
		else if (idx == 1)
		{
			this.RefreshFriendRequestList();
		}
		else if (idx == 3)
        {
            this.RefreshLover();
		}
	}

	public void OnFriendListMenu()
	{
		this.RefreshTab(0);
	}

	public void OnFriendRequestListMenu()
	{
		this.RefreshTab(1);
	}

	public void OnFriendManageMenu()
	{
		this.RefreshTab(2);
    }

    public void OnLoverMenu()
    {
        this.RefreshTab(3);
    }

    public void OnClickSaveComment()
	{
		string comment = friendOneMadiInput.value;
		// An empty comment sends nothing, and a comment caught by BadWordFilter only triggers an
		// alert.
		if (string.IsNullOrEmpty(comment))
		{
			return;
		}
		if (BadWordFilter.isFilterString(comment) == true) {
			GameManager.Get().showAlert(LocalizerUtility.Localized("ContainBadword"),Panel_Alert.ButtonType.OKAY);
			return;
		}

		showLoadingAlert(LocalizerUtility.Localized("Loading"));

		sylefen.Packet p = new sylefen.Packet();
		p.type = sylefen.Packet.Type.SET_FRIEND_COMMENT;
		sylefen.SetFriendComment rp = new sylefen.SetFriendComment();
		rp.text = comment;
		Utility.AppendValue(p, rp);
		ClientManager.SendPacket(p, true);
	}

	/// <summary>
	/// A type of 0 fills userID and a type of 1 fills name. Any other type sends an AddFriend with
	/// neither field set. Input that is empty or only whitespace after trimming sends nothing.
	/// </summary>
	public void PostAddFriend(int type, string value)
	{
		string trimString = value.Trim();
		if (string.IsNullOrEmpty(trimString))
		{
			return;
		}
        

		showLoadingAlert(LocalizerUtility.Localized("Loading"));

		sylefen.Packet p = new sylefen.Packet();
		p.type = sylefen.Packet.Type.ADD_FRIEND;
		sylefen.AddFriend rp = new sylefen.AddFriend();

		if (type == 0)
		{
			rp.userID = value;

		}
		else if (type == 1)
		{
			rp.name = value;
		}
		Utility.AppendValue(p, rp);
		ClientManager.SendPacket(p, true);
	}

	public void OnClickAddById()
	{
		var inputAlert = GameManager.Get().showCustomAlert("Panel_Input_Alert",
			LocalizerUtility.Localized("AlertAddFriendById"),
			(Panel_Alert alert, int result) =>
			{
				// The YES_NO alert's callback gets a result, and any value of 1 or more counts as
				// confirmation here.
				if (result >= 1)
				{
					PostAddFriend(0, ((Panel_Input_Alert)alert).text);
				}
			}, Panel_Alert.ButtonType.YES_NO);
		inputAlert.title = LocalizerUtility.Localized("AlertAddFriendByIdTitle");
	}

	public void OnClickAddByName()
	{
		var inputAlert = GameManager.Get().showCustomAlert("Panel_Input_Alert",
			LocalizerUtility.Localized("AlertAddFriendByName"),
			(Panel_Alert alert, int result) =>
			{
				if (result >= 1)
				{
					PostAddFriend(1, ((Panel_Input_Alert)alert).text);
				}
			}, Panel_Alert.ButtonType.YES_NO);
		inputAlert.title = LocalizerUtility.Localized("AlertAddFriendByNameTitle");
	}

	public void OnClickDeleteFriend()
	{
		GameManager.Get().showAlert(LocalizerUtility.Localized("AlertDeleteFriend"),
			Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
			{
				if (result == 1)
				{
					PostFriendDelete();
				}
			});
	}

	/// <summary>
	/// With no player given, the id comes from the player shown in friendInfo. The delete button
	/// relies on this.
	/// </summary>
	public void PostFriendDelete(sylefen.TPlayer player = null)
	{
		showLoadingAlert(LocalizerUtility.Localized("Loading"));

		ClientManager.SendPacket(sylefen.Packet.Type.REMOVE_FRIEND, new sylefen.RemoveFriend() 
			{                                     
				playerID = player == null ? friendInfo.Player.id : player.id
			});
	}


	public void OnClickFollowFriend()
	{
		// When the local patch version differs from the server's, the user is asked to restart
		// through Scene_Login with a reset load instead of following.
		if (!AssetBundleManager.get().IsPatchVersionEqualsToServer()) {
			GameManager.Get().showAlert(LocalizerUtility.Localized("PleaseGetPatchForIngame"), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) => {
				if (result == 1) {
					AssetBundleManager.get ().ResetLoad(true);
					UnityEngine.SceneManagement.SceneManager.LoadScene ("Scene_Login");
				}
			});
			return;
		}

		showLoadingAlert(LocalizerUtility.Localized("Loading"));

		ClientManager.SendPacket(sylefen.Packet.Type.FOLLOW_FRIEND, new sylefen.FollowFriend() 
			{                                     
				playerID = friendInfo.Player.id
			});
	}


	public void onRecommendFriend() 
	{
		string comment = friendRecommendInput.value.Trim();
		if (string.IsNullOrEmpty(comment))
		{
			return;
		}

		showLoadingAlert(LocalizerUtility.Localized("Loading"));

		ClientManager.SendPacket(sylefen.Packet.Type.SET_RECOMMEND_FRIEND,
			new sylefen.SetRecommendFriend()
			{                                     
				userID = comment
			});
	}



	/// <summary>
	/// Sends ADD_FRIEND by playerID without a loading alert. The ADD_FRIEND_RESULT reply then
	/// reloads the lists.
	/// </summary>
	public void FriendRequestAccept(long id)
	{
		ClientManager.SendPacket(sylefen.Packet.Type.ADD_FRIEND, new sylefen.AddFriend() 
			{                                     
				playerID = id
			});
	}

	/// <summary>
	/// Declining reuses REMOVE_FRIEND, so its reply goes through the REMOVE_FRIEND_RESULT branch.
	/// </summary>
	public void FriendRequestDisaccept(long id)
	{
		ClientManager.SendPacket(sylefen.Packet.Type.REMOVE_FRIEND, new sylefen.RemoveFriend() 
			{                                     
				playerID = id
			});
	}

	//friend list
	void RefreshFriendList()
    {
        MyPlayer myPlayer = GameManager.Get().myPlayer;
        var friends = myPlayer.tfriends;
        // The "no friends" text is shown first and stays visible when the list is null or empty.
        Utility.SetActive(this._emptyFieldText, true);
        this._emptyFieldText.text = LocalizerUtility.Localized("NoFriendAlert");
        if (friends == null)
        {
            return;
        }
        if (friends.Count > 0)
        {
            Utility.SetActive(this._emptyFieldText, false);
        }

        // The draggable panel is told the count and fills each item by index through the callback,
        // so only the items it asks for are set up.
        this.friendListScrollView.Init(friends.Count,(item,index)=>{
            var t = item.Target;
			var friend = friends[index];
		
			var cell = t.GetComponent<FriendMemberCell>();
			cell.init(this, this.friendListScrollView, friend, this.friendInfo);
		},false);
		this.friendListScrollView.UpdateCurrentPosition();
	}

	void RefreshFriendRequestList()
	{
        Utility.SetActive(this._emptyFieldText, true);
        this._emptyFieldText.text = LocalizerUtility.Localized("NoFriendRequestAlert");
	    if (this.incomingPlayers != null)
        {
            if (this.incomingPlayers.Count > 0)
            {
                Utility.SetActive(this._emptyFieldText, false);
            }

            // The callback reads the field when it runs. A later reply may have swapped in a
            // shorter list, so out-of-range indexes are skipped.
            this.friendRequestScrollView.Init(this.incomingPlayers.Count, (item, index) =>
            {
                var t = item.Target;
                if (this.incomingPlayers.Count <= index)
                {
                    return;
                }
                var player = this.incomingPlayers[index];

                var cell = t.GetComponent<FriendRequestCell>();
                cell.Init(this, this.friendReqScrollView, player);
            }, false);
            this.friendRequestScrollView.UpdateCurrentPosition();
        }
	}

    private void RefreshLover()
    {
        MyPlayer myPlayer = GameManager.Get().myPlayer;
        sylefen.TPlayerPublic myPublic = myPlayer.tplayer.@public;

        string loverName = myPublic.coupleName;

        // Any coupleName other than the empty string shows the couple panel.
        if (loverName != string.Empty)
        {
            this._haveCouplePanel.SetActive(true);
            this._noCouplePanel.SetActive(false);

            int numLength = 4;
            int num = myPublic.coupleDay;
            int[] item = new int[numLength];
            var le = numLength;
            var n = 1;

            // Splits coupleDay into four decimal digits, ones first. For 120, item becomes {0, 2,
            // 1, 0}. Any digits above the thousands place are dropped.
            for (var i = 0; i < numLength; i++)
            {
                item[i] = (num % (n * 10)) / n;
                n = n * 10;
            }

            // Drops leading zeros from the top. For 120, le goes from 4 to 3. A coupleDay of 0
            // gives le = 0, so no digit is drawn.
            for (var i = numLength - 1; i >= 0; i--)
            {
                if (item[i] == 0)
                {
                    le--;
                }
                else
                {
                    break;
                }
            }

            int sum = 0;

            // Each digit after the ones is placed left of the one before it by half of each width,
            // so sprites of different widths sit edge to edge. For widths 20 and 30 the step is
            // 25.
            for (int i = 0; i < le; i++)
            {
                this._dayNums[i].spriteName = string.Format("hart_nb_{0}", item[i]); 
                this._dayNums[i].MakePixelPerfect();
                Utility.SetActive(this._dayNums[i], true);

                if (i != 0)
                {
                    var x = (this._dayNums[i].width + this._dayNums[i - 1].width) / 2;
                    sum += x;
                    this._dayNums[i].transform.localPosition = new Vector3(-sum, 0);
                }
            }
            // Shifting the parent right by half the total span centres the number. The integer
            // division drops a half pixel when sum is odd.
            this._dayNumObject.transform.localPosition = new Vector3(sum / 2, -27, 0);
            this._myName.text = myPublic.name;
            this._loverName.text = loverName;

            
            ResourceUnit myUnit = ResourceManager.Get().getUnitByID(myPlayer.tplayer.@public.humanAvatarID);
            if (myUnit != null)
            {
                this._myCharactor.resourceSprite = myUnit.sprite;
                this._myCharactor.actionName = "down";
                this._myCharactor.Play(-1);
                this._myCharactor.MakePixelPerfect();
            }

            ResourceUnit loverUnit = ResourceManager.Get().getUnitByID(myPublic.coupleAvatarID);
            if (loverUnit != null)
            {
                this._loverCharactor.resourceSprite = loverUnit.sprite;
                this._loverCharactor.actionName = "down";
                this._loverCharactor.Play(-1);
                this._loverCharactor.MakePixelPerfect();
            }

            this._heartAni.SetTrigger("In");
            this._myCharactor.actionName = "down";
            this._loverCharactor.actionName = "down";

            this._myCharactor.Play(-1);
            this._loverCharactor.Play(-1);
        }
        else
        {
            this._haveCouplePanel.SetActive(false);
            this._noCouplePanel.SetActive(true);

            // Which of the two no-couple views appears depends on whether the player holds a valid
            // item 1024.
            if (myPlayer.hasValidItem(1024))
            {
                this._letter.SetActive(false);
                Utility.SetActive(this._witch, true);
                this._noCoupleMessage.text = LocalizerUtility.Localized("GoToWitch");
                ResourceUnit witch = ResourceManager.Get().getUnitByID(5215);
                if (witch != null)
                {
                    this._witch.resourceSprite = witch.sprite;
                    this._witch.actionName = "down_idle";
                    this._witch.Play(-1);
                    this._witch.MakePixelPerfect();
                }
            }
            else
            {
                this._letter.SetActive(true);
                Utility.SetActive(this._witch, false);
                this._noCoupleMessage.text = LocalizerUtility.Localized("NotYetCouple");
            }
            // This runs in both branches, so the witch animation plays even while the witch is
            // hidden.
            this._witch.actionName = "down_idle";
            this._witch.Play(-1);
        }
    }

	/// <summary>
	/// Activates only the panel at idx and swaps the button sprites to match. tabButtons must be at
	/// least as long as tabs.
	/// </summary>
	void ShowTab(int idx)
	{
		for (int i = 0; i < this.tabs.Length; i++)
		{
			NGUITools.SetActive(this.tabs[i].gameObject, i == idx);
			this.tabButtons[i].spriteName = i == idx ? "list_tap_b_p" : "list_tap_b_n";
		}
	}

	public void GoToShop()
    {
        AwesomeSceneManager.Get().LoadShop(3, (int) Shop.ItemType.Special);
    }
}
