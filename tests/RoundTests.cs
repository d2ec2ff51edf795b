using System;
using System.Linq;
using System.Reflection;
using sylefen;
using UnityEngine;
using Xunit;

// The round: the game (the room's master, a human) and a second player (the oni, on the lobby and the
// game port) play the plain mode (1, the first of GameModes.xml with no event of its own) to the result.
public class RoundTests
{
    private const int MODE = 1;
    private const int PUPPY = 1700;         // Items.xml: a pet
    private const int BICYCLE = 1800;       // Items.xml: a ride

    /// <summary>
    /// The game's player is a human in the plain mode. Each step waits on both sides, the game's
    /// client and the oni's packets, before the next.
    /// </summary>
    [Fact]
    public void PlayARoundTheFieldMovesSkillsAndTheCatch()
    {
        // The window lies an hour ahead, so the result at the end must show no hot-time bonus. It
        // must be set before the login.
        HotTime(false);
        using (Oni oni = MakeRoom("round-play", "Runner", "round-oni1", "Chaser"))
        {
            // The waiting room's macro panel says its first macro to the room.
            Scene_Game.Get().onClickMacro1();
            Assert.Equal(Scene_Game.Get().macroButtons[0].text, oni.game.WaitFor<Say>(Packet.Type.SAY).text);
            Scene_Game game = StartRound(oni);
            MyPlayerUnit me = game.player;
            Assert.Equal(ServerRound(me.id).mapID, game.terrain.dataID);
            Assert.True(Constants.EnemyTag.IsHuman(me.unitInfo.enemyTag));
            MovableUnit chaser = game.GetUnitByID(oni.playerID);
            Assert.Equal(Constants.EnemyTag.ENEMY, chaser.unitInfo.enemyTag);

            // The game walks right: the oni sees the move.
            Vector2 from = me.gamePosition;
            GameWorld.Walk(Vector2.right, () => me.gamePosition.x > from.x, 120);
            TMove seen = null;
            // A poll that finds no move for the game's unit returns null, and the ?? keeps the
            // earlier one. The wait passes only once a seen position lies right of the start.
            Assert.True(Engine.RunUntil(() => (seen = TakeMove(oni, me.id) ?? seen) != null && seen.positionX > from.x, 300), "the oni did not see the move");

            // The oni walks left to two tiles right of the game's player (a tile past its MOVE): the game sees its unit move.
            Engine.RunUntil(() => !me.isMoving, 60);
            // The oni's MOVE starts a tile right of the target and heads left, and the game is
            // expected to show it one tile further on. With a tile of 32 and the game at x 100,
            // the target is 164, the packet says 196 and the game should show 164.
            Vector2 at = me.gamePosition + new Vector2(2 * Constants.TILE_SIZE, 0);
            oni.Move(at.x + Constants.TILE_SIZE, at.y, -1, 0);
            Assert.True(Engine.RunUntil(() => chaser.gamePosition == at, 300), "the game did not see the oni move");

            // The game's player, facing right, shoots the oni with the skill button: both see the hit.
            PlazaTests.Skill(game, 0);
            UnitAttacked shot = oni.game.WaitFor<UnitAttacked>(Packet.Type.UNIT_ATTACKED, u => u.attackedID == oni.playerID);
            Assert.Equal((me.id, 100), (shot.attackerID, shot.skillID));
            // The damage must be above zero, so an unchanged HP cannot pass as a zero-damage hit.
            Assert.True(Engine.RunUntil(() => chaser.unitInfo.hp == chaser.unitInfo.maxHP - shot.damage && shot.damage > 0, 300), "the game did not see the hit");

            // The oni's skill reaches the game.
            oni.game.Send(Packet.Type.SHOT_SKILL, new ShotSkill { unitID = oni.playerID, skillID = 100, arrowSkinID = 500, position = { chaser.gamePosition.x, chaser.gamePosition.y }, direction = { 1, 0 } });
            Assert.True(Engine.RunUntil(() => game.shotSkills.ContainsKey(oni.playerID), 300), "the game did not see the oni's skill");

            // A buff on the oni's unit and its end reach the game (the client reads BUFF_*; only CancelBuff sends one).
            oni.game.Send(Packet.Type.BUFF_ADDED, new BuffAdded { unitID = oni.playerID, buffID = 1, time = 30 });
            Assert.True(Engine.RunUntil(() => chaser.HasBuff(1), 300), "the game did not see the oni's buff");
            oni.game.Send(Packet.Type.BUFF_REMOVED, new BuffRemoved { unitID = oni.playerID, buffID = 1 });
            Assert.True(Engine.RunUntil(() => !chaser.HasBuff(1), 300), "the oni's buff did not end");

            // The oni catches the game's player: both see it, the round ends.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { me.id } });
            Assert.True(Engine.RunUntil(() => me.unitInfo.enemyTag == Constants.EnemyTag.ENEMY, 300), "the game's player was not caught");
            UnitUpdated caught = oni.game.WaitFor<UnitUpdated>(Packet.Type.UNIT_UPDATED, u => u.unit.id == me.id && u.unit.enemyTag == Constants.EnemyTag.ENEMY);
            Assert.Equal(107, caught.unit.@base.dataID);
            Assert.True(Engine.RunUntil(() => GameManager.Get().room.state == Room.State.shutdown && Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Assert.False(HotTimeShown(Field<Panel_IndividualResult>(Field<Popup_GameResult>(game, "popupGameResult"), "_panelIndividualResult")));
        }
    }

    // The game's player as the oni (it joins the other's room: the newest player): the pad walks it into the human,
    // the touch (the engine's trigger between the units' colliders) catches them, every human caught ends the round.
    [Fact]
    public void TheGamesOniWalksIntoTheHumanAndCatchesThem()
    {
        using (Oni human = new Oni("round-prey", "Prey", 0))
        {
            Scene_Lobby lobby = GameWorld.LoginToLobby("round-hunter", "Hunter");
            lobby.SendGetRoomsPacket(false);
            // The room list stays null until the lobby's answer, and ?. with == true treats that
            // as not yet listed.
            Assert.True(Engine.RunUntil(() => Field<System.Collections.Generic.List<TRoomStub>>(lobby, "trooms")?.Any(r => r.id == human.roomID) == true, 300), "the room is not listed");
            lobby.onClickRoomCell(human.roomID);
            // No alert may be on top here, and then there is nothing to cancel.
            Alert()?.onCancel();                    // the mode's cut scene: "play the game"
            Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room?.playerList.Count == 2, 3000), "the room was not entered");
            human.game.Send(Packet.Type.START_GAME, new StartGame());
            // Only a field below 100 is the round's, since the waiting room here is 101. The
            // assignment inside the match stores the field ID only for that field, and the > 0
            // keeps a zero ID from matching.
            human.game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD, w => w.field.dataID < 100 && (human.fieldID = w.field.id) > 0);
            human.game.Send(Packet.Type.WELCOME_FIELD_DONE, new WelcomeFieldDone { fieldID = human.fieldID });
            Scene_Game game = Scene_Game.Get();
            Assert.True(Engine.RunUntil(() => GameManager.Get().room.state == Room.State.Game && game.player?.unitInfo.enemyTag == Constants.EnemyTag.ENEMY
                && game.GetUnitByID(human.playerID) != null, 600), "the game's player is not the oni");
            MovableUnit prey = game.GetUnitByID(human.playerID);
            Vector2 at = game.player.gamePosition;
            // The same rule as in the other round: sent at two tiles right, the human is expected
            // to rest at one tile right.
            human.Move(at.x + 2 * Constants.TILE_SIZE, at.y, -1, 0);     // the human steps left, to one tile right of the oni
            Assert.True(Engine.RunUntil(() => prey.gamePosition == at + new Vector2(Constants.TILE_SIZE, 0), 300), "the human did not come");

            // Walk has no time limit here: it goes on until the human is tagged as the enemy.
            GameWorld.Walk(Vector2.right, () => prey.unitInfo.enemyTag == Constants.EnemyTag.ENEMY);
            // Read right after the walk: the server must already have the catch by the time the
            // client shows it.
            Assert.True(ServerRound(human.playerID).players[human.playerID].caught);
            Assert.Equal(human.playerID, human.game.WaitFor<UnitAttacked>(Packet.Type.UNIT_ATTACKED).attackedID);
            Assert.True(Engine.RunUntil(() => GameManager.Get().room.state == Room.State.shutdown, 600), "no result");
        }
    }

    // Logged in during the hot time: the first result shows its bonus and gives its exp ratio (the next, the hot time over, not).
    [Fact]
    public void ResultsThreeRoundsInARoomAndBackToTheWaitingRoom()
    {
        // The window must be set before the login in MakeRoom, because the login is what sends the
        // ratios.
        HotTime(true);
        using (Oni oni = MakeRoom("round-results", "Survivor", "round-oni2", "Hunter"))
        {
            long me = GameManager.Get().myPlayer.id;
            int exp = Record(me).exp;
            int oniGold = Record(oni.playerID).gameMoney;
            int hotExp = 0;
            for (int run = 0; run < 3; run++)
            {
                Scene_Game game = StartRound(oni);
                oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { me } });
                Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result popup");
                Popup_GameResult popup = Field<Popup_GameResult>(game, "popupGameResult");

                // The individual panel with the server's values; the server's records grew by them.
                TPlayerGameResult mine = GameManager.Get().room.myTPlayer.gameResult;
                Assert.True(Field<Panel_IndividualResult>(popup, "_panelIndividualResult").gameObject.activeSelf);
                Assert.Equal("Rank 2", Field<UnityEngine.UI.Text>(Field<Panel_IndividualResult>(popup, "_panelIndividualResult"), "_rankText").text);
                Assert.Equal("+" + mine.exp, Field<GameObject>(Field<Panel_IndividualResult>(popup, "_panelIndividualResult"), "_expLight").transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal(exp + mine.exp, Record(me).exp);
                // The running total moves on, so each run's check is against the record after the
                // previous run.
                exp += mine.exp;
                if (run == 0)
                {
                    Assert.True(HotTimeShown(Field<Panel_IndividualResult>(popup, "_panelIndividualResult")));
                    hotExp = mine.exp;
                    // Moving the window an hour ahead ends the hot time for the rest of the runs.
                    HotTime(false);
                }
                else
                {
                    // From the second run the hot time is over, so the plain exp times the ratio
                    // must equal the first run's exp. The cast truncates: with a ratio of 1.5 and
                    // 15 plain exp, 22.
                    Assert.Equal((int)(mine.exp * Program.State.hotTimeEXPRatio), hotExp);
                }
                Assert.Equal(run + 1, Record(oni.playerID).humanKill);

                // The result's action list holds the default action; its click shows it on the game's podium to the oni.
                if (run == 0)
                {
                    popup.OnClickAction();
                    Popup_ResultActionList actions = Field<Popup_ResultActionList>(popup, "_resultActionList");
                    Assert.Equal(new[] { 7000 }, Field<System.Collections.Generic.List<int>>(actions, "_actions"));
                    actions.OnClickAction(0);
                    Assert.Equal(7000, oni.game.WaitFor<SpecialAction>(Packet.Type.SPECIAL_ACTION, a => a.unitID == me).actionItemID);
                }

                // Not a user-made map: the vote is refused.
                oni.game.Send(Packet.Type.USER_MAP_VOTE, new VoteCustomMap { value = true });
                Assert.Equal("There is no map to vote on.", oni.game.WaitFor<sylefen.Alert>(Packet.Type.ALERT).text);

                // Continue (the last run: the popup continues by itself after its time), the oni closes too: waiting again.
                if (run < 2)
                {
                    popup.OnClickContinue();
                }
                Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") == null, 1200), "the result stayed");
                oni.game.Send(Packet.Type.CLOSE_POPUP_RESULT, new ClosePopupResult());
                // The round is over only when the room is back before its start and the field is
                // 101 again.
                Assert.True(Engine.RunUntil(() => GameManager.Get().room.state == Room.STATE_BEFORE_START && game.terrain.dataID == 101, 600), "not back to the waiting room");
                oni.game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD, w => w.field.dataID == 101);
            }
            // Gold is compared with the start, over all three rounds.
            Assert.True(Record(oni.playerID).gameMoney > oniGold);
            Assert.Equal(3, Record(me).roundsPlayed);

            Scene_Game.Get().OnClickLeaveRoom();
            Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the lobby did not load");
            Assert.Null(ServerRoomOf(me));
        }
    }

    /// <summary>
    /// Actions the room offers during play, each checked from the side that did not act.
    /// </summary>
    [Fact]
    public void RoomActionsDuringPlay()
    {
        using (Oni oni = MakeRoom("round-actions", "Actor", "round-oni3", "Stalker"))
        {
            Scene_Game game = StartRound(oni);
            MyPlayerUnit me = game.player;

            // Report the oni; then nobody is left to report.
            Popup_Report report = Popup_Report.Show(Popup_Report.ReportType.RESULT_REPORT, GameManager.Get().room.playerList);
            report.OnClickOk();
            // The report's confirmation is the last open two-button popup.
            UnityEngine.Object.FindObjectsOfType<Popup_TwoBtn>().Last(p => p.isOpen).OnClickLeftButton();
            Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == LocalizerUtility.Localized("ReportPlayerSuccess"), 300), "no report answer");
            Assert.Contains(Program.State.reports, r => r.StartsWith("player " + me.id + " reported player " + oni.playerID));
            // After the only other player is reported, Show returns null and says there is nobody
            // to report.
            Assert.Null(Popup_Report.Show(Popup_Report.ReportType.RESULT_REPORT, GameManager.Get().room.playerList));
            Assert.Equal(LocalizerUtility.Localized("ThereIsNoPlayersToReport"), GameWorld.PopupMessage());

            // The oni emotes with the default action, seen on its unit; an action it lacks is refused.
            oni.game.Send(Packet.Type.SPECIAL_ACTION_REQUEST, new SpecialActionRequest { actionItemID = 7000 });
            Assert.Equal(oni.playerID, oni.game.WaitFor<SpecialAction>(Packet.Type.SPECIAL_ACTION).unitID);
            Assert.True(Engine.RunUntil(() => game.GetUnitByID(oni.playerID).duringSpecialAction, 300), "the oni's emote was not shown");
            oni.game.Send(Packet.Type.SPECIAL_ACTION_REQUEST, new SpecialActionRequest { actionItemID = 7001 });
            Assert.Equal("You do not have that action.", oni.game.WaitFor<sylefen.Alert>(Packet.Type.ALERT).text);

            // The game's action list holds the default action (every player's); its click shows it to the oni.
            game.OnClickOpenActionList();
            SpecialActionCell cell = game.specialActionList.GetComponentsInChildren<SpecialActionCell>().Single();
            cell.OnClickAction();
            // A missing packet yields the default tuple, so the assertion fails instead of
            // throwing.
            Assert.Equal((me.id, 7000), oni.game.WaitFor<SpecialAction>(Packet.Type.SPECIAL_ACTION, a => a.unitID == me.id) is SpecialAction a ? (a.unitID, a.actionItemID) : default);

            // The game revives the downed oni (custom event 16 to the others).
            game.respawnAooni.gameObject.SetActive(true);
            game.respawnAooni.StartTouch((int)oni.playerID, 5f, 1);
            game.respawnAooni.OnTouchUI();
            Assert.Equal(oni.playerID, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 16).@params[0]);

            // The NPC's dialog and the answer; the upgrade NPC and the upgrade.
            me.SendTouchMapObject(Vector3.zero, game.terrain.mapData.GetObjectByName("DIALOG_2"));
            Assert.True(Engine.RunUntil(() => game.npcDialog.isActiveAndEnabled && game.npcDialog.contentLabel.text == "Do you want to leave the tutorial?", 300), "no dialog");
            game.npcDialog.DialogSelect(1);
            Assert.True(Engine.RunUntil(() => ServerRound(me.id).players[me.id].dialogAction == "NextStep", 300), "the answer did not reach the server");
            me.SendTouchMapObject(Vector3.zero, game.terrain.mapData.GetObjectByName("UPGRADE"));
            Assert.True(Engine.RunUntil(() => game.upgradePanel.gameObject.activeSelf, 300), "no upgrade panel");
            game.DoUpgrade();
            Assert.True(Engine.RunUntil(() => Field<int>(game, "_upgradeResult") == 1, 300), "no upgrade result");

            // Item tiles: the key's action switches it for everyone; the oni pushes the box one tile on.
            MapData.MapObject key = game.terrain.mapData.GetObjectByName("obj_2");
            me.SendRequestItemTileAction(game.terrain.GetItemTile(new Vector2(key.x, key.y)));
            Assert.Equal(2, oni.game.WaitFor<EventTrigger>(Packet.Type.EVENT_TRIGGER).tileIDs.Single());
            MapData.MapObject box = game.terrain.mapData.GetObjectByName("obj_1");
            oni.game.Send(Packet.Type.MOVE_ITEMTILE_REQUEST, new MoveItemtileRequest { position = { box.x, box.y }, direction = { 1, 0 } });
            // The box (item tile 1) must now be at x + 32, one step in the pushed direction {1,
            // 0}.
            Assert.True(Engine.RunUntil(() => game.terrain.GetItemTile(new Vector2(box.x + 32, box.y))?.data.id == 1, 300), "the box did not move");

            // The closet effect shows on the game's unit for the others.
            game.SendUseClosetEffect(true);
            Assert.Equal(1, oni.game.WaitFor<UnitUpdated>(Packet.Type.UNIT_UPDATED, u => u.unit.id == me.id && u.unit.duringCloset == 1).unit.duringCloset);

            // The report's answers are closed as a player closes them.
            while (UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().Any(p => p.isOpen))
            {
                // The open popups are searched again after each close, because closing one may
                // leave another on top.
                UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().Last(p => p.isOpen).OnClickButton();
            }
        }
    }

    [Fact]
    public void TimeUpTheSurvivorsResultItsSongpyunAndTheOniAsAFriend()
    {
        using (Oni oni = MakeRoom("round-timeup", "Hider", "round-oni5", "Seeker"))
        {
            long me = GameManager.Get().myPlayer.id;
            int survived = Record(me).survival;
            // The server's state is changed under its lock, as every access in this file does.
            lock (Program.State)
            {
                Program.State.songpyunEvent = true;
                Record(me).songpyun = 45;
            }
            try
            {
                Scene_Game game = StartRound(oni);
                // The round's time runs out (the server's clock of the round moved on by its time): nobody was caught.
                lock (Program.State)
                {
                    // Moving the round's start back by its full length leaves no time, so the
                    // server ends it with nobody caught.
                    ServerRound(me).stateAt = DateTime.UtcNow.AddSeconds(-ServerRound(me).seconds);
                }
                Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result popup");
                TPlayer mine = GameManager.Get().room.myTPlayer;
                Assert.Equal((1, 1), (mine.game.survival, mine.gameResult.rank));
                Assert.Equal(survived + 1, Record(me).survival);
                Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.tplayer.@private.emblems.Any(e => e.dataID == 2 && e.currValue == 1), 300), "the survival challenge did not count");

                // The songpyun of the Chuseok event: 20 more (10, 10 for surviving), past 50: its reward by post.
                Assert.True(Engine.RunUntil(() => game.songpyunPanel != null && game.songpyunPanel.gameObject.activeSelf, 300), "no songpyun panel");
                Assert.Equal("You got 20 songpyun!", Field<UnityEngine.UI.Text>(game.songpyunPanel, "title").text);
                Assert.True(Field<GameObject>(game.songpyunPanel, "topAlarm").activeSelf);
                // 45 + 20 = 65, past 50, so the reward item is expected in the posts.
                Assert.Equal(65, Record(me).songpyun);
                Assert.Contains(Record(me).posts, p => p.itemID == 1071);
                // The three values sent to the others; the first two sum to the 20 in the panel's
                // title.
                Assert.Equal(new[] { 10, 10, 0 }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 93).@params);

                // The oni as a friend, from the result (Popup_AddFriend); then nobody is left to ask.
                Field<Popup_GameResult>(game, "popupGameResult").OnClickAddFriend();
                UnityEngine.Object.FindObjectsOfType<AddFriendCell>().Single(c => Field<TPlayer>(c, "_tPlayer")?.id == oni.playerID).OnClickAddFriend();
                UnityEngine.Object.FindObjectsOfType<Popup_TwoBtn>().Last(p => p.isOpen).OnClickLeftButton();
                Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == LocalizerUtility.Localized("AddFriendComplete"), 300), "no friend answer");
                Assert.Contains(oni.playerID, Record(me).friendIDs);
                Assert.Null(Popup_AddFriend.Show(GameManager.Get().room.playerList));
                Assert.Equal(LocalizerUtility.Localized("ThereIsNoPlayersToInvite"), GameWorld.PopupMessage());
            }
            finally
            {
                // The event flag is reset even when an assertion fails, so other tests run without
                // it. The account's songpyun stays as this test left it.
                lock (Program.State)
                {
                    Program.State.songpyunEvent = false;
                }
            }
        }
    }

    [Fact]
    public void PetsAndRidesInARoomAreSeenByTheOthers()
    {
        // What the shop left: the puppy summoned, one pet food and the player on the bicycle.
        GameWorld.StartServer();
        lock (Program.State)
        {
            ServerState.PlayerData tamer = Program.State.CreateAccount(0, "round-pets", "pw-round-pets", "Tamer", "round-pets@example.com", "device").player;
            tamer.pets.Add(new TPet { unitID = PUPPY, name = "Bobby", master = tamer.id, state = TPet.TState.SUMMONED });
            Program.State.AddItem(tamer, Constants.ItemID.PET_FOOD, 1);
            Program.State.AddItem(tamer, BICYCLE, 1);
            // The bicycle item's expiry is set a day (86400 s) past now, so it is current for the
            // whole test.
            tamer.items.Find(i => i.dataID == BICYCLE).untilAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400L;
            tamer.rides.Add(new TRide { unitID = BICYCLE, masterID = tamer.id, state = TRide.TState.SUMMONED });
        }
        using (Oni oni = MakeRoom("round-pets", "Tamer", "round-oni6", "Watcher"))
        {
            Scene_Game game = Scene_Game.Get();
            MyPlayerUnit me = game.player;
            Assert.True(Engine.RunUntil(() => me.pet != null && me.vehicle != null, 300), "no pet or ride in the room");

            // The pet says hello and is fed: the room sees its emotion and its closeness.
            me.pet.OnHello();
            Assert.Equal((int)PetUnit.PetEmotion.Hello, oni.game.WaitFor<PetUpdated>(Packet.Type.PET_UPDATED, u => u.pet.master == me.id).action);
            Assert.True(Engine.RunUntil(() => me.pet.petState == PetUnit.PetState.Motion, 300), "the pet showed no emotion");
            float fedAt = me.lastPetFeedAt;
            me.pet.SendFeedRequest();
            Assert.True(Engine.RunUntil(() => me.lastPetFeedAt > fedAt && me.pet.closenessLevel == 1, 300), "the pet was not fed");
            Assert.Equal(1, oni.game.WaitFor<PetUpdated>(Packet.Type.PET_UPDATED, u => u.action == -1).pet.closenessLevel);
            // The feed used the one pet food, leaving none.
            Assert.Equal(0, GameManager.Get().myPlayer.getItem(Constants.ItemID.PET_FOOD).count);
            fedAt = me.lastPetFeedAt;
            // The single pet food was used by the first feed, so this request must leave the feed
            // time and the closeness at 1.
            me.pet.SendFeedRequest();                                   // no food left: not fed
            // A check that nothing happened can only wait a fixed time, here 30 frames, for an
            // answer that should not come.
            Engine.RunFrames(30);
            Assert.True(me.lastPetFeedAt == fedAt && Record(me.id).pets[0].closenessLevel == 1, "fed without food");

            // Off the ride and the pet sent back (the room's buttons): the others see the unit without them.
            game.OffRide();
            // The ride's state in the client's own list must change too, not only the unit.
            Assert.True(Engine.RunUntil(() => me.vehicle == null && GameManager.Get().myPlayer.tplayer.@private.rides[0].state == 0, 300), "still on the ride");
            oni.game.WaitFor<UnitUpdated>(Packet.Type.UNIT_UPDATED, u => u.unit.id == me.id && u.unit.ride == null && u.unit.pet != null);
            game.PetUnsummon();
            Assert.True(Engine.RunUntil(() => !Utility.IsActive(me.pet), 300), "the pet stayed");
            oni.game.WaitFor<UnitUpdated>(Packet.Type.UNIT_UPDATED, u => u.unit.id == me.id && u.unit.pet == null);
        }

        // The room's ride panel (RidePrefab) is the plaza's (Panel_PlazaUI): the bicycle loaded and unloaded there.
        Scene_Game plaza = GameWorld.EnterPlaza("round-pets", "Tamer");
        using (Oni guest = new Oni("round-oni7", "Walker", PlazaRoomID(), true))
        {
            Field<Panel_PlazaUI>(plaza, "_plazaUIPanel").OnClickRide();
            UnityEngine.Object.FindObjectsOfType<RidePrefab>().Single(r => r.gameObject.activeInHierarchy).OnClickLoad();
            Assert.True(Engine.RunUntil(() => plaza.player.vehicle != null && GameManager.Get().myPlayer.tplayer.@private.rides[0].state == TRide.TState.SUMMONED, 300), "not on the ride");
            guest.game.WaitFor<UnitUpdated>(Packet.Type.UNIT_UPDATED, u => u.unit.id == plaza.player.id && u.unit.ride?.unitID == BICYCLE);
            Field<Panel_PlazaUI>(plaza, "_plazaUIPanel").OnClickRide();
            UnityEngine.Object.FindObjectsOfType<RidePrefab>().Single(r => r.gameObject.activeInHierarchy).OnClickUnLoad();
            Assert.True(Engine.RunUntil(() => plaza.player.vehicle == null, 300), "still on the ride");
            guest.game.WaitFor<UnitUpdated>(Packet.Type.UNIT_UPDATED, u => u.unit.id == plaza.player.id && u.unit.ride == null);
        }
    }

    /// <summary>
    /// Attacks that name nobody or only the attacker must leave the round going.
    /// </summary>
    [Fact]
    public void ASkillAttackThatMissesCatchesNobody()
    {
        using (Oni oni = MakeRoom("round-miss", "Dodger", "round-oni4", "Archer"))
        {
            Scene_Game game = StartRound(oni);
            MyPlayerUnit me = game.player;
            oni.game.Send(Packet.Type.SHOT_SKILL, new ShotSkill { unitID = oni.playerID, skillID = 2, arrowSkinID = 500, position = { 0, 0 }, direction = { 1, 0 } });
            // One attack names no unit, the next only the oni itself; neither names the game's
            // player.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 2 });
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 2, unitIDs = { oni.playerID } });
            Assert.True(Engine.RunUntil(() => game.shotSkills.ContainsKey(oni.playerID), 300), "the game did not see the shot");
            // Sixty frames give the two empty or self-aimed attacks time to act. Then the player
            // must still be human and the round still on.
            Engine.RunFrames(60);
            Assert.True(Constants.EnemyTag.IsHuman(me.unitInfo.enemyTag));
            Assert.Equal(Room.State.Game, GameManager.Get().room.state);
            Assert.False(ServerRound(me.id).players[me.id].caught);
            // No UNIT_ATTACKED reached the oni at all.
            Assert.False(oni.game.Got(Packet.Type.UNIT_ATTACKED));
        }
    }

    // The room: the game creates it (the master), the second player joins it (the newest player: the oni).
    internal static Oni MakeRoom(string userID, string name, string oniID, string oniName)
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby(userID, name);
        lobby.OnClickCreateRoom();
        // Create-panel mode 0 has to give room mode MODE, which is checked once the room has
        // loaded.
        Assert.True(lobby.SetCreateMode(0));
        lobby.createNameLabel.value = name + "'s round";
        lobby.OnPostCreateRoom();
        // Here the cut scene must be on top; a null alert throws.
        Alert().onCancel();                         // the mode's cut scene: "play the game"
        // The waiting room: its field loads.
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null && Scene_Game.Get().terrain.dataID > 0, 3000), "the waiting room did not load");
        Assert.Equal(MODE, GameManager.Get().room.mode);
        // The oni joins the room the server holds for the game's player.
        Oni oni = new Oni(oniID, oniName, ServerRoomOf(GameManager.Get().myPlayer.id).id);
        Assert.True(Engine.RunUntil(() => GameManager.Get().room.playerList.Count == 2, 300), "the oni did not come in");
        return oni;
    }

    private static long PlazaRoomID()
    {
        lock (Program.State)
        {
            // Single throws unless there is exactly one plaza channel with exactly one default
            // room.
            return Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA).rooms.Single(r => r.isDefault).id;
        }
    }

    // The master starts: the field loads (WELCOME_FIELD), then the play with the roles.
    internal static Scene_Game StartRound(Oni oni)
    {
        Scene_Game game = Scene_Game.Get();
        game.OnClickStartGame();
        // The match skips the waiting room's fields (100 and up). It sends WELCOME_FIELD_DONE
        // itself, so the server has the answer before WaitFor returns.
        oni.game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD, w =>
        {
            if (w.field.dataID >= 100)
            {
                return false;
            }
            oni.fieldID = w.field.id;
            oni.game.Send(Packet.Type.WELCOME_FIELD_DONE, new WelcomeFieldDone { fieldID = w.field.id });
            return true;
        });
        Assert.True(Engine.RunUntil(() => GameManager.Get().room.state == Room.State.Game && game.player != null
            && game.GetUnitByID(oni.playerID)?.unitInfo.enemyTag == Constants.EnemyTag.ENEMY, 600), "the round did not begin");
        Engine.RunFrames(5);
        return game;
    }

    private static TMove TakeMove(Oni oni, long unitID)
    {
        MultiUnitMove moves = oni.game.Take<MultiUnitMove>(Packet.Type.MULTI_UNIT_MOVE);
        // The latest move of the unit in the batch counts; null when there is no batch or the unit
        // is not in it.
        return moves?.moves.Select(m => Utility.ParseMovePacket(true, m)).LastOrDefault(m => m.id == unitID);
    }

    // The second player: logged in on the lobby and in the room on the game port.
    internal sealed class Oni : IDisposable
    {
        public readonly TestClient lobby;
        public readonly Peer game;
        public long playerID { get { return lobby.playerID; } }
        public int fieldID;
        public readonly long roomID;

        // roomID 0: it makes a room of the plain mode (its master).
        public Oni(string userID, string name, long roomID, bool plaza = false)
        {
            lobby = TestClient.Login(userID, "pw-" + userID, name);
            if (plaza)
            {
                lock (Program.State)
                {
                    // The plaza channel is entered on the server directly, before the join by room
                    // ID.
                    Program.State.EnterChannel(Program.State.players[playerID], Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA));
                }
            }
            int port;
            string token;
            if (roomID == 0)
            {
                lobby.Send(Packet.Type.CREATE_ROOM, new CreateRoom { mode = MODE, name = name + "'s round", playerLimit = 8 });
                CreateRoomResult created = lobby.WaitFor<CreateRoomResult>(Packet.Type.CREATE_ROOM_RESULT);
                // Only status 0 is accepted.
                Assert.Equal(0, created.status);
                (roomID, port, token) = (created.roomID, created.port, created.token);
            }
            else
            {
                lobby.Send(Packet.Type.JOIN_ROOM, new JoinRoom { roomID = roomID });
                JoinRoomResult joined = lobby.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT);
                Assert.Equal(0, joined.status);
                (port, token) = (joined.port, joined.token);
            }
            // roomID may have been replaced by the created room's, so the field is set only after
            // both branches.
            this.roomID = roomID;
            game = new Peer(port);
            // Order matters: the game login with the lobby's token, then the scene change, then
            // the waiting room's field acknowledged. Only then is the oni in the room.
            game.Send(Packet.Type.LOGIN_GAME, new LoginGame { playerID = playerID, roomID = roomID, token = token });
            Assert.Equal(0, game.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT).status);
            game.Send(Packet.Type.SCENE_CHANGE, new SceneChange { scene = (int)sylefen.Scene.GAME });
            WelcomeField waiting = game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD);
            game.Send(Packet.Type.WELCOME_FIELD_DONE, new WelcomeFieldDone { fieldID = waiting.field.id });
        }

        public void Move(float x, float y, float dirX, float dirY)
        {
            Packet packet = new Packet { type = Packet.Type.MOVE, move = Utility.MakeMovePacket(true, playerID, x, y, dirX, dirY, fieldID, (int)UnitState.MOVING, 200) };
            game.Send(packet);
        }

        public void Dispose()
        {
            // The game connection is closed before the lobby one.
            game.Dispose();
            lobby.Dispose();
        }
    }

    // TestClient on the game port (its constructor takes the port), with the calls the round needs.
    internal sealed class Peer : IDisposable
    {
        private readonly TestClient _client;

        public Peer(int port)
        {
            // TestClient's port constructor is not public, so it is found by reflection. If its
            // signature changes, Activator throws MissingMethodException.
            _client = (TestClient)Activator.CreateInstance(typeof(TestClient), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { port }, null);
        }

        public void Send(Packet.Type type, ProtoBuf.IExtensible message)
        {
            _client.Send(type, message);
        }

        // A packet without a message of its own (MOVE carries its bytes in the packet).
        public void Send(Packet packet)
        {
            SendRaw(packet);
        }

        public T WaitFor<T>(Packet.Type type, Func<T, bool> match = null) where T : class, ProtoBuf.IExtensible
        {
            return _client.WaitFor(type, match);
        }

        public T Take<T>(Packet.Type type) where T : class, ProtoBuf.IExtensible
        {
            // Take is a non-public generic method, so it is closed over T and invoked with a null
            // second argument. A failure inside it surfaces as TargetInvocationException.
            return (T)typeof(TestClient).GetMethod("Take", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(typeof(T))
                .Invoke(_client, new object[] { type, null });
        }

        public bool Got(Packet.Type type)
        {
            return _client.Got(type);
        }

        private void SendRaw(Packet packet)
        {
            // TestClient keeps its socket in a private field, so the raw send reads it by
            // reflection; if the field is renamed, GetField returns null and the send throws
            // before anything is written.
            System.Net.Sockets.NetworkStream stream = (System.Net.Sockets.NetworkStream)typeof(TestClient)
                .GetField("_stream", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_client);
            byte[] bytes = Utility.SerializePacket(packet);
            // Every serialized byte is XORed with 0x78 before framing. The length prefix counts
            // these transformed bytes, which are as many as the serialized ones.
            for (int i = 0; i < bytes.Length; ++i)
            {
                bytes[i] ^= 0x78;
            }
            // The lock keeps two SendRaw calls on one stream from interleaving a length prefix
            // with another packet's bytes.
            lock (stream)
            {
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
                // The length goes out through Utility.convertEndian ahead of the body. The body
                // bytes are written as they are.
                writer.Write(Utility.convertEndian(bytes.Length));
                writer.Write(bytes);
                writer.Flush();
            }
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }

    private static T Field<T>(object owner, string name)
    {
        // A missing field makes GetField return null, and the call then throws
        // NullReferenceException. A wrong T throws InvalidCastException, and Field<int> unboxes.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    // The server's hot time window around now or after it (the login sends its ratios).
    private static void HotTime(bool now)
    {
        GameWorld.StartServer();
        lock (Program.State)
        {
            // With now, the window runs from an hour ago to two hours on and holds the present.
            // Without it, the window runs from one hour on to two, so it has not begun.
            Program.State.hotTimeFrom = DateTimeOffset.UtcNow.AddHours(now ? -1 : 1).ToUnixTimeSeconds();
            Program.State.hotTimeTo = DateTimeOffset.UtcNow.AddHours(2).ToUnixTimeSeconds();
        }
    }

    // The result's exp bonuses (Panel_ResultBase.CheckBounsData) hold the hot time's.
    private static bool HotTimeShown(Panel_ResultBase result)
    {
        // The bonus list is read through typeof(Panel_ResultBase) because Field uses the runtime
        // type, and GetField on a derived type does not return a base class's private fields.
        return ((System.Collections.Generic.List<GameBonusData>)typeof(Panel_ResultBase).GetField("_bonusExpDataList", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(result)).Any(b => Field<UnityEngine.UI.Text>(b, "_text").text == LocalizerUtility.Localized("hotTime_bonus"));
    }

    private static ServerState.PlayerData Record(long playerID)
    {
        lock (Program.State)
        {
            // The lock covers only the lookup; the returned record is the server's own object, so
            // later reads see its current values.
            return Program.State.players[playerID];
        }
    }

    // The alert on top (Panel_Alert and its kinds), or null.
    private static Panel_Alert Alert()
    {
        return UnityEngine.Object.FindObjectsOfType<Panel_Alert>().LastOrDefault(a => a.gameObject.activeInHierarchy && a.messageLabel.text != "");
    }

    private static ServerState.Room ServerRoomOf(long playerID)
    {
        lock (Program.State)
        {
            long roomID = Program.State.players[playerID].roomID;
            // Null when the player's room ID matches no room, as after leaving.
            return Program.State.channels.SelectMany(c => c.rooms).FirstOrDefault(r => r.id == roomID);
        }
    }

    private static ServerState.Round ServerRound(long playerID)
    {
        lock (Program.State)
        {
            ServerState.Round round;
            // TryGetValue leaves the round null when the room has none.
            Program.State.rounds.TryGetValue(Program.State.players[playerID].roomID, out round);
            return round;
        }
    }
}
