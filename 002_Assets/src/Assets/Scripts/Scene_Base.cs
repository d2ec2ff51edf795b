using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

using ChattingType = ChattingManager.Type;
using sylefen;

using pt = sylefen.Packet.Type;

#if !SINGLEGAME
using ProtoBuf;
#endif
public enum FollowRoomType
{
    ID,
    TYPE
}
public class Scene_Base : MonoBehaviour, EventListener
{
    [SerializeField]
    protected Canvas _canvas;

    protected static List<Packet> WAITING_PACKETS = new List<Packet>();

    protected bool gatheringPackets = false;
    protected static bool socketDisconnected =false;
    protected static bool gotPushToken = false;

    protected static List<string> needToUnload = new List<string>();

    private Queue<Alert> alertQueue = new Queue<Alert>();

    private static Scene_Base _currentForegroundScene = null;

    [HideInInspector]
    public Panel_Alert loadingAlert = null;

    private static Dictionary<UnityEngine.SceneManagement.Scene, Scene_Base> _sceneDict = new Dictionary<UnityEngine.SceneManagement.Scene, Scene_Base>();

    private bool _isApplicationFocused;
    private const string CONNECTED_BY_OTHER_DEVICE = "ConnectedByOtherDevice";
    public bool IsApplcationFocused
    {
        get { return _isApplicationFocused; }
    }
    public Canvas canvas
    {
        get { return _canvas; }
    }
    public bool isLoading()
    {
        return loadingAlert != null && loadingAlert.gameObject != null && loadingAlert.gameObject.activeSelf;
    }

    public virtual void Awake()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (!(this is Scene_Login) && ClientManager.Get().disconnectInClient) {
            HandleLoginedOtherDevice();
        }

        if (SceneManager.sceneCount == 1)
        {
            GameManager.Get().root = GetComponent<UIPanel>();
            GameManager.Get().currentScene = this;
        }
        _currentForegroundScene = this;

        var scene = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
        if (!_sceneDict.ContainsKey(scene))
        {
            _sceneDict.Add(scene, this);
        }

        Singleton<PopupManager>.Get().ClearNullPopups();

        if (SceneManager.sceneCount == 1)
        {
            ClientManager.Get().AddListener(this);
            GameManager.Get().addListener(this);
        }
        
        if (GoogleAnalytics.instance)
            GoogleAnalytics.instance.LogScreen(Application.loadedLevelName);

        if (Constants.Scene.IsUGUIScene(GameManager.Get().currentScene))
            _canvas = GetComponent<Canvas>();

        if (needToUnload.Count > 0)
            AssetBundleManager.@get().UnloadAssets(needToUnload, false);
        needToUnload.Clear();

        {
            var width = Screen.width;
            var height = Screen.height;
            var ratio = width / (float)height;
            if (ratio <= 4f / 3f)
            {
                var uiRoot = GetComponent<UIRoot>();
                if (uiRoot != null)
                {
                    uiRoot.maximumHeight = height;
                    uiRoot.manualHeight = height;
                }
            }
        }

        if (AwesomeSceneManager.Get() != null && AwesomeSceneManager.Get().listAssetBundles != null && AwesomeSceneManager.Get().listAssetBundles.Count > 0)
        {
            AssetBundleManager.@get().UnloadAll(AwesomeSceneManager.Get().listAssetBundles,false,GameData.Get().unloadMapsAtSceneSwtich);
            AwesomeSceneManager.Get().listAssetBundles.Clear();
        }

        SendSceneChangePacket();

        ResourceManager.Get().ReleaseUnusedAssets();
    }

    public virtual void Start()
    {
        if (!(this is Scene_Login) && ClientManager.Get().disconnectInClient) {
            HandleLoginedOtherDevice();
        }

        for (int i = 0; i < WAITING_PACKETS.Count; ++i)		{			Packet packet = WAITING_PACKETS[i];			handleEvent(new GameEvent(GameEventType.SOCKET_GOT_PACKET, packet));		}		WAITING_PACKETS.Clear();
    }

    public virtual void OnDestroy()
    {
        ClientManager.Get().RemoveListener(this);
        GameManager.Get().removeListener(this);
    }

    public virtual void LateUpdate()
    {
        ClientManager.Get().LateUpdate();
        if (socketDisconnected)
        {
            socketDisconnected = false;
            WAITING_PACKETS.Clear();
            if (!ClientManager.Get().disconnectInClient && !ChangeChannelManager.Get().isChangeChannel)
            {
                gatheringPackets = true;
                if (Application.loadedLevelName != "Scene_Login")
                {
                    if (this is Scene_Game)
                        Scene_Game.Get().SetController(false);
                    var popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_OneBtn>(PopupManager.Type.Popup_OneBtn, true, true);
                    if (popup != null)
                    {
                        popup.Initialize(LocalizerUtility.Localized("SocketDisconnected"), () =>
                        {
                            AwesomeSceneManager.Get().LoadLogin(true);
                        }, null, null);
                    }
                }
            }
        }

        if (Constants.DEVELOPMENT_MODE && Input.GetKey(KeyCode.LeftCommand))
        {
            if (Input.GetKey(KeyCode.K))
                Global.GlobalManager.Get().nation = Global.Nations.KOREA;
            if (Input.GetKey(KeyCode.T))
                Global.GlobalManager.Get().nation = Global.Nations.TAIWAN;
            if (Input.GetKey(KeyCode.E))
                Global.GlobalManager.Get().nation = Global.Nations.USA;

            if (Input.GetKeyDown(KeyCode.F1))
                Screen.SetResolution(800, 480, false);
            if (Input.GetKeyDown(KeyCode.F2))
                Screen.SetResolution(1280, 720, false);
            if (Input.GetKeyDown(KeyCode.F3))
                Screen.SetResolution(1920, 1080, false);
            if (Input.GetKeyDown(KeyCode.F4))
                Screen.SetResolution(2560, 1440, false);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
            OnBack();
        if (alertQueue.Count > 0 && CanShowAlert())
        {
            while (alertQueue.Count > 0)
            {
                Alert ll = alertQueue.Dequeue();
                HandleAlert(ll);
            }
        }
        ChangeChannelManager.channelMoveCoolTime -= Time.deltaTime;
        if (ChangeChannelManager.channelMoveCoolTime < -1.0f)
            ChangeChannelManager.channelMoveCoolTime = -1.0f;
        if (_currentForegroundScene == null)
        {
            var temp = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
            _currentForegroundScene = _sceneDict[temp];
        }
    }

    public virtual void OnBack()
    {
    }

    protected bool OnBackBase()
    {
        if (_currentForegroundScene != this)
            return true;
        var loading = Singleton<PopupManager>.Get().Contains(PopupManager.Type.Popup_Loading);
        if (loading)
            return true;
        if (Singleton<PopupManager>.Get().Contains(PopupManager.Type.Popup_Cube))
            return true;

        if (AwesomeSceneManager.Get().isLoading)
            return true;

        return GameManager.Get().hidePopup();
    }

    private bool CanShowAlert()
    {
        if (this is Scene_Notice)
            return false;
        var scene = this as Scene_Game;
        if (scene != null && scene.duringCredits)
            return false;
        return true;
    }

    public virtual void handleEvent(GameEvent e)
    {
        var gasOpened = Singleton<PopupManager>.Get().Contains(PopupManager.Type.Popup_Gas);
        if (e.type == GameEventType.FOLLOW_ROOM)
        {
            if (Application.loadedLevelName == "Scene_Game")
                return;
            FollowRoom fr = e.args[0] as FollowRoom;
            GameManager.Get().savedFollowRoom = fr;
            if (GameManager.Get().channel != null && fr.serverID == GameManager.Get().channel.serverID)
            {
                AwesomeSceneManager.Get().LoadLobby(false);
            }
            else
            {
                ChangeChannelManager.Get().CheckFollowRoom(false);
            }
        }
        else if (e.type == GameEventType.SOCKET_DISCONNECTED)
        {
            socketDisconnected = true;
        }
        else if (e.type == GameEventType.SOCKET_GOT_PACKET)
        {
            Packet packet = e.args[0] as Packet;
            if (gatheringPackets)
            {
                WAITING_PACKETS.Add(packet);
            }
            else if (packet.type == pt.PLAYER_UPDATED)
            {
                PlayerUpdated ll = packet.GetExtensible<PlayerUpdated>();
                try
                {
                    GameManager.Get().myPlayer.tplayer = ll.player;
                }
                catch (Exception e1)
                {
                    Utility.Log(e1);
                    Utility.Log("GameManager.Get().myplayer = " + GameManager.Get().myPlayer);
                    Utility.Log("ll.player = " + ll.player);
                }
            }
            else if (packet.type == pt.UPDATED_GAME_OPTIONS)
            {
                UpdatedGameOptions ugo = packet.GetExtensible<UpdatedGameOptions>();
                GameManager.Get().gameOptions = ugo.options;
            }
            else if (packet.type == pt.ALERT)
            {
                Alert ll = packet.GetExtensible<Alert>();
                if (CanShowAlert())
                {
                    HandleAlert(ll);
                }
                else
                {
                    alertQueue.Enqueue(ll);
                }
            }
            else if (packet.type == pt.GET_FRIENDS_RESULT)
            {
                GetFriendsResult ll = packet.GetExtensible<GetFriendsResult>();
                if (LMPacketResult.isSuccess(ll.status))
                {
                    GameManager.Get().myPlayer.handleGetFriendsResult(ll);
                }
            }
            else if (packet.type == pt.SEND_INVITE_ROOM_RESULT)
            {
                SendInviteRoomResult ll = packet.GetExtensible<SendInviteRoomResult>();
                GameManager.Get().showAlert(ll.message, Panel_Alert.ButtonType.OKAY, null);
            }
            else if (packet.type == pt.GET_EMBLEM_ALERT)
            {
                GetEmblemAlert ll = packet.GetExtensible<GetEmblemAlert>();
                for (int i = 0; i < ll.emblemIDs.Count; ++i)
                    GameManager.Get().AddEmblemQueue(ll.emblemIDs[i]);
            }
            else if (packet.type == pt.SAY)
            {
                Say ll = packet.GetExtensible<Say>();
                if (ll.unitID != 0 && ll.unitID != -1 && Utility.IsNullOrEmpty(ll.unitName))
                    return;
                string text;
                if (ll.type == 5)
                {
                    text = ll.text;
                } else
                {
                    text = Utility.IsNullOrEmpty(ll.unitName) ? ll.text : string.Format("{0}[/b][/i][/u][/s][/sup]: {1}", ll.unitName, ll.text);
                }
                if (ll.unitID == -1)
                    text = Utility.escapeNGUISymbols(text);
                var temp = new ChatObject(text, new Color((float)((ll.color >> 16) & 0xFF) / 255.0f, (float)((ll.color >> 8) & 0xFF) / 255.0f, (float)((ll.color) & 0xFF) / 255.0f), (ChattingManager.Type)ll.type, ll.unitName);
                if (ll.type != 4)
                {
                    var report = new ReportChat(ll.unitName, ll.text, ll.playerID, (ChattingManager.Type)ll.type, Utility.GetNowTimeInServer());
                    if (ChattingManager.Get() != null)
                    {
                        ChattingManager.Get().AddReportChat(report);
                    }
                    else if (report.type != ChattingManager.Type.System)
                    {
                        GameManager.Get().reportChatObjects.Add(report);
                    }
                }
                if (ChattingManager.Get() != null)
                {
                    ChattingManager.Get().AddChat(temp);
                }
                else
                {
                    GameManager.Get().chatObjects.Add(temp);
                }
            }
            else if (packet.type == pt.CHAT_REPORT_RESULT)
            {
                var result = packet.GetExtensible<ChatReportResult>();
                if (!LMPacketResult.isSuccess(result.status))
                {
                    GameManager.Get().showAlert(result.message, Panel_Alert.ButtonType.OKAY, null);
                }
                else
                {
                    GameManager.Get().showAlert(LocalizerUtility.Localized("Report_Success"), Panel_Alert.ButtonType.OKAY, null);
                    ++GameManager.Get().ChatReportCount;
                }
            }
            else if (packet.type == pt.FOLLOW_FRIEND_RESULT)
            {
                var result = packet.GetExtensible<FollowFriendResult>();
                hideLoadingAlert();
                if (LMPacketResult.isSuccess(result.status))
                {
                    GameManager.Get().savedFollowRoom = new FollowRoom(GameManager.Get().channel.serverID, result.roomID, result.mode, false, result.hasSecret);
                    AwesomeSceneManager.Get().LoadLobby(false);
                }
                else
                {
                    GameManager.Get().showAlert(result.message, Panel_Alert.ButtonType.OKAY, null);
                }
            }
            else if (packet.type == pt.DUPLICATE_LOGIN)
            {
                HandleLoginedOtherDevice();

            }
            else if (packet.type == pt.RESULT_XIGNCODE_SEED)
            {
                var result = packet.GetExtensible<ResultXigncodeSeed>();
                AndroidManager.RequestXignCodeCheck(result.seed);
            }
            else if(packet.type == pt.GET_ALL_WHISPER_BLOCK_RESULT)
            {
                var result = packet.GetExtensible<GetAllWhisperBlockResult>();
                for(int i = 0; i < result.names.Count; ++i) {
                    WhisperBlockManager.@get().AddBlockPlayer(result.names[i], result.levels[i]);
                }
            }
            else if(packet.type == pt.GIFT_ITEM_RESULT)
            {
                if (gasOpened)
                {
                    return;
                }
                
                Singleton<PopupManager>.Get().CloseLoading();

                var result = packet.GetExtensible<GiftItemResult>();
                if (result.status == 0)
                {
                    GameManager.Get().ClearGasEventValue(result.itemID);
                    if (Constants.ONESTORE) {
                        GameManager.Get().ConsumeOnestoreCashPurchaseStack();
                    } else {
                        UnityIAPManager.Get().OnPurchaseComplete();
                    }
                }
                else
                {
                    if (result.status == -79) {
                        UnityIAPManager.Get().OnPurchaseComplete();
                    }
                    
                    if (Constants.ONESTORE) {
                        GameManager.Get().ConsumeOnestoreCashPurchaseStack();
                    }
                    if (AndroidIAPManager.Get().ShowDefaultAlert)
                    {
                        GameManager.Get().showAlert(result.message, Panel_Alert.ButtonType.OKAY, null);
                    }
                }
            }
            else if (packet.type == pt.BUY_ITEM_RESULT)
            {
                if (gasOpened)
                {
                    return;
                }
                
                GameManager.Get().HideLoadingAlert();
                Singleton<PopupManager>.Get().CloseLoading();

                var result = packet.GetExtensible<BuyItemResult>();
                if (!Constants.ItemID.IsGas(result.itemID))
                    return;

                if (result.itemID == 3203)
                    AndroidManager.ShowBannerAd(GameManager.Get().hasRemoveADItem);

                if (result.status == 0)
                {

                    GameManager.Get().ClearGasEventValue (result.itemID);
                    if (Constants.ONESTORE) {
                        GameManager.Get().ConsumeOnestoreCashPurchaseStack();
                    } else {
                        UnityIAPManager.Get().OnPurchaseComplete();
                    }

                    GameManager.Get().myPlayer.tplayer = result.player;

                    RefreshTopbar();
                }
                else if (result.status == -79)
                {
                    if (Constants.ONESTORE) {
                        GameManager.Get().ConsumeOnestoreCashPurchaseStack();
                    } else {
                        UnityIAPManager.Get().OnPurchaseComplete();
                    }
                }
                else
                {
                    UnityIAPManager.Get().OnPurchaseFailed();
                }
            }
            else if (packet.type == pt.ASK_QUESTION)
            {
                AskQuestion result = packet.GetExtensible<AskQuestion>();
                if (result.answerType == AnswerType.OKAY)
                {
                    string yesText = LocalizerUtility.Localized("Yes");
                    string noText = LocalizerUtility.Localized("No");
                    if (result.answers != null && result.answers.Count == 2)
                    {
                        yesText = result.answers[0];
                        noText = result.answers[1];
                    }
                    Panel_Alert.Callback answerCallback = new Panel_Alert.Callback((alert, answer) =>
                    {
                        Packet answerPacket = new Packet();
                        answerPacket.type = pt.ANSWER_QUESTION;
                        AnswerQuestion question = new AnswerQuestion();
                        question.answerButton = answer;
                        question.askID = result.askID;
                        answerPacket.AppendValue(question);
                        ClientManager.SendPacket(answerPacket, true);
                        if (answer == 1)
                        {
                            if (question.askID == 1 || question.askID == 0)
                            {
                                Scene_Game game = Scene_Game.Get();
                                if (game != null)
                                    game.SingleGamePanelPanel.OnClose();
                            }
                        }
                        hideLoadingAlert();
                    });
                    Singleton<PopupManager>.Get().ShowTwoBtnCustomAlert("Panel_Alert", result.message, yesText, noText, answerCallback, answerCallback);
                }
                else if (result.answerType == AnswerType.REQUEST)
                {
                    hideLoadingAlert();
                }
                else if (result.answerType == AnswerType.ANSWER)
                {
                    hideLoadingAlert();
                }
            }
            else if (packet.type == pt.USE_ITEM_RESULT)
            {
                UseItemResult result = packet.GetExtensible<UseItemResult>();
                HandleUseItemResult(result);
            }
        }
        if (e.type == GameEventType.PURCHASE_COMPLETED)
        {
            if (!gasOpened)
            {
                if (Constants.ONESTORE) {
                    GameManager.OnestoreCashItem item = GameManager.Get().GetCurOnestoreRestoreItem();
                    ResourceItem it = item == null ? null : ResourceManager.Get().GetItemByProductID(item.onstoreItemID);
                    if (it != null) {
                        if (item.targetPlayerId == -1) {
                            SendBuyItemRequest(it.id, -1, null, e.args[0] as string, e.args[1] as string, -1, 0);
                        } else {
                            SendGiftItem(it.id, item.targetPlayerId, e.args[0] as string, e.args[1] as string);
                        }
                        GameManager.Get().TapjoyTrackPurchase(it);
                    }
                } else {
                    var item = ResourceManager.Get().GetItemByProductID(UnityIAPManager.Get().GetCurrentPurchasingProductId());
                    if (item != null)
                        Debug.LogError("item : " + item.name);
                    Debug.LogError("SendBuyItemRequest!");
                    SendBuyItemRequest(item.id, -1, null, e.args[0] as string, e.args[1] as string);
                    GameManager.Get().TapjoyTrackPurchase(item);
                }
            }
        }
        else if (e.type == GameEventType.PURCHASE_FAILED)
        {
            if (!gasOpened)
            {
                hideLoadingAlert();
            }
        }
        else if (e.type == GameEventType.PURCHASE_CANCELLED)
        {
            if (!gasOpened)
            {
                hideLoadingAlert();
            }
        }
    }

    private void HandleAlert(Alert ll)
    {
        if (ll.type == 1)
        {
            Singleton<PopupManager>.Get().ShowTwoBtnAlert(ll.text, new Panel_Alert.Callback((alert, result) =>
                {
                    if (result == 1)
                    {
                        var packet = new sylefen.Packet();
                        packet.type = sylefen.Packet.Type.ACCEPT_CLAN_INVITE;
                        var temp = new sylefen.AcceptClanInvite();
                        temp.clanID = ll.param1;
                        packet.AppendValue(temp);
                        ClientManager.SendPacket(packet, true);
                    }
                }));
        }
        else if (ll.type == 2)
        {
            Singleton<PopupManager>.Get().ShowTwoBtnAlert(ll.text, new Panel_Alert.Callback((alert, result) =>
                {
                    if (result == 1)
                    {
                        ClientManager.SendPacket(pt.LEAVE_ROOM, new LeaveRoom());
						AwesomeSceneManager.Get().LoadShop (-1, -1);
                    }
                }));
        }
        else if (ll.type == 3)
        {
            // move to room.
            if (this is Scene_Game)
                return;
            var alert = Singleton<PopupManager>.Get().ShowTwoBtnAlert(ll.text, new Panel_Alert.Callback((p, r) =>
                {
                    if (r == 1)
                    {
                        var room = new FollowRoom((int)ll.param1, ll.param2, -1, true, false);
                        GameManager.Get().dispatchEvent(new GameEvent(GameEventType.FOLLOW_ROOM, room));
                    }
                }));
            if (GameManager.Get().currentScene is Scene_Lab)
                alert.SetFrontLayer();
        }
        else
        {
            Singleton<PopupManager>.Get().ShowOneBtnAlert(ll.text);
        }
    }

    public virtual Panel_Alert showLoadingAlert(string text = null)
    {
        text = text ?? LocalizerUtility.Localized("Loading");
        loadingAlert = GameManager.Get().showAlert(text, Panel_Alert.ButtonType.NONE, null);
        return loadingAlert;
    }

    public virtual void hideLoadingAlert()
    {
        if (loadingAlert != null)
        {
            loadingAlert.hide();
            loadingAlert = null;
        }
    }

    protected void PlayBGM(string name)
    {
        var music = AudioController.GetCurrentMusic();
        if (music == null || music.audioID != name)
            AudioController.PlayMusic(name);
    }

    public virtual void OnApplicationFocus(bool focus)
    {
        checkNoticeEventReward();
        if (focus)
        {
            AndroidManager.RequestXignCodeSeed();

        }
        _isApplicationFocused = focus;
    }

    protected void checkNoticeEventReward()
    {
        var result = GameManager.Get().loginResult;
        if (result != null)
        {
            if (result.noticeEvent != null && !string.IsNullOrEmpty(result.noticeEvent.packageID))
                checkCrossRewardAppID(result.noticeEvent.id, result.noticeEvent.packageID);

            for (int i = 0; i < result.otherNoticeADs.Count; i++)
            {
                var nad = result.otherNoticeADs[i];
                checkCrossRewardAppID(nad.eventID, nad.packageName);
            }

            for (int i = 0; i < result.crossRewardAppIDs.Count; i++)
            {
                var ad = result.crossRewardAppIDs[i];
                checkCrossRewardAppID(ad, ad);
            }
        }
    }

    private void checkCrossRewardAppID(string eventID, string appID)
    {
        if (AndroidManager.isAppInstalled(appID))
        {
            sylefen.Packet packet = new sylefen.Packet();
            packet.type = sylefen.Packet.Type.JOIN_EVENT;
            sylefen.JoinEvent req = new sylefen.JoinEvent();
            req.name = eventID;
            req.deviceID = AndroidManager.GenerateDeviceUniqueIdentifier(false);
            packet.AppendValue(req);
            ClientManager.SendPacket(packet, true);
        }
    }

    public virtual void doTest()
    {
    }

    public void doReloadStrings()
    {
        Localizer.Get().Initialize();
    }

    public void JoinClanRoom()
    {
        FollowRoom fr = new FollowRoom(-1, Constants.RoomJoinID.CLAN_ROOM_ID, -1, false, false, FollowRoomType.TYPE, 2);
        GameManager.Get().dispatchEvent(new GameEvent(GameEventType.FOLLOW_ROOM, fr));
    }

    public void SendSceneChangePacket()
    {
        sylefen.Packet p = new sylefen.Packet();
        p.type = sylefen.Packet.Type.SCENE_CHANGE;
        sylefen.SceneChange s = new sylefen.SceneChange();
        if (this is Scene_Clan)
            s.scene = (int)sylefen.Scene.CLAN;
        else if (this is Scene_Collection)
            s.scene = (int)sylefen.Scene.COLLECTION;
        else if (this is Scene_Friend)
            s.scene = (int)sylefen.Scene.FRIEND;
        else if (this is Scene_Game)
            s.scene = (int)sylefen.Scene.GAME;
        else if (this is Scene_Lab)
            s.scene = (int)sylefen.Scene.LAB;
        else if (this is Scene_Lobby)
            s.scene = (int)sylefen.Scene.LOBBY;
        else if (this is Scene_Login)
            s.scene = (int)sylefen.Scene.LOGIN;
        else if (this is Scene_Notice)
            return;
        else if (this is Scene_Ranking)
            s.scene = (int)sylefen.Scene.RANKING;
        else if (this is Scene_Setting)
            s.scene = (int)sylefen.Scene.SETTING;
        else if (this is Scene_Shop)
            s.scene = (int)sylefen.Scene.SHOP;
        else
            return;

        p.AppendValue(s);
        ClientManager.SendPacket(p, true);
    }

    public void SendBuyItemRequest(int dataID, int param1, string param2 = null, string signedData = null, 
                                string signature = null, int option = -1, int eventBuy = 0)
    {
        sylefen.Packet t = new sylefen.Packet();
        t.type = sylefen.Packet.Type.BUY_ITEM;
        sylefen.BuyItem buyItem = new sylefen.BuyItem();
        buyItem.dataID = dataID;
        buyItem.param1 = param1;
        buyItem.param2 = param2;
        buyItem.signedData = signedData;
        buyItem.signature = signature;
        buyItem.option = option;
        buyItem.eventBuy = eventBuy;
        buyItem.onestore = Constants.ONESTORE;

        t.AppendValue(buyItem);
        ClientManager.SendPacket(t, true);
    }
    public void SendGiftItem(int dataID, long targetID, 
                                      string signedData, string signature) {
        sylefen.Packet t = new sylefen.Packet();
        t.type = sylefen.Packet.Type.GIFT_ITEM;
        sylefen.GiftItem giftItem = new sylefen.GiftItem();
        giftItem.dataID = dataID;
        giftItem.param1 = -1;
        giftItem.signedData = signedData;
        giftItem.signature = signature;
        giftItem.option = -1;
        giftItem.targetID = targetID;
        giftItem.onestore = Constants.ONESTORE;
        
        t.AppendValue(giftItem);
        ClientManager.SendPacket(t, true);
    }

    protected GameObject ShowParticle(Vector3 pos, Quaternion rotation, Vector3 scale)
    {
        GameObject particleGameObj = Resources.Load<GameObject>(GameData.Get().particleEffectName);
        if (particleGameObj == null)
            return null;
        GameObject particle = Instantiate(particleGameObj, pos, rotation) as GameObject;
        particle.transform.localScale = scale;
        particle.SetActive(true);
        if (Constants.Scene.IsUGUIScene(GameManager.Get().currentScene))
        {
            particle.transform.SetParent(canvas.transform);
            particle.transform.localPosition += new Vector3(0, 30, 0);
            particle.transform.localScale = Vector3.one * 4;
            particle.AddComponent<ParticleSortingLayer>().order = 1;
        }
        return particle;
    }

    protected GameObject snowParticle;

    public void ShowBackgroundParticle(bool @set = true)
    {
        if (snowParticle != null) {
            snowParticle.SetActive(@set);
            return;
        }
        
        if (@set)
            snowParticle = ShowParticle(new Vector3(0, 1.2f, -1), Quaternion.Euler(Vector3.zero), Vector3.one);
    }

    public void RefreshTopbar()
    {
        if (Constants.SINGLEMODE) {
            if (Panel_Setting.Get() != null)
                Panel_Setting.Get().Refresh();
        } else if(Panel_TopBar.Get() != null)
        {
            Panel_TopBar.Get().Reload();
        } else if(Topbar.Get() != null)
        {
            Topbar.Get().RefreshMoney();
        }
    }

    public void SetActiveAfterFrame(GameObject gameObject, bool set)
    {
        StartCoroutine(SetActiveAfterFrameInner(gameObject, set));
    }

    IEnumerator SetActiveAfterFrameInner(GameObject gameObject,bool set)
    {
        yield return new WaitForEndOfFrame();
        if(gameObject != null)
            gameObject.SetActive(set);
    }

    public bool CheckNetworkReachability(bool forceQuit = false)
    {
        var reachable = Utility.IsNetworkReachable();
        if (!reachable)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("NetworkUnreachable"), () => {
                if (forceQuit)
                    Application.Quit();
            });
        }

        return reachable;
    }

    public void DoAfterFrame(Action action)
    {
        StartCoroutine(DoAfterFrameInner(action));
    }

    IEnumerator DoAfterFrameInner(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    public void DoafterSecond(Action action, float time)
    {
        if (time < 0f)
            return;
        if (time == 0f)
        {
            action();
            return;
        }

        StartCoroutine(DoafterSecondInner(action, time));
    }

    IEnumerator DoafterSecondInner(Action action, float time)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    private void HandleLoginedOtherDevice() {
        ClientManager.DisconnectInClient();
        Popup_OneBtn.Show(LocalizerUtility.Localized(CONNECTED_BY_OTHER_DEVICE), () => {
            AwesomeSceneManager.Get().LoadLogin(true);
        });
    }
    protected virtual void HandleUseItemResult(UseItemResult packet) {
        Singleton<PopupManager>.Get().CloseLoading();
        if (packet.player != null) {
            GameManager.Get().myPlayer.tplayer = packet.player;
        }
    }
}
