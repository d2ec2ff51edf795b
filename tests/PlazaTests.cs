/*
 * Drives the client's scenes frame by frame through Engine against the in-process server, and
 * checks the server's shared Program.State under a lock. Each test logs in or enters the plaza
 * through GameWorld, calls UI click handlers directly, then waits with Engine.RunUntil, asserting
 * its result with a message that names what did not happen. Private members of scenes and panels
 * are read through the reflective Field helper. Other players are PlazaGuest or oni objects, each
 * holding TestClient connections that send raw packets and wait for given replies; disposing one
 * closes its connections.
 */
using System;
using System.Collections.Generic;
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
        Scene_Game game = GameWorld.EnterPlaza("plaza-walker", "Walker");
        Assert.Equal((int)Constants.ModeID.PLAZA, game.room.mode);
        Assert.IsType<Mode18Manager_PLAZA>(game.room.modeManager);
        Assert.Equal("Plaza", game.plazaMapNameLabel.text);

        // The button toggles the panel (the stand-in's blank prefab starts open: the first click may close it).
        Panel_PlazaUI ui = Field<Panel_PlazaUI>(game, "_plazaUIPanel");
        // The loop runs until the panel is active, so it ends open whatever state it started in;
        // the 30 frames let each toggle take effect before the check.
        do
        {
            game.OnClickPlazaUI();
            Engine.RunFrames(30);
        }
        while (!ui.gameObject.activeInHierarchy);
        Assert.True(Field<GameObject>(ui, "_tentBtn").activeSelf);

        // Walked out of the tent area, no tent is made.
        EnterTentArea(game);
        // Walks up (negative y) until out of the tent area, so the tent click below must be
        // refused.
        GameWorld.Walk(new Vector2(0, -1), () => !game.player.inTentArea);
        ui.OnClickTent();
        Assert.Contains(LocalizerUtility.L("NotInTentArea"), CenterLabel(game));
        // The field is still null: the refusal comes before any tent panel is built.
        Assert.Null(Field<Panel_PartyTentMaking>(game, "_partyTentPanel"));
        // The bushes along the top (HIDEAREA) hide the player while it is in them.
        GameWorld.Walk(new Vector2(0, -1), () => game.player.isTransparent);
        GameWorld.Walk(new Vector2(0, 1), () => !game.player.isTransparent);

        // Who comes to the plaza is seen there.
        using (PlazaGuest guest = new PlazaGuest("plaza-passer", "Passer"))
        {
            Assert.True(Engine.RunUntil(() => game.GetUnitByID(guest.playerID) != null, 300), "the other player is not seen");
            // Two players, this one and the guest; checked inside the using block while the guest
            // is still connected.
            Assert.Equal(2, game.room.troom.curPlayersCount);
        }
    }


    [Fact]
    public void APartyTentIsPitchedInsideATentAreaAndLeftBackToThePlaza()
    {
        Scene_Game game = GameWorld.EnterPlaza("plaza-camper", "Camper");
        EnterTentArea(game);
        // The walk can leave the player moving; the tent click waits until it has stopped.
        Assert.True(Engine.RunUntil(() => !game.player.isMoving, 60), "the player did not stop");
        Field<Panel_PlazaUI>(game, "_plazaUIPanel").OnClickTent();
        Panel_PartyTentMaking panel = Field<Panel_PartyTentMaking>(game, "_partyTentPanel");
        Assert.True(panel.gameObject.activeInHierarchy);
        // The panel's private mode list is indexed to pick FIND_PET; the bool returned by
        // SetCreateMode is asserted.
        Assert.True(panel.SetCreateMode(Field<List<int>>(panel, "_partyModes").IndexOf((int)Constants.ModeID.FIND_PET)));
        Field<UIInput>(panel, "_passwordInput").value = "camp";
        panel.OnClickCreate();

        Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.FIND_PET && game.room.troom.isSubRoom, 300), "the tent's room did not come");
        // The server's record of the room this player is now in, the tent.
        ServerState.Room tent = ServerRoom(GameManager.Get().myPlayer.id);
        Assert.Equal(PlazaRoom().id, tent.parentID);
        Assert.Equal("camp", tent.password);
        Assert.Equal(GameManager.Get().myPlayer.id, game.room.troom.masterPlayerID);

        // Leaving a tent is back in the plaza, not the lobby; the empty tent is gone.
        game.OnClickLeaveRoom();
        Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.PLAZA, 300), "not back in the plaza");
        // The same scene instance is kept across the return to the plaza.
        Assert.Same(game, Scene_Game.Get());
        // ServerRoomByID returns null once no channel holds the id, so the emptied tent has been
        // removed.
        Assert.Null(ServerRoomByID(tent.id));
        // Back above the tent area, the tent button refuses.
        Engine.RunFrames(10);
        Field<Panel_PlazaUI>(game, "_plazaUIPanel").OnClickTent();
        Assert.Contains(LocalizerUtility.L("NotInTentArea"), CenterLabel(game));
    }

    [Fact]
    public void ALockedTentRefusesAWrongPasswordAndTakesTheRightOne()
    {
        using (PlazaGuest host = new PlazaGuest("plaza-host1", "TentKeeper"))
        {
            // The host makes the locked tent with a raw packet; secret is the password asked of
            // visitors.
            host.game.Send(Packet.Type.CREATE_SUBROOM, new CreateSubRoom { mode = (int)Constants.ModeID.NOMNOMNOM, name = "Secret tent", secret = "right", playerLimit = 4 });
            // A subroom update on the host's game connection confirms the host is inside the tent.
            Assert.True(host.game.WaitFor<TRoom>(Packet.Type.ROOM_UPDATED).isSubRoom);
            long tentID = ServerRoom(host.playerID).id;

            Scene_Game game = GameWorld.EnterPlaza("plaza-knocker", "Knocker");
            // Touching a map object named TENT_ plus a room id asks to join that room.
            game.player.SendTouchMapObject(Vector3.zero, new MapData.MapObject { name = "TENT_" + tentID });
            Assert.True(Engine.RunUntil(() => Alert() is Panel_Input_Alert, 300), "no password asked (custom event 34)");
            ((Panel_Input_Alert)Alert()).text = "wrong";
            Alert().onOK();
            Assert.True(Engine.RunUntil(() => Alert() != null && Alert().messageLabel.text == "Wrong room password.", 300), "no refusal was shown");
            Engine.RunFrames(10);
            Assert.Equal((int)Constants.ModeID.PLAZA, game.room.mode);
            // The host is still alone in the tent.
            Assert.Single(ServerRoomByID(tentID).players);

            // Closes the refusal so the next Alert() finds the new password prompt.
            Alert().onClickConfirm();
            game.player.SendTouchMapObject(Vector3.zero, new MapData.MapObject { name = "TENT_" + tentID });
            Assert.True(Engine.RunUntil(() => Alert() is Panel_Input_Alert, 300), "no password asked");
            ((Panel_Input_Alert)Alert()).text = "right";
            Alert().onOK();
            Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.NOMNOMNOM, 300), "the tent was not entered");
            // The host's connection sees the visitor join.
            Assert.Equal("Knocker", host.game.WaitFor<UnitJoined>(Packet.Type.UNIT_JOINED).unit.name);
            Assert.Equal(2, ServerRoomByID(tentID).players.Count);
        }
    }

    [Fact]
    public void ABoothOpensItsLobbyWhereBoothsAreJoinedMadeAndPlayedWithTheStampCard()
    {
        using (PlazaGuest host = new PlazaGuest("plaza-host2", "Archer"))
        {
            host.game.Send(Packet.Type.CREATE_BOOTHROOM, new CreateBoothRoom { mode = (int)Constants.ModeID.BOOTH_MODE_ARCHERY, secret = "arrow", playerLimit = 4 });
            Assert.True(host.game.WaitFor<TRoom>(Packet.Type.ROOM_UPDATED).isSubRoom);
            long boothID = ServerRoom(host.playerID).id;

            // Touching the archery booth: its lobby lists the locked booth room (GET_ROOMS polling); the password joins it.
            Scene_Game game = GameWorld.EnterPlaza("plaza-visitor", "Visitor");
            TouchBooth(game, (int)Constants.ModeID.BOOTH_MODE_ARCHERY);
            // The list is refreshed by polling, so the wait lasts until the booth's room shows up
            // in it.
            Assert.True(Engine.RunUntil(() => game.popupBoothLobby.rooms != null && game.popupBoothLobby.rooms.Any(r => r.id == boothID), 300), "the booth room is not listed");
            // Exactly one cell must be bound to the booth room; Single throws otherwise.
            BoothLobbyCell cell = game.popupBoothLobby.GetComponentsInChildren<BoothLobbyCell>().Single(c => Field<TRoomStub>(c, "_room")?.id == boothID);
            // One player of the limit of 4 set in CreateBoothRoom: the host alone.
            Assert.Contains("(1/4)", Field<UnityEngine.UI.Text>(cell, "_roomInfoText").text);
            cell.OnClick();
            // The one open password popup the cell click brought up.
            Popup_BoothInput input = UnityEngine.Object.FindObjectsOfType<Popup_BoothInput>().Single(p => p.isOpen);
            Field<UnityEngine.UI.InputField>(input, "_inputField").text = "arrow";
            input.OnClickLeftButton();
            Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.BOOTH_MODE_ARCHERY, 300), "the booth was not entered");
            Mode45Manager_BOOTH_MODE_ARCHERY archery = Assert.IsType<Mode45Manager_BOOTH_MODE_ARCHERY>(game.room.modeManager);
            Assert.True(Engine.RunUntil(() => archery.state == BoothModeManagerBase.State.READY, 300), "no turn on entering the free booth");
            Assert.Equal("Visitor", host.game.WaitFor<UnitJoined>(Packet.Type.UNIT_JOINED).unit.name);

            // Back in the plaza, the baseball booth: a booth room of one's own, its turn begun on entering: the notices count 3-2-1.
            game.OnClickLeaveRoom();
            // Both the mode and the terrain must have switched back, since TouchBooth reads the
            // plaza terrain's map data.
            Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.PLAZA && game.terrain.dataID == 5100, 300), "not back in the plaza");
            TouchBooth(game, (int)Constants.ModeID.BOOTH_MODE_BASEBALL);
            game.popupBoothLobby.OnClickCreateBoothRoom();
            // OK is clicked with nothing changed; the server gives the new room a limit of 8.
            UnityEngine.Object.FindObjectsOfType<Popup_BoothRoomCreate>().Single(p => p.isOpen).OnClickOkButton();
            Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.BOOTH_MODE_BASEBALL, 300), "the booth room was not made");
            Assert.Equal(8, ServerRoom(GameManager.Get().myPlayer.id).maxPlayers);

            // A set keeps each count text once, however many polls it stays on screen.
            System.Collections.Generic.HashSet<string> counts = new System.Collections.Generic.HashSet<string>();
            Assert.True(Engine.RunUntil(() =>
            {
                // A short sleep in each poll lets wall-clock time pass while the countdown runs.
                System.Threading.Thread.Sleep(5);
                Popup_BoothNotice notice = UnityEngine.Object.FindObjectsOfType<Popup_BoothNotice>().FirstOrDefault(p => p.isOpen);
                UnityEngine.UI.Text count = notice == null ? null : Field<UnityEngine.UI.Text>(notice, "_countText");
                if (count != null && count.gameObject.activeSelf)
                {
                    counts.Add(count.text);
                }
                return counts.Count == 3;
            }, 2000), "the count was not shown: " + string.Join(",", counts));
            // The set is sorted, so the order in which the counts appeared does not matter.
            Assert.Equal(new[] { "1", "2", "3" }, counts.OrderBy(c => c));

            // The turns stamped the card (custom event 81): the baseball booth's and the archery booth's (entered while free).
            Assert.True(Engine.RunUntil(() => Popup_BoothStamp.paramList != null && Popup_BoothStamp.paramList[1] > 0, 300), "no stamp");
            game.OnClickBoothStampButton();
            Popup_BoothStamp card = UnityEngine.Object.FindObjectsOfType<Popup_BoothStamp>().Single(p => p.isOpen);
            Assert.True(Field<UnityEngine.UI.Image[]>(card, "_stamps")[1].gameObject.activeSelf);
            Assert.True(Field<UnityEngine.UI.Image[]>(card, "_stamps")[0].gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheCustomMapMakerSavesTheMapAndPlaysItInACustomRoom()
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby("plaza-maker", "Maker");
        lobby.OnClickCreateRoom();
        // Picks mode 12, the map maker, by its index in the lobby's current channel mode list.
        Assert.True(lobby.SetCreateMode(Field<List<int>>(lobby, "_currentChannelModes").IndexOf(12)));
        lobby.createNameLabel.value = "Box maze";
        lobby.OnPostCreateRoom();
        // An alert may or may not come up after creating the room; cancel is used only when one is
        // there.
        if (Alert() != null)
        {
            Alert().onCancel();                     // the mode's cut scene: "play the game"
        }
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && Scene_Game.Get().player != null, 3000), "the map maker did not load");
        Scene_Game game = Scene_Game.Get();
        Assert.Equal(12, game.room.mode);
        long me = GameManager.Get().myPlayer.id;

        // Chooses a slot; the server records it as customSlot 1.
        game.onClickCustom2();
        Assert.True(Engine.RunUntil(() => ServerRoom(me).customSlot == 1, 300), "the slot was not chosen");
        // Three increases run into the size limit, shown as the refusal alert; one decrease from
        // there leaves the server's size at 2.
        game.OnCustomSizeIncrease();
        game.OnCustomSizeIncrease();
        game.OnCustomSizeIncrease();
        Assert.True(Engine.RunUntil(() => Alert() != null && Alert().messageLabel.text == "The map cannot be made any larger.", 300), "no refusal was shown");
        Alert().onClickConfirm();
        game.OnCustomSizeDecrease();
        Assert.True(Engine.RunUntil(() => ServerRoom(me).customSize == 2, 300), "the size did not change");

        // The maker's buttons: the block (501) and its put where the player stands (500). A box put, cleared (the
        // eraser) and put one tile on: the saved map has the box where the maker shows it.
        Assert.Equal(new[] { 500, 501 }, Field<ResourceSkill[]>(game, "skills").Select(k => k.id));
        // Key of the player's tile, in the same "x,y" form the server uses for itemTiles.
        string at = TileAt(game);
        PutBlock(game, 1);
        Assert.True(Engine.RunUntil(() => ServerRoom(me).itemTiles.ContainsKey(at), 300), "the box was not put");
        // Tile id -1 clears the box from the tile.
        PutBlock(game, -1);
        Assert.True(Engine.RunUntil(() => !ServerRoom(me).itemTiles.ContainsKey(at), 300), "the box was not cleared");
        // The client's terrain is cleared as well as the server's record.
        Assert.Null(game.terrain.GetItemTile(game.player.gamePosition));
        WalkRight(game);
        string moved = TileAt(game);
        // The box's game position is kept so the played map can be checked at the same spot.
        Vector2 box = game.player.gamePosition;
        PutBlock(game, 1);
        Assert.True(Engine.RunUntil(() => ServerRoom(me).itemTiles.ContainsKey(moved), 300), "the box was not put again");
        game.OnClickCustomSetting();
        Assert.True(game.customSettingPanel.gameObject.activeSelf);

        // Played with a second player (the oni, the newest): the plain round on the saved map, to its result, then the maker again.
        using (RoundTests.Oni oni = new RoundTests.Oni("plaza-mazer", "Mazer", ServerRoom(me).id))
        {
            // Starting asks for a map name in an input alert.
            game.OnCustomClickStartGame();
            Panel_Input_Alert name = (Panel_Input_Alert)Alert();
            name.text = "Maze of boxes";
            name.onOK();
            // The predicate skips other WELCOME_FIELD packets until the one with the new map name
            // arrives.
            WelcomeField played = oni.game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD, w => w.field.name == "Maze of boxes");
            // The oni acknowledges the field by its id.
            oni.game.Send(Packet.Type.WELCOME_FIELD_DONE, new WelcomeFieldDone { fieldID = played.field.id });
            Assert.True(Engine.RunUntil(() => game.room.modeManager is ModeManagerCustom && game.room.state == Room.State.Game
                && game.mapNameLabel.text == "Maze of boxes", 600), "the custom room did not start");
            Assert.Equal(Constants.MODE_CUSTOM_HIDE, game.room.mode);
            // The test counts 8 bytes per tile, so 8 bytes means the single box.
            Assert.Equal(1, played.field.itemTileBytes.Length / 8);
            Assert.NotNull(game.terrain.GetItemTile(box));
            ServerState.CustomMap map;
            lock (Program.State)
            {
                map = Program.State.customMaps.Single(m => m.ownerID == me);
            }
            // All four values are compared as one array, so a mismatch shows all of them; the tile
            // is joined as "x,y" to match TileAt's key.
            Assert.Equal(new object[] { "Maze of boxes", 1, 2, moved }, new object[] { map.name, map.slot, map.size, map.tiles.Single().x + "," + map.tiles.Single().y });

            // The oni reports hitting this player with skill 200; the result popup is then
            // awaited.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { me } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Assert.Equal(2, game.room.myTPlayer.gameResult.rank);
            Field<Popup_GameResult>(game, "popupGameResult").OnClickContinue();
            // Both players close the result before the room goes back to waiting with the maker's
            // terrain.
            oni.game.Send(Packet.Type.CLOSE_POPUP_RESULT, new ClosePopupResult());
            Assert.True(Engine.RunUntil(() => game.room.mode == 12 && game.room.state == 0 && game.terrain.dataID == 5101, 600), "not back in the map maker");
            // The box is still there after the maker's terrain is loaded again.
            Assert.NotNull(game.terrain.GetItemTile(box));
        }
    }

    [Fact]
    public void InADrawingTentTheMasterLetsOthersDecorateSubmitsAndEndsTheGame()
    {
        using (PlazaGuest guest = new PlazaGuest("plaza-guest3", "Doodler"))
        {
            // In another's drawing game the in-game exit only leaves (IngameExitAlert), back to the plaza.
            guest.game.Send(Packet.Type.CREATE_SUBROOM, new CreateSubRoom { mode = (int)Constants.ModeID.DRAWING_ITEMTILE, playerLimit = 4 });
            guest.game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD);
            guest.game.Send(Packet.Type.START_GAME, new StartGame());
            guest.game.WaitFor<TRoom>(Packet.Type.ROOM_UPDATED, r => r.state == Room.State.Game);
            guest.game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD);           // the started drawing's field
            Scene_Game game = GameWorld.EnterPlaza("plaza-painter", "Painter");
            // The tent is joined by touching its object directly; no password was set.
            game.player.SendTouchMapObject(Vector3.zero, new MapData.MapObject { name = "TENT_" + ServerRoom(guest.playerID).id });
            Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.DRAWING_ITEMTILE && game.room.state == Room.State.Game, 300), "the drawing game was not entered");
            game.OnClickCustomExit();
            // The newest open two-button popup is the exit confirmation.
            Popup_TwoBtn exitAlert = UnityEngine.Object.FindObjectsOfType<Popup_TwoBtn>().Last(p => p.isOpen);
            Assert.Equal(LocalizerUtility.L("IngameExitAlert"), exitAlert.transform.Find("_message").GetComponent<UnityEngine.UI.Text>().text);
            exitAlert.OnClickLeftButton();
            Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.PLAZA, 300), "not back in the plaza");
            // The guest leaves its game; the wait below confirms it is back in the plaza.
            guest.game.Send(Packet.Type.LEAVE_ROOM, new LeaveRoom());

            // The game's own drawing tent; the guest comes in.
            EnterTentArea(game);
            Field<Panel_PlazaUI>(game, "_plazaUIPanel").OnClickTent();
            Panel_PartyTentMaking panel = Field<Panel_PartyTentMaking>(game, "_partyTentPanel");
            Assert.True(panel.SetCreateMode(Field<List<int>>(panel, "_partyModes").IndexOf((int)Constants.ModeID.DRAWING_ITEMTILE)));
            panel.OnClickCreate();
            // State 0: the new tent is waiting, not yet started.
            Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.DRAWING_ITEMTILE && game.room.state == 0, 300), "the drawing tent did not come");
            long tentID = ServerRoom(GameManager.Get().myPlayer.id).id;
            Assert.True(Engine.RunUntil(() => ServerRoom(guest.playerID).mode == (int)Constants.ModeID.PLAZA, 300), "the guest did not leave");
            // The raw form of touching the tent object.
            guest.game.Send(Packet.Type.EVENT_TOUCHED, new EventTouched { name = "TENT_" + tentID });
            Assert.True(Engine.RunUntil(() => ServerRoom(guest.playerID).id == tentID, 300), "the guest did not come in");

            game.OnClickStartGame();
            Assert.True(Engine.RunUntil(() => game.room.state == Room.State.Game, 300), "the drawing did not start");
            Assert.True(Engine.RunUntil(() => game.DrawingPanel.gameObject.activeSelf, 30), "no drawing panel");

            // The drawing's buttons: the block (502) and its put (500); the guest sees the master's box put and cleared.
            Assert.Equal(new[] { 500, 502 }, Field<ResourceSkill[]>(game, "skills").Select(k => k.id));
            PutBlock(game, 1);
            // The guest receives the master's put (tile 1), then the clear (tile -1).
            Assert.Equal(1, guest.game.WaitFor<PutItemTile>(Packet.Type.PUT_ITEM_TILE).tileID);
            PutBlock(game, -1);
            Assert.Equal(-1, guest.game.WaitFor<PutItemTile>(Packet.Type.PUT_ITEM_TILE).tileID);
            WalkRight(game);
            // The guest also receives the master's walk, with the master's id in its first move.
            Assert.Equal(GameManager.Get().myPlayer.id, Utility.ParseMovePacket(true, guest.game.WaitFor<MultiUnitMove>(Packet.Type.MULTI_UNIT_MOVE).moves[0]).id);

            // Not yet let in: the guest's tile is refused; the guest cannot let others in either.
            guest.game.Send(Packet.Type.PUT_ITEM_TILE, new PutItemTile { tileID = 1, x = 3, y = 3 });
            // Before the master allows it, the server refuses the guest's tile with an alert.
            Assert.Equal("The room master has not let others decorate.", guest.game.WaitFor<Alert>(Packet.Type.ALERT).text);
            guest.game.Send(Packet.Type.DRAWING_MODE_REQUEST, new DrawingModeRequest { type = 1 });
            Assert.Equal("Only the room master can do that.", guest.game.WaitFor<Alert>(Packet.Type.ALERT).text);

            game.DrawingPanel.OnClickTogleDecoratable();
            Assert.True(Engine.RunUntil(() => game.DrawingPanel.decorable, 300), "custom event 73 did not come");
            // Parameter 1 in custom event 73 means decorating is allowed.
            Assert.Equal(1, guest.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 73).@params[0]);
            guest.game.Send(Packet.Type.PUT_ITEM_TILE, new PutItemTile { tileID = 1, x = 3, y = 3 });
            // Position 3 is echoed back to the guest, so the tile was now accepted.
            Assert.Equal(3, guest.game.WaitFor<PutItemTile>(Packet.Type.PUT_ITEM_TILE).x);

            // The submission: empty and over 200 characters are refused by the panel.
            game.DrawingPanel.OnClickSubmit();
            // The drawing panel's submit click opens this submit panel, read through its private
            // field.
            Panel_SubmitDrawing submit = Field<Panel_SubmitDrawing>(game.DrawingPanel, "submitDrawingPanel");
            UnityEngine.UI.InputField desc = Field<UnityEngine.UI.InputField>(submit, "_desc");
            submit.OnClickSubmit();
            Assert.Equal(LocalizerUtility.Localized("DrawingSubmitDescEmpty"), GameWorld.PopupMessage());
            ClosePopups();
            // 201 characters, one past the limit of 200.
            desc.text = new string('a', 201);
            submit.OnClickSubmit();
            Assert.Equal(LocalizerUtility.Localized("DrawingSubmitDescTooLong"), GameWorld.PopupMessage());
            ClosePopups();
            desc.text = "A tree in the snow";
            submit.OnClickSubmit();
            Assert.Equal(LocalizerUtility.Localized("SucceedSubmitDrawing"), GameWorld.PopupMessage());
            ClosePopups();
            // Exactly one tile: the master's box was cleared, and the guest's tile at 3,3 remains.
            Assert.True(Engine.RunUntil(() => Drawings().Any(d => d.desc == "A tree in the snow" && d.tiles.Count == 1), 300), "the drawing was not saved");

            // The master's in-game exit returns everyone to waiting (END_GAME).
            game.OnClickCustomExit();
            Popup_TwoBtn returnAlert = UnityEngine.Object.FindObjectsOfType<Popup_TwoBtn>().Last(p => p.isOpen);
            Assert.Equal(LocalizerUtility.L("IngameReturnToWaiting"), returnAlert.transform.Find("_message").GetComponent<UnityEngine.UI.Text>().text);
            returnAlert.OnClickLeftButton();
            Assert.True(Engine.RunUntil(() => game.room.state == 0, 300), "the game did not end");
            // The server's room is back in state 0 as well.
            Assert.Equal(0, ServerRoomByID(tentID).state);
        }
    }

    // The second player: logged in, moved to the plaza channel (as its channel change would) and in the plaza room
    // on the game port.
    private sealed class PlazaGuest : IDisposable
    {
        /// <summary>
        /// lobby handles the login; game is the connection on the room's game port.
        /// </summary>
        public readonly TestClient lobby;
        public readonly TestClient game;
        public long playerID { get { return lobby.playerID; } }

        public PlazaGuest(string userID, string name)
        {
            lobby = TestClient.Login(userID, "pw-" + userID, name);
            // The channel change is done directly on the server's state, under its lock.
            lock (Program.State)
            {
                Program.State.EnterChannel(Program.State.players[lobby.playerID], Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA));
            }
            // The join reply gives the port and token that the game connection needs.
            lobby.Send(Packet.Type.JOIN_ROOM, new JoinRoom { roomID = PlazaRoom().id });
            JoinRoomResult joined = lobby.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT);
            Assert.Equal(0, joined.status);
            // TestClient is built through its non-public constructor taking the port; it has no
            // player id until the next line sets it.
            game = (TestClient)Activator.CreateInstance(typeof(TestClient), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { joined.port }, null);
            game.playerID = lobby.playerID;
            // The token from the join reply binds this connection to the player and room.
            game.Send(Packet.Type.LOGIN_GAME, new LoginGame { playerID = lobby.playerID, roomID = joined.roomID, token = joined.token });
            Assert.Equal(0, game.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT).status);
            // Waiting for the field means the guest is fully in the room when the constructor
            // returns.
            game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD);
        }

        public void Dispose()
        {
            game.Dispose();
            lobby.Dispose();
        }
    }

    // The block chosen with the choose button (the second skill) and put with the put button (the first), as clicked.
    private static void PutBlock(Scene_Game game, int tileID)
    {
        // Skill 1 opens the block selector; the chosen cell closes it, then skill 0 puts the
        // block.
        Skill(game, 1);
        // Exactly one visible cell must hold the tile id.
        Cell_SelectBlock cell = UnityEngine.Object.FindObjectsOfType<Cell_SelectBlock>().Single(c => c.gameObject.activeInHierarchy && c.itemTile.id == tileID);
        cell.onClick();
        Assert.True(Engine.RunUntil(() => game.selectBlockPanel == null, 60), "the blocks stayed open");
        Skill(game, 0);
    }

    internal static void Skill(Scene_Game game, int idx)
    {
        // The wait lasts until the button is enabled and its cooldown timer has run out.
        Assert.True(Engine.RunUntil(() => game.skillButtons[idx].isEnabled && Field<CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[]>(game, "skillTimers")[idx] <= 0, 300), "the skill is cooling down");
        if (idx == 0)
        {
            game.OnShotFirstSkill();
        }
        else
        {
            game.OnShotSecondSkill();
        }
        Engine.RunFrames(2);
    }

    // The player walks one tile right (the pad held to the right).
    private static void WalkRight(Scene_Game game)
    {
        float from = game.player.gamePosition.x;
        // Stops once x has grown by at least one tile; the frames after that let the move settle.
        GameWorld.Walk(Vector2.right, () => game.player.gamePosition.x >= from + Constants.TILE_SIZE);
        Engine.RunFrames(10);
    }

    private static string TileAt(Scene_Game game)
    {
        // Each coordinate is cut to an int and divided by the tile size; for a whole-number tile
        // size of 32, position (70.9, 40) gives "2,1".
        return (int)game.player.gamePosition.x / Constants.TILE_SIZE + "," + (int)game.player.gamePosition.y / Constants.TILE_SIZE;
    }

    // Field and scene helpers.

    private static ServerState.Room PlazaRoom()
    {
        lock (Program.State)
        {
            // The plaza channel's single default room; Single throws if there is none or more than
            // one.
            return Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA).rooms.Single(r => r.isDefault);
        }
    }

    // The player walks down into the plaza's tent area (the map's CAMPAREA, below the players' row).
    internal static void EnterTentArea(Scene_Game game)
    {
        GameWorld.Walk(new Vector2(0, 1), () => game.player.inTentArea);
    }

    // The player touches a booth of the plaza's map; its lobby opens.
    private static void TouchBooth(Scene_Game game, int mode)
    {
        // The booth is found in the terrain's map data by the name BOOTH_ plus the mode number.
        MapData.MapObject booth = Field<MapData>(game.terrain, "_mapData").GetObjectByName("BOOTH_" + mode);
        game.player.SendTouchMapObject(new Vector3(booth.x, booth.y), booth);
        // Also checks that the lobby opened for this booth's mode.
        Assert.True(Engine.RunUntil(() => game.popupBoothLobby.isOpen && Field<int>(game.popupBoothLobby, "_mode") == mode, 300), "the booth lobby did not open");
    }

    // The alert on top (Panel_Alert and its kinds), or null.
    private static Panel_Alert Alert()
    {
        // The last active alert with a non-empty message; alerts with an empty message are
        // skipped, and null is returned when none is found.
        return UnityEngine.Object.FindObjectsOfType<Panel_Alert>().LastOrDefault(a => a.gameObject.activeInHierarchy && a.messageLabel.text != "");
    }

    private static void ClosePopups()
    {
        // Closes every open one-button popup; two frames let the closing take effect.
        foreach (Popup_OneBtn popup in UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().Where(p => p.isOpen))
        {
            popup.Close();
        }
        Engine.RunFrames(2);
    }

    private static ServerState.Drawing[] Drawings()
    {
        lock (Program.State)
        {
            // A copy taken under the lock, so callers enumerate it outside the lock.
            return Program.State.drawings.ToArray();
        }
    }

    private static ServerState.Room ServerRoom(long playerID)
    {
        lock (Program.State)
        {
            // Looks up the player's current room id, then finds that room; null if no channel
            // holds it.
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

    private static string CenterLabel(Scene_Game game)
    {
        return game.centerLabel.text;
    }

    private static T Field<T>(object owner, string name)
    {
        Type type = owner.GetType();
        FieldInfo field = null;
        // GetField does not return private fields declared on a base type, so the search climbs
        // the base types until the name is found.
        while (field == null && type != null)
        {
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            type = type.BaseType;
        }
        // If no type declares the name, field is null and GetValue throws; a wrong T fails the
        // cast.
        return (T)field.GetValue(owner);
    }
}
