using System;
using System.Linq;
using System.Reflection;
using sylefen;
using UnityEngine;
using Xunit;

// The plaza (mode 18 in the plaza channel), party tents, booths, the custom map maker and drawing, from a live
// lobby through the channel change into the plaza room; a second player (TestClient) in the plaza on the game port.
public class PlazaTests
{
    [Fact]
    public void ThePlazaChannelsRoomOpensThePlazaUIWithItsRules()
    {
        Scene_Game game = EnterPlaza("plaza-walker", "Walker");
        Assert.Equal((int)Constants.ModeID.PLAZA, game.room.mode);
        Assert.IsType<Mode18Manager_PLAZA>(game.room.modeManager);
        Assert.Equal("Plaza", game.plazaMapNameLabel.text);

        // The button toggles the panel (the stand-in's blank prefab starts open: the first click may close it).
        Panel_PlazaUI ui = Field<Panel_PlazaUI>(game, "_plazaUIPanel");
        do
        {
            game.OnClickPlazaUI();
            Engine.RunFrames(30);
        }
        while (!ui.gameObject.activeInHierarchy);
        Assert.True(Field<GameObject>(ui, "_tentBtn").activeSelf);

        // Outside a tent area no tent is made.
        ui.OnClickTent();
        Assert.Contains(LocalizerUtility.L("NotInTentArea"), CenterLabel(game));
        Assert.Null(Field<Panel_PartyTentMaking>(game, "_partyTentPanel"));
    }

    // Field and scene helpers.

    // The game logs in, changes to the plaza channel and enters its plaza room from the room list.
    private static Scene_Game EnterPlaza(string userID, string name)
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby(userID, name);
        Assert.True(Engine.RunUntil(() => ChangeChannelManager.channelMoveCoolTime < 0, 1000));
        lobby.OnClickChannelChangeBtn();
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ChannelCell>().Length >= 3, 300), "no channels listed");
        UnityEngine.Object.FindObjectsOfType<ChannelCell>().Single(c => c.server.type == Constants.ChannelType.PLAZA).OnClickCell();
        lobby.changeChannelPannel.OnClickLogin();
        Assert.True(Engine.RunUntil(() => GameManager.Get().channel.type == Constants.ChannelType.PLAZA && Scene_Lobby.Get() != null, 600), "the channel did not change");
        Engine.RunFrames(5);

        long plazaID = PlazaRoom().id;
        lobby = Scene_Lobby.Get();
        lobby.SendGetRoomsPacket(false);
        Assert.True(Engine.RunUntil(() => Field<System.Collections.Generic.List<TRoomStub>>(lobby, "trooms")?.Any(r => r.id == plazaID) == true, 300), "the plaza is not listed");
        lobby.onClickRoomCell(plazaID);
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && Scene_Game.Get().player != null, 3000), "the plaza did not load");
        Engine.RunFrames(5);
        return Scene_Game.Get();
    }

    private static ServerState.Room PlazaRoom()
    {
        lock (Program.State)
        {
            return Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA).rooms.Single(r => r.isDefault);
        }
    }

    private static string CenterLabel(Scene_Game game)
    {
        return game.centerLabel.text;
    }

    private static T Field<T>(object owner, string name)
    {
        Type type = owner.GetType();
        FieldInfo field = null;
        while (field == null && type != null)
        {
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            type = type.BaseType;
        }
        return (T)field.GetValue(owner);
    }
}
