using System;

// 채널 (서버) 이동: 이동 중인지, 이동 대기 시간, 다른 채널 방 따라가기, 로그인 화면에서 띄울 알림.
public class ChangeChannelManager
{
    // 로비에 들어온 뒤 이 시간 (초) 동안은 채널을 옮길 수 없다. Scene_Base 가 매 프레임 줄인다.
    private const float CHANNEL_MOVE_COOL_TIME = 10f;

    public static float channelMoveCoolTime = -1f;

    private static readonly ChangeChannelManager _singleton = new ChangeChannelManager();

    public bool isChangeChannel = false;
    private bool _hasDelayedFollowRoom = false;

    private string _savedPopupMessage = null;
    private Action _savedPopupCallback = null;

    public static ChangeChannelManager Get()
    {
        return _singleton;
    }

    // 다른 채널의 방을 따라가려고 로비에서 채널을 옮길 차례다.
    public bool hasDelayedFollowRoom
    {
        get { return _hasDelayedFollowRoom; }
    }

    public void ChangeChannelSetting(bool changeChannel, int serverID)
    {
        isChangeChannel = changeChannel;
    }

    public void SetChannelMoveCoolTime()
    {
        channelMoveCoolTime = CHANNEL_MOVE_COOL_TIME;
    }

    // 다른 채널에 있는 방 (GameManager.savedFollowRoom) 으로: 로비가 아니면 로비로 가서, 로비에서 채널을 옮긴다.
    public void CheckFollowRoom(bool inLobby = true)
    {
        FollowRoom followRoom = GameManager.Get().savedFollowRoom;
        _hasDelayedFollowRoom = false;
        if (followRoom == null)
            return;

        if (!inLobby && !(GameManager.Get().currentScene is Scene_Lobby))
        {
            _hasDelayedFollowRoom = true;
            AwesomeSceneManager.Get().LoadLobby(false);
            return;
        }

        ServerManager.Server server = null;
        if (followRoom.followRoomType == FollowRoomType.TYPE)
        {
            // 그 종류 (type) 의 채널로: 클랜 방은 광장 채널에 있다.
            foreach (ServerManager.Server candidate in ServerManager.Get().ServerMap.Values)
            {
                if (candidate.type == followRoom.type && server == null)
                    server = candidate;
            }
        }
        else
        {
            ServerManager.Get().ServerMap.TryGetValue(followRoom.serverID, out server);
        }
        if (server == null)
        {
            GameManager.Get().savedFollowRoom = null;
            Popup_OneBtn.Show(LocalizerUtility.Localized("FailedConnect"));
            return;
        }

        GameManager.Get().ShowLoadingAlert(LocalizerUtility.Localized("Signing"));
        LoginManager.Get().CloseAndConnect(server, true);
    }

    // 로그인 화면으로 돌아간 뒤 (ShowSavedPopup) 띄울 알림.
    public void SavePopup(string message, Action callback)
    {
        _savedPopupMessage = message;
        _savedPopupCallback = callback;
    }

    public void ShowSavedPopup()
    {
        if (_savedPopupMessage == null)
            return;

        Popup_OneBtn.Show(_savedPopupMessage, _savedPopupCallback);
        _savedPopupMessage = null;
        _savedPopupCallback = null;
    }
}
