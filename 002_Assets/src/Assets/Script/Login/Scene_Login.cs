/*
 * Runs the login scene: it sends the app back to Scene_Init if that scene has not run yet, then
 * passes through a loading chain of asset download, required assets, resource init and finally the
 * login panels. Each stage ends in a callback that either starts the next stage or calls OnRetry,
 * which reads _downloadSuccess and _necLoadSuccess to restart from the earliest stage that has not
 * succeeded. Login, sign-up, name check and player query each set _funcType, refresh the server
 * list and connect. handleEvent then uses _funcType and the result packet types to send requests,
 * chain into Login, or show popups. The Show methods switch the five main panels, and LateUpdate
 * falls back to the tap-login panel whenever nothing is on screen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ProtoBuf;
using System.Collections;
using sylefen;
using Global;

[RequireComponent(typeof(Canvas))]
public class Scene_Login : Scene_Base
{
    /// <summary>
    /// Records which operation the pending server connection is for; handleEvent reads it when the
    /// socket connects and when CREATE_ACCOUNT_RESULT arrives.
    /// </summary>
    public enum FuncType
    {
        Login,
        SignUp,
        NameCheck,
        SNS_SignUp,
        QueryPlayer,
        Guest_SignUp,
    }

    /// <summary>
    /// _downloadSuccess and _necLoadSuccess record which loading stages finished so OnRetry can
    /// resume at the first unfinished one; _retryTime counts restarts and is reset to 0 whenever a
    /// stage succeeds.
    /// </summary>
    private bool _downloadSuccess;
    private bool _necLoadSuccess;
    private int _retryTime;

    private static Scene_Login _singleton;

    [SerializeField]
    private Transform _backgroundCanvas;

    [SerializeField]
    private Panel_LanguageSelect _panelLanguageSelect;

    [SerializeField]
    private Panel_Terms _panelTerms;

    [SerializeField]
    private Panel_SNSLogin _panelSNSLogin;

    [SerializeField]
    private Panel_SNSSignUp _panelSNSSignup;

    [SerializeField]
    private Panel_ZHLogin _panelZHLogin;

    [SerializeField]
    private Panel_ZHSignUp _panelZHSignUp;

    [SerializeField]
    private Panel_Loading _panelLoading;


    private Scene_Login.FuncType _funcType;
    private ServerManager.Server _selectedServer;
    public bool registerLadderID;

    public FuncType funcType { get { return _funcType; } }

    /// <summary>
    /// Chooses the identifier by GameManager.accountType: type 0 reads the login panel, types 1 to
    /// 3 ask the matching SNS manager, type 4 reads the guest id saved after a guest sign-up, and
    /// any other value gives an empty string; GuestLogin treats that empty string as "not signed up
    /// yet".
    /// </summary>
    public string id
    {
        get
        {
            if( GameManager.Get().accountType == 0 )		// 일반 계정
            {
                return _panelZHLogin.Id;
            }
            else if( GameManager.Get().accountType == 2 )	// 페이스북
            {
                return FacebookManager.Get().GetID();
            }
            else if (GameManager.Get().accountType == 1)	// 구글 플레이
            {
                return GooglePlayManager.Get().GetID();
            }
            else if (GameManager.Get().accountType == 3)	// 게임센터
            {
                return GameCenterManager.Get().GetID();
            }
            else if (GameManager.Get().accountType == 4)	// 게스트
            {
                return PlayerPrefs.GetString("GUEST_USER_ID", string.Empty);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Falls back to an empty string when the sign-up panel reference is not assigned.
    /// </summary>
    public string idToZHSignUp
    {
        get
        {
            if( _panelZHSignUp != null )
                return _panelZHSignUp.Id;

            return string.Empty;
        }
    }

    public string pwdToZHSignUp
    {
        get
        {
            if( _panelZHSignUp != null )
                return _panelZHSignUp.Password;

            return string.Empty; ;
        }
    }

    /// <summary>
    /// Only account type 0 has a password; SNS and guest logins get an empty string.
    /// </summary>
    public string pwd
    {
        get
        {
            if( GameManager.Get().accountType == 0 )
            {
                return _panelZHLogin.Password;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Like email, this is only filled for account type 0 and reads the sign-up panel directly.
    /// </summary>
    public string Name
    {
        get
        {
            if( GameManager.Get().accountType == 0 )
            {
                return _panelZHSignUp.Name;
            }
            return string.Empty;
        }
    }

    public string email
    {
        get
        {
            if( GameManager.Get().accountType == 0 )
            {
                return _panelZHSignUp.Email;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Progress callback shared by AssetBundleManager and ResourceManager, so every loading stage
    /// drives the same bar.
    /// </summary>
    private void SetLoadingPercent( float v )
    {
        _panelLoading.SetPercent( v );
    }

    /// <summary>
    /// First loading stage; returns without loading when CheckNetworkReachability(true) fails. When
    /// asset bundles are not required it goes straight to Download_OnFinish(true), otherwise the
    /// download reports progress and ends in Download_OnFinish.
    /// </summary>
    public void StartDownload()
    {
        if( !CheckNetworkReachability( true ) )
            return;

        ShowLoading();

        if( !Constants.USE_ONLY_ASSETBUNDLE )
        {
            Download_OnFinish( true );
        }
        else
        {
            _panelLoading.DoAutoFade();
            _panelLoading.SetPercent( 0 );
            _panelLoading.SetStatusText( LocalizerUtility.L( "Downloading" ) );
            // loadGlobalAssetOnly is passed through here and reset to false in Load_OnFinish once
            // the lobby assets have finished.
            AssetBundleManager.get().StartDownload( this, SetLoadingPercent, Download_OnFinish, Global.GlobalManager.Get().loadGlobalAssetOnly );
        }
    }

    /// <summary>
    /// On success resets the retry count and moves to the required-asset stage; on failure OnRetry
    /// restarts the download first, and the failure text is set afterwards, replacing the status
    /// the restarted stage wrote.
    /// </summary>
    void Download_OnFinish( bool success )
    {
        _panelLoading.SetAutoTextDot( false );
        _downloadSuccess = success;
        if( success )
        {
            _retryTime = 0;
            _panelLoading.SetPercent( 1f );
            StartLoadNec();
        }
        else
        {
            OnRetry();
            _panelLoading.SetStatusText( LocalizerUtility.L( "UpdateFailed" ) );
        }
    }

    /// <summary>
    /// Second stage: loads the asset names AssetBundleManager reports as required and finishes in
    /// Load_OnFinishNec.
    /// </summary>
    void StartLoadNec()
    {
        ShowLoading();

        _panelLoading.SetStatusText( LocalizerUtility.L( "LoadingAfterDownload" ) );

        var nec = AssetBundleManager.get().GetNecAssetNames();
        AssetBundleManager.get().LoadAssets( this, SetLoadingPercent, Load_OnFinishNec, nec );
    }

    /// <summary>
    /// Last loading stage, reached from OnRetry or a valid APK result. Single mode sends a
    /// join-room request instead of loading; otherwise the lobby assets for the current channel
    /// type are loaded and finish in Load_OnFinish.
    /// </summary>
    public void StartLoadChannelAsset()
    {
        ShowLoading();

        _panelLoading.SetStatusText( LocalizerUtility.L( "LoadIDInformations" ) );

        if( Constants.SINGLEMODE )
		    joinSingleRoom( );
	    else
		    AssetBundleManager.get().LoadAssets(this, SetLoadingPercent, Load_OnFinish, AwesomeSceneManager.Get().GetLobbyAssets(GameManager.Get().channel.type));
    }

    /// <summary>
    /// Also called directly from Awake with true when the required assets were already loaded
    /// during an earlier visit to this scene.
    /// </summary>
    void Load_OnFinishNec( bool success )
    {
        _necLoadSuccess = success;

        try {
            // Initialized before the check below, which needs localized strings; an exception is
            // logged and the flow carries on.
            Localizer.Get().Initialize();
        }
        catch (System.Exception e)
        {
            Utility.LogException(e);
        }

        AndroidManager.ShowBannerAd( false );

        // If the key Check does not localize to Checked, a storage warning is shown and loading
        // stops here; if showing that popup throws as well, the app quits.
        if( LocalizerUtility.Localized( "Check" ).CompareTo( "Checked" ) != 0 )
        {
            try {
                Popup_OneBtn.Show( LocalizerUtility.Localized( "NotEnoughStorage" ) );
            }
            catch (System.Exception e)
            {
                Utility.LogException(e);
                Application.Quit();
            }
            return;
        }

        // Marks required assets as loaded (and all assets when the scene manager says to skip
        // loading), then ResourceManager.InitAll reports progress and calls ResourceInitFinish.
        if( success )
        {
            _retryTime = 0;

            BadWordFilter.init();

            AssetBundleManager.get().necAssetLoaded = true;
            if( AwesomeSceneManager.Get().IsSkipLoad() )
                AssetBundleManager.get().loadedAll = true;

            try {
                ResourceManager.Get().InitAll( SetLoadingPercent, ResourceInitFinish );
            }
            catch (System.Exception e)
            {
                Utility.LogException(e);
            }
        }
        else
        {
            // An exception while retrying is logged and the application quits.
            try {
                OnRetry();
            }
            catch (System.Exception e)
            {
                Utility.LogException(e);
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// A disconnect flagged during loading takes priority over the result: the flag is cleared at
    /// once and the login choice returns after the popup is confirmed.
    /// </summary>
    void Load_OnFinish( bool success )
    {
        _panelLoading.SetAutoTextDot( false );
        // Reset before any branch, so the flag no longer applies to later StartDownload calls.
        Global.GlobalManager.Get().loadGlobalAssetOnly = false;

        if (ClientManager.Get().disconnectInClient)
        {
            Popup_OneBtn.Show( LocalizerUtility.Localized( "SocketDisconnected" ), ()=> { InitLoginType(); } );
			ClientManager.Get().disconnectInClient = false;
	        return;
        }
        if( success )
        {
            _panelLoading.SetPercent( 1f );
            // InitLate runs only once the lobby assets are in place; then the scene moves on to
            // the lobby or, in single mode, to a single room.
            ResourceManager.Get().InitLate();

            if( Constants.SINGLEMODE )
		        joinSingleRoom( );
	        else
		        AwesomeSceneManager.Get().LoadLobby( );
        }
        else
        {
            OnRetry();
        }
    }

    /// <summary>
    /// Callback from ResourceManager.InitAll. It restores the saved ID and password into the login
    /// panel, starts the theme music and handles first-run prompts. With no saved language, one
    /// usable language is applied at once and two or more open the selector; zero usable languages
    /// does neither. Unagreed terms open the terms panel. InitLoginType and the reachability check
    /// then run at the end in every case.
    /// </summary>
    void ResourceInitFinish()
    {
        Utility.SetActive(_panelLoading, true);
        _panelLoading.SetPercent(1f);

        _panelLoading.SetStatusText( LocalizerUtility.Localized( "TryFindServer" ) );
        _panelZHLogin.SetSavedAccount(PlayerPrefs.GetString("USER_ID", string.Empty), PlayerPrefs.GetString("PASSWORD", string.Empty));

        PlayBGM(GameData.Get().themeBGM);

        if( PlayerPrefs.GetInt( "LANGUAGE", -1 ) == -1 )
        {
            List<Global.Language> usables = Global.GlobalManager.Get().GetUsableLanguage( Global.GlobalManager.Get().nation );
            if( usables.Count == 1 )
            {
                Global.GlobalManager.Get().language = usables[0];
                InitLoginType();
                CheckNetworkReachability(false);
            }
            else if( usables.Count >= 2 )
            {
                // Hiding the loading panel while a prompt is open keeps CheckNoUI from treating
                // the screen as empty.
                Utility.SetActive(_panelLoading, false);
                _panelLanguageSelect.Show();
            }
        }

        if( PlayerPrefs.GetInt( "TermsAgree", 0 ) == 0 )
        {
            Utility.SetActive(_panelLoading, false);
            _panelTerms.Show();
        }

        InitLoginType();
        CheckNetworkReachability( false );
        ExceptionHandler.Get().Init();
    }

    /// <summary>
    /// Resumes at the earliest unfinished stage: channel assets if required assets loaded, required
    /// assets if the download finished, otherwise the download. With _retryTime at 0, 1 and 2 three
    /// restarts are allowed; at 3 the failure popup appears and confirming it quits.
    /// </summary>
    public void OnRetry()
    {
        if( _retryTime < 3 )
        {
            if( _necLoadSuccess )
                StartLoadChannelAsset();
            else if( _downloadSuccess )
                StartLoadNec();
            else
                StartDownload();
            _retryTime++;
        }
        else
        {
            Popup_OneBtn.Show( LocalizerUtility.Localized( "FailedToInitialize" ), () =>
            {
                Application.Quit();
            } );
        }
    }

    public static Scene_Login Get()
    {
        return _singleton;
    }

    /// <summary>
    /// When the app starts directly in this scene, it loads Scene_Init and returns before
    /// base.Awake and the singleton assignment, so none of the setup below runs.
    /// </summary>
    public override void Awake()
    {
        if( !GameManager.Get().isSceneInitLoaded )
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene( "Scene_Init" );
            return;
        }

        AndroidManager.ShowBannerAd( false );

        base.Awake();
        _singleton = this;

        // Loads a nation-specific background prefab if one exists and stretches it over
        // _backgroundCanvas by anchoring it to the corners with zero position and size delta.
        string nationName = Global.GlobalManager.Get().NationShortName();
        GameObject bgPrefab = Resources.Load<GameObject>(string.Format("Backgrounds/Login_Bg_{0}", nationName));
        if (bgPrefab != null)
        {
            Transform backgroundCanvas = (Instantiate(bgPrefab) as GameObject).transform;
            backgroundCanvas.gameObject.SetActive(true);
            backgroundCanvas.SetParent(this._backgroundCanvas);
            backgroundCanvas.localScale = Vector3.one;

            RectTransform backgroundCanvasRectTransform = backgroundCanvas.GetComponent<RectTransform>();
            if (backgroundCanvasRectTransform != null)
            {
                backgroundCanvasRectTransform.anchorMin = Vector2.zero;
                backgroundCanvasRectTransform.anchorMax = Vector2.one;
                backgroundCanvasRectTransform.anchoredPosition3D = Vector3.zero;
                backgroundCanvasRectTransform.sizeDelta = Vector2.zero;
            }
        }

        // On the first entry in a session auto-login follows the saved USE_AUTOLOGIN preference;
        // on later entries, with hasLogined already true, it is always on. The preference is then
        // set to 1, and a connect failure with no server left sets it back to 0 in handleEvent.
        if( GameManager.Get().hasLogined == true )
            _useAutoLogin = true;
        else
        {
            GameManager.Get().hasLogined = true;
            _useAutoLogin = (PlayerPrefs.GetInt( "USE_AUTOLOGIN", 0 ) == 1);
        }

        PlayerPrefs.SetInt( "USE_AUTOLOGIN", 1 );

        ServerManager.Get().failedServerList.Clear();

        GameManager.Get().InitAudio();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        GameManager.Get().chatObjects.Clear();

        // The server list refresh starts before the loading chain, which resumes at
        // Load_OnFinishNec when required assets are already loaded and otherwise starts a new
        // download.
        StartCoroutine( RefreshServerList() );

        if( AssetBundleManager.get().necAssetLoaded )
            Load_OnFinishNec( true );
        else
            StartDownload();

        GameManager.Get().skipNotice = false;

        ChangeChannelManager.Get().ShowSavedPopup();
        PrepareADExit();

        CollectDeviceID();

        ClientManager.Get().disconnectInClient = false;
    }
	
    /// <summary>
    /// Runs until the component's GameObject is destroyed or deactivated, polling every 5 seconds
    /// in development mode and every 60 seconds otherwise.
    /// </summary>
    IEnumerator RefreshServerList()
    {
        while( true )
        {
            ServerManager.Get().UpdateServerList();
            yield return new WaitForSeconds( Constants.DEVELOPMENT_MODE ? 5f : 60f );
        }
    }

    /// <summary>
    /// Compares Unity's device identifier with the one AndroidManager generates and posts a log
    /// through ExceptionHandler. On OS strings starting with Android OS 6 it logs only when both
    /// equal the fixed value; elsewhere it logs whenever the two differ.
    /// </summary>
    void CollectDeviceID()
    {
        string org = SystemInfo.deviceUniqueIdentifier;
        string new1 = AndroidManager.GenerateDeviceUniqueIdentifier();

        if( SystemInfo.operatingSystem.StartsWith("Android OS 6") )
        {
            if (org.Equals("cd9e459ea708a948d5c2f5a6ca8838cf")
                && new1.Equals("cd9e459ea708a948d5c2f5a6ca8838cf"))
            {
                ExceptionHandler.Get().PostLog("[Fatal - 1] org : " + org + " new : " + new1 );
            }
        }
        else
        {
            if (!org.Equals(new1))
            {
                ExceptionHandler.Get().PostLog("[Fatal - 3] org : " + org + " new : " + new1 );
            }
        }
    }

    /// <summary>
    /// Shows the tap-login panel; used as the reset point after disconnects and first-run prompts.
    /// </summary>
    public void InitLoginType()
    {
        ShowTapLogin();
    }

    /// <summary>
    /// With no saved guest id the flow signs up first; the CREATE_ACCOUNT_RESULT handler stores the
    /// returned guest id and calls GuestLogin again, which then takes the Login branch.
    /// </summary>
    public void GuestLogin()
    {
        // 게스트 계정이 바뀔시 이전 정보 삭제해줌
        if (GetLastAccountType() != GameManager.Get().accountType && !Constants.DEVELOPMENT_MODE)
        {
            PlayerPrefs.DeleteKey("LAST_LEVEL");
            PlayerPrefs.DeleteKey("LAST_CHANNEL");
            PlayerPrefs.DeleteKey("LAST_CHANNEL_IP");
        }

        registerLadderID = false;
        if( id == string.Empty )
        {
            _funcType = FuncType.Guest_SignUp;
            ServerManager.Get().UpdateServerList( FindAndJoinSignUpServer );
        }
        else
        {
            _funcType = FuncType.Login;
            ServerManager.Get().UpdateServerList( FindAndJoinServer );
        }
    }

    /// <summary>
    /// For account type 0 both fields must be non-empty, and an ID different from the last saved
    /// one also clears the per-account keys. SNS and guest types skip these checks and rely on the
    /// id property. Nothing is sent from here; the LOGIN_RESULT packet arrives after
    /// FindAndJoinServer connects.
    /// </summary>
    public void Login( bool registerLadderId )
    {
        // 이전에 사용했던 계정이랑 다를 시 이전 정보 삭제해줌
        if( GetLastAccountType() != GameManager.Get().accountType && !Constants.DEVELOPMENT_MODE )
        {
            PlayerPrefs.DeleteKey("LAST_LEVEL");
            PlayerPrefs.DeleteKey("LAST_CHANNEL");
            PlayerPrefs.DeleteKey("LAST_CHANNEL_IP");
        }

        if (GameManager.Get().accountType == 0)      // 일반 계정
        {
            if( _panelZHLogin.Id.Length == 0 || _panelZHLogin.Password.Length == 0 )
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized("EmptyFields"));
                return;
            }

            if (_panelZHLogin.Id != PlayerPrefs.GetString("USER_ID", string.Empty) && !Constants.DEVELOPMENT_MODE)
            {
                PlayerPrefs.DeleteKey("LAST_LEVEL");
                PlayerPrefs.DeleteKey("LAST_CHANNEL");
                PlayerPrefs.DeleteKey("LAST_CHANNEL_IP");
            }
            ShowTapLogin();
        }

        registerLadderID = registerLadderId;
        _funcType = FuncType.Login;
        ServerManager.Get().UpdateServerList(FindAndJoinServer);
    }

    /// <summary>
    /// The loading popup opened here is closed when CREATE_ACCOUNT_RESULT arrives, or when the
    /// socket disconnects or no server is left.
    /// </summary>
    public void TrySignUp( bool sns )
    {
        Popup_Loading.Show(LocalizerUtility.Localized("Signup-ing"));
        _funcType = sns ? FuncType.SNS_SignUp : FuncType.SignUp;
        ServerManager.Get().UpdateServerList( FindAndJoinSignUpServer );
    }

    /// <summary>
    /// Held until the socket connects, when handleEvent sends it in the NameCheck request.
    /// </summary>
    string _nicknameToCheck;
    /// <summary>
    /// Set to true on every NAME_CHECK_RESULT, whatever its message says.
    /// </summary>
    [HideInInspector]
    public bool nameChecked;

    /// <summary>
    /// Connects to a sign-up server; the check itself is sent from handleEvent once connected.
    /// </summary>
    public void TryNameCheck(string nicknameToCheck)
    {
        _nicknameToCheck = nicknameToCheck;

        Popup_Loading.Show(null);
        _funcType = FuncType.NameCheck;
        ServerManager.Get().UpdateServerList( FindAndJoinSignUpServer );
    }

    [HideInInspector]
    public string emailToSNSSignUp;
    [HideInInspector]
    public string nicknameToSNSSignUp;

    private bool _useAutoLogin;
    private bool _removeUIs;

    /// <summary>
    /// Connection events are interpreted through _funcType; received packets are dispatched by
    /// their packet type.
    /// </summary>
    public override void handleEvent( GameEvent e )
    {
        base.handleEvent(e);

        switch (e.type)
        {
            case GameEventType.ON_CONNECTED:
            {
                switch (_funcType)
                {
                    case FuncType.Login:
                        //do nothing. it will automatically forwarded by server.
                        break;
                    case FuncType.SignUp:
                    case FuncType.SNS_SignUp:
                        //do nothing. it will automatically forwarded by server.
                        break;
                    case FuncType.NameCheck:
                        // NameCheck is the only operation that sends its own request on connect;
                        // type is fixed at 0 and lang is the current language's enum value.
                        var request = new NameCheck();
                        request.name = _nicknameToCheck;
                        request.type = 0;
                        request.lang = (int) Global.GlobalManager.Get().language; ;
                        ClientManager.SendPacket(Packet.Type.NAME_CHECK, request);
                        break;
                    case FuncType.QueryPlayer:
                        break;
                    case FuncType.Guest_SignUp:
                        break;
                }
            }
                break;
            // After a disconnect, CheckNoUI brings back tap login if closing the loading popup
            // leaves nothing on screen.
            case GameEventType.SOCKET_DISCONNECTED:
                Singleton<PopupManager>.Get().CloseLoading();
                CheckNoUI();
                break;
            case GameEventType.SOCKET_CONNECT_FAILED:
            {
                // A null server means no candidate is left: auto-login is turned off and
                // hasLogined cleared, so the next Awake reads the preference, now 0. Otherwise
                // FindAndJoinServer tries the next server.
                var server = ServerManager.Get().GetServerToConnect(false);
                if (server == null)
                {
                    Singleton<PopupManager>.Get().CloseLoading();
                    CheckNoUI();
                    Popup_OneBtn.Show(LocalizerUtility.Localized("FailedConnect"));
                    PlayerPrefs.SetInt("USE_AUTOLOGIN", 0);
                    GameManager.Get().hasLogined = false;
                }
                else
                {
                    FindAndJoinServer();
                }
            }
            break;
            case GameEventType.SOCKET_GOT_PACKET:
                {
                    var packet = e.args[0] as Packet;
                    if ( packet.type == Packet.Type.LOGIN_RESULT )
                    {
                        // On success the base scene starts gathering packets, with WAITING_PACKETS
                        // reset to hold this login packet first, before LoginManager processes the
                        // result.
                        var result = Utility.GetExtensible<LoginResult>( packet );

                        if (LMPacketResult.isSuccess( result.status ))
                        {
                            gatheringPackets = true;
                            WAITING_PACKETS.Clear();
                            WAITING_PACKETS.Add( packet );
                        }
                        LoginManager.Get().RecvLoginResult( result );

                        // 혹시 모를 로그인 계정 교체를 위하여 기존 계정을 백업 해놓는다.
                        if( LMPacketResult.isSuccess( result.status ) && GameManager.Get().accountType == 0 )
                        {
                            PlayerPrefs.SetString("USER_ID", _panelZHLogin.Id);
                            PlayerPrefs.SetString("PASSWORD", _panelZHLogin.Password);
                        }
                    }
                    else if ( packet.type == Packet.Type.CREATE_ACCOUNT_RESULT )
                    {
                        Singleton<PopupManager>.Get().CloseLoading();
                        CreateAccountResult result = Utility.GetExtensible<CreateAccountResult>( packet );

                        if (LMPacketResult.isSuccess( result.status ))
                        {
                            // 신규 계정 생성 시 오류 나지 않게 정보를 지운다.
                            PlayerPrefs.DeleteKey("LAST_CHANNEL");
                            PlayerPrefs.DeleteKey("LAST_CHANNEL_IP");
                            PlayerPrefs.SetInt("LAST_LEVEL", 1);

                            // Guest sign-up stores the new guest id and logs in at once, SNS
                            // sign-up logs in at once, and ID sign-up fills the login panel with
                            // the new credentials and logs in after the popup is confirmed.
                            if(_funcType == FuncType.Guest_SignUp)
                            {
                                PlayerPrefs.SetString("GUEST_USER_ID", result.guestID);
                                this.GuestLogin();
                            }
                            else if(_funcType == FuncType.SNS_SignUp)
                            {
                                this.Login( false );
                            }
                            else
                            {
                                _panelZHLogin.SetSavedAccount(_panelZHSignUp.Id, _panelZHSignUp.Password);
                                Popup_OneBtn.Show(LocalizerUtility.Localized("CreateAccountSuccessNew"), () =>
                                {
                                    this.Login( false );
                                });
                            }
                        }
                        else
                        {
                            Popup_OneBtn.Show( result.message );
                        }
                    }
                    else if ( packet.type == Packet.Type.NAME_CHECK_RESULT )
                    {
                        Singleton<PopupManager>.Get().CloseLoading();
                        NameCheckResult result = Utility.GetExtensible<NameCheckResult>( packet );

                        Popup_OneBtn.Show( result.message );
                        this.nameChecked = true;
                    }
                    else if ( packet.type == Packet.Type.REQUEST_VALIDATE_APK_RESULT )
                    {
                        Singleton<PopupManager>.Get().CloseLoading();
                        RequestValidateApkResult result = Utility.GetExtensible<RequestValidateApkResult>( packet );

                        // A valid result resumes loading at the channel-asset stage.
                        if (LMPacketResult.isSuccess( result.status ))
                            StartLoadChannelAsset();
                        else
                            Popup_OneBtn.Show( result.message );
                    }
                    else if ( packet.type == Packet.Type.QUERY_PLAYER_RESULT )
                    {
                        Singleton<PopupManager>.Get().CloseLoading();

                        var result = Utility.GetExtensible<QueryPlayerResult>( packet );

                        // Answer to QueryIDExist: an existing player logs in; a success without a
                        // player is only logged; a failed query for an SNS account opens the SNS
                        // sign-up panel.
                        if (LMPacketResult.isSuccess( result.status ))
                        {
                            Utility.Log("Query Player Success");
                            TPlayer targetPlayer = result.player;

                            if (targetPlayer != null)
                            {
                                this.Login(false);
                            }
                            else
                            {
                                Utility.Log("Player is null");
                            }
                        }
                        else
                        {
                            if (GameManager.Get().accountType != 0)
                            {
                                Utility.Log("Query Player Failed.");
                                this.ShowSNSSignUp();
                            }
                        }
                    }
                    else if ( packet.type == Packet.Type.JOIN_ROOM_RESULT )
                    {
                        // Handled only in single mode, where joinSingleRoom sent the request; the
                        // room is applied and the game scene loads directly from login.
                        if (Constants.SINGLEMODE == false) return;
                        var result = Utility.GetExtensible<JoinRoomResult>(packet);
                        GameManager.Get().handleJoinRoom(result.room);
                        this.gatheringPackets = true;
                        AwesomeSceneManager.Get().LoadGameFromLogin();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Each Show method sets the active state of the five main panels; the terms and language
    /// panels are left as they are.
    /// </summary>
    public void ShowLoading()
    {
        Utility.SetActive( _panelLoading, true );
        Utility.SetActive( _panelSNSLogin, false );
        Utility.SetActive( _panelSNSSignup, false );
        Utility.SetActive( _panelZHLogin, false );
        Utility.SetActive( _panelZHSignUp, false );
    }
    /// <summary>
    /// Hides all five, so CheckNoUI in the next LateUpdate brings back tap login unless another
    /// panel or the loading popup is open.
    /// </summary>
    public void ShowAutoGuestLogin()
    {
        Utility.SetActive( _panelLoading, false );
        Utility.SetActive( _panelSNSLogin, false );
        Utility.SetActive( _panelSNSSignup, false );
        Utility.SetActive( _panelZHLogin, false );
        Utility.SetActive( _panelZHSignUp, false );
    }
    public void ShowTapLogin()
    {
        Utility.SetActive( _panelLoading, false );
        Utility.SetActive( _panelSNSLogin, true );
        Utility.SetActive( _panelSNSSignup, false );
        Utility.SetActive( _panelZHLogin, false );
        Utility.SetActive( _panelZHSignUp, false );
    }
    void ShowSNSSignUp()
    {
        Utility.SetActive( _panelLoading, false );
        Utility.SetActive( _panelSNSLogin, false );
        Utility.SetActive( _panelSNSSignup, true );
        Utility.SetActive( _panelZHLogin, false );
        Utility.SetActive( _panelZHSignUp, false );

        // Passes this scene and the current account type to the sign-up panel after it is
        // activated.
        _panelSNSSignup.Initialize(this, GameManager.Get().accountType );
    }

    public void ShowZHLogin()
    {
        Utility.SetActive( _panelLoading, false );
        Utility.SetActive( _panelSNSLogin, false );
        Utility.SetActive( _panelSNSSignup, false );
        Utility.SetActive( _panelZHLogin, true );
        Utility.SetActive( _panelZHSignUp, false );
    }
    public void ShowZHSignUp()
    {
        Utility.SetActive( _panelLoading, false );
        Utility.SetActive( _panelSNSLogin, false );
        Utility.SetActive( _panelSNSSignup, false );
        Utility.SetActive( _panelZHLogin, false );
        Utility.SetActive( _panelZHSignUp, true );

        _panelZHSignUp.Init();
    }

    /// <summary>
    /// Shows tap login when none of the seven panels is active and no loading popup is open, so the
    /// user is not left on an empty screen.
    /// </summary>
    void CheckNoUI()
    {
        if (Utility.IsActive(_panelLoading)         == false &&
           Utility.IsActive(_panelSNSLogin)         == false &&
           Utility.IsActive(_panelSNSSignup)        == false &&
           Utility.IsActive(_panelZHLogin)          == false &&
           Utility.IsActive(_panelZHSignUp)         == false &&
           Utility.IsActive(_panelTerms)            == false &&
           Utility.IsActive(_panelLanguageSelect)   == false &&
           Singleton<PopupManager>.Get().Contains(PopupManager.Type.Popup_Loading) == false)
        {
            ShowTapLogin();
        }
    }

    /// <summary>
    /// Runs every frame unless _removeUIs is set.
    /// </summary>
    public override void LateUpdate()
    {
        base.LateUpdate();

        if( !_removeUIs )
        {
            CheckNoUI();
        }
    }

    public override void OnBack()
    {
        // Nothing more happens when the base class handles the back press; otherwise a
        // confirmation popup quits the app.
        if (OnBackBase())
            return;

        Popup_TwoBtn.Show(
            LocalizerUtility.Localized( "AlertExitGame" ),
            () =>
            {
                Application.Quit();
            } );
    }

    #region Login

    /// <summary>
    /// Evaluated once at type initialization: the GAME_AD_EXIT_URL environment variable if set,
    /// else a path under Constants.UPDATE_URL_PREFIX; prepareADExitTexture adds the file suffixes.
    /// </summary>
    private static readonly string AD_EXIT_URL_PREFIX = System.Environment.GetEnvironmentVariable("GAME_AD_EXIT_URL") ?? Constants.UPDATE_URL_PREFIX + "ads/ad_global";

    /// <summary>
    /// accountType is set before the SNS login so that id and the callbacks resolve against this
    /// provider. The auto-login callback continues only when _useAutoLogin is set; the normal
    /// callback checks local membership first.
    /// </summary>
    public void OnLoginGPGS( bool autoLogin = false )
    {
        Popup_Loading.Show( null );

        GameManager.Get().accountType = 1;
        if( autoLogin )
            GooglePlayManager.Get().Login(AutoLoginSNSCallback);	//google play game service auto login call back.
        else
            GooglePlayManager.Get().Login(LoginSNSCallback);	//google play game service call back.
    }

    /// <summary>
    /// Only shows a localized message; no login starts and accountType is left unchanged.
    /// </summary>
    public void OnLoginGameCenter( bool autoLogin = false )
    {
        Popup_OneBtn.Show( LocalizerUtility.Localized( "Ing" ) );
    }

    /// <summary>
    /// Same flow as OnLoginGPGS with account type 2.
    /// </summary>
    public void OnLoginFacebook( bool autoLogin = false )
    {
        Popup_Loading.Show( null );

        GameManager.Get().accountType = 2;
        if( autoLogin )
            FacebookManager.Get().Login(AutoLoginSNSCallback);
        else
            FacebookManager.Get().Login(LoginSNSCallback);
    }

    /// <summary>
    /// Guest accounts use type 4, whose id comes from the saved guest id.
    /// </summary>
    public void OnLoginGuest()
    {
        Singleton<PopupManager>.Get().ShowLoadingAlert( LocalizerUtility.Localized( "Loading" ) );
        GameManager.Get().accountType = 4;
        this.GuestLogin();
    }

    /// <summary>
    /// On failure closes the loading popup and returns to tap login; on success it calls Login only
    /// when _useAutoLogin was set in Awake.
    /// </summary>
    private void AutoLoginSNSCallback( bool success )
    {
        if (success)	//automatic login callback from each client.
        {
            Utility.Log("Auto SNS Login Success.");
        }
        else
        {
            Utility.Log("Auto SNS Login Failed.");
            Singleton<PopupManager>.Get().CloseLoading();
            ShowTapLogin();
            return;
        }

        if(this._useAutoLogin == true)
        {
            Utility.Log("Start Sns Auto Connect" );
            this.Login(false);
        }
    }

    /// <summary>
    /// A local membership marker lets a known SNS user go straight to Login; otherwise QueryIDExist
    /// asks the server, and QUERY_PLAYER_RESULT chooses between login and SNS sign-up. On failure
    /// the message depends on the account type.
    /// </summary>
    private void LoginSNSCallback( bool success )
    {
        // 자동로그인 및 일반로그인 후 실행될 함수
        if (success) {
            Utility.Log("Account Type : " + GameManager.Get().accountType );
            Utility.Log("SNS User ID : " + id);

            //If success, query has member if has member, login to the server. if not, create account in the server.
            if (IsAlreadyJoinMemeber(id, GameManager.Get().accountType) == true)
            {
                Utility.Log("Local Cached SNS User : " + id);
                this.Login(false);
            }
            else
            {
                Utility.Log("Not Local Cached SNS User : " + id);
                this.QueryIDExist();
            }
        }
        else
        {
            Singleton<PopupManager>.Get().CloseLoading();

            if(GameManager.Get().accountType == 2)
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized("FacebookLoginFailed"));
                Popup_OneBtn.Show(LocalizerUtility.Localized("FacebookLoginFailed2"));
            }
            else if(GameManager.Get().accountType == 1)
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized("GoogleLoginFailed"));
            }
            else if(GameManager.Get().accountType == 3)
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized("GameCenterLoginFailed"));
            }
        }
    }

    /// <summary>
    /// Uses a sign-up server; handleEvent sends nothing on connect for QueryPlayer.
    /// </summary>
    private void QueryIDExist()
    {
        _funcType = FuncType.QueryPlayer;
        ServerManager.Get().UpdateServerList( FindAndJoinSignUpServer );
    }

    /// <summary>
    /// The key joins the parts directly, so id abc with type 2 becomes ALREADY_JOIN_MEMBERabc2; any
    /// stored value other than the -1 default counts as joined.
    /// </summary>
    bool IsAlreadyJoinMemeber(string id, int accountType)
    {
        // 자동로그인을 위해 SNS 로그인을 하였으나 서버에서 유저가 있는지 없는지 이전에 알수 있는 방법이 없어서 이전에 한번 가입했는지 실행시에 확인함.
        string key = "ALREADY_JOIN_MEMBER" + id + accountType;
        if(PlayerPrefs.GetInt(key, -1) == -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns -1 when nothing was saved, which matches no account type from 0 to 4, so the first
    /// login on a device also clears the last-level and channel keys.
    /// </summary>
    private int GetLastAccountType()
    {
        return PlayerPrefs.GetInt("LAST_ACCOUNT_TYPE", -1);
    }

    #endregion Login


    #region AD EXIT
    void PrepareADExit()
    {
        StartCoroutine( prepareADExitTexture() );
    }

    /// <summary>
    /// adExitTexture is cleared first, so an error on the language-specific image (prefix,
    /// underscore, language short name, .jpg) leaves it null and triggers the fallback to
    /// prefix.jpg.
    /// </summary>
    IEnumerator prepareADExitTexture()
    {
        string url = AD_EXIT_URL_PREFIX;
        GameManager.Get().adExitTexture = null;

        WWW www = new WWW(url + "_" + Global.GlobalManager.Get().LanguageShortName() + ".jpg");
        yield return www;

        if (www.error == null)
        {
            GameManager.Get().adExitTexture = www.texture;
        }

        www.Dispose();

        if (GameManager.Get().adExitTexture == null)
        {
            www = new WWW(url + ".jpg");
            yield return www;

            GameManager.Get().adExitTexture = www.texture;

            www.Dispose();
        }
    }

    #endregion

    /// <summary>
    /// Login flows pass false to GetServerToConnect and sign-up-type flows pass true;
    /// FindAndJoinServer is also reused after a connect failure to try the next server.
    /// </summary>
    void FindAndJoinServer()
    {
        var server = ServerManager.Get().GetServerToConnect(false);
        LoginManager.Get().CloseAndConnect(server, false );
    }

    void FindAndJoinSignUpServer()
    {
        LoginManager.Get().CloseAndConnect( ServerManager.Get().GetServerToConnect( true ), false );
    }

	/// <summary>
	/// Single-mode path that skips the lobby: it records the room id with no secret, custom flag or
	/// maps, and sends JOIN_ROOM for the same id, after which JOIN_ROOM_RESULT loads the game.
	/// </summary>
	public void joinSingleRoom( )
	{
		MyPlayer me = GameManager.Get().myPlayer;
		_roomID = -1039;
		_hasSecret = false;
		_ignoreSecret = false;
		_isCustom = false;
		_maps = null;
        {
            var packet = new Packet();
            packet.type = Packet.Type.JOIN_ROOM;

            var request = new JoinRoom();
            request.roomID = -1039;
            request.joinByInvite = false;
            {
                Utility.AppendValue( packet, request );
            }

            ClientManager.SendPacket( packet, true );
        }
	}

    private int _roomID;
    private bool _hasSecret;
    private bool _ignoreSecret;
    private bool _isCustom;
    private List<int> _maps;
}
