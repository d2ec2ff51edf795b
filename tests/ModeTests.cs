using System;
using System.Linq;
using System.Reflection;
using sylefen;
using UnityEngine;
using Xunit;

// The game modes: each group of the issue played through one of its modes, from room creation in the lobby to the
// result, with a second player (the newest player: the oni) on the lobby and the game port; the offline tutorials.
public partial class ModeTests
{
    // Group one: the plain round with the mode's roles (2 BOMB): the mode's skills and music, the catch, the result.
    [Fact]
    public void BombPlainRoundWithTheModesRoles()
    {
        // The using disposes both of the second player's clients when the test ends, even when an
        // assert fails.
        using (Second oni = MakeRoom("modes-bomb", "Bomber", (int)Constants.ModeID.BOMB, "modes-bomb2", "Fuse"))
        {
            Scene_Game game = StartRound(oni);
            Assert.IsType<Mode2Manager_BOMB>(GameManager.Get().room.modeManager);
            Assert.Equal(100, GameManager.Get().room.modeManager.GetSkills()[0].id);
            Assert.Equal("BGM_TREASURE", GameManager.Get().room.modeManager.GetModeMusic(false));
            // The round's end is driven from the second client: its report of skill 200 hitting
            // the player is what the result popup follows.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Leave();
        }
    }

    // The team rounds (23 SNOW_FIGHT): the teams and their scores in TRoom.scores, Panel_TeamResult with the winner.
    [Fact]
    public void SnowFightTeamRoundAndTheTeamResult()
    {
        using (Second blue = MakeRoom("modes-snow", "Red", (int)Constants.ModeID.SNOW_FIGHT, "modes-snow2", "Blue"))
        {
            Scene_Game game = StartRound(blue);
            Room room = GameManager.Get().room;
            Assert.IsType<Mode23Manager_SNOW_FIGHT>(room.modeManager);
            // Both teams start at zero. After the one catch the second team has 1 and wins, and
            // the player, on team 0, sees the losing image.
            Assert.Equal(new[] { 0, 0 }, room.troom.scores);
            Assert.Equal(0, room.myTPlayer.game.team);
            Assert.Equal("BGM_XMAS_NEW", room.modeManager.GetModeMusic(false));
            blue.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Popup_GameResult popup = Field<Popup_GameResult>(game, "popupGameResult");
            Panel_TeamResult team = Field<Panel_TeamResult>(popup, "_panelTeamResult");
            Assert.True(team.gameObject.activeSelf);
            Assert.Equal(new[] { 0, 1 }, room.troom.scores);
            Assert.Equal(1, room.troom.winnerTeam);
            Assert.True(Field<UnityEngine.UI.Image>(team, "_resultLoseMyRed").gameObject.activeSelf);
            Leave();
        }
    }

    // The custom-event modes (37 ESCAPE, from level 4): the escape panel (51) and each side's state (50), the catch.
    [Fact]
    public void EscapeTheModesEventsAndTheCatch()
    {
        // Level creates the account before MakeRoom logs it in, so the first login already has
        // level 4.
        Level("modes-escape", "Runaway", 4);
        using (Second oni = MakeRoom("modes-escape", "Runaway", (int)Constants.ModeID.ESCAPE, "modes-escape2", "Seeker"))
        {
            Scene_Game game = StartRound(oni);
            Assert.IsType<Mode37Manager_ESCAPE>(GameManager.Get().room.modeManager);
            // WaitFor with a filter passes over custom events of other types until one of type 51
            // comes.
            Assert.Equal(new[] { 1 }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 51).@params);
            Assert.Equal(new[] { 1, 1, 1 }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 50).@params);
            Assert.True(Engine.RunUntil(() => Field<GameObject>(game.escapePanel, "humanUI").activeSelf && !Field<GameObject>(game.escapePanel, "zombieUI").activeSelf, 300), "no human escape panel");
            Assert.Equal("BGM_ESCAPE_HUMAN", GameManager.Get().room.modeManager.GetModeMusic(false));
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            // After the catch only the middle value falls from 1 to 0; the other two stay 1.
            Assert.Equal(new[] { 1, 0, 1 }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 50).@params);
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Leave();
        }
    }

    // The Halloween raid (41): its ticket taken at the start, the boss's info (custom event 70), the boss on the field (Units.xml
    // 2801) whose hit points fall with the humans' hits, and the raid's result with the hits' score.
    [Fact]
    public void HalloweenRaidTicketBossInfoAndResult()
    {
        ServerState.PlayerData raider = Account("modes-raid", "Raider");
        lock (Program.State)
        {
            Program.State.AddItem(raider, 6010, 1);     // the raid's pass for a day (Scene_Lobby.TryJoinHallowinRaid)
            // The pass runs out 86400 seconds, one day, after now.
            raider.items.Find(i => i.dataID == 6010).untilAt = (long)Utility.getTime() + 86400;
        }
        using (Second ally = MakeRoom("modes-raid", "Raider", (int)Constants.ModeID.HOLLOWIN_RAID, "modes-raid2", "Witch"))
        using (Second oni = Third("modes-raid3", "Pumpkin"))
        {
            Scene_Game game = Scene_Game.Get();
            Assert.True(Engine.RunUntil(() => game.halloweenBossPanel != null && game.halloweenBossPanel.gameObject.activeSelf, 300), "no boss info");
            long me = GameManager.Get().myPlayer.id;
            // The shared boss HP is read before the round, so its fall can be checked against the
            // score at the end.
            int eventBossHP = Program.State.halloweenBossHP;
            lock (Program.State)
            {
                // Each of the three players gets one ticket once all three are in the room.
                foreach (long id in new[] { me, ally.playerID, oni.playerID })
                {
                    Program.State.AddItem(Program.State.players[id], Constants.ItemID.ACTION_TICKET, 1);
                }
            }
            StartRound(ally, oni);
            // The start took the player's only ticket.
            Assert.Equal(0, Ticket(me));
            Mode41Manager_HALLOWEEN_RAID raid = Assert.IsType<Mode41Manager_HALLOWEEN_RAID>(GameManager.Get().room.modeManager);
            game.room.modeManager.OnClickSkipBtn();

            // The game's shot hits the boss (ShotSkillUnit.OnShot): its hit points and the raid's score move on the game's screen.
            MovableUnit boss = null;
            // boss is set inside the wait, so it holds the unit once the wait succeeds.
            Assert.True(Engine.RunUntil(() => (boss = game.GetUnitByDataID(2801)) != null && game.BossHP.gameObject.activeSelf, 300), "no boss");
            // It walks to three tiles before the boss, facing it, and shoots.
            GameWorld.WalkTo(game.player, boss.gamePosition - new Vector2(3 * Constants.TILE_SIZE, 0), () => false);
            Assert.Equal(Vector2.right, game.player.gameDirection);
            PlazaTests.Skill(game, 0);
            // The label is max minus score over max: with max 1000 and score 30 it reads
            // "970/1000".
            Assert.True(Engine.RunUntil(() => raid.score > 0 && game.BossHP.hpLabel.text == (boss.unitInfo.maxHP - raid.score) + "/" + boss.unitInfo.maxHP, 300), "the boss was not hit");
            int score = raid.score;
            // One hit was made, so the score equals skill 100's damage once.
            Assert.Equal((int)ResourceManager.Get().getSkillByID(100).damage, score);

            // Catching both humans ends the raid.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id, ally.playerID } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Popup_GameResult popup = Field<Popup_GameResult>(game, "popupGameResult");
            Panel_HalloweenRaidResult result = Field<Panel_HalloweenRaidResult>(popup, "_panelHalloweenRaidResult");
            Assert.True(result.gameObject.activeSelf);
            // The list is declared on Panel_ResultBase, so it is read from that type. Field looks
            // only at the object's own type and would not find it.
            GameResultData teamScore = ((System.Collections.Generic.List<GameResultData>)typeof(Panel_ResultBase)
                .GetField("_resultDataList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(result)).Single(d => Field<UnityEngine.UI.Text>(d, "_dataName").text == LocalizerUtility.Localized("TeamScore"));
            Assert.Equal(score.ToString(), Field<UnityEngine.UI.Text>(teamScore, "_dataValue").text);
            // The server's shared boss HP fell by exactly the round's score.
            Assert.Equal(eventBossHP - score, Program.State.halloweenBossHP);
            Leave();
        }
    }

    // The offline tutorials: the lobby's first room of 20 asks to play the in-game tutorial (mode 100, no server): its steps
    // run on the tutorial's map to the zombie's turn, whose end takes the player back to the lobby.
    [Fact]
    public void InfectionTutorialRunsItsStepsToTheEndAndBackToTheLobby()
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby("tutorial-infection", "Pupil");
        lobby.OnClickCreateRoom();
        Assert.True(lobby.SetCreateMode(((System.Collections.Generic.List<int>)Field<object>(lobby, "_currentChannelModes")).IndexOf((int)Constants.ModeID.ZOMBIE_RESCUE)));
        lobby.OnPostCreateRoom();
        Scene_Game game = Tutorial();
        ModeManager_Tutorial_Infection tutorial = (ModeManager_Tutorial_Infection)game.room.modeManager;
        MapData mapData = game.terrain.mapData;
        string[] triggers = { "TRIGGER_MOVE", "TRIGGER_HIDE", "TRIGGER_SHOOT" };
        int trigger = 0, zombie = 0;
        // trigger counts the places walked to. homes holds each HOME index the first time it is
        // reached.
        System.Collections.Generic.HashSet<int> homes = new System.Collections.Generic.HashSet<int>();
        // Played as a player plays it: the guide's lines tapped, the marked places walked to (the second along x first),
        // the practice arrow shot, the animations' end events (ClientGameEventSender). Steps 6, 13 and 22 put the player on
        // HOME_0, 1 and 2.
        for (int i = 0; i < 200 && !InLobby(); i++)
        {
            int step = Field<int>(tutorial, "_step");
            // The index of the step in the list is the home's number: step 13 gives HOME_1. Other
            // steps give -1.
            int home = System.Array.IndexOf(new[] { 6, 13, 22 }, step);
            // Add is true only the first time, so each home's position is checked once, when its
            // step begins.
            if (home >= 0 && homes.Add(home))
            {
                MapData.MapObject spot = mapData.GetObjectByName("HOME_" + home);
                Assert.Equal(new Vector2(spot.x, spot.y), (Vector2)game.player.gamePosition);
            }
            if (game.npcDialog.isActiveAndEnabled)
            {
                game.npcDialog.OnClick();                                   // the player taps the guide's line
            }
            else if ((step == 2 || step == 7 || step == 14) && game.controller.activeSelf)
            {
                MapData.MapObject place = mapData.GetObjectByName(triggers[trigger++]);
                GameWorld.WalkTo(game.player, new Vector2(place.x, place.y), () => !game.controller.activeSelf, step == 7);
            }
            else if (step == 9 && game.skillButtons[0].isActiveAndEnabled)
            {
                Assert.Equal(954, Field<ResourceSkill[]>(game, "skills")[0].id);
                game.OnShotFirstSkill();                                    // the practice arrow
            }
            else
            {
                // The player's unit is read at step 23, the zombie's turn, and kept for the check
                // below.
                zombie = step == 23 ? game.player.unitInfo.@base.dataID : zombie;
                game.HandleClientGameEvent(Constants.ClientGameEvent.ANIMATION_END, new string[0]);   // the animation's end event
            }
            Engine.RunFrames(3);
        }
        // All three trigger places were walked to, all three homes were reached, and the tutorial
        // ended on step 24.
        Assert.Equal(3, trigger);
        Assert.Equal(3, homes.Count);
        Assert.Equal(179, zombie);
        Assert.Equal(24, Field<int>(tutorial, "_step"));
        Assert.True(Engine.RunUntil(() => InLobby(), 3000), "the tutorial's end did not return to the lobby");
    }

    // A refused start: the master alone in the room (the server needs two players).
    [Fact]
    public void AModeStartWithTooFewPlayersIsRefused()
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby("modes-alone", "Loner");
        Scene_Game game = CreateRoom(lobby, (int)Constants.ModeID.ICE, "Loner");
        Assert.IsType<Mode19Manager_ICE>(GameManager.Get().room.modeManager);
        game.OnClickStartGame();
        Assert.True(Engine.RunUntil(() => AlertText() == "At least two players are needed to start.", 300), "no refusal");
        Assert.Equal(Room.STATE_BEFORE_START, GameManager.Get().room.state);
        game.OnClickLeaveRoom();
        Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the lobby did not load");
    }

    // A third player comes into the game's room (the newest: the oni).
    private static Second Third(string userID, string name)
    {
        // The room is the one the server holds for the game's player; the wait needs the count to
        // reach exactly three.
        Second third = new Second(userID, name, ServerRoomID(GameManager.Get().myPlayer.id));
        Assert.True(Engine.RunUntil(() => GameManager.Get().room.playerList.Count == 3, 300), "the third player did not come in");
        return third;
    }

    // The room of that mode, made from the lobby by the game (the master); the second player joins it.
    private static Second MakeRoom(string userID, string name, int mode, string secondID, string secondName)
    {
        Scene_Game game = CreateRoom(GameWorld.LoginToLobby(userID, name), mode, name);
        Second second = new Second(secondID, secondName, ServerRoomID(GameManager.Get().myPlayer.id));
        Assert.True(Engine.RunUntil(() => GameManager.Get().room.playerList.Count == 2, 300), "the second player did not come in");
        return second;
    }

    private static Scene_Game CreateRoom(Scene_Lobby lobby, int mode, string name)
    {
        lobby.OnClickCreateRoom();
        // A mode missing from the channel gives -1; SetCreateMode then returns false and the
        // assert names the mode.
        int index = ((System.Collections.Generic.List<int>)Field<object>(lobby, "_currentChannelModes")).IndexOf(mode);
        Assert.True(lobby.SetCreateMode(index), "no mode " + mode + " to create");
        lobby.createNameLabel.value = name + "'s room";
        lobby.OnPostCreateRoom();
        if (mode == (int)Constants.ModeID.HOLLOWIN_RAID)
        {
            // The raid's entrance with the boss's state (the lobby event), then "go".
            Assert.True(Engine.RunUntil(() => lobby.halloweenRaidInfoPanel.gameObject.activeSelf, 300), "no raid entrance");
            lobby.OnClickGoHalloweenRaid();
        }
        // Not every mode shows a cut scene, so a missing alert is allowed; its cancel button plays
        // the game.
        Panel_Alert cut = UnityEngine.Object.FindObjectsOfType<Panel_Alert>().LastOrDefault(a => a.gameObject.activeInHierarchy && a.messageLabel.text != "");
        if (cut != null)
        {
            cut.onCancel();                     // the mode's cut scene: "play the game"
        }
        // A terrain ID above zero means the waiting room's map has loaded.
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null && Scene_Game.Get().terrain.dataID > 0, 3000), "the waiting room did not load");
        Scene_Game game = Scene_Game.Get();
        Assert.Equal(mode, GameManager.Get().room.mode);
        return game;
    }

    // The master starts: the field loads (WELCOME_FIELD), then the play with the roles.
    private static Scene_Game StartRound(params Second[] seconds)
    {
        Scene_Game game = Scene_Game.Get();
        game.OnClickStartGame();
        foreach (Second second in seconds)
        {
            // Only a field with a data ID under 100 is taken as the round's field. Every second
            // player must answer it with WELCOME_FIELD_DONE before the round begins.
            WelcomeField field = second.game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD, w => w.field.dataID < 100);
            second.game.Send(Packet.Type.WELCOME_FIELD_DONE, new WelcomeFieldDone { fieldID = field.field.id });
        }
        Assert.True(Engine.RunUntil(() => GameManager.Get().room.state == Room.State.Game && game.player != null
            && seconds.All(second => game.GetUnitByID(second.playerID) != null), 600), "the round did not begin");
        Engine.RunFrames(5);
        return game;
    }

    // The second player: logged in on the lobby and in the room on the game port.
    private sealed class Second : IDisposable
    {
        public readonly TestClient lobby;
        public readonly TestClient game;
        /// <summary>
        /// The ID comes from the lobby client; the game client is given the player only through
        /// LOGIN_GAME.
        /// </summary>
        public long playerID { get { return lobby.playerID; } }

        // plaza: moved to the plaza channel first (as its channel change would), for a room there.
        public Second(string userID, string name, long roomID, bool plaza = false)
        {
            lobby = TestClient.Login(userID, "pw-" + userID, name);
            if (plaza)
            {
                lock (Program.State)
                {
                    Program.State.EnterChannel(Program.State.players[playerID], Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA));
                }
            }
            lobby.Send(Packet.Type.JOIN_ROOM, new JoinRoom { roomID = roomID });
            JoinRoomResult joined = lobby.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT);
            Assert.Equal(0, joined.status);
            // TestClient's constructor taking the port is not public, so it is called through
            // reflection with the port the join returned.
            game = (TestClient)Activator.CreateInstance(typeof(TestClient), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { joined.port }, null);
            game.Send(Packet.Type.LOGIN_GAME, new LoginGame { playerID = playerID, roomID = roomID, token = joined.token });
            Assert.Equal(0, game.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT).status);
            // The scene change brings the waiting room's field; it is answered so the player
            // counts as in the room.
            game.Send(Packet.Type.SCENE_CHANGE, new SceneChange { scene = (int)sylefen.Scene.GAME });
            WelcomeField waiting = game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD);
            game.Send(Packet.Type.WELCOME_FIELD_DONE, new WelcomeFieldDone { fieldID = waiting.field.id });
        }

        public void Dispose()
        {
            // The game client is closed before the lobby client.
            game.Dispose();
            lobby.Dispose();
        }
    }

    // The tutorial's question: "play the tutorial"; its scene with the tutorial's map.
    private static Scene_Game Tutorial()
    {
        Panel_Alert ask = UnityEngine.Object.FindObjectsOfType<Panel_Alert>().Last(a => a.gameObject.activeInHierarchy && a.messageLabel.text != "");
        ask.onOK();
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && Scene_Game.Get().player != null && Scene_Game.Get().terrain.dataID == 6000, 3000), "the tutorial did not load");
        Scene_Game game = Scene_Game.Get();
        Assert.IsType<ModeManager_Tutorial_Infection>(game.room.modeManager);
        Engine.RunFrames(5);
        return game;
    }

    // The game leaves the room (no room of these tests is left on the server for the others).
    private static void Leave()
    {
        Scene_Game.Get().OnClickLeaveRoom();
        Assert.True(Engine.RunUntil(() => InLobby(), 3000), "the lobby did not load");
    }

    private static bool InLobby()
    {
        // Both the active scene's name and a live Scene_Lobby are needed; either alone may be true
        // while the scene changes.
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Scene_Lobby" && Scene_Lobby.Get() != null;
    }

    // The account made with that level before its first login.
    private static void Level(string userID, string name, int level)
    {
        Account(userID, name).level = level;
    }

    private static ServerState.PlayerData Account(string userID, string name)
    {
        // The server is started before its state is touched.
        GameWorld.StartServer();
        lock (Program.State)
        {
            // An existing account is reused, so repeated calls with one user ID give the same
            // player. The password matches the one Second logs in with.
            ServerState.Account account = Program.State.FindAccount(0, userID)
                ?? Program.State.CreateAccount(0, userID, "pw-" + userID, name, userID + "@example.com", "device");
            return account.player;
        }
    }

    private static int Ticket(long playerID)
    {
        lock (Program.State)
        {
            TItem ticket = Program.State.players[playerID].items.Find(i => i.dataID == Constants.ItemID.ACTION_TICKET);
            // A player with no ticket item has 0 tickets.
            return ticket == null ? 0 : ticket.count;
        }
    }

    // The alert on top (Panel_Alert and its kinds), or null.
    private static string AlertText()
    {
        Panel_Alert alert = UnityEngine.Object.FindObjectsOfType<Panel_Alert>().LastOrDefault(a => a.gameObject.activeInHierarchy && a.messageLabel.text != "");
        return alert == null ? null : alert.messageLabel.text;
    }

    internal static T Field<T>(object owner, string name)
    {
        // The field is looked up only on the object's own type. A private field of a base class is
        // not found, and a missing name throws.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    private static long ServerRoomID(long playerID)
    {
        lock (Program.State)
        {
            return Program.State.players[playerID].roomID;
        }
    }
}
