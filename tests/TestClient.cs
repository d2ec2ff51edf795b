using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using sylefen;
using Xunit;

// A second player for the jobs between players: a plain connection to the server stand-in that speaks
// GameClient's framing (big-endian length, the packet XOR-ed with 0x78) with the game's own packet
// classes and crypto, logs in like the game and keeps every packet it gets.
public sealed class TestClient : IDisposable
{
    private readonly TcpClient _tcp;
    private readonly NetworkStream _stream;
    private readonly List<Packet> _received = new List<Packet>();
    private byte[] _sessionKey;

    public long playerID;

    private TestClient(int port)
    {
        _tcp = new TcpClient("127.0.0.1", port);
        _stream = _tcp.GetStream();
        // A background thread does not keep the test process alive after Dispose.
        new Thread(Read) { IsBackground = true }.Start();
        // Login encrypts with the session key, so the constructor waits up to 5 seconds of real
        // time for the reader to set it. No engine frames run meanwhile.
        Assert.True(SpinWait.SpinUntil(() => _sessionKey != null, 5000), "no session key");
    }

    // Connects to the server stand-in's channel and logs in with that account, made when it is new.
    public static TestClient Login(string userID, string password, string name)
    {
        GameWorld.StartServer();
        lock (Program.State)
        {
            if (Program.State.FindAccount(0, userID) == null)
            {
                Program.State.CreateAccount(0, userID, password, name, userID + "@example.com", "test-device");
            }
        }
        TestClient client = new TestClient(GameWorld.TcpPort);
        Login login = new Login();
        // ID and password go out encrypted with this connection's session key.
        login.userID = Utility.AESEncryptWithServer(userID, client._sessionKey);
        login.password = Utility.AESEncryptWithServer(password, client._sessionKey);
        client.Send(Packet.Type.LOGIN, login);
        LoginResult result = client.WaitFor<LoginResult>(Packet.Type.LOGIN_RESULT);
        Assert.Equal(0, result.status);
        client.playerID = result.player.id;
        return client;
    }

    public void Send(Packet.Type type, IExtensible message)
    {
        Packet packet = new Packet();
        packet.type = type;
        Utility.AppendValue(packet, message);
        byte[] bytes = Xor(Utility.SerializePacket(packet));
        // Length and body are written under one lock so two sends cannot interleave their bytes.
        lock (_stream)
        {
            BinaryWriter writer = new BinaryWriter(_stream);
            // The length is that of the XOR-ed body only, written big-endian.
            writer.Write(Utility.convertEndian(bytes.Length));
            writer.Write(bytes);
            writer.Flush();
        }
    }

    // The first packet of that type (that matches) not taken yet; it is taken. The engine's frames run
    // while waiting, so the game in this process answers too.
    public T WaitFor<T>(Packet.Type type, Func<T, bool> match = null) where T : class, IExtensible
    {
        T found = null;
        // Waits up to 3000 engine frames. The found packet is captured inside the lambda.
        Assert.True(UnityEngine.Engine.RunUntil(() => (found = Take(type, match)) != null, 3000), "no " + type + " came");
        return found;
    }

    // Whether a packet of that type came (and takes it).
    public bool Got(Packet.Type type)
    {
        lock (_received)
        {
            int i = _received.FindIndex(p => p.type == type);
            if (i < 0)
            {
                return false;
            }
            _received.RemoveAt(i);
            return true;
        }
    }

    private T Take<T>(Packet.Type type, Func<T, bool> match) where T : class, IExtensible
    {
        lock (_received)
        {
            // Packets are scanned in arrival order. Packets of this type that fail the match stay
            // queued for later calls.
            for (int i = 0; i < _received.Count; ++i)
            {
                if (_received[i].type != type)
                {
                    continue;
                }
                T message = Utility.GetExtensible<T>(_received[i]);
                if (match == null || match(message))
                {
                    _received.RemoveAt(i);
                    return message;
                }
            }
        }
        return null;
    }

    private void Read()
    {
        // Any read failure ends this thread quietly, including the one Dispose causes by closing
        // the connection.
        try
        {
            BinaryReader reader = new BinaryReader(_stream);
            while (true)
            {
                int length = Utility.convertEndian(reader.ReadInt32());
                Packet packet = Utility.DeserializePacket(Xor(reader.ReadBytes(length)));
                if (packet.type == Packet.Type.SESSION_KEY)
                {
                    // The session key is kept apart, so it never shows up in WaitFor or Got.
                    _sessionKey = RSACryptoHelper.Decrypt(Utility.GetExtensible<SessionKey>(packet).key);
                    continue;
                }
                lock (_received)
                {
                    _received.Add(packet);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The bytes are changed in place, and the same call undoes them. For example, 0x41 becomes
    /// 0x39 and 0x39 becomes 0x41 again.
    /// </summary>
    private static byte[] Xor(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; ++i)
        {
            bytes[i] ^= 0x78;
        }
        return bytes;
    }

    public void Dispose()
    {
        _tcp.Close();
    }
}
