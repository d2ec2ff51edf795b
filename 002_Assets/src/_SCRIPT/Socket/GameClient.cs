/*
 * Keeps one TCP connection to the server, sending each protobuf packet as a 4-byte
 * endian-converted length followed by the XOR-masked body. A socket callback thread runs DoRead,
 * which rebuilds whole frames into the locked packets list. LateUpdate, driven from the main loop,
 * drains that list through handlePacket, which answers pings and time sync, decrypts the session
 * key and dispatches each packet as SOCKET_GOT_PACKET. LateUpdate also advances a millisecond
 * server clock, pings every 10 seconds, closes on ping silence and releases packets held back by
 * delay mode. connect must succeed before sendPacket writes anything.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using Global;
using DG.Tweening;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;
public class GameClient : sylefen.EventDispatcher
{
    private ClientManager.ClientType _type; 
	/// <summary>
	/// Receive scratch buffer reused by every BeginRead; DoRead copies its bytes into readBuffer
	/// before the next read overwrites it.
	/// </summary>
	private byte[] tempBuffer = new byte[READ_BUFFER_SIZE];
	private const int READ_BUFFER_SIZE = 81920;
	/// <summary>
	/// Body length of a frame whose header was read but whose body has not fully arrived; -1 means
	/// the next 4 bytes are a header.
	/// </summary>
	private int lastPacketLength = -1;
	/// <summary>
	/// Holds received bytes not yet parsed; after each read it is replaced by a new stream holding
	/// only the unparsed tail.
	/// </summary>
	private MemoryStream readBuffer = new MemoryStream();
	/// <summary>
	/// Decoded packets passed from the read thread to the main thread; every access is under
	/// lock(packets).
	/// </summary>
	private List<sylefen.Packet> packets = new List<sylefen.Packet>();
	
	private System.Net.Sockets.TcpClient client = null;
	/// <summary>
	/// Starts at 5, so the first ping goes out after just over 5 seconds of connected frames, then
	/// every 10 seconds.
	/// </summary>
	float pingTimer = 5;
	/// <summary>
	/// Time of the last server PING, or of connecting; LateUpdate closes the connection when it
	/// gets too old.
	/// </summary>
	float lastPingAt = Time.time;


    //	Server Time Synchronization
    private long _serverSyncTime = 0;

    /// <summary>
    /// Encrypted timestamp cached per whole second of the server clock, so RSA encryption runs at
    /// most once per second instead of once per packet.
    /// </summary>
    private byte[] _lastSendTimeEncrypted;
    private long _lastSendTime = 0;
    /// <summary>
    /// Last server timestamp bytes seen by SaveServerTime.
    /// </summary>
    private byte[] _lastServerTimeEncrypted;

    //	Network Delay 
    private bool _delayMode = false;
    private float _minDelayTime = 0;
    private float _maxDelayTime = 0;
    private float _delayTimer = 0;
    private float _nextDelay = 0;
    /// <summary>
    /// Packets held back in delay mode, sent one at a time after random waits between the min and
    /// max delay.
    /// </summary>
    private Queue<sylefen.Packet> _delayedPackets = new Queue<sylefen.Packet>();


    /// <summary>
    /// Set on the read thread when the server closes the stream; LateUpdate does the close on the
    /// main thread.
    /// </summary>
    private bool _requestClose = false;
    /// <summary>
    /// Decrypted from the SESSION_KEY packet and used as the AES key for the login id and password.
    /// </summary>
    private byte[] _sessionKey;


    //  스피드핵 감지
    private int _gapMinusCount = 0;
    private bool _speedHackChecked = false;
    private bool _speedHackReported = false;

    //그룹 던전 unlimit timeout
    private bool _timeoutUnlimit = false;

    public GameClient(ClientManager.ClientType type)
    {
        _type = type; 
    }
    public ClientManager.ClientType type
    {
        get { return _type; }
    }
    
	
	public bool connected
	{
		get { return client != null && client.Connected; } 
	}
	//메인 스레드에서 처리하도록.
	public void LateUpdate()
	{
        // A close requested by the read thread is done first, before the queued packets are
        // handled.
        if (_requestClose)
        {
            _requestClose = false;
            close();
        }

        float dtime = Time.deltaTime;
		// The lock is held for the whole batch, so DoRead waits to add packets until it ends; an
		// exception in one packet is logged and the rest still run.
		lock (packets) 
		{
			for (int i = 0; i < packets.Count; ++i)
			{
				try
				{
					handlePacket(packets[i]);
				}
				catch (Exception e)
				{
                    Utility.LogException(e);
				}
			}
			packets.Clear();
		}
		
		if( client != null)
		{
            // Every path of handleDisconnected sets client to null, so this check fires once per
            // lost connection.
            if (!client.Connected || Application.internetReachability == NetworkReachability.NotReachable)
            {
                handleDisconnected();
            }
		}

        // 서버 시간 갱신
        _serverSyncTime += (long)(dtime * 1000.0f);

        // 딜레이 모드라면 
        if (_delayMode)
        {
            HandleDelayedPackets(dtime);
        }

		if (client != null && client.Connected)
        {
			pingTimer += dtime;
			// pingTimer adds each frame's delta; at 60 fps that is about 0.0167 s per frame, so a
			// ping goes out after roughly 600 frames. The ping is not forced, so in delay mode it
			// is queued too.
			if (pingTimer > 10)
			{
				pingTimer = 0;
				sylefen.Packet p = new sylefen.Packet();
				p.type = sylefen.Packet.Type.PING;
				sylefen.Ping ping = new sylefen.Ping();
				ping.time = Time.time;
                // Ticks count 100 ns units, so dividing by 10,000 gives milliseconds.
                ping.timeInMillis = DateTime.Now.Ticks / 10000;
                Utility.AppendValue(p, ping);
				sendPacket(p, true, false);
			}
			if (!_timeoutUnlimit) // 그룹 던전에서 타임아웃 안시키게 하기
			{
				// The limit is 30 s while the application has focus and 180 s otherwise; when it
				// runs out the saved level and channel keys are removed before closing.
				if (Time.time - lastPingAt > (GameManager.Get().currentScene.IsApplcationFocused ? 30f : 180f))
				{
					PlayerPrefs.DeleteKey("LAST_LEVEL");
					PlayerPrefs.DeleteKey("LAST_CHANNEL");
					PlayerPrefs.DeleteKey("LAST_CHANNEL_IP");
					close();
				}
			}
		}
	}
    //보낼 때 공통되는 처리.
    public void sendPacket(sylefen.Packet p, bool withTime = true, bool force = false)
    {
        if (client == null)
        {
            Utility.LogWarning("Socket not connected.");
            return;
        }
        // 딜레이 모드인데 패킷을 보내도 된다면.
        if (_delayMode)
        {
            // In delay mode a non-forced packet gets its timestamp now, at queue time, and waits
            // in the queue; forced packets skip this block and are written below with whatever
            // timestamp they already carry.
            if (!force)
            {
                // 타임스탬프 체크 중일때만
                if (GameManager.Get().TimeStampChecking && withTime)
                {
                    // Integer division drops the milliseconds: a clock of 12,999 ms gives second
                    // 12, and every packet sent in that second reuses the cached bytes.
                    long currentTimeInSec = _serverSyncTime / (long)1000;
                    if (_lastSendTime == currentTimeInSec)
                    {
                        p.timeStamp = _lastSendTimeEncrypted;
                    }
                    else
                    {
                        _lastSendTime = currentTimeInSec;
                        p.timeStamp = RSACryptoHelper.Encrypt(_lastSendTime.ToString());
                        _lastSendTimeEncrypted = p.timeStamp;
                    }
                }
                _delayedPackets.Enqueue(p);
                return;
            }
        }
        else
        {
            // 타임스탬프 체크 중일때만
            if (GameManager.Get().TimeStampChecking && withTime)
            {
                long currentTimeInSec = _serverSyncTime / (long)1000;
                if (_lastSendTime == currentTimeInSec)
                {
                    p.timeStamp = _lastSendTimeEncrypted;
                }
                else
                {
                    _lastSendTime = currentTimeInSec;
                    p.timeStamp = RSACryptoHelper.Encrypt(_lastSendTime.ToString());
                    _lastSendTimeEncrypted = p.timeStamp;
                }
            }
        }
        // A write failure is only logged; the packet is lost and the connection state is not
        // changed here.
        try
        {
            WritePacket(p);
        }
        catch (Exception)
        {
            Utility.LogWarning("Socket not connected.");
        }
    }
    
    /// <summary>
    /// Each call wraps the network stream in a new BinaryWriter that is not disposed, since
    /// disposing it would also close the underlying stream.
    /// </summary>
    private void WritePacket(sylefen.Packet p)
    {
        var buff = Utility.SerializePacket(p);
        BinaryWriter bw = new BinaryWriter(client.GetStream());
        // The length prefix counts only the body bytes; MakeXor masks the same array in place
        // without changing its length.
        bw.Write(Utility.convertEndian(buff.Length));
        bw.Write(MakeXor(buff));
        bw.Flush();       
    }
    //해당 타입의 패킷을 보낸다.
    public void sendPacket(sylefen.Packet.Type packetType, IExtensible ext)
    {
        // Wraps the payload in a packet of the given type and sends it timestamped and not forced.
        sylefen.Packet p = new sylefen.Packet { type = packetType };
		Utility.AppendValue(p, ext);
        sendPacket(p);
    }
	/// <summary>
	/// Blocks the caller while it resolves DNS and waits up to 10 seconds for the connect, then
	/// starts the async read loop. Any previous connection is closed first, which may raise its
	/// disconnect handling. Any exception adds the address to the failed server list and dispatches
	/// SOCKET_CONNECT_FAILED.
	/// </summary>
	public void connect(string address, int port = 8283)
	{
		close();
		
		try
		{
			Utility.Log(string.Format("Connect To Server: {0}:{1}", address, port));

            Singleton<PopupManager>.Get().ShowLoadingAlert();

            
            var hostEntry = Dns.GetHostEntry(address);
            // The socket is made IPv6-only only when every resolved address is IPv6; one address
            // of any other family selects the default constructor, and an empty list keeps the
            // IPv6 choice.
            bool isOnlyIPv6 = true;

            foreach (var ip in hostEntry.AddressList)
            {
                if (ip.AddressFamily != AddressFamily.InterNetworkV6)
                {
                    isOnlyIPv6 = false;
                    break;
                }
            }

            if (isOnlyIPv6)
            {
                Utility.Log("IPv6");
                client = new System.Net.Sockets.TcpClient(AddressFamily.InterNetworkV6);
            }
            else
            {
                client = new System.Net.Sockets.TcpClient();
            }

            IAsyncResult result = client.BeginConnect(address, port, null, null);
            WaitHandle wait = result.AsyncWaitHandle;

            try
            {
                // On timeout close() sets client to null, so the client.GetStream() call below
                // throws and the outer catch dispatches SOCKET_CONNECT_FAILED.
                if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(10), false))
                {
                    close();
                    Singleton<PopupManager>.Get().CloseLoading();
                    PlayerPrefs.DeleteKey("LAST_LEVEL");
                    PlayerPrefs.DeleteKey("LAST_CHANNEL");
                    PlayerPrefs.DeleteKey("LAST_CHANNEL_IP");
                }
            }
            finally
            {
                // 바로 끝난 접속의 핸들은 .NET 이 모든 끝난 작업에 함께 쓰는 것 (닫으면 다음 접속이 실패한다)
                if (!result.CompletedSynchronously)
                    wait.Close();
            }


            try
			{
				// Disables Nagle batching so small packets go out at once; a failure here is
				// ignored.
				client.NoDelay = true;
			}
			catch (Exception){}
			// Parsing state is reset so bytes left over from a previous connection cannot join
			// frames on the new one.
			readBuffer = new System.IO.MemoryStream();
			packets.Clear();
			lastPacketLength = -1;
			client.GetStream().BeginRead(tempBuffer, 0, READ_BUFFER_SIZE, DoRead, null);
			handleConnected();
		}
		catch (Exception e) 
		{
			if (Utility.IsNullOrEmpty(address) == false)
			{
				ServerManager.Get().failedServerList.Add(address);
			}
			Utility.LogWarning("Server is not active.  Please start server and try again.      " + e.ToString());
			GameEvent failEvt = new GameEvent(GameEventType.SOCKET_CONNECT_FAILED, null, null);
			dispatchEvent(failEvt);
		}
	}
	/// <summary>
	/// Closes the socket, runs disconnect handling and clears client; does nothing when client is
	/// already null.
	/// </summary>
	public void close()
	{
		if (client != null)
		{
			try
			{
				client.Close();
			}
			catch (Exception){}

			handleDisconnected();

			client = null;
		}
	}
    public void handleConnected()
    {
        Utility.Log("Connection Succeeded");

		lastPingAt = Time.time;
        GameEvent evt = new GameEvent(GameEventType.SOCKET_CONNECTED, null, null);
        dispatchEvent(evt);
    }
    public void handleDisconnected()
    {        
        // When the game server is in use, a LOGIN client dropping during Scene_Game and any GAME
        // client dropping are silent. Otherwise SOCKET_DISCONNECTED goes out through the current
        // scene, and no event is sent when there is no scene.
        var scene = GameManager.Get().currentScene;
        if (GameManager.Get().useGameServer && scene is Scene_Game && _type == ClientManager.ClientType.LOGIN)
        {
            client = null;
            return;
        }
        if (GameManager.Get().useGameServer && _type == ClientManager.ClientType.GAME)
        {
            client = null;
            return;
        }
        if (scene != null)
        {
            // StartCoroutine runs the iterator up to its first yield at once, so the event is
            // dispatched during this call.
            scene.StartCoroutine(DispatchEventCo(new GameEvent(GameEventType.SOCKET_DISCONNECTED, null, null)));
        }
        client = null;
    }
    public IEnumerator DispatchEventCo(GameEvent e)
    {
        dispatchEvent(e);
        yield break;
    }
	/// <summary>
	/// XORs every byte from startIndex with one fixed key in place and returns the same array.
	/// Doing it twice restores the data, so this one method both masks outgoing frames and unmasks
	/// incoming ones.
	/// </summary>
	private byte[] MakeXor(byte[] InputBuffer, int startIndex=0)
    {
        byte xor = 0x78;
        for (int i = startIndex; i < InputBuffer.Length; ++i)
        {
            InputBuffer[i] ^= xor;
        }
        return InputBuffer;
    }
	/// <summary>
	/// Runs on the socket's callback thread: it appends the received bytes, takes out every
	/// complete frame and starts the next read. Example: the buffer holds a header of 100 and 60
	/// body bytes, so 60 &lt; 100 and the loop breaks. The 60 bytes are kept and lastPacketLength
	/// stays 100, so 40 more bytes finish the packet without rereading the header.
	/// </summary>
	private void DoRead(IAsyncResult ar)
	{
		if (client == null)
			return;
			
		try
		{
			int readBytes = client.GetStream().EndRead(ar);
			// Zero bytes means the peer closed the stream; no new BeginRead is started, so the
			// read loop ends here.
			if (readBytes < 1) //read zero bytes - close
			{
                if (readBytes == 0)
                {
                    _requestClose = true;
                }
				return; 
			}

			readBuffer.Seek(0, System.IO.SeekOrigin.End);
			readBuffer.Write(tempBuffer, 0, readBytes);
			
			BinaryReader br = new System.IO.BinaryReader(readBuffer);
			// Parsing starts from the oldest unparsed byte, which is at the front of the buffer.
			readBuffer.Position = 0;
			// Loops while a body length is pending or at least a full 4-byte header remains.
			while (lastPacketLength > 0 || (readBuffer.Length - readBuffer.Position >= sizeof(int)))
			{
				lastPacketLength = lastPacketLength > 0 ? lastPacketLength : Utility.convertEndian(br.ReadInt32());//길이를 먼저 읽는다.
				long remaining = readBuffer.Length - readBuffer.Position;
				if (lastPacketLength <= remaining)
				{
					try
					{
						// The body is unmasked in place and decoded; a decode failure drops only
						// this frame, and lastPacketLength is reset so parsing goes on at the next
						// header.
						var packet = Utility.DeserializePacket(MakeXor(br.ReadBytes(lastPacketLength)));
						lock (packets)
						{
							packets.Add(packet);
						}
					}
					catch(Exception e)
					{
						Utility.LogWarning("Failed to deserialize packet.");
						Utility.LogException(e);
					}
					lastPacketLength = -1;
				}
				else
					break;
			} 
			// Copies the unparsed tail into a fresh stream, so the buffer only ever holds an
			// incomplete frame.
			MemoryStream newReadBuffer = new System.IO.MemoryStream();
			newReadBuffer.Write(readBuffer.GetBuffer(), (int)readBuffer.Position, (int)(readBuffer.Length - readBuffer.Position));
			readBuffer = newReadBuffer;
			client.GetStream().BeginRead(tempBuffer, 0, READ_BUFFER_SIZE, DoRead, null);
		}
		catch (Exception e)
		{
            // No new BeginRead is started after an exception, so the read loop stops here.
            Utility.LogWarning(e.Message);
		}
	}
	//메인 스레드.
	private void handlePacket(sylefen.Packet packet)
	{
		// A server PING only refreshes the timeout clock and is not dispatched.
		if (packet.type == sylefen.Packet.Type.PING)
		{
			lastPingAt = Time.time;
			return;
		}
        // SYNC_PING_REQUEST is answered with SYNC_PONG and not dispatched. SYNC_PING and
        // SESSION_KEY are handled here and then still dispatched below.
        if (packet.type == sylefen.Packet.Type.SYNC_PING_REQUEST)
        {
            // 위변조 확인 중일 때만 
            if (GameManager.Get().TimeStampChecking)
            {
                SaveServerTime(packet.timeStamp);
            }

            sylefen.Packet p = new sylefen.Packet();
            p.type = sylefen.Packet.Type.SYNC_PONG;
            sylefen.SyncPong data = new sylefen.SyncPong();
            Utility.AppendValue(p, data);
            sendPacket(p, true);

            return;
        }
        if (packet.type == sylefen.Packet.Type.SYNC_PING)
        {
            SaveServerTime(packet.timeStamp);
        }
        if (packet.type == sylefen.Packet.Type.SESSION_KEY)
        {
            sylefen.SessionKey sessionKey = Utility.GetExtensible<sylefen.SessionKey>(packet);
            _sessionKey = RSACryptoHelper.Decrypt(sessionKey.key);

            SendPacketsWaitingSessionKey();
        }

        GameEvent evt = new GameEvent(GameEventType.SOCKET_GOT_PACKET, null, null);
        evt.args[0] = packet;
        dispatchEvent(evt);
	}

    /// <summary>
    /// Sends the request that waited for the session key, chosen by the current scene and
    /// Scene_Login's funcType; id and password are AES-encrypted with the key first. In any other
    /// scene nothing is sent.
    /// </summary>
    private void SendPacketsWaitingSessionKey()
    {
        Utility.Log("Send Packets Waiting Session Key.");
        string loginId = Utility.AESEncryptWithServer(Scene_Login.Get().id, _sessionKey);
        string loginPwd = Utility.AESEncryptWithServer(Scene_Login.Get().pwd, _sessionKey);

        if (GameManager.Get().currentScene is Scene_Login)
        {
            if (Scene_Login.Get().funcType == Scene_Login.FuncType.QueryPlayer)
            {
                var p = new sylefen.Packet { type = sylefen.Packet.Type.QUERY_PLAYER };

                var qp = new sylefen.QueryPlayer();
                qp.type = 2;
                qp.value = loginId;
                qp.accountType = GameManager.Get().accountType;
                qp.lang = (int)GlobalManager.Get().language;
                qp.clientVersion = Utility.GetVersionInt(CurrentBundleVersion.version);

                Utility.AppendValue(p, qp);
                ClientManager.SendPacket(p, true);
            }
            else if (Scene_Login.Get().funcType == Scene_Login.FuncType.SignUp)
            {
                // Sign-up encrypts the sign-up id and password fields instead of the login ones.
                loginId = Utility.AESEncryptWithServer(Scene_Login.Get().idToZHSignUp, _sessionKey);
                loginPwd = Utility.AESEncryptWithServer(Scene_Login.Get().pwdToZHSignUp, _sessionKey);

                var data = new sylefen.CreateAccount();
                data.email = Scene_Login.Get().email;
                data.name = Scene_Login.Get().Name;
                data.userID = loginId;
                data.password = loginPwd;
                data.deviceID = AndroidManager.GenerateDeviceUniqueIdentifier(false);
                data.lang = (int)GlobalManager.Get().language;
                data.clientVersion = Utility.GetVersionInt(CurrentBundleVersion.version);

                ClientManager.SendPacket(sylefen.Packet.Type.CREATE_ACCOUNT, data);
            }
            else if (Scene_Login.Get().funcType == Scene_Login.FuncType.SNS_SignUp)
            {
                var data = new sylefen.CreateAccount();
                data.email = Scene_Login.Get().emailToSNSSignUp;
                data.name = Scene_Login.Get().nicknameToSNSSignUp;
                data.userID = loginId;
                data.accountType = GameManager.Get().accountType;
                data.deviceID = AndroidManager.GenerateDeviceUniqueIdentifier(false);
                data.lang = (int)GlobalManager.Get().language;
                data.clientVersion = Utility.GetVersionInt(CurrentBundleVersion.version);

                ClientManager.SendPacket(sylefen.Packet.Type.CREATE_ACCOUNT, data);

            }
            else if (Scene_Login.Get().funcType == Scene_Login.FuncType.Guest_SignUp)
            {
                var data = new sylefen.CreateAccount();

                data.email = string.Empty;
                data.name = string.Empty;
                data.userID = string.Empty;
                data.password = string.Empty;
                data.deviceID = AndroidManager.GenerateDeviceUniqueIdentifier(false);
                data.accountType = GameManager.Get().accountType;
                data.lang = (int)GlobalManager.Get().language;
                data.clientVersion = Utility.GetVersionInt(CurrentBundleVersion.version);

                ClientManager.SendPacket(sylefen.Packet.Type.CREATE_ACCOUNT, data);
            }
            else if (Scene_Login.Get().funcType == Scene_Login.FuncType.Login)
            {
                LoginManager.Get().SendLoginRequest(loginId, loginPwd, Scene_Login.Get().registerLadderID, false);
                // Cleared after use so only this login request carries the flag.
                Scene_Login.Get().registerLadderID = false;
            }
        }
        else if (GameManager.Get().currentScene is Scene_Lobby)
        {
            if (GameManager.Get().useGameServer)
            {
                LoginManager.Get().SendLoginGameRequest();
            }
            else
            {
                LoginManager.Get().SendLoginRequest(loginId, loginPwd, false, true);
            }
        }

    }

    /// <summary>
    /// Decrypts the server timestamp as decimal seconds, passes the old and new clocks in
    /// milliseconds to CheckSpeedHack, then replaces the clock. Example: "12" becomes 12,000 ms. A
    /// failed parse leaves the value 0.
    /// </summary>
    private void SaveServerTime(byte[] timeStamp)
    {
        if (timeStamp == null) return;

        // 패킷이 다를 때만(시간이 변경될때.)
        if (_lastServerTimeEncrypted != null && _lastServerTimeEncrypted.Equals(timeStamp)) return;
        _lastServerTimeEncrypted = timeStamp;

        long newServerTimeInSec;
        long.TryParse(Encoding.Default.GetString(RSACryptoHelper.Decrypt(timeStamp)), out newServerTimeInSec);
        CheckSpeedHack(_serverSyncTime, (long) newServerTimeInSec * (long)1000);
        _serverSyncTime = (long)newServerTimeInSec * (long)1000;
    }

    #region Network Delay


    /// <summary>
    /// 딜레이 모드라면 시간 초과시 패킷을 보낸다.
    /// </summary>
    public void SetNetworkDelay(bool set, float min = 0, float max = 0)
    {
        // Turning the mode on while it is already on only updates the range, and the current wait
        // goes on. Turning it off sends every queued packet through sendPacket, which now writes
        // it at once and stamps it again with the current second.
        bool old = _delayMode;
        _delayMode = set;

        // 딜레이 모드를 켰으면
        if (_delayMode)
        {
            _minDelayTime = min;
            _maxDelayTime = max;
            // 이전에 딜레이 모드가 아니었다면
            if (!old)
            {
                SetNextDelay();
            }
        }
        else
        {
            _minDelayTime = 0;
            _maxDelayTime = 0;
            while (_delayedPackets.Count != 0)
            {
                sendPacket(_delayedPackets.Dequeue());
            }
        }
    }
    /// <summary>
    /// Sends one forced packet each time the wait runs out, then draws a new wait even when the
    /// queue is empty. Example: with min 0.5 and max 1.5 a draw of 0.8 sends one packet once the
    /// frame deltas add up to more than 0.8 s.
    /// </summary>
    private void HandleDelayedPackets(float deltaTime)
    {
        _delayTimer += deltaTime;
        if (_delayTimer > _nextDelay)
        {
            if (_delayedPackets.Count != 0)
            {
                var p = _delayedPackets.Dequeue();
                if (p != null)
                {
                    Utility.Log("Send Packet (" + p.type.ToString() + ") with Delay " + _delayTimer);
                    sendPacket(p, true, true);
                }
            }
            SetNextDelay();
        }
    }
    private void SetNextDelay()
    {
        _delayTimer = 0;
        _nextDelay = UnityEngine.Random.Range(_minDelayTime, _maxDelayTime);
    }

    #endregion

    /// <summary>
    /// Example with SpeedHackCheckGap 1000 and SpeedHackCheckCount 3: four updates in a row with
    /// the server more than 1000 ms behind the local clock set the flag, and any smaller gap resets
    /// the count. After that, detection stops, and the first later call made in Scene_Game sends a
    /// single report.
    /// </summary>
    void CheckSpeedHack(long oldServerTime, long newServerTime)
    {
        if (_speedHackChecked)
        {
            if (_speedHackReported == false && GameManager.Get().currentScene is Scene_Game)
            {
                ClientManager.SendPacket(sylefen.Packet.Type.FIRE_CUSTOM_EVENT, new sylefen.FireCustomEvent { type = (int)sylefen.FireCustomEvent.FireCustomEventType.SPEED_HACK_REPORT });
                _speedHackReported = true;
            }
            return;
        }

        long gap = newServerTime - oldServerTime;
        if (gap < -GameManager.Get().SpeedHackCheckGap)
        {
            _gapMinusCount += 1;
        }
        else
        {
            _gapMinusCount = 0;
        }

        if (_gapMinusCount > GameManager.Get().SpeedHackCheckCount)
        {
            _speedHackChecked = true;
        }
    }

    public void SetTimeoutUnlimit(bool set)
    {
        // The flag is set locally before the server is told; in delay mode the notice itself is
        // queued.
        _timeoutUnlimit = set;
        sendPacket(sylefen.Packet.Type.SET_TIMEOUT_UNLIMIT, new sylefen.SetTimeoutUnlimit { set = set });
    }
}
