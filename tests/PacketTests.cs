/*
 * Checks the packet format two ways. The first test sends a Packet whose message sits in a
 * protobuf extension, keyed by the packet's type number, through a MemoryStream. The second sends
 * a packet from GameClient over a loopback socket and reads its framing back by hand.
 */
using System.IO;
using ProtoBuf;
using sylefen;
using Xunit;

public class PacketTests
{
    [Fact]
    public void PacketCarriesLoginGameThroughProtobuf()
    {
        var packet = new Packet { type = Packet.Type.LOGIN_GAME, time = 42L };
        var login = new LoginGame { playerID = 7L, roomID = 3L, token = "token-abc" };
        // The extension's field number is the packet's type number, so the reader must pass the
        // same number to GetValue to get the message back.
        Extensible.AppendValue(packet, (int)packet.type, login);

        var stream = new MemoryStream();
        Serializer.Serialize(stream, packet);
        // Rewinds the stream after writing; without this, Deserialize would start at the end and
        // read nothing.
        stream.Position = 0;
        var read = Serializer.Deserialize<Packet>(stream);

        Assert.Equal(Packet.Type.LOGIN_GAME, read.type);
        Assert.Equal(42L, read.time);
        var back = Extensible.GetValue<LoginGame>(read, (int)read.type);
        Assert.Equal(7L, back.playerID);
        Assert.Equal(3L, back.roomID);
        Assert.Equal("token-abc", back.token);
    }
}

public class PacketFramingTests
{
    // GameClient writes a packet to its socket; the bytes that arrive are read back as the client's
    // DoRead reads them: a big-endian length, the XOR-ed protobuf bytes, the message in the extension.
    [Fact]
    public void GameClientFramesAPacketThatUtilityReadsBack()
    {
        // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint for the
        // connect.
        System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        GameClient client = new GameClient(ClientManager.ClientType.LOGIN);
        client.connect("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
        // The client has already connected, so AcceptTcpClient takes that pending connection.
        using (System.Net.Sockets.TcpClient peer = listener.AcceptTcpClient())
        {
            client.sendPacket(Packet.Type.SAY, new Say { playerID = 9L, text = "hello", color = 3 });

            BinaryReader reader = new BinaryReader(peer.GetStream());
            // BinaryReader reads little-endian, so the big-endian length prefix is swapped back.
            int length = Utility.convertEndian(reader.ReadInt32());
            byte[] body = reader.ReadBytes(length);
            for (int i = 0; i < body.Length; i++)
            {
                // XOR with the same byte undoes the client's masking.
                body[i] ^= 0x78;
            }
            Packet packet = Utility.DeserializePacket(body);

            Assert.Equal(Packet.Type.SAY, packet.type);
            Say say = Utility.GetExtensible<Say>(packet);
            Assert.Equal(9L, say.playerID);
            Assert.Equal("hello", say.text);
            Assert.Equal(3, say.color);
        }
        client.close();
        listener.Stop();
    }
}
