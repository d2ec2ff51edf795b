/*
 * Runs the game's lobby screen. It reacts to server packets through handleEvent, polls the room
 * list every five seconds from a coroutine, and merges each reply into trooms. It then rebuilds a
 * scrollable list of fixed entries and filtered server rooms. The create-room, mode-info,
 * public-join and challenge panels are shown by turning defaultPanel off and the chosen panel on.
 * Room joins go through shared pending fields (_roomID, _hasSecret, _ignoreSecret, _isCustom,
 * _maps) that joinRoom writes and that DoJoinRoom, the password prompt and the raid reply read
 * later. The JOIN_ROOM_RESULT or CREATE_ROOM_RESULT reply then connects to a game server or loads
 * the game scene. Awake sets the static instance that Get returns, and OnDestroy clears it.
 */
using Global;
using sylefen;
using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lobby scene controller. It is reachable through the static Get accessor only between a completed
/// Awake and OnDestroy.
/// </summary>
public class Scene_Lobby : Scene_Base {
	/// <summary>
	/// Set by the first GET_ROOMS_RESULT so the board notice line is added to chat once per scene.
	/// </summary>
	private bool _noticeLoaded;
  /// <summary>
  /// Normal and pressed bar textures for mode-info cells, loaded lazily the first time OnClickInfo
  /// runs; the pressed one marks the cell whose mode equals selectedModeID.
  /// </summary>
  private Texture2D background_n;
  private Texture2D background_p;
  /// <summary>
  /// Sprite names for the fixed room-list rows: clan member row, non-member row, public join row
  /// and single story row.
  /// </summary>
  private const string CLAN_ROOM_SPRITE = "m_clan_roomlist_bar";
  private const string NOCLAN_ROOM_SPRITE = "m_dottedline_roomlist_bar";
  private const string PUBLIC_ROOM_SPRITE = "m_open_roomlist_bar";
  private const string SINGLE_ROOM_SPRITE = "m_single_roomlist_bar";
  /// <summary>
  /// Localization keys used for the fixed rows' labels and for the event row's public room count
  /// format.
  /// </summary>
  private const string PUBLIC_JOIN = "PublicJoin";
  private const string CLAN_ROOM_JOIN = "ClanRoomJoin";
  private const string DO_JOIN_CLAN_ROOM = "DoJoinClan";
  private const string PUBLIC_ROOM_COUNT = "PublicRoomCount";

	// * cache
	private Dictionary<string/* filename */, Texture> _textureCache = new Dictionary<string, Texture>();

	#region ROOMCELL_TEXT_COLORS
	/// <summary>
	/// Colors are given as 0–255 channel values divided by 255, so 40/255 is about 0.157 per
	/// channel for the dark grey public join text.
	/// </summary>
	private Color PUBLIC_JOIN_FONT_COLOR = new Color(40.0f / 255.0f, 40.0f / 255.0f, 40.0f / 255.0f);
	private Color SINGLE_JOIN_FONT_COLOR = new Color(234.0f / 255.0f, 198.0f / 255.0f, 120.0f / 255.0f);
	private Color NO_CLAN_FONT_COLOR = new Color(144.0f / 255.0f, 144.0f / 255.0f, 144.0f / 255.0f);
	private Color CLAN_ROOM_JOIN_FONT_COLOR = new Color(14.0f / 255.0f, 217.0f / 255.0f, 16.0f / 255.0f);
	#endregion

	/// <summary>
	/// Assigned in Awake only after the init-scene check passes, and set back to null in OnDestroy.
	/// </summary>
	private static Scene_Lobby _singleton;
  public Canvas confessionCanvas;
	public GameObject defaultPanel;
	public GameSprite oniSprite;
	public GameSprite humanSprite;
    public GameSprite humanAvatarWing;//날개
	public GameObject humanAura;
	public Panel_TopBar topBar;
	public UISprite medalSprite;
	public UILabel nameLabel;
	public GameObject clanPlace;
	public UILabel clanLabel;
    public UISprite myCurrentEmblem;

    public UISprite myCurrentLadderEmblem;

    private Texture2D[] _modeTextures;
	/// <summary>
	/// Passed inverted as the last argument of roomsScrollView.Init, so only the very first
	/// room-list build gets false and every later build gets true.
	/// </summary>
	private bool _isFirstRefresh = true;
	public UIDraggablePanel2 roomsScrollView;
	public UITable roomsTable;
	public Panel_ChangeChannel changeChannelPannel;
	public UIPanel roomsPanel;

	public CreateRoomPanel createPanel;
	public UIInput createNameLabel;
	public UIInput createPasswordLabel;
	public int createSelectedMode;

    public UILabel usersLabel;
	public UIScrollView modeScrollView;
	public UIGrid modeGrid;
	public GameObject modePrefab;

    public GameInfoPanel gameInfoPanel;
    public UITexture modeNameTexture;
    public UITexture screenShot;
    public UILabel gameInfoLabel;
    public UILabel descriptionLabel;
    private List<InfoModeCell> _modeCells = new List<InfoModeCell>();

    public UIDraggablePanel2 infoScrollView;
    public UIImageButton tutorialButton;
    public UILabel tutorialLabel;

    public ChallengePanel challengePanel;
    public PublicJoinPanel publicJoinPanel;

	public UIButton[] tabButtons;
	private List<UIButton> modes = new List<UIButton>();
	/// <summary>
	/// Mode shown in the info panel; it starts at ESCAPE and is changed by OnClickInfoCell, and
	/// OnClickInfoStart and OnClickCutSceneBtn read it.
	/// </summary>
	private int selectedModeID = (int)Constants.ModeID.ESCAPE;

    public UIImageButton ladderButton;
    public GameObject ladderButtonBody;
    public UISprite ladderButtonBackground;
    public UIButton recordButton;
	public UIPopupList playerLimitList;

	private float refreshTimer = -1.0f;

    public Panel_PostBox panelPostbox;
    public ChattingManager chattingManager;

	public VideoAdvResult videoAdvResult;
	public Panel_ChatBalloonGacha chatballoonGachaPanel;

    public UIFixedChangeSprite labChanged;
    public UIFixedChangeSprite collectionChanged;

	public Panel_Player playerPanel;
	public Transform playerSimpleInfoTransform;

    public UIImageButton socialNaverCafe;
    public UIImageButton socialKakaoStory;
    public UIImageButton socialFacebook;
    public UIImageButton gpgsAchievementButton;
    public UIImageButton gamecenterAchievementButton;

        public UI2DSprite logoSprite;

    public UISpriteController shopEffect;

    public GameObject panel_cutScene;
    private Scene_Lab.State _labState = Scene_Lab.State.NONE;
    /// <summary>
    /// Last lab record from LAB_QUERY_INFO_RESULT; HandleLabInfo converts its status to decide the
    /// lab badge.
    /// </summary>
    private sylefen.TLab _tLab;

    public GameObject labButton;
    public GameObject clanButton;
    public GameObject collectionButton;

    public UISprite labButtonBackground;
    public UISprite clanButtonBackground;
    public UISprite collectionBackground;

	public UISprite tapLongLine;

    public UITexture hotTimeButton;
    public UISpriteController hotTimeButtonEffect;
    public Panel_HotTime hotTimePanel;
	public GameObject anniversaryBtn;
	public Panel_3rdAnniv annivPanel;

	public Panel_CustomRoomEnter customRoomEnterPanel;

	public Panel_HalloweenEntrance halloweenEntrancePanel;
	public Panel_HalloweenRaidInfo halloweenRaidInfoPanel;

    public GameObject anniversary4thBtn;
    /// <summary>
    /// The serialized prefab is only instantiated through the Anniv4thPannel property;
    /// anniv4thPanel stays null until then.
    /// </summary>
    [SerializeField] Panel_4rdAnniv anniv4Prefab;
    Panel_4rdAnniv anniv4thPanel;

    /// <summary>
    /// When true, or when the player has no couple name, the next ANSWER_CONFESSION_RESULT message
    /// is shown and the flag is reset to false.
    /// </summary>
    public bool canGetCoupleAccept;
    /// <summary>
    /// Last entry of the player-limit list for the selected create mode, used when the popup text
    /// cannot be parsed back into a number.
    /// </summary>
    private int _defaultPlayerLimit;
    /// <summary>
    /// Records whether the latest raid check came from room creation, so OnClickGoHalloweenRaid
    /// knows whether to create or join after the server answers.
    /// </summary>
    protected bool createdRoom;
    public UILabel channelLabel;
    public Panel_Report reportPanel;
    /// <summary>
    /// Name typed in the rename prompt, kept between the NAME_CHECK request and the RENAME sent
    /// after the player confirms.
    /// </summary>
    private string nameToChange;
    private float _changeClosetCooltime;
    /// <summary>
    /// Shared mode list. GetCurrentChannelModes clears and refills it, and OnClickInfo replaces it
    /// with a differently filtered list. Whichever ran last is what SetCreateMode, the info cells
    /// and the room-cell mode-image check index into.
    /// </summary>
    private List<int> _currentChannelModes = new List<int>();
    /// <summary>
    /// Room id that the password prompt and custom-room entry send their answer for, captured when
    /// the prompt is opened.
    /// </summary>
    private long lastRoomID = -1L;
    private static bool _firstLogin = true;

    /// <summary>
    /// Creates the panel from anniv4Prefab on first access, places it under the same parent as
    /// annivPanel and hides it. Later accesses return that same instance.
    /// </summary>
    public Panel_4rdAnniv Anniv4thPannel
    {
        get
        {
            if (anniv4thPanel == null)
            {
                anniv4thPanel = Instantiate(anniv4Prefab);
                // Setting transform.parent keeps the world scale, so localScale is reset to one
                // afterwards to match its new parent.
                anniv4thPanel.transform.parent = annivPanel.transform.parent;
                anniv4thPanel.transform.localScale = Vector3.one;
                Utility.SetActive(anniv4thPanel, false);
            }
            return anniv4thPanel;
        }
    }

    /// <summary>
    /// Runs the base handler, then lets the local player object see the event, then handles
    /// lobby-specific packets. Each packet case reads its typed payload with Utility.GetExtensible.
    /// </summary>
    public override void handleEvent(GameEvent e) {
        base.handleEvent(e);

        MyPlayer player = GameManager.Get().myPlayer;
        if (player != null) {
            player.handleEvent(e);
        }

        // On a failed socket connect it hides the loading spinner, clears the channel-change state
        // with -1 as the channel, and queues a failure message through the channel manager.
        if (e.type == GameEventType.SOCKET_CONNECT_FAILED) {
            Singleton<PopupManager>.Get().HideLoadingAlert();
            ChangeChannelManager.Get().ChangeChannelSetting(false, -1);
            ChangeChannelManager.Get().SavePopup(LocalizerUtility.Localized("FailedConnect"), null);
        } else if (e.type == GameEventType.SOCKET_GOT_PACKET) {
            // The packet is carried as the first event argument.
            Packet packet = e.args[0] as Packet;

            switch (packet.type) {
                case Packet.Type.EQUIP_EMBLEM_RESULT: {
                    EquipEmblemResult emblemResult = Utility.GetExtensible<EquipEmblemResult>(packet);
                    GameManager.Get().showAlert(emblemResult.message, Panel_Alert.ButtonType.OKAY, null);
                    // The challenge panel is refreshed so it shows the newly equipped emblem.
                    challengePanel.Refresh();
                    break;
                }
                // The server may send partial stubs for rooms the client already knows, because
                // SendGetRoomsPacket reports known ids. Each new stub with a matching old id gets
                // its empty name, empty master name, zero mode or zero max players filled from the
                // old stub. For example, an old room 12 named "A" with mode 3, followed by a new
                // stub 12 with an empty name and mode 0, ends up as "A" with mode 3.
                case Packet.Type.GET_ROOMS_RESULT: {
                    GetRoomsResult roomsResult = Utility.GetExtensible<GetRoomsResult>(packet);
                    if (roomsResult != null) {
                        List<TRoomStub> oldRooms = trooms;
                        trooms = roomsResult.rooms;

                        if (oldRooms != null) {
                            for (int i = 0; i < trooms.Count; i++) {
                                TRoomStub room = trooms[i];
                                TRoomStub oldRoom = null;
                                for (int j = 0; j < oldRooms.Count; j++) {
                                    if (oldRooms[j].id == room.id) {
                                        oldRoom = oldRooms[j];
                                        break;
                                    }
                                }
                                if (oldRoom == null) continue;

                                // Removing the matched old stub shortens the inner search for
                                // later rooms; old stubs with no new counterpart are simply
                                // dropped.
                                oldRooms.Remove(oldRoom);
                                if (Utility.IsNullOrEmpty(room.name)) room.name = oldRoom.name;
                                if (Utility.IsNullOrEmpty(room.originMasterName)) room.originMasterName = oldRoom.originMasterName;
                                if (room.mode == 0) room.mode = oldRoom.mode;
                                if (room.maxPlayers == 0) room.maxPlayers = oldRoom.maxPlayers;
                            }
                        }
                        tPublicRooms = roomsResult.publicRooms;
                    } else {
                        // A missing payload clears both lists; refreshCells then returns without
                        // touching the displayed rows.
                        trooms = null;
                        tPublicRooms = null;
                    }

                    if (!_noticeLoaded) {
                        chattingManager.AddChat(LocalizerUtility.Localized("BoardNotice"), Color.white, ChattingManager.Type.System);
                        _noticeLoaded = true;
                    }

                    // While the public join panel is open the room rows are not rebuilt, but the
                    // panel always receives the fresh public room counts.
                    if (!Utility.IsActive(publicJoinPanel)) {
                        refreshCells();
                    }
                    publicJoinPanel.RefreshRoomInfo(tPublicRooms);
                    break;
                }
                // On success a positive port means the room lives on a separate game server. The
                // token and room id are stored and the name typed in the create panel is kept
                // before connecting. A success with no positive port does nothing here.
                case Packet.Type.CREATE_ROOM_RESULT: {
                    hideLoadingAlert();
                    CreateRoomResult createResult = Utility.GetExtensible<CreateRoomResult>(packet);
                    if (LMPacketResult.isSuccess(createResult.status)) {
                        if (createResult.port > 0) {
                            GameManager.Get().useGameServer = true;
                            GameManager.Get().gameToken = createResult.token;
                            GameManager.Get().roomID = createResult.roomID;
                            _roomName = createNameLabel.value.Trim();
                            ClientManager.ConnectGame(createResult.address, createResult.port);
                        }
                    } else {
                        GameManager.Get().showAlert(createResult.message, Panel_Alert.ButtonType.OKAY, null);
                    }
                    break;
                }
                // A positive port connects to a game server with the name taken from the listing
                // of the pending _roomID. Otherwise the reply already holds the room. GameManager
                // joins it, the name falls back from the listing to _roomName, packets are
                // gathered for the game scene and the game is loaded.
                case Packet.Type.JOIN_ROOM_RESULT: {
                    hideLoadingAlert();
                    JoinRoomResult joinResult = Utility.GetExtensible<JoinRoomResult>(packet);
                    if (LMPacketResult.isSuccess(joinResult.status)) {
                        if (joinResult.port > 0) {
                            GameManager.Get().useGameServer = true;
                            GameManager.Get().gameToken = joinResult.token;
                            GameManager.Get().roomID = joinResult.roomID;
                            _roomName = getRoomByID(_roomID)?.name;
                            ClientManager.ConnectGame(joinResult.address, joinResult.port);
                        } else {
                            GameManager.Get().handleJoinRoom(joinResult.room);
                            GameManager.Get().room.name = getRoomByID(GameManager.Get().roomID)?.name ?? _roomName;
                            gatheringPackets = true;
                            AwesomeSceneManager.Get().LoadGame();
                        }
                    } else {
                        GameManager.Get().showAlert(joinResult.message, Panel_Alert.ButtonType.OKAY, null);
                    }
                    break;
                }
                // Any player update redraws the avatar, top bar, name, medal and create-room mode
                // cells.
                case Packet.Type.PLAYER_UPDATED:
                    Refresh();
                    break;
                case Packet.Type.REQUEST_POSTBOX_RESULT: {
                    RequestPostboxResult postboxResult = Utility.GetExtensible<RequestPostboxResult>(packet);
                    if (LMPacketResult.isSuccess(postboxResult.status)) {
                        if (panelPostbox != null) {
                            panelPostbox.OnGetPostResult(postboxResult.posts, true);
                        }
                    } else {
                        GameManager.Get().showAlert(postboxResult.message, Panel_Alert.ButtonType.OKAY, null);
                    }
                    break;
                }
                case Packet.Type.REQUEST_GET_POST_RESULT: {
                    Singleton<PopupManager>.Get().HideLoadingAlert();
                    RequestGetPostResult getPostResult = Utility.GetExtensible<RequestGetPostResult>(packet);
                    if (LMPacketResult.isSuccess(getPostResult.status)) {
                        // A post id of -1 marks the result of claiming every post at once; any
                        // other id is a single post with its reward details.
                        if (getPostResult.postID == -1) {
                            panelPostbox.OnGetAllSuccess(getPostResult.message);
                        } else {
                            panelPostbox.OnGetSuccess(getPostResult.postID, getPostResult.message, getPostResult.gachaSkinID, getPostResult.gachaSkinDayCount, getPostResult.gacha2);
                        }
                    } else {
                        GameManager.Get().showAlert(getPostResult.message, Panel_Alert.ButtonType.OKAY, null);
                    }
                    break;
                }
                case Packet.Type.LAB_QUERY_INFO_RESULT: {
                    LabQueryInfoResult labResult = Utility.GetExtensible<LabQueryInfoResult>(packet);
                    _tLab = labResult.lab;
                    HandleLabInfo();
                    break;
                }
                // The message is shown only while canGetCoupleAccept is set or the player still
                // has no couple name. The postbox is re-requested in every case so the answered
                // letter disappears.
                case Packet.Type.ANSWER_CONFESSION_RESULT: {
                    AnswerConfessionResult confessionResult = Utility.GetExtensible<AnswerConfessionResult>(packet);
                    if (canGetCoupleAccept || Utility.IsNullOrEmpty(player.tplayer.@public.coupleName)) {
                        canGetCoupleAccept = false;
                        GameManager.Get().showAlert(confessionResult.message, Panel_Alert.ButtonType.OKAY, null);
                    }
                    panelPostbox.RequestPosts();
                    break;
                }
                // Best-friend answers always show the server message and reload the postbox.
                case Packet.Type.ANSWER_BEST_FRIEND_RESULT: {
                    AnswerBestFriendResult bestFriendResult = Utility.GetExtensible<AnswerBestFriendResult>(packet);
                    GameManager.Get().showAlert(bestFriendResult.message, Panel_Alert.ButtonType.OKAY, null);
                    panelPostbox.RequestPosts();
                    break;
                }
                case Packet.Type.INPUT_COUPON_RESULT: {
                    InputCouponResult couponResult = Utility.GetExtensible<InputCouponResult>(packet);
                    GameManager.Get().showAlert(couponResult.message, Panel_Alert.ButtonType.OKAY, null);
                    break;
                }
                // During a channel change the new login result is handed to LoginManager, the
                // lobby is refreshed and the rename prompt is shown if a bad name must be changed.
                // Outside a channel change the notice scene opens unless skipNotice is set.
                case Packet.Type.LOGIN_RESULT: {
                    Singleton<PopupManager>.Get().HideLoadingAlert();
                    LoginResult loginResult = Utility.GetExtensible<LoginResult>(packet);
                    if (ChangeChannelManager.Get().isChangeChannel) {
                        LoginManager.Get().RecvLoginResult(loginResult);
                        Refresh();
                        if (GameManager.Get().BadNameChangeNeeded) {
                            ShowBadNameChangePopup();
                        }
                    } else if (!GameManager.Get().skipNotice) {
                        ShowNotice();
                    }
                    break;
                }
                // A failed validation returns to the login scene and shows the server message;
                // success completes the login and hides the spinner.
                case Packet.Type.REQUEST_VALIDATE_APK_RESULT: {
                    RequestValidateApkResult validateResult = Utility.GetExtensible<RequestValidateApkResult>(packet);
                    if (LMPacketResult.isSuccess(validateResult.status)) {
                        LoginManager.Get().HandleSucceedLogin();
                        Singleton<PopupManager>.Get().HideLoadingAlert();
                    } else {
                        SceneManager.LoadScene("Scene_Login");
                        GameManager.Get().showAlert(validateResult.message, Panel_Alert.ButtonType.OKAY, null);
                    }
                    break;
                }
                // On success the player record is replaced when one is sent, the cube popup is
                // closed and cubeSave is cleared so CheckCubeSelect will not reopen it. The lobby
                // is then refreshed. The server message is shown on both outcomes.
                case Packet.Type.RESULT_SELECT_CUBE_SKIN: {
                    ResultSelectCubeSkin cubeResult = Utility.GetExtensible<ResultSelectCubeSkin>(packet);
                    Singleton<PopupManager>.Get().CloseLoading();
                    if (LMPacketResult.isSuccess(cubeResult.status)) {
                        if (cubeResult.player != null) {
                            GameManager.Get().myPlayer.tplayer = cubeResult.player;
                        }
                        Popup_Cube cubePopup = Singleton<PopupManager>.Get().TryGetPopup<Popup_Cube>(PopupManager.Type.Popup_Cube);
                        if (cubePopup != null) {
                            cubePopup.ClosePopup();
                        }
                        GameManager.Get().loginResult.cubeSave = null;
                        Refresh();
                        Popup_OneBtn.Show(cubeResult.message, null, null, null);
                    } else {
                        Popup_OneBtn.Show(cubeResult.message, null, null, null);
                    }
                    break;
                }
                // Event type 1 is ignored, 2 refreshes the third-anniversary panel, 4 the
                // fourth-anniversary panel through its lazy property, and 3 is the reply to
                // TryJoinHallowinRaid.
                case Packet.Type.CUSTOM_LOBBY_EVENT: {
                    CustomLobbyEvent lobbyEvent = Utility.GetExtensible<CustomLobbyEvent>(packet);
                    switch (lobbyEvent.type) {
                        case 1:
                            break;
                        case 2:
                            annivPanel.Refresh(lobbyEvent.@params);
                            break;
                        case 4:
                            Anniv4thPannel.Refresh(lobbyEvent.@params);
                            break;
                        case 3:
                            // Without the entrance panel the whole handler returns rather than
                            // breaking.
                            if (halloweenEntrancePanel == null) {
                                return;
                            }
                            // The raid info panel is created once from a resource and placed under
                            // the entrance panel's ticket object at local position (380, 80).
                            if (halloweenRaidInfoPanel == null) {
                                GameObject bossPrefab = Resources.Load<GameObject>("Panel_HalloweenBoss");
                                halloweenRaidInfoPanel = Instantiate(bossPrefab).GetComponent<Panel_HalloweenRaidInfo>();
                                Transform raidInfoTransform = halloweenRaidInfoPanel.transform;
                                raidInfoTransform.SetParent(halloweenEntrancePanel.hasTicket.transform);
                                raidInfoTransform.localPosition = new Vector3(380f, 80f);
                                raidInfoTransform.localScale = Vector3.one;
                            }
                            // An empty parameter list shows the failure state. A first parameter
                            // of zero or less skips the info panel and goes straight to creating
                            // or joining through OnClickGoHalloweenRaid. Otherwise the first two
                            // parameters initialise the panel.
                            if (lobbyEvent.@params.Count == 0) {
                                halloweenRaidInfoPanel.SetFailure();
                            } else {
                                if (lobbyEvent.@params[0] <= 0) {
                                    OnClickGoHalloweenRaid();
                                    return;
                                }
                                halloweenRaidInfoPanel.Init(lobbyEvent.@params[0], lobbyEvent.@params[1]);
                            }
                            halloweenEntrancePanel.OnShow();
                            Utility.SetActive(halloweenRaidInfoPanel, true);
                            break;
                    }
                    break;
                }
                // Only closet results of type 4 that succeed update the player record and redraw
                // the avatar; other closet results are ignored here.
                case Packet.Type.CLOSET_RESULT: {
                    ClosetResult closetResult = Utility.GetExtensible<ClosetResult>(packet);
                    if (closetResult.type == 4 && LMPacketResult.isSuccess(closetResult.status)) {
                        if (closetResult.player != null) {
                            GameManager.Get().myPlayer.tplayer = closetResult.player;
                        }
                        RefreshAvatar();
                    }
                    break;
                }
                case Packet.Type.RENAME_RESULT:
                    HandleRenameResult(Utility.GetExtensible<RenameResult>(packet));
                    break;
                case Packet.Type.NAME_CHECK_RESULT:
                    HandleNameCheckResult(Utility.GetExtensible<NameCheckResult>(packet));
                    break;
            }
        }
    }

    /// <summary>
    /// On success the renamed player record replaces the local one and the bad-name flag is
    /// cleared. On failure the message popup is given ShowBadNameChangePopup so the rename prompt
    /// comes back.
    /// </summary>
    private void HandleRenameResult(RenameResult packet) {
        Singleton<PopupManager>.Get().CloseLoading();
        if (LMPacketResult.isSuccess(packet.status)) {
            GameManager.Get().myPlayer.tplayer = packet.player;
            playerPanel.ReloadName();
            GameManager.Get().BadNameChangeNeeded = false;
        } else {
            Popup_OneBtn.Show(packet.message, ShowBadNameChangePopup, null, null);
        }
    }

    /// <summary>
    /// A passing name check asks for confirmation. Confirming sends RENAME with the name stored by
    /// ShowBadNameChangePopup, and cancelling or failing reopens the rename prompt.
    /// </summary>
    private void HandleNameCheckResult(NameCheckResult packet) {
        Singleton<PopupManager>.Get().CloseLoading();
        if (LMPacketResult.isSuccess(packet.status)) {
            Popup_TwoBtn.Show(Utility.ToUguiFormat(packet.message), () => {
                ClientManager.SendPacket(Packet.Type.RENAME, new Rename { name = nameToChange });
            }, ShowBadNameChangePopup, null, null, null);
        } else {
            Popup_OneBtn.Show(packet.message, ShowBadNameChangePopup, null, null);
        }
    }

    /// <summary>
    /// Opens the mode-info panel, which is refused in the plaza channel. It rebuilds
    /// _currentChannelModes from the login modes in their current order, which
    /// GetCurrentChannelModes sorts in place. Script, 100-player death match and party modes are
    /// removed, along with every mode id from HOLLOWIN_10 to ARMOR_KING inclusive.
    /// </summary>
    public void OnClickInfo() {
        if (GameManager.Get().channel.type == Constants.ChannelType.PLAZA) {
            GameManager.Get().showAlert(LocalizerUtility.Localized("NoInfoInPlazaChannel"), Panel_Alert.ButtonType.OKAY, null);
            return;
        }

        // Cells are added again by the Init callback below, so the old references are dropped
        // first.
        _modeCells.Clear();
        defaultPanel.SetActive(false);
        Utility.SetActive(gameInfoPanel, true);
        shopEffect.SetWaiting();

        _currentChannelModes = new List<int>();
        List<TMode> channelModes = GameManager.Get().loginResult.modes;
        for (int i = 0; i < channelModes.Count; i++) {
            _currentChannelModes.Add(channelModes[i].modeId);
        }
        _currentChannelModes.RemoveAll(mode => mode == (int)Constants.ModeID.SCRIPT || mode == (int)Constants.ModeID.DEATH_MATCH_100 || Constants.Mode.IsPartyMode(mode));
        _currentChannelModes.RemoveAll(mode => mode >= (int)Constants.ModeID.HOLLOWIN_10 && mode <= (int)Constants.ModeID.ARMOR_KING);

        if (background_n == null) {
            background_n = Utility.LoadResource<Texture2D>("Data/Sprites/ModeImages/roomlist_bar_a_n.png");
        }
        if (background_p == null) {
            background_p = Utility.LoadResource<Texture2D>("Data/Sprites/ModeImages/roomlist_bar_a_p.png");
        }

        infoScrollView.movement = UIScrollView.Movement.Vertical;
        // Called for each list item. The waiting count is taken from the public room entry whose
        // mode matches; if several match, the last one wins. For example, entries for modes 2 and
        // 5 with counts 4 and 9 give a mode-5 cell the label with 9.
        infoScrollView.Init(_currentChannelModes.Count, (item, idx) => {
            InfoModeCell cell = item.Target.GetComponent<InfoModeCell>();
            Utility.SetActive(cell, true);
            cell.scene = this;
            cell.cellIdx = idx;
            cell.modeID = _currentChannelModes[idx];

            int roomCount = 0;
            if (tPublicRooms != null && tPublicRooms.Count > 0) {
                for (int i = 0; i < tPublicRooms.Count; i++) {
                    if (tPublicRooms[i].mode == cell.modeID) {
                        roomCount = tPublicRooms[i].roomCount;
                    }
                }
            }

            cell.label.text = string.Format("{0} {1}{2}", LocalizerUtility.Localized("Waiting"), roomCount, LocalizerUtility.Localized("Count"));
            // The mode image path is built under the localized path prefix and cached through
            // GetTexture.
            cell.modeImage.mainTexture = GetTexture(string.Format("{0}ModeImage/info_mode_{1}.png", Localizer.LocalizingPath(), _currentChannelModes[idx]));
            cell.modeImage.MakePixelPerfect();
            cell.background.mainTexture = cell.modeID == selectedModeID ? background_p : background_n;
            cell.dragScrollView.scrollView = infoScrollView;
            _modeCells.Add(cell);
        }, false);

        // Selects the mode of the first cell the callback added, which fills the preview,
        // description and tutorial buttons.
        OnClickInfoCell(_modeCells[0].modeID);
    }

    /// <summary>
    /// Returns the cached texture for a path, or loads it and stores the result under that path.
    /// </summary>
    public Texture GetTexture(string textureName) {
        if (_textureCache.ContainsKey(textureName)) {
            return _textureCache[textureName];
        }
        Texture2D texture = Utility.LoadResource<Texture2D>(textureName);
        _textureCache.Add(textureName, texture);
        return texture;
    }

    /// <summary>
    /// Stores the chosen mode and repaints every cell background so only the matching cell uses the
    /// pressed texture. It then loads the localized title image and the screenshot for that mode
    /// id. When the mode resource exists, the info label gets level, user count and play time
    /// wrapped in NGUI color tags, and the description uses the key NewDescription_ followed by the
    /// mode id.
    /// </summary>
    public void OnClickInfoCell(int modeID) {
        selectedModeID = modeID;

        for (int i = 0; i < _modeCells.Count; i++) {
            InfoModeCell cell = _modeCells[i];
            cell.background.mainTexture = cell.modeID == selectedModeID ? background_p : background_n;
        }

        modeNameTexture.mainTexture = GetTexture(string.Format("{0}ModeImage/preview_mode_txt_{1}.png", Localizer.LocalizingPath(), selectedModeID));
        screenShot.mainTexture = GetTexture(string.Format("Data/Sprites/ModeImages/preview_mode_{0}.png", selectedModeID));

        ResourceGameMode gameMode = ResourceManager.Get().GetGameModeById(selectedModeID);
        if (gameMode != null) {
            gameInfoLabel.text = string.Format("{0}: [00aaff]{1}[-]\n{2}: [ffaa00]{3}[-]\n{4}: [00ff44]{5}[-]",
                LocalizerUtility.Localized("ReqLevel"), LocalizerUtility.Localized(gameMode.reqLevel),
                LocalizerUtility.Localized("ReqUser"), LocalizerUtility.Localized(gameMode.reqUserNum),
                LocalizerUtility.Localized("PlayTime"), LocalizerUtility.Localized(gameMode.playTime));
            descriptionLabel.text = LocalizerUtility.Localized(string.Format("NewDescription_{0}", gameMode.id));
        }

        // The tutorial button appears if either a cut scene or an in-game tutorial exists, but its
        // label only for an in-game tutorial.
        Utility.SetActive(tutorialButton, TutorialManager.Get().HasCutScene(modeID) || TutorialManager.Get().HasIngameTutorial(modeID));
        Utility.SetActive(tutorialLabel, TutorialManager.Get().HasIngameTutorial(modeID));
    }

    /// <summary>
    /// Starts a quick game of the selected mode by encoding it as room id -1000 minus the mode;
    /// mode 3 becomes -1003. All secret and custom flags are cleared. The raid mode goes through
    /// the raid check, and other modes go through the parameterless DoJoinRoom, which sends _maps
    /// as last set by joinRoom.
    /// </summary>
    public void OnClickInfoStart() {
        _roomID = -1000 - selectedModeID;
        _hasSecret = false;
        _ignoreSecret = false;
        _isCustom = false;

        if (selectedModeID == (int)Constants.ModeID.HOLLOWIN_RAID) {
            TryJoinHallowinRaid(false);
            return;
        }
        DoJoinRoom();
    }

    /// <summary>
    /// Returns to the default panel and rebuilds the room rows from the current list.
    /// </summary>
    public void OnClickInfoCancel() {
        defaultPanel.SetActive(true);
        Utility.SetActive(gameInfoPanel, false);
        refreshCells();
    }

    /// <summary>
    /// True when the player does not hold item 1013 or holds it without a valid period. Outside
    /// development mode the last watch time must also be -1 or older than videoAdvPeriod seconds.
    /// The stored time is treated as DateTime ticks, so with a period of 600 a watch 700 seconds
    /// ago allows another.
    /// </summary>
    public bool isCanWatchVideoAdv {
        get {
            bool canWatch = !GameManager.Get().myPlayer.hasItem(1013) || !GameManager.Get().myPlayer.hasValidItem(1013);
            if (Constants.DEVELOPMENT_MODE) {
                return canWatch;
            }
            long lastWatched = (long)GameManager.Get().lastVideoAdvWatchedTime;
            TimeSpan elapsed = new TimeSpan(DateTime.Now.Ticks - lastWatched);
            return canWatch && (lastWatched == -1 || elapsed.TotalSeconds > GameData.Get().videoAdvPeriod);
        }
    }

    /// <summary>
    /// Fills the player-limit popup with each limit followed by the localized people word and
    /// preselects the last entry, which also becomes the fallback. For limits {4, 6, 8} the items
    /// read 4, 6 and 8 with that word and 8 is the default.
    /// </summary>
    private void ReloadOption() {
        int[] limits = Constants.Mode.GetPlayerLimits(createSelectedMode);
        playerLimitList.items.Clear();
        for (int i = 0; i < limits.Length; i++) {
            playerLimitList.items.Add(string.Format("{0}{1}", limits[i], LocalizerUtility.Localized("People")));
        }
        playerLimitList.value = string.Format("{0}{1}", limits[limits.Length - 1], LocalizerUtility.Localized("People"));
        _defaultPlayerLimit = limits[limits.Length - 1];
    }

    /// <summary>
    /// Strips a fixed word from the channel name. If nothing is left, the label keeps its old text;
    /// otherwise the label and, when open, the change-channel panel show the stripped name.
    /// </summary>
    public void SetChannelLabel() {
        string channelName = GameManager.Get().channel.name.Replace("채널", string.Empty);
        if (!Utility.IsNullOrEmpty(channelName)) {
            channelLabel.text = channelName;
            if (Utility.IsActive(changeChannelPannel)) {
                changeChannelPannel.SetNowChannelLabel(channelName);
            }
        }
    }

    /// <summary>
    /// When the init scene has not been loaded yet, it switches to it and returns before the
    /// singleton or base setup. Otherwise it registers the instance, shows one-shot kick and ladder
    /// alerts, starts polling and builds the lobby.
    /// </summary>
    public override void Awake() {
		if (!GameManager.Get().isSceneInitLoaded) {
			UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Init");
			return;
		}

		_singleton = this;

		base.Awake();

		// Each flag is reset after its alert so the message appears only on the first lobby load
		// after the event.
		if (GameManager.Get().playerKicked) {
			GameManager.Get().showAlert(LocalizerUtility.Localized("KickedByRoom"), Panel_Alert.ButtonType.OKAY, null);
			GameManager.Get().playerKicked = false;
		}

		if (GameManager.Get().ladderInvalidated) {
			GameManager.Get().showAlert(LocalizerUtility.Localized("LadderInvalidated"), Panel_Alert.ButtonType.OKAY, null);
			GameManager.Get().ladderInvalidated = false;
		}

		// The polling coroutine sends its first GET_ROOMS request right away and then every five
		// seconds.
		StartCoroutine(LobbyInfoUpdate());

    Refresh();

    RefreshSocialIcons();
    #region new purchase module
    UnityIAPManager.Get().Initialize();
    #endregion

    // With the notice skipped, the ads are shown now; otherwise the notice scene is loaded after
    // LOGIN_RESULT.
    if (GameManager.Get().skipNotice)
    {
        AndroidManager.ShowIOSLineAD(true);
        AndroidManager.ShowBannerAd(true);
    }
    // A failed automatic store restore is only logged, so the lobby keeps loading.
    if (Constants.ONESTORE_RESTORE)
    {
        try
        {
            AndroidManager.RestoreOnestorePurchase();
        }
        catch (System.Exception)
        {
            Utility.Log("Auto Restore Failed");
        }
    }
    PlayBGM(GameData.Get().themeBGM);
		NGUITools.SetActive(roomsPanel.gameObject, true);

		RefreshLimitInfo();

    // 포스트박스 정보를 요청한다
    panelPostbox.RequestPosts();
    // The lab query's reply is LAB_QUERY_INFO_RESULT, which sets _tLab and updates the lab badge.
    RequestLabInfo();
    HandleCollectionInfo();
    CheckCubeSelect();

        Utility.SetActive(topBar, true);
        // The panel starts opened unless the stored preference is zero; RefreshHotTimeBtn reads
        // the same key to place the hot-time button.
        bool playerPanelOpened = PlayerPrefs.GetInt("PlayerPanelOpened", 1) > 0;
        playerPanel.Init(playerPanelOpened);

		// The info block sits above the oni sprite, capped at 110. A sprite height of 100 gives y
		// = 70, while a height of 200 gives 170, which is clamped to 110.
		int y = -30 + oniSprite.height;
		playerSimpleInfoTransform.localPosition = new Vector3(-220f,
															  Mathf.Min(y, 110));

        if (GameManager.Get().showSnow)
        {
            ShowBackgroundParticle(true);
        }

        // Each achievement button is shown only for its own account type value, 1 or 3.
        if (gpgsAchievementButton != null)
        {
            Utility.SetActive(gpgsAchievementButton, GameManager.Get().accountType == 1);
        }
        if (gamecenterAchievementButton != null)
        {
            Utility.SetActive(gamecenterAchievementButton, GameManager.Get().accountType == 3);
        }
        shopEffect.Play("ShopAnim");

        // The auto-login preference is set once the lobby is reached.
        PlayerPrefs.SetInt("USE_AUTOLOGIN", 1);
        ResourceManager.Get().LoadSpriteJsonAll();

        // Runs after all sprite definitions are loaded; ReleaseSprites does nothing in the plaza
        // channel.
        ReleaseSprites();

    }

	/// <summary>
	/// Joins a saved follow room only when the channel manager holds no delayed one. Otherwise the
	/// manager handles its delayed follow, so only one of the two joins runs. It then starts the
	/// channel move cooldown.
	/// </summary>
	private void Start() {
		base.Start();

        CheckFollowRoom();
		if (ChangeChannelManager.Get().hasDelayedFollowRoom)
		{
			ChangeChannelManager.Get().CheckFollowRoom();
		}
		ChangeChannelManager.Get().SetChannelMoveCoolTime();
	}

	/// <summary>
	/// Does nothing without a local player. Otherwise it redraws the avatar, top bar, create-room
	/// mode cells, player panel, name, medal, clan, tab visibility, anniversary button, channel
	/// label and hot-time button.
	/// </summary>
	private void Refresh() {
		MyPlayer player = GameManager.Get().myPlayer;

		if (player == null) return;

		RefreshAvatar();
		RefreshTopbar();
		RefreshCreateRoom();

		playerPanel.Reload();

		string nickname = Utility.NickColor(player.tplayer.@public.name, player.tplayer.@public.nameColor);

		nameLabel.text = string.Format("Lv. {0} {1}", player.tplayer.@public.level, nickname);

		medalSprite.atlas = DataManager.get().medalAtlas;
		// The medal sprite name is the level clamped to 1–100, so level 0 shows medal 1 and level
		// 150 shows medal 100.
		medalSprite.spriteName = Math.Min(100, Math.Max(1, player.tplayer.@public.level)) + "";
		medalSprite.MarkAsChanged();
		// The medal is placed just left of the name label's centred text, one unit past half its
		// width.
		medalSprite.transform.localPosition = new Vector3(-nameLabel.width / 2.0f - 1, 0f);

		bool hasClan = !string.IsNullOrEmpty(player.tplayer.@public.clanName);

		clanPlace.SetActive(hasClan);

		clanLabel.text = player.tplayer.@public.clanName;

		// The second tab is hidden for channel types 1 and 4 and for the plaza channel.
		Utility.SetActive(tabButtons[1], GameManager.Get().channel.type != 1 && GameManager.Get().channel.type != 4 && GameManager.Get().channel.type != Constants.ChannelType.PLAZA);

		anniversary4thBtn.SetActive(GameManager.Get().CurrentEvent == Constants.EventKey.EVENT_4TH_ANNIVERSARY);
		GameManager.Get().ShowGetEmblemAnimation();
		SetChannelLabel();

		RefreshHotTimeBtn();
	}

	/// <summary>
	/// Sets the oni and human sprites to their "down" animation from the avatar ids. It then reads
	/// avatarIDs slot 0 as the wing item and slot 2 as the aura item, where 0 or -1 means nothing
	/// is equipped.
	/// </summary>
	private void RefreshAvatar() {
		MyPlayer player = GameManager.Get().myPlayer;
		ResourceUnit oniUnit = ResourceManager.Get().getUnitByID(player.tplayer.@public.oniAvatarID);
		if (oniUnit != null) {
			oniSprite.resourceSprite = oniUnit.sprite;
			oniSprite.actionName = "down";
			oniSprite.Play(-1);
			oniSprite.MakePixelPerfect();
		}

		ResourceUnit humanUnit = ResourceManager.Get().getUnitByID(player.tplayer.@public.humanAvatarID);
		if (humanUnit != null) {
			humanSprite.resourceSprite = humanUnit.sprite;
			humanSprite.actionName = "down";
			humanSprite.Play(-1);
			humanSprite.MakePixelPerfect();
		}

        #region 장착된 아이템 표시
        List<int> avatarIDs = player.tplayer.@private.avatarIDs;
		
		if (avatarIDs.Count > 0)
		{
			// The wing is hidden first and only shown again when its item resolves, so an
			// unequipped or unknown wing stays hidden.
			Utility.SetActive(humanAvatarWing, false);		
			int wingID = avatarIDs[0];
			if (wingID != -1 && wingID != 0)
			{
				ResourceItem wingItem = ResourceManager.Get().getItemByID(wingID);
				if (wingItem != null)
				{
					humanAvatarWing.resourceSprite = wingItem.sprite;
					humanAvatarWing.actionName = "down";
					humanAvatarWing.Play(-1);
					humanAvatarWing.MakePixelPerfect();
					// The wing sits half the human sprite's height up, plus the unit's own wing
					// offset.
					humanAvatarWing.SetOriginPosition(new Vector3(0, humanSprite.bounds.height / 2.0f + humanUnit.wingOffsetMovingY, 0));
					Utility.SetActive(humanAvatarWing, true);
				}
			}

			// 후광
			int auraID = avatarIDs[2];
			if(humanAura != null)
			{
				// Any aura from an earlier refresh is destroyed before a new one is built, so only
				// one aura is attached to the human sprite.
				UnityEngine.Object.Destroy(humanAura);
			}

			if(auraID != -1 && auraID != 0)
			{
				ResourceItem auraItem = ResourceManager.Get().getItemByID(auraID);
				if (auraItem != null)
				{
					GameObject auraPrefab = Utility.LoadResource<GameObject>("Data/Sprites/Aura/" + auraItem.prefabName);
					humanAura = Instantiate(auraPrefab);
					humanAura.transform.SetParent(humanSprite.transform);
					humanAura.transform.localPosition = new Vector3(0, 2, 0);
					// The aura is scaled to two thirds and placed two units up under the human
					// sprite.
					humanAura.transform.localScale = Vector3.one * 2.0f / 3.0f;

					bool isFontAura = ResourceItem.IsFrontAura(humanAura.transform);
					// Each sprite renderer in the aura gets a UI2DSprite and a CloneSpriteRenderer
					// so it draws in the NGUI hierarchy. For a front aura the depth is one above
					// the human sprite so it draws on top.
					SpriteRenderer[] SpriteRenderers = humanAura.GetComponentsInChildren<SpriteRenderer>(true);
					for(int i=0; i<SpriteRenderers.Length; ++i)
					{
						GameObject child = SpriteRenderers[i].gameObject;
						UI2DSprite child2DSprite = child.AddComponent<UI2DSprite>();
						if(isFontAura)
						{
							child2DSprite.depth = humanSprite.ngui2DSprite.depth + 1;
						}
							child.AddComponent<CloneSpriteRenderer>();
					}
					// The aura is turned off and switched on after a frame, giving the added
					// components a frame before it shows.
					humanAura.gameObject.SetActive(false);					
					Utility.SetActiveAfterFrame(humanAura.gameObject, true);
				}
			}			
		}
        #endregion
    }

    /// <summary>
    /// The first social button is placed at (-2, 171). Outside the KOREA nation two social buttons
    /// are hidden and both achievement buttons move one interval left, to (-53, 171).
    /// </summary>
    private void RefreshSocialIcons() {
		Vector2 startPosition = new Vector2(-2, 171);
		Vector2 interval = new Vector2(51, 0);

        #region Facebook Set To Right
		socialFacebook.transform.localPosition = startPosition;
		Utility.SetActive(socialFacebook, true);
        #endregion
        #region Socials Set To Right
        if(Global.GlobalManager.Get().nation != Global.Nations.KOREA)
        {
            Utility.SetActive(socialKakaoStory, false);
            Utility.SetActive(socialNaverCafe, false);

            startPosition -= interval;
            gamecenterAchievementButton.transform.localPosition = startPosition;
            gpgsAchievementButton.transform.localPosition = startPosition;
        }
        #endregion

    }

    /// <summary>
    /// Rebuilds the create-room mode buttons from the sorted channel modes, destroying the previous
    /// cells first. The first button starts bright and the rest are dimmed to 0.25 grey. Clicking a
    /// button that SetCreateMode accepts dims every button of this build and brightens the clicked
    /// one.
    /// </summary>
    private void RefreshCreateRoom() {
		GetCurrentChannelModes();
		
		foreach (Transform child in modeGrid.transform) Destroy(child.gameObject);

        #region TextureList For Purge
        // These lists belong to one rebuild and are captured by every click handler made in it, so
        // a handler only touches buttons of its own build.
        List<UITexture> modeButtonImages = new List<UITexture>();
        List<UITexture> modeNameImages = new List<UITexture>();
        #endregion

        int index = 0;
		for (int i = 0, _i2 = _currentChannelModes.Count; i < _i2; i++) {
			// A copy declared inside the loop gives each click handler its own index; capturing
			// the shared counter would hand every handler its final value.
			int _i = index;
			GameObject newCell = NGUITools.AddChild(modeGrid.gameObject, modePrefab);
			InfoModeCell cell = newCell.GetComponent<InfoModeCell>();
			UITexture texture = cell.background;
            UITexture modeNameTexture = cell.modeNameImage;
            cell.dragScrollView.scrollView = modeScrollView;
			cell.eventTrigger.onClick.Add(new EventDelegate(() => {
				if (SetCreateMode(_i))
				{
                        int sameCount = 0;
						for (int k = 0; k < modeButtonImages.Count; k++)
						{
							UITexture buttons = modeButtonImages[k];
							UITexture names = modeNameImages[k];

							buttons.color = new Color(0.25f, 0.25f, 0.25f);
							names.color = new Color(0.25f, 0.25f, 0.25f);

							sameCount++;
						}

						texture.color = Color.white;
						modeNameTexture.color = Color.white;
				}
			}));

				texture.mainTexture = Utility.LoadResource<Texture2D>(String.Format("Data/Sprites/ModeImages/create_room_mode_{0}.png", _currentChannelModes[i]));
                /// mode buttons to list
                modeButtonImages.Add(texture);
                texture.color = (i == 0) ? Color.white : new Color(0.25f, 0.25f, 0.25f);

                modeNameTexture.mainTexture = Utility.LoadResource<Texture2D>(string.Format("{0}ModeImage/create_room_mode_txt_{1}.png", Localizer.LocalizingPath(), _currentChannelModes[i]));
                modeNameTexture.MakePixelPerfect();
                /// modename buttons to list
                modeNameImages.Add(modeNameTexture);
                modeNameTexture.color = (i == 0) ? Color.white : new Color(0.25f, 0.25f, 0.25f);
                
		        // Each mode cell shows the ticket frame that belongs to its mode.
		        cell.SetTicketFrame(_currentChannelModes[i]);

				NGUITools.SetActive(newCell, true);
				modes.Add(cell.button);
				index++;
			}
        // 모드의 크기에 맞게 조정
		modeScrollView.ResetPosition();
		modeScrollView.UpdatePosition();
		modeGrid.repositionNow = true;
    #region Mode Select Default selection
		// Tries to select the first mode by default. If the player's level is below that mode's
		// limit, an alert appears and the previous create mode stays selected.
		SetCreateMode(0);
    #endregion

  }

	/// <summary>
	/// Sorts the login mode list in place by its sort field, then copies the mode ids and removes
	/// script, 100-player death match and party modes. Because the sort changes the shared list,
	/// OnClickInfo sees the same order.
	/// </summary>
	private void GetCurrentChannelModes() {
		_currentChannelModes.Clear();

		List<TMode> channelModes = GameManager.Get().loginResult.modes;
		channelModes.Sort((a, b) => a.sort.CompareTo(b.sort));

		for (int i = 0; i < channelModes.Count; i++) {
			_currentChannelModes.Add(channelModes[i].modeId);
		}

		_currentChannelModes.RemoveAll(mode => mode == (int)Constants.ModeID.SCRIPT || mode == (int)Constants.ModeID.DEATH_MATCH_100 || Constants.Mode.IsPartyMode(mode));
	}

	/// <summary>
	/// Opens the cube popup when a saved cube exists whose item is not yet picked (pickedItemID
	/// -1). It offers the three stored item ids, each with a count of 3650. RESULT_SELECT_CUBE_SKIN
	/// clears cubeSave afterwards.
	/// </summary>
	private void CheckCubeSelect() {
		var cubesave = GameManager.Get().loginResult.cubeSave;
		if (cubesave != null && cubesave.pickedItemID == -1) {
			var popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Cube>(PopupManager.Type.Popup_Cube, false, true);
			if (popup != null) {
				var gainedItemsList = new List<GainedItems>();
				var idList = new List<int>();
				idList.Add(cubesave.itemID1);
				idList.Add(cubesave.itemID2);
				idList.Add(cubesave.itemID3);
				var countList = new List<int>();
				countList.Add(3650);
				countList.Add(3650);
				countList.Add(3650);
				gainedItemsList.Add(new GainedItems(idList, countList));
				popup.Initialize(gainedItemsList);
			}
		}
	}

    /// <summary>
    /// Loads the notice scene additively so the lobby stays loaded underneath.
    /// </summary>
    void ShowNotice()
    {
		SceneManager.LoadScene("Scene_Notice", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Sends an empty lab query; the reply is handled in the LAB_QUERY_INFO_RESULT case.
    /// </summary>
    void RequestLabInfo()
    {
        Packet packet = new Packet();
        packet.type = Packet.Type.LAB_QUERY_INFO;
        LabQueryInfo info = new LabQueryInfo();
        Utility.AppendValue(packet, info);
        ClientManager.SendPacket(packet);
    }
    /// <summary>
    /// Converts the server lab status to the client state and shows the lab badge only when
    /// research or an upgrade has ended.
    /// </summary>
    void HandleLabInfo()
    {
        Scene_Lab.State state = Scene_Lab.ConvertSStateToCState((Scene_Lab.State)_tLab.status);
        if(state == Scene_Lab.State.RESEARCH_END || state == Scene_Lab.State.UPGRADE_END)
        {
            Utility.SetActive(labChanged, true);
        }
        else
        {
            Utility.SetActive(labChanged, false);
        }
    }
    /// <summary>
    /// Below the collection level limit the badge is left unchanged; at or above it, the badge
    /// follows the collection scene's notice check.
    /// </summary>
    void HandleCollectionInfo()
    {
        if(GameManager.Get().myPlayer.tplayer.@public.level >= ResourceManager.Get().levelLimitInfo.collectionLevelLimit)
        Utility.SetActive(collectionChanged, Scene_Collection.DoesLobbyNoticeOn());
    }

    /// <summary>
    /// Refused in the plaza channel. Otherwise it shows only the create panel and fills a random
    /// name key from 1 up to 5. For example, a random value of 0.42 gives 3.1, truncated to 3,
    /// which reads the RoomName_3 text.
    /// </summary>
    public void OnClickCreateRoom()
    {
        if(GameManager.Get().channel.type == Constants.ChannelType.PLAZA)
        {
            GameManager.Get().showAlert(LocalizerUtility.Localized("NoCreateInPlazaChannel"), Panel_Alert.ButtonType.OKAY, null);
            return;
        }
		defaultPanel.SetActive(false);
		Utility.SetActive(roomsPanel, false);
		Utility.SetActive(publicJoinPanel, false);
		Utility.SetActive(createPanel, true);
		shopEffect.SetWaiting();

		createNameLabel.value = LocalizerUtility.Localized(string.Format("RoomName_{0}", (int)(UnityEngine.Random.value * 5 + 1)));
	}

	/// <summary>
	/// Closes the cafe popup and requires matching patch versions; answering YES (result 1) resets
	/// asset loading and returns to login. A pending tutorial is played with this method as its
	/// continuation. The raid mode goes through the raid check as a create, and every other mode is
	/// sent directly.
	/// </summary>
	public void OnPostCreateRoom() {
        if (Singleton<PopupManager>.Get().Contains(PopupManager.Type.Popup_Cafe))
        {
            Singleton<PopupManager>.Get().Close(PopupManager.Type.Popup_Cafe);
        }

		if (!AssetBundleManager.get().IsPatchVersionEqualsToServer())
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("PleaseGetPatchForIngame"), Panel_Alert.ButtonType.YES_NO,
			(alert, result) =>
			{
				if (result == 1)
				{
					AssetBundleManager.get().ResetLoad(true);
					SceneManager.LoadScene("Scene_Login");
				}
			}
			);
			return;
		}

    #region TutorialCutScene
    if (TutorialManager.Get().HaveToPlayTutorial(createSelectedMode))
    {
      TutorialManager.Get().PlayTutorial(panel_cutScene, createSelectedMode, OnPostCreateRoom);
      return;
    }
    #endregion

		if (createSelectedMode == (int)Constants.ModeID.HOLLOWIN_RAID)
		{
			TryJoinHallowinRaid(true);
		}
		else
		{
			SendPostCreateRoom();
		}
	}

	/// <summary>
	/// Turns the popup text back into a number by removing the localized people word, so "8" plus
	/// that word parses as 8. Unparseable text falls back to _defaultPlayerLimit. It sends
	/// CREATE_ROOM with the trimmed name and password and keeps the loading alert in loadingAlert
	/// for the result case to hide.
	/// </summary>
	void SendPostCreateRoom() {
		int playerLimit;

		var localized = LocalizerUtility.Localized("People");
		string value;
		if (Utility.IsNullOrEmpty(localized)) {
			value = playerLimitList.value;
		}
		else {
			value = playerLimitList.value.Replace(localized, string.Empty);
		}
		if (!int.TryParse(value, out playerLimit))
			playerLimit = _defaultPlayerLimit;

		Packet packet = new Packet();
		packet.type = Packet.Type.CREATE_ROOM;
		CreateRoom room = new CreateRoom();
		room.name = createNameLabel.value.Trim();
		room.secret = createPasswordLabel.value.Trim();
		room.mode = createSelectedMode;
		room.playerLimit = playerLimit;
		Utility.AppendValue(packet, room);
		ClientManager.SendPacket(packet);
		loadingAlert = GameManager.Get().showAlert(LocalizerUtility.Localized("CreatingRoom"), Panel_Alert.ButtonType.NONE, null);
	}

	/// <summary>
	/// Closes the create panel and restores the default panel and room list.
	/// </summary>
	public void OnCancelCreateRoom()
	{
        defaultPanel.SetActive(true);
		Utility.SetActive(roomsPanel, true);
		Utility.SetActive(createPanel, false);
		Utility.SetActive(publicJoinPanel, false);
	}

	public void OnClickLab()
    {
        AwesomeSceneManager.Get().Load("Scene_Lab");
    }

	/// <summary>
	/// Same patch-version gate as room creation; with matching versions it opens the shop with no
	/// preselected tab or item.
	/// </summary>
	public void OnClickShop()
	{
		if (!AssetBundleManager.get().IsPatchVersionEqualsToServer())
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("PleaseGetPatchForIngame"), Panel_Alert.ButtonType.YES_NO,
			(alert, result) =>
			{
				if (result == 1)
				{
					AssetBundleManager.get().ResetLoad(true);
					SceneManager.LoadScene("Scene_Login");
				}
			}
			);
			return;
		}

		AwesomeSceneManager.Get().LoadShop(-1, -1);
	}

	/// <summary>
	/// Refused on PC. The single sign-on token is URL-escaped before it is placed in the query
	/// string.
	/// </summary>
	public void OnClickSchool()
	{
		if (AndroidManager.isPC())
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("NotAllowedForPC"), Panel_Alert.ButtonType.OKAY, null);
			return;
		}
		
		LoginResult result = GameManager.Get().loginResult;
		string token = System.Uri.EscapeDataString(result.ssoToken);        // 인코딩하자!
		Application.OpenURL(String.Format("http://school.example/login?ssoToken={0}", token));
	}

	public void OnClickFriend()
	{
		AwesomeSceneManager.Get().Load("Scene_Friend");
	}

    /// <summary>
    /// Shows the required level in the alert when the player is below the collection limit.
    /// </summary>
    public void OnClickCollection()
    {
        if (GameManager.Get().myPlayer.tplayer.@public.level < ResourceManager.Get().levelLimitInfo.collectionLevelLimit)
        {
            GameManager.Get().showAlert(String.Format(LocalizerUtility.Localized("NeedProperLevel"), ResourceManager.Get().levelLimitInfo.collectionLevelLimit.ToString()), Panel_Alert.ButtonType.OKAY, null);
            return;
        }
        AwesomeSceneManager.Get().LoadCollection();
    }

    public void OnClickRanking()
	{
		AwesomeSceneManager.Get().Load("Scene_Ranking");
	}

	/// <summary>
	/// Same level gate as the collection, using the clan limit.
	/// </summary>
	public void OnClickClan() {
		if (GameManager.Get().myPlayer.tplayer.@public.level < ResourceManager.Get().levelLimitInfo.clanLevelLimit) {
			GameManager.Get().showAlert(String.Format(LocalizerUtility.Localized("NeedProperLevel"), ResourceManager.Get().levelLimitInfo.clanLevelLimit.ToString()), Panel_Alert.ButtonType.OKAY, null);
			return;

		}

		AwesomeSceneManager.Get().LoadClan();
	}

  /// <summary>
  /// The fast join row opens the public join panel. Ids missing from the latest server room list
  /// are ignored; any other room is joined with its own secret flag and mode.
  /// </summary>
  public void onClickRoomCell(long roomID, bool isCustom = false) {
		if (roomID == Constants.RoomJoinID.FAST_JOIN_ID) {
			OnClickPublicJoin();
			return;
		}

		TRoomStub room = getRoomByID(roomID);
		if (room == null) {
			return;
		}

        joinRoom(roomID, room.hasSecret, room.mode, false, isCustom);
	}
    /// <summary>
    /// Consumes the saved follow room once, clearing it before joining, unless the channel manager
    /// holds a delayed follow that Start passes to it instead.
    /// </summary>
    public void CheckFollowRoom() {
        FollowRoom follow = GameManager.Get().savedFollowRoom;
		if (follow != null && !ChangeChannelManager.Get().hasDelayedFollowRoom)
		{
			GameManager.Get().savedFollowRoom = null;
			joinRoom(follow.roomID, follow.hasSecret, follow.mode, follow.ignoreScret);
		}
	}

	/// <summary>
	/// Hides the top bar while the public join panel is open; OnClickPublicJoinCancel restores it
	/// and rebuilds the rows.
	/// </summary>
	private void OnClickPublicJoin() {
        defaultPanel.SetActive(false);
		publicJoinPanel.Open(this);

		Utility.SetActive(topBar, false);
		shopEffect.SetWaiting();
	}

    public void OnClickPublicJoinCancel()
    {
		defaultPanel.SetActive(true);
		Utility.SetActive(publicJoinPanel, false);
		Utility.SetActive(topBar, true);
       refreshCells();
	}

	/// <summary>
	/// Pending join state written by joinRoom and OnClickInfoStart and read later by DoJoinRoom,
	/// the password prompt and OnClickGoHalloweenRaid.
	/// </summary>
	private long _roomID;
	private string _roomName;   // 들어갈 방 이름 (만든 방: 만들기 창의 이름, 들어간 방: 방 목록의 이름)
	private bool _hasSecret;
	private bool _ignoreSecret;
	private bool _isCustom;
    private List<int> _maps;

    /// <summary>
    /// The clan row is handled first. A disabled clan room shows an alert. A clan member on a
    /// server other than the plaza server, outside the test server, is asked to switch and then
    /// joins the clan room. A member already on the plaza server falls through to a normal join. A
    /// non-member is offered the clan board link, and an alert is shown when that key has no
    /// translation.
    /// </summary>
    public void joinRoom(long roomID, bool hasSecret, int mode, bool ignoreSecret = false, bool isCustom = false, List<int> maps = null){
		MyPlayer player = GameManager.Get().myPlayer;
		if (roomID == Constants.RoomJoinID.CLAN_ROOM_ID) {
			if (player.hasClan) {
                if(!GameManager.Get().ClanRoomEnabled){
                    GameManager.Get().showAlert(LocalizerUtility.Localized("Ing"), Panel_Alert.ButtonType.OKAY, null);
			        return;               }
                if(GameManager.Get().channel.serverID != GameManager.Get().curPLAZAServer.id
                   && !GameManager.Get().IsTestServer()){
                    GameManager.Get().showAlert(LocalizerUtility.Localized("AlertSwitchClanChannel"),
                            Panel_Alert.ButtonType.YES_NO, (alert2, result2) =>
                    {
                        if (result2 == 1) {
                            JoinClanRoom();
                        } 
                    });
                    return;
                }
            } else {
                if(!GameManager.Get().ClanRoomEnabled){
                    GameManager.Get().showAlert(LocalizerUtility.Localized("Ing"), Panel_Alert.ButtonType.OKAY, null);
                    return;
                }
                GameManager.Get().showAlert(LocalizerUtility.Localized("AlertGotoClanBoard"),
                    Panel_Alert.ButtonType.YES_NO, (alert2, result2) =>
                {
                    if (result2 == 1)
                    {
                        if(LocalizerUtility.Localized("ClanBoardURL").Equals("ClanBoardURL"))
                        {
                            GameManager.Get().showAlert(LocalizerUtility.Localized("Ing"), Panel_Alert.ButtonType.OKAY, null);
                            return;
                        }
                        Application.OpenURL(LocalizerUtility.Localized("ClanBoardURL"));
                    }
                });
                return;
            }
		}

		// Stores the pending join before any prompt or cut scene so the later continuation sends
		// the right room.
		this._roomID = roomID;
		this._hasSecret = hasSecret;
		this._ignoreSecret = ignoreSecret;
		this._isCustom = isCustom;
        this._maps = maps;

		#region TutorialCutScene
		// The tutorial check uses the listed room's mode, and its continuation is the
		// parameterless DoJoinRoom. Without a listed room the tutorial is skipped and the passed
		// mode is used.
		TRoomStub stubForCheck = getRoomByID(roomID);
        if(stubForCheck != null && TutorialManager.Get().HaveToPlayTutorial(stubForCheck.mode))
        {
            TutorialManager.Get().PlayTutorial(panel_cutScene, stubForCheck.mode, DoJoinRoom);
            return;
        }    
        #endregion
        DoJoinRoom(stubForCheck, mode, maps);
	}

  /// <summary>
  /// Hides the cut scene. If the tutorial forced a BGM change, it sets bgmEnabled to the inverse of
  /// fxEnabled, restores the saved volume and resets both saved preferences to -1. It then shows
  /// the banner ad and replays the theme music.
  /// </summary>
  public void OnCutSceneFinished() {
    panel_cutScene.SetActive(false);
    if (TutorialManager.Get().forceChangeBGMState)
    {
        GameManager.Get().bgmEnabled = !GameManager.Get().fxEnabled;
        PlayerPrefs.SetInt("BGM_ONOFF_SAVE_FOR_CUTSCENE", -1);
        GameManager.Get().bgmVolume = PlayerPrefs.GetFloat("BGM_VOLUME_SAVE_FOR_CUTSCENE");
        PlayerPrefs.SetFloat("BGM_VOLUME_SAVE_FOR_CUTSCENE", -1f);
        PlayerPrefs.Save();
        TutorialManager.Get().forceChangeBGMState = false;
    }
    AndroidManager.ShowBannerAd(true);
    #region Music change Added
    PlayBGM(GameData.Get().themeBGM);
	  #endregion
  }
	/// <summary>
	/// Continuation after a tutorial. A secret room not bypassed opens the password prompt, a
	/// custom room opens its entry panel, and anything else sends the join with the stored _maps.
	/// This overload has no raid check.
	/// </summary>
	public void DoJoinRoom() {
		if (this._hasSecret && !this._ignoreSecret) {
            lastRoomID = this._roomID;
			ShowRoomPasswordInput();
		}
		else if (this._isCustom) {
            lastRoomID = this._roomID;
			ShowCustomRoomEnter(_roomID, _ignoreSecret);
		}
		else {
			sendJoinRoom(this._roomID, null, this._ignoreSecret, _maps);
		}
	}

	/// <summary>
	/// The mode comes from the listed room when there is one, otherwise from the caller. The raid
	/// mode goes through the raid check in both the password and the plain branch, and custom rooms
	/// go to their entry panel.
	/// </summary>
	public void DoJoinRoom(TRoomStub room, int mode, List<int> maps = null) {
		var roomMode = (room != null) ? room.mode : mode;
		
		if (this._hasSecret && !this._ignoreSecret) {
			lastRoomID = this._roomID;
						
			if (roomMode == (int)Constants.ModeID.HOLLOWIN_RAID)
			{
				TryJoinHallowinRaid(false);
				return;
			}
			
			ShowRoomPasswordInput();
		}
		else if (this._isCustom) {
			lastRoomID = this._roomID;
			ShowCustomRoomEnter(_roomID, _ignoreSecret);
		}
		else {
			if (roomMode == (int)Constants.ModeID.HOLLOWIN_RAID)
			{
				TryJoinHallowinRaid(false);
				return;
			}
			
			sendJoinRoom(this._roomID, null, this._ignoreSecret, maps);
		}
	}
    
	#region 할로윈 레이드 룸 입장 시도
	/// <summary>
	/// With a valid item 6010 it sends custom lobby event type 3 and records whether this was a
	/// create; the reply is handled in the CUSTOM_LOBBY_EVENT case. Without the item it shows the
	/// entrance panel.
	/// </summary>
	private void TryJoinHallowinRaid(bool isCreateRoom = false)
	{
		MyPlayer player = GameManager.Get().myPlayer;
		if (player == null)
		{
			return;
		}

		if (player.hasValidItem(6010))
		{
			Packet packet = new Packet();
			packet.type = Packet.Type.CUSTOM_LOBBY_EVENT;
			CustomLobbyEvent lobbyEvent = new CustomLobbyEvent();
			lobbyEvent.type = 3;
			Utility.AppendValue(packet, lobbyEvent);
			ClientManager.SendPacket(packet);
			createdRoom = isCreateRoom;
		}
		else
		{
			halloweenEntrancePanel.OnShow();
		}
	}
	#endregion

    /// <summary>
    /// Blocked with the same patch prompt when versions differ. Otherwise it shows the joining
    /// alert and sends JOIN_ROOM with the room id and invite flag. The map ids are copied in order,
    /// and the secret is set only when non-empty.
    /// </summary>
    public void sendJoinRoom(long roomID, string secret, bool byInvite = false, List<int> map = null) {

		if (!AssetBundleManager.get().IsPatchVersionEqualsToServer())
		{
            GameManager.Get().showAlert(LocalizerUtility.Localized("PleaseGetPatchForIngame"), Panel_Alert.ButtonType.YES_NO,
            (alert, result) =>
            {
                if (result == 1)
                {
                    AssetBundleManager.get().ResetLoad(true);
                    SceneManager.LoadScene("Scene_Login");
                }
            }
            );
            return;
		}

        loadingAlert = GameManager.Get().showAlert(LocalizerUtility.Localized("JoiningRoom"), Panel_Alert.ButtonType.NONE, null);
        Packet packet = new Packet();
        packet.type = Packet.Type.JOIN_ROOM;
        JoinRoom room = new JoinRoom();
        room.roomID = roomID;
        room.joinByInvite = byInvite;
		if (map != null)
		{
			for (int i = 0; i < map.Count; ++i)
			{
				room.map.Add(map[i]);
			}
		}

        if (!string.IsNullOrEmpty(secret)) room.secret = secret;

        Utility.AppendValue(packet, room);

        ClientManager.SendPacket(packet);
    }



    /// <summary>
    /// The prompt sends its text for lastRoomID, not _roomID, when YES (result 1) is pressed. The
    /// input field is focused so the player can type at once.
    /// </summary>
    private void ShowRoomPasswordInput() {
		var inputBox = GameManager.Get().showCustomAlert("Panel_PWInput_Alert", LocalizerUtility.L("PasswordPlease"),
			(alert, result) => {
				if (result == 1) {
					string text = ((Panel_Input_Alert)alert).text;
					sendJoinRoom(lastRoomID, text);
				}
			}, Panel_Alert.ButtonType.YES_NO);
        inputBox.titleLabel.text = LocalizerUtility.Localized("SecretRoomEnter");
        inputBox.okayButton.textLabel.text = LocalizerUtility.Localized("OK");
        inputBox.cancelButton.textLabel.text = LocalizerUtility.Localized("Cancel");
        Utility.Search(inputBox, "Input").GetComponent<UIInput>().isSelected = true;
	}

  private void ShowCustomRoomEnter(long roomID, bool byinvite) {
		customRoomEnterPanel.Show(this, roomID, byinvite);
  }

  // Update is called once per frame
  public override void LateUpdate() {
    base.LateUpdate();
  }

  /// <summary>
  /// Every five seconds it refreshes the server list while the channel panel is open, or requests
  /// rooms otherwise. It repeats for as long as the coroutine runs.
  /// </summary>
  private IEnumerator LobbyInfoUpdate() {
    while (true) {
      if (Utility.IsActive(changeChannelPannel))
      {
        ServerManager.Get().UpdateServerList(changeChannelPannel.RefreshServers);
      }
      else
      {
        SendGetRoomsPacket(false);
      }
      yield return new WaitForSeconds(5.0f);
    }
  }

  /// <summary>
  /// A server change drops the known list so the reply holds full stubs. Otherwise each known id is
  /// sent, cast to int, so the server can send shortened stubs that the result case fills in.
  /// </summary>
  public void SendGetRoomsPacket(bool serverChanged) {
    if (serverChanged) {
      trooms = null;
    }

    Packet packet = new Packet();
    packet.type = Packet.Type.GET_ROOMS;
    GetRooms rooms = new GetRooms();

    if (trooms != null) {
      for (int i = 0, _i2 = trooms.Count; i < _i2; i++) {
        rooms.oldRooms.Add((int)trooms[i].id);
      }
    }

    Utility.AppendValue(packet, rooms);
    ClientManager.SendPacket(packet);
  }

  /// <summary>
  /// Latest server room list, public-room counts per mode, the list last built for display, and
  /// whether the custom-only tab is selected.
  /// </summary>
  private List<TRoomStub> trooms;
  private List<TPublicRoom> tPublicRooms;
  private List<TRoomStub> roomList;
  private bool onlyShowCustom;

  /// <summary>
  /// Builds a stub for a fixed row. Every id except DUMMY_LOCK counts as default, which makes it
  /// sort ahead of normal rooms.
  /// </summary>
  private TRoomStub MakeDefaultRoomStub(int id) {
    TRoomStub t = new TRoomStub();
    t.id = id;
    t.isDefault = id != Constants.RoomJoinID.DUMMY_LOCK;
    return t;
  }

  /// <summary>
  /// Turns off the mode image, event border, edge, clan object, count label and difficulty label,
  /// then styles the row by its fixed id.
  /// </summary>
  private void MakeDefaultCell(RoomCell cell) {
    Utility.SetActive(cell.modeImage, false);
    cell.SetEvent(false);
    Utility.SetActiveNGUI(cell.vip, false);
    cell.ClanObject.SetActive(false);
    Utility.SetActive(cell.EventRoomCountLabel, false);
    if (cell.difficultyLabel != null)
    {
      Utility.SetActive(cell.difficultyLabel, false);
    }
    if (cell.roomID == Constants.RoomJoinID.CLAN_ROOM_ID) {
            HandleClanCell(cell);
        } else if (cell.roomID == Constants.RoomJoinID.FAST_JOIN_ID) {
            HandlePublicJoinCell(cell);
        } else if (cell.roomID == Constants.RoomJoinID.SINGLE_STORY) {
            HandleSingleStory(cell);
        } 
  }

    /// <summary>
    /// A clan member gets the clan bar, a 24-point green join label and the clan name. A non-member
    /// gets the dotted bar and a 16-point grey invitation to join a clan.
    /// </summary>
    private void HandleClanCell(RoomCell cell){
        MyPlayer player = GameManager.Get().myPlayer;
        cell.ClanObject.SetActive(player.hasClan);

        if (player.hasClan) {  
            cell.background.spriteName = CLAN_ROOM_SPRITE;                    
            cell.nameLabel.text = LocalizerUtility.Localized(CLAN_ROOM_JOIN);
            cell.nameLabel.fontSize = 24;
            cell.nameLabel.color = CLAN_ROOM_JOIN_FONT_COLOR;
            cell.ClanLabel.text = player.mTClan.name;
        } else {
            cell.background.spriteName = NOCLAN_ROOM_SPRITE;
            cell.nameLabel.text = LocalizerUtility.Localized(DO_JOIN_CLAN_ROOM);
            cell.nameLabel.fontSize = 16;
            cell.nameLabel.color = NO_CLAN_FONT_COLOR;
        }
    }

    /// <summary>
    /// The public join row uses the open bar and dark text, and its clan object is hidden when
    /// present.
    /// </summary>
    private void HandlePublicJoinCell(RoomCell cell){
        cell.nameLabel.text = LocalizerUtility.Localized(PUBLIC_JOIN);
        cell.background.spriteName = PUBLIC_ROOM_SPRITE;
        cell.nameLabel.color = PUBLIC_JOIN_FONT_COLOR;

        if (cell.ClanObject != null) {
            cell.ClanObject.SetActive(false);
        }
    }

    /// <summary>
    /// The single story row is labelled with the tutorial mode's name.
    /// </summary>
    private void HandleSingleStory(RoomCell cell){
        cell.nameLabel.text = Constants.Mode.GetModeName((int)Constants.ModeID.TUTORIAL);
        cell.background.spriteName = SINGLE_ROOM_SPRITE;
        cell.nameLabel.color = SINGLE_JOIN_FONT_COLOR;
        if (cell.ClanObject != null) {
            cell.ClanObject.SetActive(false);
        }
    }

	/// <summary>
	/// Styles an event row from the mode resource. A missing resource falls back to the no-limit
	/// bar, default colors, a shown border, edge and count, and an empty difficulty text.
	/// </summary>
	private void MakeEventCell(RoomCell cell, int mode, int roomCount)
	{
		ResourceGameMode rGameMode = ResourceManager.Get().GetGameModeById(mode);
		Utility.SetActive(cell.modeImage, false);
		cell.ClanObject.SetActive(false);
		cell.background.spriteName = rGameMode == null ? "m_event_nolimit_roomlist_bar" : rGameMode.eventListBar;
		cell.nameLabel.text = Constants.Mode.GetModeName(mode);
		cell.nameLabel.color = rGameMode == null ? ResourceGameMode.DEFAULT_EVENT_NAME_COLOR : rGameMode.eventNameFontColor;
		cell.SetEvent(rGameMode == null ? true : rGameMode.eventSetborder);
		Utility.SetActiveNGUI(cell.vip, rGameMode == null ? true : rGameMode.eventSetborder);
		cell.vip.spriteName = "pink_edge";
		Utility.SetActive(cell.EventRoomCountLabel, rGameMode == null ? true : rGameMode.isShowPublicRoomCount);
		// The count label uses a localized format with the room count as its argument.
		cell.EventRoomCountLabel.text = string.Format(LocalizerUtility.Localized(PUBLIC_ROOM_COUNT), roomCount);
		cell.EventRoomCountLabel.color = rGameMode == null ? ResourceGameMode.DEFAULT_EVENT_COUNT_COLOR : rGameMode.eventCountFontColor;
		Utility.SetActive(cell.difficultyLabel, true);
		cell.difficultyLabel.text = rGameMode == null ? "" : LocalizerUtility.Localized(rGameMode.difficultyString);
		cell.difficultyLabel.color = rGameMode == null ? ResourceGameMode.DEFAULT_EVENT_NAME_COLOR : rGameMode.difficultyFontColor;
	}

	/// <summary>
	/// The clan row is always added. Channel type 0 also adds fast join, single story and the
	/// locked dummy row.
	/// </summary>
	private void MakeDefaultCells(List<TRoomStub> roomList){
    roomList.Add(MakeDefaultRoomStub(Constants.RoomJoinID.CLAN_ROOM_ID));
        if (GameManager.Get().channel.type == 0)
        {
            roomList.Add(MakeDefaultRoomStub(Constants.RoomJoinID.FAST_JOIN_ID));
            roomList.Add(MakeDefaultRoomStub(Constants.RoomJoinID.SINGLE_STORY));
					roomList.Add(MakeDefaultRoomStub(Constants.RoomJoinID.DUMMY_LOCK));
				}
    }

    /// <summary>
    /// Rebuilds the displayed rows from trooms and does nothing while it is null. The custom tab
    /// keeps only script and 100-player death match rooms. Otherwise the fixed rows come first,
    /// followed by server rooms that pass the filters below.
    /// </summary>
    private void refreshCells() {
		    if (trooms == null){
          return;
        }

      roomList = new List<TRoomStub>();

        if(onlyShowCustom) {
            for (int i = 0, _i2 = trooms.Count; i < _i2; i++) {
                TRoomStub r = trooms[i];
                if (r.mode == (int)Constants.ModeID.SCRIPT || r.mode == (int)Constants.ModeID.DEATH_MATCH_100) {
                    roomList.Add(r);
                }
            }
        } else {
            int len = trooms.Count;
				    MakeDefaultCells(roomList);
				
            for(int i = 0 ; i < len ; i++){
                TRoomStub room = trooms[i];

                // Fixed ids are already added by MakeDefaultCells.
                if(Constants.RoomJoinID.isDefaultRoom((int)room.id)) {
    						continue;
					    }

    						// On servers with a negative id, SPEED_MAP1 rooms are added before the
    						// channel filter.
    						if (GameManager.Get().channel.serverID < 0 && room.mode == (int)Constants.ModeID.SPEED_MAP1)
    						{
    							roomList.Add(room);
    						}
    
    						// Channel type 0 keeps only event rooms and secret rooms.
    						if(GameManager.Get().channel.type == 0 && !room.isEvent && !room.hasSecret){
                continue;
                }


                    // Script, 100-player death match and party mode rooms are left out of the
                    // normal list.
                    if (room.mode != (int)Constants.ModeID.SCRIPT && room.mode != (int)(Constants.ModeID.DEATH_MATCH_100))
                    {
                    if (Constants.Mode.IsPartyMode(room.mode))
                        continue;

                        roomList.Add(room);
                    }
						}
				}

		// With nothing to show, the scroll view keeps its previous rows.
		if (roomList.Count == 0) return; 
        // Non-secret rows come before secret ones, then default before normal, event before normal
        // and VIP before normal. Secret pairs are then ordered by mode and the rest by id. For
        // example, two secret rooms with modes 5 and 3 sort as 3 then 5.
        roomList.Sort((a, b) => {
            int value = a.hasSecret.CompareTo(b.hasSecret);
            if (value != 0) return value;

            value = b.isDefault.CompareTo(a.isDefault);
            if (value != 0) return value;

            value = b.isEvent.CompareTo(a.isEvent);
					if (value != 0) return value;

					value = b.isVIP.CompareTo(a.isVIP);
					if (value != 0) return value;

					if(a.hasSecret && b.hasSecret)
					{
						return a.mode.CompareTo(b.mode);
					}

						return a.id.CompareTo(b.id);
        });

        // Builds each visible row. Default and event rooms use the fixed layout and the locked
        // dummy uses the secret layout. Only common rows are filled from the stub's name, players,
        // lock, edge and mode.
        roomsScrollView.Init(roomList.Count, (item, idx) => {
            GameObject obj = item.Target;
			RoomCellController cellController = obj.GetComponent<RoomCellController>();

			TRoomStub room = roomList[idx];
			int cellType = RoomCellController.CellType.COMMON;
			if (Constants.RoomJoinID.isDefaultRoom((int)room.id) || room.isEvent) {
				cellType = RoomCellController.CellType.FIXED;
			} else if (room.id == Constants.RoomJoinID.DUMMY_LOCK) {
				cellType = RoomCellController.CellType.SECRET;
			}
			cellController.Init(cellType);
			RoomCell cell = cellController.nowCell;

			cell.scene = this;
			cell.roomID = room.id;

      if (Constants.RoomJoinID.isDefaultRoom((int)room.id)) {
          MakeDefaultCell(cell);

      } else if (room.isEvent) {
          MakeEventCell(cell, room.mode, room.roomCount);
      } else if(cellType != RoomCellController.CellType.SECRET){
        UILabel roomName = cell.nameLabel;  
        UISprite background = cell.background; 
        UISprite locked = cell.locked; 
        UISprite vip = cell.vip; 
        UITexture modeImage = cell.modeImage; 
        UILabel voteLabel = cell.voteLabel; 
        UISprite recommend = cell.recommend;

				if (cell.difficultyLabel != null) {
					Utility.SetActive(cell.difficultyLabel, false);
				}

        Utility.SetActive(cell.modeImage, true);
				cell.voteCount = room.voteCount;

				cell.SetEvent(room.isEvent);
				cell.roomName = room.name;
				cell.masterName = room.originMasterName;
				cell.customRoomMasterName = room.customRoomMaster;
				cell.nowPlayers = room.players;
				cell.maxPlayers = room.maxPlayers;
        // Death match 100 rooms are marked custom, except the one with id -1013, and only custom
        // rows show the vote count and recommend mark.
        cell.isCustom = room.mode == (int)Constants.ModeID.DEATH_MATCH_100 && room.id != -1013L;

				roomName.text = room.name;
				Utility.SetActive(locked, room.hasSecret);
				Utility.SetActiveNGUI(vip, (room.isVIP || room.isEvent));
				vip.spriteName = room.isEvent ? "pink_edge" : "yellow_edge";

				ResourceGameMode rGameMode = ResourceManager.Get().GetGameModeById(room.mode);
				background.spriteName = rGameMode == null ? "m_roomlist_bar_a_n" : rGameMode.secretListBar;

				Utility.SetActiveNGUI(voteLabel, cell.isCustom);
				voteLabel.text = string.Format("{0}", room.voteCount);
				Utility.SetActiveNGUI(recommend, cell.isCustom);
				// The recommend mark moves 13 units left per extra vote digit: 5 votes keeps x at
				// 176, and 123 votes gives 150.
				recommend.transform.localPosition = new Vector3(176 - (voteLabel.text.Length - 1) * 13, recommend.transform.localPosition.y, recommend.transform.localPosition.z);

        // Plaza content, script and death match 100 rows show no mode image. Modes from
        // HOLLOWIN_10 to ARMOR_KING always show theirs. Other modes show an image only when listed
        // in _currentChannelModes, and the last loop step clears it when there was no match.
        if(Constants.Mode.IsPlazaContentsMode(room.mode) || room.mode == (int)Constants.ModeID.SCRIPT || room.mode == (int)Constants.ModeID.DEATH_MATCH_100) {
          modeImage.mainTexture = null;
        } else if(room.mode >= (int)Constants.ModeID.HOLLOWIN_10 && room.mode <= (int)Constants.ModeID.ARMOR_KING) {
          modeImage.mainTexture = Utility.LoadResource<Texture2D>(Localizer.LocalizingPath() + "ModeImage/lobby_mode_" + room.mode + ".png");
          modeImage.MakePixelPerfect();
        }
        else {
          for(int i = 0 ; i < _currentChannelModes.Count ; i++) {
            if(room.mode == _currentChannelModes[i]) {
              modeImage.mainTexture = Utility.LoadResource<Texture2D>(Localizer.LocalizingPath() + "ModeImage/lobby_mode_" + room.mode + ".png");
              modeImage.MakePixelPerfect();
              break;
            }
            if(i == _currentChannelModes.Count - 1) {
              modeImage.mainTexture = null;
            }
          }
        }

        // When max players is known, a grey suffix is added, for example "(3/8)", followed by " -
        // " and the master name if one is set.
        if (room.maxPlayers != 0) {
					if (string.IsNullOrEmpty(room.originMasterName)) {
						roomName.text += string.Format("[aaaaaa] ({0}/{1})[-]", room.players, room.maxPlayers);
					} else {
						roomName.text += string.Format("[aaaaaa] ({0}/{1}) - {2}[-]", room.players, room.maxPlayers, room.originMasterName);
					}
				}
			  }
        
        return;
        }, !_isFirstRefresh);

			_isFirstRefresh = false;
	}

	/// <summary>
	/// With the ladder excluded, the ladder body is hidden, every button state uses the plain
	/// sprite and the release handlers are cleared so pressing it does nothing. With custom rooms
	/// excluded, Tab2 is hidden and the tab line is shortened to 186 by 2.
	/// </summary>
	void RefreshLimitInfo() {
		#region Ladder Hide
		if (GameData.Get().ladderExcluded && ladderButton != null) {
			ladderButtonBody.SetActive(false);
			ladderButtonBackground.spriteName = "btn_n_b";
			ladderButton.GetComponent<UIImageButton>().normalSprite = "btn_n_b";
			ladderButton.GetComponent<UIImageButton>().hoverSprite = "btn_n_b";
			ladderButton.GetComponent<UIImageButton>().pressedSprite = "btn_n_b";
      ladderButton.GetComponent<UIImageButton>().disabledSprite = "btn_n_b";
			ladderButton.GetComponent<UIEventTrigger>().onRelease.Clear();
        }
        #endregion

        #region Custom Hide
        if (GameData.Get().customExcluded) {
			for (int i = 0; i < tabButtons.Length; i++) {
				if (tabButtons[i].name == "Tab2") {
					Utility.SetActive(tabButtons[i], false);
				}
			}
			tapLongLine.SetDimensions(186, 2);
		}
        #endregion

        #region CLAN LIMIT ICON
        // Clan, lab and collection icons show their locked sprite while the player's level is
        // below each limit.
        if (clanButton != null)
        {
            if (GameManager.Get().myPlayer.tplayer.@public.level < ResourceManager.Get().levelLimitInfo.clanLevelLimit)
            {
                clanButtonBackground.spriteName = "clan_icon_lock";
            }
            else
            {
                clanButtonBackground.spriteName = "clan_icon";
            }
        }
        if (labButton != null)
        {
            if (GameManager.Get().myPlayer.tplayer.@public.level < ResourceManager.Get().levelLimitInfo.labLevelLimit)
            {
                labButtonBackground.spriteName = "lab_icon_lock";
            }
            else
            {
                labButtonBackground.spriteName = "lab_icon";
            }
        }
        if (collectionButton != null)
        {
            if (GameManager.Get().myPlayer.tplayer.@public.level < ResourceManager.Get().levelLimitInfo.collectionLevelLimit)
            {
                collectionBackground.spriteName = "gallery_icon_lock";
            }
            else
            {
                collectionBackground.spriteName = "gallery_icon";
            }
        }
        #endregion
    }

 

  /// <summary>
  /// Linear search of the latest server list only, so fixed rows added for display are never found
  /// here.
  /// </summary>
  private TRoomStub getRoomByID(long id) {
    if (trooms == null) { return null; }

    for (int i = 0, _i2 = trooms.Count; i < _i2; i++) {
      TRoomStub sRoom = trooms[i];
		if (sRoom.id == id) return sRoom;
	}
	return null;
}

    /// <summary>
    /// Back is ignored while the one-button input popup is on top, and the base handler gets the
    /// next chance. Otherwise an exit dialog appears: result 1 logs out, disconnects and returns to
    /// login, and result 2 quits.
    /// </summary>
    public override void OnBack() {
        PopupBase topPopup = Singleton<PopupManager>.Get().Peak();
        if (topPopup != null && topPopup is Popup_Input_OneBtn) {
            return;
        }

        if (OnBackBase()) {
            return;
        }

        GameManager.Get().showCustomAlert("Panel_Exit_Alert", string.Empty, (alert, result) => {
            if (result == 1) {
                GameManager.Get().ShowLoadingAlert(LocalizerUtility.Localized("Logout_ing"));
                ClientManager.DisconnectInClient();
                if (Facebook.Unity.FB.IsLoggedIn) {
                    Facebook.Unity.FB.LogOut();
                }
                AwesomeSceneManager.Get().LoadLogin(true);
            } else if (result == 2) {
                Application.Quit();
            }
        }, Panel_Alert.ButtonType.YES_NO);
    }

	/// <summary>
	/// Returns false when there are no modes. An index past the end falls back to 0, so index 7
	/// with three modes selects the first. ESCAPE needs level 4 and ZOMBIE_BATTLE needs level 2,
	/// each refused with an alert; on success the mode is stored and the player limits are
	/// reloaded.
	/// </summary>
	public bool SetCreateMode(int idx) {
        if (_currentChannelModes.Count == 0)
        {
            return false;
        }
        if (_currentChannelModes.Count <= idx)
        {
            idx = 0;
        }
		int mode = _currentChannelModes[idx];
		MyPlayer player = GameManager.Get().myPlayer;
		if (mode == (int)Constants.ModeID.ESCAPE) {
			if (player.tplayer.@public.level < 4) {
				GameManager.Get().showAlert(LocalizerUtility.Localized("Mode1Limit"), Panel_Alert.ButtonType.OKAY, null);
				return false;
			}
		} else if (mode == (int)Constants.ModeID.ZOMBIE_BATTLE) {
			if (player.tplayer.@public.level < 2) {
				GameManager.Get().showAlert(LocalizerUtility.Localized("Mode2Limit"), Panel_Alert.ButtonType.OKAY, null);
				return false;
			}
        }

        createSelectedMode = mode;
		ReloadOption();

        return true;
    }

    public void onClickSetting() {
        AwesomeSceneManager.Get().Load("Scene_Setting");
    }

	/// <summary>
	/// Asks first, and on YES opens the external story page and logs a viral analytics event.
	/// </summary>
	public void onClickKakaoStory()
	{
		GameManager.Get().showAlert(LocalizerUtility.Localized("AlertKakaoStory2"),
				Panel_Alert.ButtonType.YES_NO,
				(alert, result) =>
				{
					if (result == 1)
					{
						Application.OpenURL("https://story.kakao.com/ch/zombieschool/app");
		                GoogleAnalytics.instance.LogEvent("Viral", "KakaoStory(Coupon)");
					}
				}
			);
	}

    bool kakaoStoryShared = false;

    /// <summary>
    /// While kakaoStoryShared is set, every focus change, gained or lost, sends a JOIN_EVENT with
    /// the device identifier.
    /// </summary>
    public override void OnApplicationFocus(bool focus)
    {
        base.OnApplicationFocus(focus);

        if (kakaoStoryShared)
        {
            Packet packet = new Packet();
            packet.type = Packet.Type.JOIN_EVENT;
            JoinEvent input = new JoinEvent();
            input.name = "kakaostory";
            input.deviceID = AndroidManager.GenerateDeviceUniqueIdentifier(false);
            Utility.AppendValue(packet, input);
            ClientManager.SendPacket(packet);
        }
    }

    public void OnClickMyLadder()
    {
        Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Ladder>(PopupManager.Type.Popup_Ladder);
    }
    public void onClickCamera() {
        AndroidManager.openApp("net.galtavan.aooni.camera");
    }
    /// <summary>
    /// Highlights the tab whose LobbyTabCell index matches, switches to the custom-only list for
    /// index 1, resets the scroll position and rebuilds the rows.
    /// </summary>
    public void OnClickTab(int idx) {

    for (int i = 0; i < tabButtons.Length; i++)
    {
       LobbyTabCell cell = tabButtons[i].GetComponent<LobbyTabCell>();
          if (cell.index == idx)
          {
              cell.background.spriteName = "list_tap_a_p";
          }
          else
          {
              cell.background.spriteName = "list_tap_a_n";
          }
    }


		onlyShowCustom = idx == 1;

		roomsScrollView.ResetPosition();
		refreshCells();
    }

    /// <summary>
    /// Hides the banner ad and every other panel while the challenge panel is open.
    /// </summary>
    public void OnClickChallenge()
    {
        AndroidManager.ShowBannerAd(false);
        defaultPanel.SetActive(false);
        Utility.SetActive(roomsPanel, false);
        Utility.SetActive(publicJoinPanel, false);
        Utility.SetActive(challengePanel, true);
        challengePanel.Initialize();
        shopEffect.SetWaiting();
    }

    /// <summary>
    /// Restores the ad and the default panels and reapplies the level-limit icons.
    /// </summary>
    public void OnCancelChallenge()
    {
        AndroidManager.ShowBannerAd(true);
        defaultPanel.SetActive(true);
        Utility.SetActive(roomsPanel, true);
        Utility.SetActive(challengePanel, false);
        Utility.SetActive(publicJoinPanel, false);
        RefreshLimitInfo();
    }

    public void OnClickPostbox()
    {
        Utility.SetActive(panelPostbox, true);
        panelPostbox.Initialize();
    }

    public void OnClickSoicalKakao()
    {
        Application.OpenURL("https://story.kakao.com/ch/zombieschool/app");
        GoogleAnalytics.instance.LogEvent("Viral", "KakaoStory(Coupon)");
    }

    /// <summary>
    /// Uses the localized page address and falls back to a fixed page when the translation is
    /// empty.
    /// </summary>
    public void OnClickSocialFacebook()
    {
        string localizedUrl = LocalizerUtility.Localized("FacebookURL");
        Application.OpenURL(Utility.IsNullOrEmpty(localizedUrl) ? "https://www.facebook.com/ExampleGameStudio" : localizedUrl);
    }

    /// <summary>
    /// Sends a JOIN_EVENT with fixed test values.
    /// </summary>
    public override void doTest() {
	// * join event
      	Packet packet = new Packet {
              type = Packet.Type.JOIN_EVENT
          };
			  JoinEvent joinEvent = new JoinEvent();
			joinEvent.name = "com.taltarel.melbevex";
			joinEvent.deviceID = "test-deviceID-1";
            Utility.AppendValue(packet, joinEvent);
            ClientManager.SendPacket(packet);
    }
    /// <summary>
    /// Clears the instance so Get returns null once the lobby is gone.
    /// </summary>
    void OnDestroy() {
        base.OnDestroy();
        _singleton = null;
    }

    public void OnClickGPGSAchievement()
    {
        GooglePlayManager.Get().ShowAchievements();
    }

        public void OnClickGameCenterAchievement()
        {
            GameCenterManager.Get().ShowAchievements();
        }

    public static Scene_Lobby Get() {
        return _singleton;
    }


    /// <summary>
    /// An in-game tutorial takes priority over a cut scene; with neither, a not-yet-available alert
    /// is shown.
    /// </summary>
    private void OnClickCutSceneBtn()
    {
        if(TutorialManager.Get().HasIngameTutorial(selectedModeID))
        {
            TutorialManager.Get().PlayIngameTutorial(selectedModeID);
        }
        else if (TutorialManager.Get().HasCutScene(selectedModeID))
        {
            TutorialManager.Get().ShowCutScene(panel_cutScene, selectedModeID);
        }
        else
        {
            GameManager.Get().showAlert(LocalizerUtility.Localized("Ing"), Panel_Alert.ButtonType.OKAY, null);
        }
    }

    public void OnClickLevelLimitIconBtn(int needLevel)
    {
        GameManager.Get().showAlert(String.Format(LocalizerUtility.Localized("NeedProperLevel"), needLevel), Panel_Alert.ButtonType.OKAY, null);
    }

    /// <summary>
    /// Opening the channel panel is allowed only once the move cooldown has dropped below zero.
    /// </summary>
    public void OnClickChannelChangeBtn()
    {
        if (ChangeChannelManager.channelMoveCoolTime < 0f)
        {
            changeChannelPannel.show(this);
        }
        else
        {
            Singleton<PopupManager>.Get().ShowOneBtnAlert(LocalizerUtility.Localized("ChangeChannelCoolTimeAlert"));
        }
    }
    public void OnClick3rdAnnivBtn()
    {
        Utility.SetActive(annivPanel, true);
    }
    public void OnClick4thAnnivBtn()
    {
        Utility.SetActive(Anniv4thPannel, true);
    }

    #region Hot Time
    /// <summary>
    /// 핫타임 버튼 활성화 체크
    /// </summary>
    public void RefreshHotTimeBtn()
    {
        Utility.SetActive(hotTimeButton, GameManager.Get().DuringHotTime());
        hotTimeButton.transform.localPosition = new Vector3(PlayerPrefs.GetInt("PlayerPanelOpened", 1) > 0 ? -70 : -120, 400);
        if (Utility.IsActive(hotTimeButton))
        {
            hotTimeButton.mainTexture = Utility.LoadResource<Texture2D>(GlobalUtility.GlobalAssetFullName("ETC/hottime_icon.png"));
            hotTimeButtonEffect.Play("HotTimeAnim");
        }
    }
    /// <summary>
    /// 핫타임 정보 오픈
    /// </summary>
    public void OnClickHotTimeBtn()
    {
        if (!GameManager.Get().DuringHotTime())
        {
            RefreshHotTimeBtn();
            return;
        }
        hotTimePanel.Show();
    }
    #endregion
	public void OnClickGoHalloweenShop()
	{
		AwesomeSceneManager.Get().LoadShop(5, 0);
	}

	/// <summary>
	/// Continues a raid attempt once it is allowed. A create sends the stored create request, a
	/// secret room opens the password prompt, and otherwise the pending room is joined with the
	/// stored invite flag.
	/// </summary>
	public void OnClickGoHalloweenRaid()
	{
		if (createdRoom)
		{
			SendPostCreateRoom();
		}
		else if (_hasSecret)
		{
			ShowRoomPasswordInput();
		}
		else
		{
			sendJoinRoom(_roomID, null, _ignoreSecret);
		}
	}

	/// <summary>
	/// All whitespace is removed from the typed name, so " a b " becomes "ab". An empty result
	/// reopens the prompt; otherwise the name is stored and NAME_CHECK is sent with type 1.
	/// </summary>
	public void ShowBadNameChangePopup()
	{
		Popup_Input_OneBtn.Show(LocalizerUtility.Localized("AlertRenameContentLobby"), nickname =>
		{
			nickname = Regex.Replace(nickname, "\\s+", string.Empty);
			if (nickname.Length < 1)
			{
				ShowBadNameChangePopup();
				return;
			}
			nameToChange = nickname;
			ClientManager.SendPacket(Packet.Type.NAME_CHECK, new NameCheck { name = nickname, type = 1 });
		}, LocalizerUtility.Localized("AlertRenameTitle"), null);
	}

	/// <summary>
	/// Unit sprites are released everywhere except the plaza channel.
	/// </summary>
	public void ReleaseSprites()
    {
        if (GameManager.Get().channel.type == Constants.ChannelType.PLAZA)
        {
            return;
        }
        ResourceManager.Get().ReleaseUnitSprites();
	}

}
