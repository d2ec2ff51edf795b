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
        Extensible.AppendValue(packet, (int)packet.type, login);

        var stream = new MemoryStream();
        Serializer.Serialize(stream, packet);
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
