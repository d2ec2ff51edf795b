using System;
using System.Linq;
using System.Reflection;
using sylefen;
using UnityEngine;
using Xunit;

// The booth modes (45 ~ 54): a booth room of the plaza made from its booth's lobby, one player's turn at a time
// (WAITING -> READY -> START -> the result -> WAITING), with a second player in the booth.
public partial class ModeTests
{
    // 50 CHEERLEADING: the turn with its time, the dance missed (custom event 77 with its result code to the other
    // player), the fail's actions and notice, and the booth free again. The turn begins as the game enters the free booth;
    // the other's start waits for its turn, which comes after WAITING.
    [Fact]
    public void CheerleadingBoothTurnToItsResult()
    {
        Scene_Game game = Booth("booth-cheer", "Cheer", (int)Constants.ModeID.BOOTH_MODE_CHEERLEADING);
        Mode50Manager_BOOTH_MODE_CHEERLEADING cheer = Assert.IsType<Mode50Manager_BOOTH_MODE_CHEERLEADING>(game.room.modeManager);
        Assert.Equal(2, game.units.Count(u => u.unitInfo.playerID == -1));     // the booth's cheerleaders
        TestClient guestLobby;
        using (TestClient guest = BoothGuest("booth-fan", "Fan", ServerRoomID(GameManager.Get().myPlayer.id), out guestLobby))
        using (guestLobby)
        {
            Assert.True(Engine.RunUntil(() => cheer.state == BoothModeManagerBase.State.START && cheer.gameTimer > 0, 3000), "no START");
            guest.Send(Packet.Type.START_GAME, new StartGame());
            Assert.Equal("Cheer is playing: please wait for your turn.", guest.WaitFor<Alert>(Packet.Type.ALERT).text);

            // The player does not follow the dance: the manager reports it (77: not moved, the move), the other sees it.
            FireCustomEvent missed = guest.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 77);
            Assert.Equal(2, missed.@params[0]);
            Assert.True(Engine.RunUntil(() => cheer.state == BoothModeManagerBase.State.RESULT_FAIL_ACTION, 3000), "no fail");
            Assert.Equal(2, guest.WaitFor<ShowBoothAction>(Packet.Type.SEND_SHOW_BOOTH_ACTION, a => a.actionCount == 2).actionCount);
            Assert.True(Engine.RunUntil(() => Notice(PopupManager.Type.Popup_BoothNoticeFail) != null, 3000), "no fail notice");
            Assert.Equal("Cheer failed the booth.", Field<UnityEngine.UI.Text>(Notice(PopupManager.Type.Popup_BoothNoticeFail), "_text").text);
            Assert.True(Engine.RunUntil(() => cheer.state == BoothModeManagerBase.State.WAITING && game.controller.activeSelf, 3000), "not back to WAITING");
            Assert.Equal(BoothModeManagerBase.State.WAITING, guest.WaitFor<BoothStateChanged>(Packet.Type.BoothStateChanged, s => s.state == 0).state);
            guest.WaitFor<BoothStateChanged>(Packet.Type.BoothStateChanged, s => s.state == BoothModeManagerBase.State.READY && s.playerID == guest.playerID);   // then the next player's turn
        }
    }

    // The game enters the plaza (channel change, the plaza room), touches the booth and makes a booth room of its own.
    private static Scene_Game Booth(string userID, string name, int mode)
    {
        Scene_Game game = GameWorld.EnterPlaza(userID, name);
        MapData.MapObject booth = game.terrain.mapData.GetObjectByName("BOOTH_" + mode);
        game.player.SendTouchMapObject(new Vector3(booth.x, booth.y), booth);
        Assert.True(Engine.RunUntil(() => game.popupBoothLobby.isOpen, 300), "the booth lobby did not open");
        game.popupBoothLobby.OnClickCreateBoothRoom();
        UnityEngine.Object.FindObjectsOfType<Popup_BoothRoomCreate>().Single(p => p.isOpen).OnClickOkButton();
        Assert.True(Engine.RunUntil(() => game.room.mode == mode && game.terrain.dataID == 5101, 300), "the booth room was not made");
        Engine.RunFrames(5);
        return game;
    }

    // The second player: in the plaza channel's plaza room on the game port, then in the booth room.
    private static TestClient BoothGuest(string userID, string name, long boothID, out TestClient lobby)
    {
        lobby = TestClient.Login(userID, "pw-" + userID, name);
        lock (Program.State)
        {
            Program.State.EnterChannel(Program.State.players[lobby.playerID], Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA));
        }
        lobby.Send(Packet.Type.JOIN_ROOM, new JoinRoom { roomID = PlazaID() });
        JoinRoomResult joined = lobby.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT);
        TestClient guest = (TestClient)Activator.CreateInstance(typeof(TestClient), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { joined.port }, null);
        guest.playerID = lobby.playerID;
        guest.Send(Packet.Type.LOGIN_GAME, new LoginGame { playerID = lobby.playerID, roomID = joined.roomID, token = joined.token });
        guest.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD);
        guest.Send(Packet.Type.C2S_JOIN_BOOTH_ROOM, new JoinBoothRoom { roomID = boothID });
        guest.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD, w => w.field.id == boothID);
        return guest;
    }

    private static long PlazaID()
    {
        lock (Program.State)
        {
            return Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA).rooms.Single(r => r.isDefault).id;
        }
    }

    private static Popup_BoothNotice Notice(PopupManager.Type type)
    {
        return UnityEngine.Object.FindObjectsOfType<Popup_BoothNotice>().FirstOrDefault(p => p.isOpen && p.type == type);
    }
}
