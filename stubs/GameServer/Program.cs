// Game server stand-in: the game's server is not rebuilt; this is a plain stand-in that lets the
// client's code run. TCP on 127.0.0.1 (first argument, default 8283) with GameClient's framing:
// a big-endian int32 length, then the protobuf sylefen.Packet bytes XOR-ed with 0x78, read and written
// with the game's own Utility.SerializePacket/DeserializePacket/convertEndian. HTTP (server list, patch
// files, notice images, reports) on a second port (second argument, default 8284). The game server that
// keeps the rooms listens on a third port (third argument, default: any free port), same framing; a room's
// players connect there with the token CREATE_ROOM_RESULT / JOIN_ROOM_RESULT gave them (LOGIN_GAME).
//   dotnet run --project stubs/GameServer -- 8283 8284 8285
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using sylefen;

public static class Program
{
    // The running server's state (for the tests that start it in their own process).
    public static ServerState State;

    // The channels after the first listen on ports the system picks (the server list names them); a
    // connection's channel is the one whose port it came to (Connection.LocalPort).
    private static void OpenChannels(ServerState state, PacketHandlers handlers)
    {
        foreach (ServerState.Channel channel in state.channels)
        {
            if (channel.port != state.tcpPort)
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                channel.port = ((IPEndPoint)listener.LocalEndpoint).Port;
                Console.WriteLine("{0} listening on 127.0.0.1:{1}", channel.name, channel.port);
                Thread thread = new Thread(() =>
                {
                    while (true)
                    {
                        Connection connection = new Connection(listener.AcceptTcpClient(), handlers);
                        new Thread(connection.Run) { IsBackground = true }.Start();
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }

    public static void Main(string[] args)
    {
        int tcpPort = args.Length > 0 ? int.Parse(args[0]) : 8283;
        int httpPort = args.Length > 1 ? int.Parse(args[1]) : 8284;
        int gamePort = args.Length > 2 ? int.Parse(args[2]) : 0;
        string dir = AppContext.BaseDirectory;

        ServerState state = new ServerState(tcpPort, httpPort);
        State = state;
        ServerCrypto crypto = new ServerCrypto(Path.Combine(dir, "packet_key_private.txt"));
        PacketHandlers handlers = new PacketHandlers(state, crypto);
        OpenChannels(state, handlers);

        HttpServer http = new HttpServer(state, Path.Combine(dir, "patch"), Path.Combine(dir, "notices"));
        http.Start();

        TcpListener gameListener = new TcpListener(IPAddress.Loopback, gamePort);
        gameListener.Start();
        state.gamePort = ((IPEndPoint)gameListener.LocalEndpoint).Port;
        Thread gameThread = new Thread(() => Accept(gameListener, handlers, true));
        gameThread.IsBackground = true;
        gameThread.Start();

        TcpListener listener = new TcpListener(IPAddress.Loopback, tcpPort);
        listener.Start();
        Console.WriteLine("GameServer stand-in listening on 127.0.0.1:{0} (TCP), http://127.0.0.1:{1}/ and the game port {2}", tcpPort, httpPort, state.gamePort);
        Accept(listener, handlers, false);
    }

    private static void Accept(TcpListener listener, PacketHandlers handlers, bool game)
    {
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Connection connection = new Connection(client, handlers);
            connection.game = game;
            Thread thread = new Thread(connection.Run);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}

// One client connection: reads packets on its own thread, hands them to the handlers, sends answers.
public class Connection
{
    private const byte XOR = 0x78;

    private readonly TcpClient _client;
    private readonly NetworkStream _stream;
    private readonly PacketHandlers _handlers;
    private readonly object _sendLock = new object();

    public byte[] sessionKey;
    public ServerState.PlayerData player;
    public long lastClientTime;
    // A connection to the game port: its player (set by LOGIN_GAME) is in that room, not in the lobby.
    public bool game;
    public long roomID = -1;

    public Connection(TcpClient client, PacketHandlers handlers)
    {
        _client = client;
        _client.NoDelay = true;
        _stream = client.GetStream();
        _handlers = handlers;
    }

    public void Run()
    {
        try
        {
            _handlers.Connected(this);
            BinaryReader reader = new BinaryReader(_stream);
            while (true)
            {
                int length = Utility.convertEndian(reader.ReadInt32());
                byte[] bytes = reader.ReadBytes(length);
                if (bytes.Length < length)
                {
                    break;
                }
                Packet packet = Utility.DeserializePacket(Xor(bytes));
                _handlers.Handle(this, packet);
            }
        }
        catch (EndOfStreamException)
        {
        }
        catch (IOException)
        {
        }
        catch (Exception e)
        {
            Console.WriteLine("Connection error: " + e);
        }
        finally
        {
            _handlers.Disconnected(this);
            _client.Close();
        }
    }

    // Ends the connection after what was sent (its read loop then ends and closes it).
    public void Close()
    {
        _client.Client.Shutdown(SocketShutdown.Both);
    }

    public void Send(Packet packet)
    {
        byte[] bytes = Xor(Utility.SerializePacket(packet));
        lock (_sendLock)
        {
            try
            {
                BinaryWriter writer = new BinaryWriter(_stream);
                writer.Write(Utility.convertEndian(bytes.Length));
                writer.Write(bytes);
                writer.Flush();
            }
            catch (Exception e)
            {
                Console.WriteLine("Send failed: " + e.Message);
            }
        }
    }

    public void Send(Packet.Type type, IExtensible message)
    {
        Packet packet = new Packet();
        packet.type = type;
        Utility.AppendValue(packet, message);
        Send(packet);
    }

    // The server's port the client connected to (which channel it chose).
    public int LocalPort
    {
        get { return ((IPEndPoint)_client.Client.LocalEndPoint).Port; }
    }

    private static byte[] Xor(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; ++i)
        {
            bytes[i] ^= XOR;
        }
        return bytes;
    }
}
