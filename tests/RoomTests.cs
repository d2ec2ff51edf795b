using System;
using System.Linq;
using System.Reflection;
using sylefen;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Rooms: create, join, the game server connection (the game port, LOGIN_GAME with the token) and the
// waiting room, the game against a second player (TestClient, on the lobby and on the game port).
public class RoomTests
{
    [Fact]
    public void CreateRoomTakesTheMasterThroughTheGamePortIntoTheWaitingRoom()
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby("rooms-create", "RoomMaker");
        lobby.OnClickCreateRoom();
        Assert.False(lobby.SetCreateMode(6));       // escape mode: level 4 and up
        Assert.Equal(LocalizerUtility.Localized("Mode1Limit"), Alert().messageLabel.text);
        Alert().onClickConfirm();
        Assert.True(lobby.SetCreateMode(0));
        lobby.createNameLabel.value = "Fun room";
        lobby.OnPostCreateRoom();
        Alert().onCancel();                         // the mode's cut scene: "play the game"

        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null, 3000), "the waiting room did not load");
        Engine.RunFrames(5);
        Room room = GameManager.Get().room;
        Assert.Equal(0, room.state);
        Assert.Equal(GameManager.Get().myPlayer.id, room.troom.masterPlayerID);
        Assert.Contains("RoomMaker", Scene_Game.Get().roomPlayerLabels[0].label.text);
        Assert.StartsWith("[" + LocalizerUtility.Localized("Waiting") + "] Fun room", Scene_Game.Get().nameLabel.text);
        Assert.Equal("Fun room", ServerRoom(GameManager.Get().myPlayer.id).name);

        // The game port takes only the token the room's result gave: a wrong one is refused.
        using (TestClient port = GamePort(Program.State.gamePort))
        {
            port.Send(Packet.Type.LOGIN_GAME, new LoginGame { playerID = room.troom.masterPlayerID, roomID = ServerRoom(room.troom.masterPlayerID).id, token = "forged" });
            Assert.Equal(PacketHandlers.WRONG_TOKEN, port.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT).status);
        }
    }

    [Fact]
    public void QuickJoinModeInfoAndAFollowFindThePublicRoom()
    {
        using (Host host = new Host("rooms-host1", "Opener", 2, null))
        {
            Scene_Lobby lobby = GameWorld.LoginToLobby("rooms-guest1", "Quick");
            lobby.SendGetRoomsPacket(false);
            Assert.True(Engine.RunUntil(() => RoomList(lobby) != null && RoomList(lobby).Exists(r => r.id == host.roomID), 3000), "the room list did not come");
            lobby.onClickRoomCell(Constants.RoomJoinID.FAST_JOIN_ID);       // OnClickPublicJoin
            lobby.publicJoinPanel.OnClickCell(JoinCells(lobby).First(c => c.categoryInfo.name == "IndividualMode"));
            lobby.publicJoinPanel.OnClickCell(JoinCells(lobby).Single(c => c.categoryInfo.isJoin && c.categoryInfo.mode == 2));
            Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null, 3000), "the quick join did not load the room");
            Assert.Equal(host.playerID, GameManager.Get().room.troom.masterPlayerID);
            Assert.Equal(host.roomID, ServerRoom(GameManager.Get().myPlayer.id).id);

            Scene_Game.Get().OnClickLeaveRoom();
            Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the lobby did not load");
            Scene_Lobby.Get().OnClickInfoCell(2);
            Scene_Lobby.Get().OnClickInfoStart();                          // room -1000-mode
            Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null, 3000), "the mode info did not load the room");
            Assert.Equal(host.roomID, ServerRoom(GameManager.Get().myPlayer.id).id);
            Assert.Equal(2, GameManager.Get().room.playerList.Count);

            // A saved follow (what the "move to room" alert dispatches): the lobby's CheckFollowRoom joins it.
            Scene_Game.Get().OnClickLeaveRoom();
            Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the lobby did not load");
            GameManager.Get().dispatchEvent(new GameEvent(GameEventType.FOLLOW_ROOM, new FollowRoom(GameManager.Get().channel.serverID, host.roomID, 2, false)));
            Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null, 3000), "the follow did not load the room");
            Assert.Equal(host.roomID, ServerRoom(GameManager.Get().myPlayer.id).id);
        }
    }

    [Fact]
    public void ALockedRoomRefusesAWrongPasswordAndTakesTheRightOne()
    {
        using (Host host = new Host("rooms-host2", "Keeper", 2, "right"))
        {
            Scene_Lobby lobby = GameWorld.LoginToLobby("rooms-guest2", "Guest");
            ClickRoom(lobby, host.roomID);
            // The list shows a lock on the locked rooms only (not on Quick Join, the story or the blank row).
            RoomCell[] rows = lobby.roomsScrollView.GetComponentsInChildren<RoomCellController>().Select(c => c.nowCell).ToArray();
            Assert.Equal(Field<System.Collections.Generic.List<TRoomStub>>(lobby, "roomList").Where(r => r.hasSecret).Select(r => r.id),
                rows.Where(r => r.locked.gameObject.activeInHierarchy).Select(r => r.roomID));
            Assert.Contains(rows, r => r.roomID == host.roomID && r.locked.gameObject.activeInHierarchy);
            ((Panel_Input_Alert)Alert()).text = "wrong";
            Alert().onOK();
            Assert.True(Engine.RunUntil(() => Shows("Wrong room password."), 300), "no refusal was shown");
            Engine.RunFrames(30);
            Assert.Equal("Scene_Lobby", SceneManager.GetActiveScene().name);
            Assert.Single(ServerRoomByID(host.roomID).players);

            Alert().onClickConfirm();
            ClickRoom(lobby, host.roomID);
            ((Panel_Input_Alert)Alert()).text = "right";
            Alert().onOK();
            Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null, 3000), "the waiting room did not load");
            Engine.RunFrames(5);
            Assert.Equal(new[] { "Keeper", "Guest" }, GameManager.Get().room.playerList.Select(p => p.@public.name));
            Assert.Contains("Keeper", Scene_Game.Get().roomPlayerLabels[0].label.text);
            Assert.Equal("Guest", host.game.WaitFor<UnitJoined>(Packet.Type.UNIT_JOINED).unit.name);
            Assert.Equal(2, host.game.WaitFor<TRoom>(Packet.Type.ROOM_UPDATED).curPlayersCount);
        }
    }

    [Fact]
    public void InTheWaitingRoomAVoteOrTheMasterKicksAndTheKickedPlayerIsBackInTheLobby()
    {
        using (Host host = new Host("rooms-host3", "Boss", 2, "pw3"))
        {
            Scene_Game game = JoinLockedRoom("rooms-guest3", "Member", host.roomID, "pw3");
            long me = GameManager.Get().myPlayer.id;
            using (Host second = new Host("rooms-second3", "Second", host.roomID, "pw3"))
            using (Host third = new Host("rooms-third3", "Third", host.roomID, "pw3"))
            {
                Assert.True(Engine.RunUntil(() => GameManager.Get().room.playerList.Count == 4, 300), "the players did not join");

                // Not the master: the server refuses the master's actions. Muting is the player's own.
                game.OnClickMakePublic();
                Assert.True(Engine.RunUntil(() => Shows("Only the room master can do that."), 300), "no refusal was shown");
                game.OnClickPlayerMute(0);
                Assert.True(Engine.RunUntil(() => ServerRoomByID(host.roomID).mutes.ContainsKey(me), 300), "the mute did not reach the server");
                Assert.Contains(host.playerID, ServerRoomByID(host.roomID).mutes[me]);
                game.OnClickPlayerMute(GameManager.Get().room.playerList.FindIndex(p => p.id == third.playerID));
                Assert.True(Engine.RunUntil(() => ServerRoomByID(host.roomID).mutes[me].Contains(third.playerID), 300), "the second mute did not reach the server");

                // A kick vote: the game answers yes (KickVoteAnswer, custom event 15) and the third player is kicked.
                second.game.Send(Packet.Type.REQUEST_KICK_PLAYER, new RequestKickPlayer { playerID = third.playerID });
                Assert.True(Engine.RunUntil(() => Alert() != null && Alert().messageLabel.text.Contains("wants to kick Third"), 300), "no kick vote");
                Alert().onOK();
                Assert.True(Engine.RunUntil(() => third.game.Got(Packet.Type.KICK_PLAYER), 300), "the vote did not kick");
                Assert.True(Engine.RunUntil(() => GameManager.Get().room.playerList.Count == 3, 300), "the kicked player stayed");

                // The mute goes with the player, not the place in the list: a newcomer in the kicked player's place is muted.
                using (Host fourth = new Host("rooms-fourth3", "Fourth", host.roomID, "pw3"))
                {
                    Assert.True(Engine.RunUntil(() => GameManager.Get().room.playerList.Count == 4, 300), "the newcomer did not join");
                    game.OnClickPlayerMute(GameManager.Get().room.playerList.FindIndex(p => p.id == fourth.playerID));
                    Assert.True(Engine.RunUntil(() => ServerRoomByID(host.roomID).mutes[me].Contains(fourth.playerID), 300), "the newcomer was not muted");
                }

                // The master of the locked room kicks the game: KICK_PLAYER, the lobby and KickedByRoom.
                host.game.Send(Packet.Type.REQUEST_KICK_PLAYER, new RequestKickPlayer { playerID = me });
                Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null && Shows(LocalizerUtility.Localized("KickedByRoom")), 3000), "not kicked to the lobby");
                Assert.Equal(new[] { host.playerID, second.playerID }, ServerRoomByID(host.roomID).players);
            }
        }
    }

    [Fact]
    public void TheMasterPassesOnAndTheNewMasterSetsTheRoomKicksAndLeaves()
    {
        using (Host host = new Host("rooms-host4", "Founder", 2, "pw4"))
        {
            Scene_Game game = JoinLockedRoom("rooms-guest4", "Heir", host.roomID, "pw4");
            long me = GameManager.Get().myPlayer.id;
            using (Host second = new Host("rooms-second4", "Other", host.roomID, "pw4"))
            {
                // The master leaves: the master passes to the next player, the game.
                host.game.Send(Packet.Type.LEAVE_ROOM, new LeaveRoom());
                Assert.True(Engine.RunUntil(() => GameManager.Get().room.troom.masterPlayerID == me
                    && GameManager.Get().room.playerList.Count == 2, 300), "the master did not pass");
                // The labels redraw on each ROOM_UPDATED (Scene_Game.Refresh); the name is the listed room's.
                Assert.True(Engine.RunUntil(() => game.modeLabel.text.EndsWith(" 2/8") && !game.roomPlayerLabels.Any(l => l.label.text.Contains("Founder") && l.gameObject.activeSelf), 300), "the player who left is still drawn");
                Assert.StartsWith("[" + LocalizerUtility.Localized("Waiting") + "] Founder's room", game.nameLabel.text);
                Assert.Contains("pw4", game.nameLabel.text);

                // The master's settings: map and rounds, the custom settings; the master watches (CHANGE_PLAYER_MODE)
                // and allows no more observers.
                Panel_GameSetting setting = Field<Panel_GameSetting>(game, "_gameSettingPanel");
                setting.Show();
                Field<UIPopupList>(setting, "_roundList").value = "5 " + LocalizerUtility.Localized("Round");
                setting.OnClickOk();
                Assert.True(Engine.RunUntil(() => GameManager.Get().room.troom.maxRound == 5, 300), "the rounds were not set");
                game.OnClickCustomSetting();
                game.customSettingPanel.customMaxPlayers.value = "4" + LocalizerUtility.Localized("People");
                game.customSettingPanel.OnClickSave();
                Assert.True(Engine.RunUntil(() => GameManager.Get().room.customMaxPlayers == 4 && game.modeLabel.text.EndsWith(" 2/4"), 300), "the custom settings were not set");
                UILabel observeLabel = Field<UILabel>(game.observationPanel, "observeButtonLabel");
                game.observationPanel.OnClickToObserve();
                Assert.True(Engine.RunUntil(() => GameManager.Get().room.observerList.Any(p => p.id == me) && observeLabel.text == LocalizerUtility.Localized("Play"), 300), "the master did not observe");
                Engine.RunFrames(31);                   // the button's cool time (1 s)
                game.observationPanel.OnClickToObserve();
                Assert.True(Engine.RunUntil(() => GameManager.Get().room.playerList.Any(p => p.id == me) && observeLabel.text == LocalizerUtility.Localized("Observe"), 300), "the master did not play again");
                game.observationPanel.OnClickToggleAllowObservation();
                Assert.True(Engine.RunUntil(() => !GameManager.Get().room.troom.allowObservation, 300), "observation stayed allowed");

                // The master kicks (OnClickPlayerKick) and makes the room public.
                game.OnClickPlayerKick(GameManager.Get().room.playerList.FindIndex(p => p.id == second.playerID));
                Alert().onOK();
                Assert.True(Engine.RunUntil(() => second.game.Got(Packet.Type.KICK_PLAYER), 300), "the master did not kick");
                Assert.True(Engine.RunUntil(() => !GameManager.Get().room.playerList.Any(p => p.id == second.playerID) && !game.roomPlayerLabels[1].gameObject.activeSelf, 300), "the kicked player stayed");
                game.OnClickMakePublic();
                Assert.True(Engine.RunUntil(() => string.IsNullOrEmpty(GameManager.Get().room.troom.secret) && !game.nameLabel.text.Contains("pw4"), 300), "the room stayed locked");
            }

            // Leaving: the lobby, and the empty room is gone.
            game.OnClickLeaveRoom();
            Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the lobby did not load");
            Assert.Null(ServerRoomByID(host.roomID));
        }
    }

    // The second player: logged in on the lobby and in a room on the game port (LOGIN_GAME with the
    // token CREATE_ROOM_RESULT / JOIN_ROOM_RESULT gave).
    private sealed class Host : IDisposable
    {
        public readonly TestClient lobby;
        public readonly TestClient game;
        public readonly long roomID;
        public long playerID { get { return lobby.playerID; } }

        // Makes a room.
        public Host(string userID, string name, int mode, string secret)
        {
            lobby = TestClient.Login(userID, "pw-" + userID, name);
            lobby.Send(Packet.Type.CREATE_ROOM, new CreateRoom { mode = mode, name = name + "'s room", secret = secret, playerLimit = 8 });
            CreateRoomResult created = lobby.WaitFor<CreateRoomResult>(Packet.Type.CREATE_ROOM_RESULT);
            Assert.Equal(0, created.status);
            roomID = created.roomID;
            game = EnterGamePort(created.roomID, created.port, created.token);
        }

        // Joins a room.
        public Host(string userID, string name, long roomID, string secret)
        {
            lobby = TestClient.Login(userID, "pw-" + userID, name);
            lobby.Send(Packet.Type.JOIN_ROOM, new JoinRoom { roomID = roomID, secret = secret });
            JoinRoomResult joined = lobby.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT);
            Assert.Equal(0, joined.status);
            this.roomID = roomID;
            game = EnterGamePort(roomID, joined.port, joined.token);
        }

        private TestClient EnterGamePort(long room, int port, string token)
        {
            TestClient client = GamePort(port);
            client.playerID = lobby.playerID;
            client.Send(Packet.Type.LOGIN_GAME, new LoginGame { playerID = lobby.playerID, roomID = room, token = token });
            Assert.Equal(0, client.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT).status);
            return client;
        }

        public void Dispose()
        {
            game.Dispose();
            lobby.Dispose();
        }
    }

    // A connection to the game port (TestClient's framing; its constructor takes the port).
    private static TestClient GamePort(int port)
    {
        return (TestClient)Activator.CreateInstance(typeof(TestClient), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { port }, null);
    }

    // The game logs in and joins the locked room through the list and the password.
    private static Scene_Game JoinLockedRoom(string userID, string name, long roomID, string password)
    {
        ClickRoom(GameWorld.LoginToLobby(userID, name), roomID);
        ((Panel_Input_Alert)Alert()).text = password;
        Alert().onOK();
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null, 3000), "the waiting room did not load");
        Engine.RunFrames(5);
        return Scene_Game.Get();
    }

    // The room list's cell of that room, clicked (the lobby asks the server for the list first); a new player
    // skips the mode's cut scene.
    private static void ClickRoom(Scene_Lobby lobby, long roomID)
    {
        lobby.SendGetRoomsPacket(false);
        Assert.True(Engine.RunUntil(() => Field<System.Collections.Generic.List<TRoomStub>>(lobby, "trooms")?.Any(r => r.id == roomID) == true, 300), "the room is not listed");
        lobby.onClickRoomCell(roomID);
        if (Alert() != null && !(Alert() is Panel_Input_Alert))
        {
            Alert().onCancel();                     // the mode's cut scene: "play the game"
        }
    }

    // The alert on top (Panel_Alert and its kinds), or null.
    private static Panel_Alert Alert()
    {
        return UnityEngine.Object.FindObjectsOfType<Panel_Alert>().LastOrDefault(a => a.gameObject.activeInHierarchy && a.messageLabel.text != "");
    }

    // The public join panel's cells now shown.
    private static System.Collections.Generic.List<PublicJoinCell> JoinCells(Scene_Lobby lobby)
    {
        return Field<System.Collections.Generic.List<PublicJoinCell>>(lobby.publicJoinPanel, "nowCells");
    }

    // Whether the alert or popup on top shows that message.
    private static bool Shows(string message)
    {
        return (Alert() != null && Alert().messageLabel.text == message) || GameWorld.PopupMessage() == message;
    }

    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    private static ServerState.Room ServerRoom(long playerID)
    {
        lock (Program.State)
        {
            return ServerRoomByID(Program.State.players[playerID].roomID);
        }
    }

    private static ServerState.Room ServerRoomByID(long roomID)
    {
        lock (Program.State)
        {
            return Program.State.channels.SelectMany(c => c.rooms).FirstOrDefault(r => r.id == roomID);
        }
    }

    // The lobby's room list as the last GET_ROOMS_RESULT left it.
    private static System.Collections.Generic.List<TRoomStub> RoomList(Scene_Lobby lobby)
    {
        return (System.Collections.Generic.List<TRoomStub>)typeof(Scene_Lobby)
            .GetField("trooms", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lobby);
    }
}
