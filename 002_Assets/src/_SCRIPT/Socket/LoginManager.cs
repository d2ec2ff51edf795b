/*
 * Connects to a channel server, handles the login result and keeps track of which server a login
 * belongs to. CloseAndConnect records the target in _connectingServer. RecvLoginResult copies it
 * to _originServer only when the status is a success, so a failed login leaves the earlier origin
 * in place. A success also saves the account type and channel in PlayerPrefs, and
 * HandleSucceedLogin then goes on by scene: channel asset loading on the login screen, or
 * finishing a channel move elsewhere. SendLoginGameRequest stands apart and takes the player, room
 * and token from GameManager.
 */
using UnityEngine;
using sylefen;
using Global;

// 채널 서버에 접속해 로그인한다: CloseAndConnect -> (세션 키를 받으면 GameClient 가) SendLoginRequest -> RecvLoginResult.
public class LoginManager
{
    private static readonly LoginManager _singleton = new LoginManager();

    // 로그인한 서버 (지금 채널) 와 접속 중인 서버.
    private ServerManager.Server _originServer;
    private ServerManager.Server _connectingServer;

    public static LoginManager Get()
    {
        return _singleton;
    }

    public ServerManager.Server GetOriginServer()
    {
        return _originServer;
    }

    // 지금 연결을 닫고 server 에 접속한다. 접속할 서버가 없으면 접속 실패로 알린다.
    public void CloseAndConnect(ServerManager.Server server, bool changeChannel)
    {
        // Runs before the null check, so a missing server still records the channel-change flag,
        // with -1 as the server id.
        ChangeChannelManager.Get().ChangeChannelSetting(changeChannel, server == null ? -1 : server.id);
        if (server == null)
        {
            ClientManager.Get().handleEvent(new GameEvent(GameEventType.SOCKET_CONNECT_FAILED));
            return;
        }

        // Kept until a login result arrives, and RecvLoginResult treats it as the server just
        // logged into.
        _connectingServer = server;
        ClientManager.Connect(server.address, server.port);
    }

    // id, password 는 세션 키로 암호화된 값.
    public void SendLoginRequest(string id, string password, bool registerLadderID, bool changeChannel)
    {
        Login login = new Login();
        login.userID = id;
        login.password = password;
        login.accountType = GameManager.Get().accountType;
        login.deviceID = AndroidManager.GenerateDeviceUniqueIdentifier(false);
        login.lang = (int)GlobalManager.Get().language;
        login.clientVersion = Utility.GetVersionInt(CurrentBundleVersion.version);
        login.registerLadderID = registerLadderID;
        login.changeChannel = changeChannel;

        ClientManager.SendPacket(Packet.Type.LOGIN, login);
    }

    // 방이 있는 게임 서버에 들어간다 (방 만들기/들어가기 결과의 토큰으로).
    public void SendLoginGameRequest()
    {
        LoginGame login = new LoginGame();
        login.playerID = GameManager.Get().myPlayer.id;
        login.roomID = GameManager.Get().roomID;
        login.token = GameManager.Get().gameToken;

        ClientManager.SendPacket(Packet.Type.LOGIN_GAME, login);
    }

    public void RecvLoginResult(LoginResult result)
    {
        Singleton<PopupManager>.Get().CloseLoading();

        if (!LMPacketResult.isSuccess(result.status))
        {
            // A failure clears the channel-change state and leaves _originServer unchanged.
            ChangeChannelManager.Get().ChangeChannelSetting(false, -1);
            GameManager.Get().HideLoadingAlert();
            Popup_OneBtn.Show(result.message);
            return;
        }

        _originServer = _connectingServer;
        GameManager.Get().handleLogined(result);

        int accountType = GameManager.Get().accountType;
        PlayerPrefs.SetInt("LAST_ACCOUNT_TYPE", accountType);
        if (GameManager.Get().currentScene is Scene_Login)
            PlayerPrefs.SetInt("ALREADY_JOIN_MEMBER" + Scene_Login.Get().id + accountType, 1);
        if (result.channel != null)
            PlayerPrefs.SetInt("LAST_CHANNEL", result.channel.serverID);
        PlayerPrefs.Save();

        HandleSucceedLogin();
    }

    // 로그인 화면이면 채널 (로비) 에셋을 읽고 로비로, 로비에서의 채널 이동이면 이동을 마친다.
    public void HandleSucceedLogin()
    {
        if (GameManager.Get().currentScene is Scene_Login)
        {
            Scene_Login.Get().StartLoadChannelAsset();
            return;
        }

        // Not on the login screen, the login was a channel move, so its setting is cleared here as
        // it is on failure.
        ChangeChannelManager.Get().ChangeChannelSetting(false, -1);
        GameManager.Get().HideLoadingAlert();

        if (GameManager.Get().savedFollowRoom != null && Scene_Lobby.Get() != null)
            Scene_Lobby.Get().CheckFollowRoom();
    }
}
