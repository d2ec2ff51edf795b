using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using sylefen;

// 서버 연결 두 개: 로그인 (채널) 서버와, 방이 따로 있는 게임 서버 (GameManager.useGameServer).
// 두 GameClient 의 이벤트를 등록된 리스너 (씬, 팝업, ...) 들에게 넘긴다.
public class ClientManager : EventListener
{
    public enum ClientType
    {
        LOGIN,
        GAME,
    }

    private static readonly ClientManager _singleton = new ClientManager();

    private GameClient _loginClient;
    private GameClient _gameClient;
    private List<EventListener> _listeners = new List<EventListener>();
    private int _lastUpdatedFrame = -1;

    // 클라이언트가 스스로 끊었다 (로그아웃, 다른 기기 접속). 끊김 알림을 띄우지 않는다.
    public bool disconnectInClient = false;

    private ClientManager()
    {
        _loginClient = new GameClient(ClientType.LOGIN);
        _gameClient = new GameClient(ClientType.GAME);
        _loginClient.addListener(this);
        _gameClient.addListener(this);
    }

    public static ClientManager Get()
    {
        return _singleton;
    }

    // 게임 서버에 방이 있으면 게임 서버로, 아니면 로그인 서버로 보낸다.
    private GameClient currentClient
    {
        get { return GameManager.Get().useGameServer && _gameClient.connected ? _gameClient : _loginClient; }
    }

    public void AddListener(EventListener listener)
    {
        if (listener == null || _listeners.Contains(listener))
            return;

        _listeners.Add(listener);
    }

    public void RemoveListener(EventListener listener)
    {
        _listeners.Remove(listener);
    }

    public void handleEvent(GameEvent e)
    {
        // 연결되면 리스너들은 ON_CONNECTED 로 받는다.
        if (e.type == GameEventType.SOCKET_CONNECTED)
            e = new GameEvent(GameEventType.ON_CONNECTED, e.args[0], e.args[1]);

        EventListener[] listeners = _listeners.ToArray();
        for (int i = 0; i < listeners.Length; ++i)
        {
            if (_listeners.Contains(listeners[i]))
                listeners[i].handleEvent(e);
        }
    }

    // 받은 패킷 처리는 메인 스레드에서, 한 프레임에 한 번 (씬이 겹쳐 있어도).
    public void LateUpdate()
    {
        if (_lastUpdatedFrame == Time.frameCount)
            return;

        _lastUpdatedFrame = Time.frameCount;
        _loginClient.LateUpdate();
        _gameClient.LateUpdate();
    }

    public void SetGameClientTimeoutUnlimit(bool set)
    {
        if (_gameClient.connected)
            _gameClient.SetTimeoutUnlimit(set);
    }

    // forceSend: 딜레이 모드에서도 바로 보낸다 (GameClient.sendPacket 의 force)
    public static void SendPacket(Packet packet, bool withTime = true, bool forceSend = false)
    {
        Get().currentClient.sendPacket(packet, withTime, forceSend);
    }

    public static void SendPacket(Packet.Type type, IExtensible ext)
    {
        Get().currentClient.sendPacket(type, ext);
    }

    public static void Connect(string address, int port)
    {
        Get()._loginClient.connect(address, port);
    }

    public static void ConnectGame(string address, int port)
    {
        Get()._gameClient.connect(address, port);
    }

    public static void DisconnectGame()
    {
        Get()._gameClient.close();
    }

    public static void Close()
    {
        Get()._gameClient.close();
        Get()._loginClient.close();
    }

    public static void DisconnectInClient()
    {
        Get().disconnectInClient = true;
        Close();
    }
}
