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
    // 50 CHEERLEADING: the turn with its time and the two skills on the buttons (jump, stand); the wrong button to the
    // cheerleaders' move (custom event 77 with its result code to the other player), the fail's actions and notice, and the
    // booth free again. The turn begins as the game enters the free booth; the other's start waits for its turn, which comes
    // after WAITING. Then in a booth of one's own the player follows the dance to its end: won.
    [Fact]
    public void CheerleadingBoothTurnToItsResult()
    {
        Scene_Game game = Booth("booth-cheer", "Cheer", (int)Constants.ModeID.BOOTH_MODE_CHEERLEADING);
        Mode50Manager_BOOTH_MODE_CHEERLEADING cheer = Assert.IsType<Mode50Manager_BOOTH_MODE_CHEERLEADING>(game.room.modeManager);
        Assert.Equal(2, game.units.Count(u => u.unitInfo.playerID == -1));     // the booth's cheerleaders
        TestClient guestLobby;
        // The guest joins the booth room the player made, looked up by the player's id.
        using (TestClient guest = BoothGuest("booth-fan", "Fan", ServerRoomID(GameManager.Get().myPlayer.id), out guestLobby))
        using (guestLobby)
        {
            // The turn began on entering the booth. START with the timer above zero means it is
            // running.
            Assert.True(Engine.RunUntil(() => cheer.state == BoothModeManagerBase.State.START && cheer.gameTimer > 0, 3000), "no START");
            Assert.True(Engine.RunUntil(() => Field<ResourceSkill[]>(game, "skills").All(s => s != null), 300), "no skills");
            // In button order, the first skill jumps and the second stands.
            Assert.Equal(new[] { 1115, 1116 }, Field<ResourceSkill[]>(game, "skills").Select(s => s.id));
            // A start asked during someone else's turn is refused; it waits until the booth is
            // back at WAITING.
            guest.Send(Packet.Type.START_GAME, new StartGame());
            Assert.Equal("Cheer is playing: please wait for your turn.", guest.WaitFor<Alert>(Packet.Type.ALERT).text);

            // The player stands when the cheerleaders jump, or jumps when they stand: the other sees it (77: a different move).
            FollowDance(game, true, () => cheer.state != BoothModeManagerBase.State.START);
            // The wrong move reaches the other player as event 77, with a result code from 11 to
            // 16.
            FireCustomEvent wrong = guest.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 77);
            Assert.InRange(wrong.@params[0], 11, 16);
            Assert.True(Engine.RunUntil(() => cheer.state == BoothModeManagerBase.State.RESULT_FAIL_ACTION, 3000), "no fail");
            // The fail's two actions are sent to the other player as well.
            Assert.Equal(2, guest.WaitFor<ShowBoothAction>(Packet.Type.SEND_SHOW_BOOTH_ACTION, a => a.actionCount == 2).actionCount);
            Assert.True(Engine.RunUntil(() => Notice(PopupManager.Type.Popup_BoothNoticeFail) != null, 3000), "no fail notice");
            Assert.Equal("Cheer failed the booth.", Field<UnityEngine.UI.Text>(Notice(PopupManager.Type.Popup_BoothNoticeFail), "_text").text);
            Assert.True(Engine.RunUntil(() => cheer.state == BoothModeManagerBase.State.WAITING && game.controller.activeSelf, 3000), "not back to WAITING");
            Assert.Null(Field<ResourceSkill[]>(game, "skills")[0]);                 // the skills taken back
            // State 0 on the wire is WAITING.
            Assert.Equal(BoothModeManagerBase.State.WAITING, guest.WaitFor<BoothStateChanged>(Packet.Type.BoothStateChanged, s => s.state == 0).state);
            // The guest's earlier start comes up now as its READY.
            guest.WaitFor<BoothStateChanged>(Packet.Type.BoothStateChanged, s => s.state == BoothModeManagerBase.State.READY && s.playerID == guest.playerID);   // then the next player's turn

            // The other's turn, seen here: its wrong move (11: it stands while the cheerleaders jump) is played, the cheerleaders jump.
            Assert.True(Engine.RunUntil(() => cheer.state == BoothModeManagerBase.State.START, 3000), "no START of the other's turn");
            MovableUnit[] cheerleaders = game.units.Where(u => u.unitInfo.playerID == -1).ToArray();
            // Waits until no cheerleader is jumping, so the jump that follows is the one the
            // guest's move plays.
            Assert.True(Engine.RunUntil(() => cheerleaders.All(c => c.sprite.actionName != "jump"), 300));
            guest.Send(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent { type = 77, @params = { 11, 0 } });
            Assert.True(Engine.RunUntil(() => cheerleaders.Any(c => c.sprite.actionName == "jump"), 300), "the other's move was not played");
        }
        NextBooth(game, (int)Constants.ModeID.BOOTH_MODE_CHEERLEADING);
        // Alone in a new booth, the player follows the dance rightly and wins.
        WinTurn(game, () => FollowDance(game, false, () => ((BoothModeManagerBase)game.room.modeManager).state != BoothModeManagerBase.State.START));
    }

    // The player watches the second cheerleader to move (the right one) and presses its move's button (jump: the first,
    // stand: the second; wrong: the other) 0.6 s after it (the move's window: 0.4 ~ 0.8 s after), until done() answers true.
    private static void FollowDance(Scene_Game game, bool wrong, Func<bool> done)
    {
        // The rightmost by x is the second cheerleader, whose move is the one to follow.
        MovableUnit cheerleader = game.units.Where(u => u.unitInfo.playerID == -1).OrderBy(u => u.gamePosition.x).Last();
        while (!done())
        {
            // Each pass waits for the next jump or shake, or for the turn to end.
            Assert.True(Engine.RunUntil(() => done() || cheerleader.sprite.actionName == "jump" || cheerleader.sprite.actionName == "shake", 100), "no dance");
            if (done())
            {
                return;
            }
            bool jump = cheerleader.sprite.actionName == "jump";
            // 18 frames is the 0.6 s at 30 frames a second; the 0.4 to 0.8 s window is frames 12
            // to 24.
            Engine.RunFrames(18);
            // A right move on a jump, or a wrong one on a shake, presses the first skill. The
            // other two cases press the second.
            if (jump != wrong)
            {
                game.OnShotFirstSkill();
            }
            else
            {
                game.OnShotSecondSkill();
            }
        }
    }

    // 45 ARCHERY, 46 BASEBALL, 47 SOCCER, 51 KUMDO, 53 UFO: at READY the player stands before the booth's unit; the skill the
    // turn equips, shot, hits it (archery: the target 2691 its manager reads): the success's actions and the won result,
    // seen by the other player in the booth too. Back in the plaza, the next booth.
    [Fact]
    public void BoothTurnsAreWonByHittingTheBoothsUnit()
    {
        Scene_Game game = Booth("booth-hit", "Hitter", (int)Constants.ModeID.BOOTH_MODE_ARCHERY);
        TestClient guestLobby;
        using (TestClient guest = BoothGuest("booth-hit2", "Watcher", ServerRoomID(GameManager.Get().myPlayer.id), out guestLobby))
        using (guestLobby)
        {
            int[] modes = { 45, 46, 47, 51, 53 };
            for (int i = 0; i < modes.Length; i++)
            {
                if (i > 0)
                {
                    NextBooth(game, modes[i]);
                }
                // The booth's unit is 2691 for archery and one more for each mode in the list, so
                // 53 gets 2695.
                Assert.Equal(2691 + i, game.units.Single(u => u.unitInfo.playerID == -1).unitInfo.@base.dataID);    // target, pitch, goal, master, prize
                WinTurn(game, () => game.OnShotSecondSkill());
                if (i == 0)
                {
                    // Only the first turn is watched. State >= 3 gives the first result step,
                    // which must be the success action, then >= 6 the success.
                    Assert.Equal(BoothModeManagerBase.State.RESULT_SUCCESS_ACTION, guest.WaitFor<BoothStateChanged>(Packet.Type.BoothStateChanged, s => s.state >= 3).state);
                    Assert.Equal(BoothModeManagerBase.State.RESULT_SUCCESS, guest.WaitFor<BoothStateChanged>(Packet.Type.BoothStateChanged, s => s.state >= 6).state);
                }
            }
        }
    }

    // 48 CAMERA: one pose; 52 FOODFIGHT: five bites (a bite no sooner than 0.1 s after the last, or the player chokes: stunned,
    // and that bite does not count).
    [Fact]
    public void BoothTurnsAreWonByUsingTheBoothsSkill()
    {
        Scene_Game game = Booth("booth-use", "Poser", (int)Constants.ModeID.BOOTH_MODE_CAMERA);
        WinTurn(game, () => game.OnShotSecondSkill());
        NextBooth(game, (int)Constants.ModeID.BOOTH_MODE_FOODFIGHT);
        BoothModeManagerBase booth = (BoothModeManagerBase)game.room.modeManager;
        WinTurn(game, () =>
        {
            // A bite, one a frame later (a choke), a bite, another choke, then bites: the seventh is the fifth counted.
            for (int bite = 0; bite < 7; bite++)
            {
                game.OnShotSecondSkill();
                // One frame after a bite is under 0.1 s, so bites 1 and 3 choke. Five frames,
                // about 0.17 s, is past that limit.
                Engine.RunFrames(bite == 0 || bite == 2 ? 1 : 5);
                if (bite == 1 || bite == 3)
                {
                    Assert.True(game.player.Contains(UnitState.STUN), "no choke");
                    Assert.True(Engine.RunUntil(() => !game.player.Contains(UnitState.STUN), 300), "the choke's stun did not end");
                }
                // Only bites 0, 2 and 4 have counted so far, three of five, so the turn is still
                // at START. The fifth counted bite is bite 6.
                if (bite == 4)
                {
                    System.Threading.Thread.Sleep(200);
                    Engine.RunFrames(5);
                    Assert.Equal(BoothModeManagerBase.State.START, booth.state);     // two of the five bites choked
                }
            }
        });
    }

    // 49 FASHION: walking into a mannequin of its map (the name tag's shows the player's name); 54 FAIRY_TALE: the player,
    // once the puppet asks (custom event 82 to the booth), walks onto that puppet's tile (Obj_3116 + puppet);
    // its won result is the clear notice (Mode54Manager's GameResult), the other player sees it won.
    [Fact]
    public void BoothTurnsAreWonByTouchingTheRightThing()
    {
        Scene_Game game = Booth("booth-touch", "Dresser", (int)Constants.ModeID.BOOTH_MODE_FASHION);
        // The mannequin is found by its map object's name, and walking onto it wins the turn.
        MapData.MapObject wing = game.terrain.mapData.GetObjectByName("CHANGE_WING_1600");
        WinTurn(game, () =>
        {
            Assert.Contains("Dresser", UnityEngine.Object.FindObjectsOfType<MannequinUnit>().Select(m => Field<GameLabel>(m, "_nameLabel").text));
            GameWorld.WalkTo(game.player, new Vector2(wing.x, wing.y), () => ((BoothModeManagerBase)game.room.modeManager).state != BoothModeManagerBase.State.START);
        });
        NextBooth(game, (int)Constants.ModeID.BOOTH_MODE_FAIRY_TALE);
        TestClient guestLobby;
        using (TestClient guest = BoothGuest("booth-touch2", "Listener", ServerRoomID(GameManager.Get().myPlayer.id), out guestLobby))
        using (guestLobby)
        {
            long boothID = ServerRoomID(GameManager.Get().myPlayer.id);
            WinTurn(game, () =>
            {
                Assert.True(Engine.RunUntil(() => game.controller.activeSelf, 300), "the player cannot walk");
                int puppet;
                lock (Program.State)
                {
                    // The puppet the server asked about in this booth room.
                    puppet = Program.State.channels.SelectMany(c => c.rooms).Single(r => r.id == boothID).boothQuestion;   // the puppet heard
                }
                // Puppet n's answer tile is Obj_(3116 + n), so puppet 2 is Obj_3118.
                MapData.MapObject tile = game.terrain.mapData.GetObjectByName("Obj_" + (3116 + puppet));
                // Along the row above the answer tiles (walking along theirs would touch the others first), then down onto it.
                GameWorld.WalkTo(game.player, new Vector2(tile.x, tile.y - 32), () => false);
                GameWorld.WalkTo(game.player, new Vector2(tile.x, tile.y), () => ((BoothModeManagerBase)game.room.modeManager).state != BoothModeManagerBase.State.START);
            });
            Assert.Equal(BoothModeManagerBase.State.RESULT_SUCCESS, guest.WaitFor<BoothStateChanged>(Packet.Type.BoothStateChanged, s => s.state >= 6).state);
        }
    }

    // The player's turn (begun on entering the free booth) played at START: the success's actions and the clear notice.
    private static void WinTurn(Scene_Game game, Action play)
    {
        BoothModeManagerBase booth = (BoothModeManagerBase)game.room.modeManager;
        Assert.True(Engine.RunUntil(() => booth.state == BoothModeManagerBase.State.START, 3000), "no START");
        Engine.RunFrames(5);
        play();
        // A win is the success action with both of its actions played.
        Assert.True(Engine.RunUntil(() => booth.state == BoothModeManagerBase.State.RESULT_SUCCESS_ACTION && booth.actionCount == 2, 3000), "not won: " + booth.state);
        Assert.True(Engine.RunUntil(() => Notice(PopupManager.Type.Popup_BoothNoticeClear) != null, 3000), "no clear notice");
        Assert.Equal(game.player.name + " cleared the booth!", Field<UnityEngine.UI.Text>(Notice(PopupManager.Type.Popup_BoothNoticeClear), "_text").text);
    }

    // The game enters the plaza (channel change, the plaza room), touches the booth and makes a booth room of its own.
    private static Scene_Game Booth(string userID, string name, int mode)
    {
        return MakeBooth(GameWorld.EnterPlaza(userID, name), mode);
    }

    // Out of the booth, back in the plaza, and that booth's room of one's own.
    private static void NextBooth(Scene_Game game, int mode)
    {
        game.OnClickLeaveRoom();
        // Back in the plaza means both its mode and its map, 5100.
        Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.PLAZA && game.terrain.dataID == 5100, 300), "not back in the plaza");
        MakeBooth(game, mode);
    }

    private static Scene_Game MakeBooth(Scene_Game game, int mode)
    {
        // Each booth's map object is named by its mode, e.g. BOOTH_50.
        MapData.MapObject booth = game.terrain.mapData.GetObjectByName("BOOTH_" + mode);
        game.player.SendTouchMapObject(new Vector3(booth.x, booth.y), booth);
        Assert.True(Engine.RunUntil(() => game.popupBoothLobby.isOpen, 300), "the booth lobby did not open");
        game.popupBoothLobby.OnClickCreateBoothRoom();
        UnityEngine.Object.FindObjectsOfType<Popup_BoothRoomCreate>().Single(p => p.isOpen).OnClickOkButton();
        // A map other than the plaza's shows that the booth room was entered.
        Assert.True(Engine.RunUntil(() => game.room.mode == mode && game.terrain.dataID != 5100, 300), "the booth room was not made");
        Engine.RunFrames(5);
        return game;
    }

    // The second player: in the plaza channel's plaza room on the game port, then in the booth room.
    private static TestClient BoothGuest(string userID, string name, long boothID, out TestClient lobby)
    {
        lobby = TestClient.Login(userID, "pw-" + userID, name);
        lock (Program.State)
        {
            // The channel is entered on the server directly, under its lock, not by a packet.
            Program.State.EnterChannel(Program.State.players[lobby.playerID], Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA));
        }
        // The plaza room is joined over the lobby connection. The answer gives the game port and a
        // token.
        lobby.Send(Packet.Type.JOIN_ROOM, new JoinRoom { roomID = PlazaID() });
        JoinRoomResult joined = lobby.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT);
        // TestClient's port constructor is not public; this opens the game connection on the port
        // from the answer.
        TestClient guest = (TestClient)Activator.CreateInstance(typeof(TestClient), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { joined.port }, null);
        // The game connection is the same player as the lobby one.
        guest.playerID = lobby.playerID;
        guest.Send(Packet.Type.LOGIN_GAME, new LoginGame { playerID = lobby.playerID, roomID = joined.roomID, token = joined.token });
        guest.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD);
        guest.Send(Packet.Type.C2S_JOIN_BOOTH_ROOM, new JoinBoothRoom { roomID = boothID });
        // The join is done only when the booth's WELCOME_FIELD arrives, not the plaza's.
        guest.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD, w => w.field.id == boothID);
        return guest;
    }

    private static long PlazaID()
    {
        lock (Program.State)
        {
            // The plaza channel's default room.
            return Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA).rooms.Single(r => r.isDefault).id;
        }
    }

    private static Popup_BoothNotice Notice(PopupManager.Type type)
    {
        // Null when no notice of that type is open.
        return UnityEngine.Object.FindObjectsOfType<Popup_BoothNotice>().FirstOrDefault(p => p.isOpen && p.type == type);
    }
}
