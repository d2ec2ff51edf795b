using System.Linq;
using sylefen;
using UnityEngine;
using Xunit;

// The event modes' other path (37 ESCAPE): the key and the exit tile, the oni's smell item; 55 RESCUE's roles.
public partial class ModeTests
{
    // The human takes the map's key (50 {0, EXIT_FLAG}): the exit tile 6411 opens for that human (Terrain2D's
    // Mode37HaveKey); walking in, the human escapes out of reach and, no human being left on the field, comes first.
    // The oni who walks over the smell item picks it up (it leaves the field) and smells the human (44 {human, seconds}).
    [Fact]
    public void EscapeTheKeyOpensTheExitAndTheHumanEscapes()
    {
        Level("events-escape", "Houdini", 4);
        using (Second oni = MakeRoom("events-escape", "Houdini", (int)Constants.ModeID.ESCAPE, "events-escape2", "Warden"))
        {
            Scene_Game game = StartRound(oni);
            Mode37Manager_ESCAPE escape = (Mode37Manager_ESCAPE)game.room.modeManager;
            MyPlayerUnit me = game.player;
            MapData.MapObject key = game.terrain.mapData.GetObjectByName("obj_2");
            MapData.MapObject exit = game.terrain.mapData.GetObjectByName("obj_6411");
            Assert.True(game.room.troom.enableItemTile);
            // Map object positions divided by 32 give the tile the collision check takes. Before
            // the key, the exit tile must block the human.
            Assert.True(game.terrain.IsCollideWith(me, exit.x / 32, exit.y / 32), "the exit is open without the key");

            MapData.MapObject smell = game.terrain.mapData.GetObjectByName("obj_6412");
            Assert.NotNull(game.terrain.GetItemTile(new Vector2(smell.x, smell.y)));
            // The oni touches the smell item. The human's ID and 10 seconds should come back in
            // custom event 44.
            oni.game.Send(Packet.Type.EVENT_TOUCHED, new EventTouched { name = "ITEMTILE_6412", position = { smell.x, smell.y }, fieldID = game.terrain.fieldID });
            Assert.Equal(new[] { (int)me.id, 10 }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 44).@params);
            // The item tile's removal from the field is what shows it was picked up.
            Assert.True(Engine.RunUntil(() => game.terrain.GetItemTile(new Vector2(smell.x, smell.y)) == null, 300), "the smell item stayed on the field");

            // The position is set first, so the private touch call, invoked by reflection, is made
            // from the key's tile.
            me.gamePosition = new Vector2(key.x, key.y);                        // the human walks onto the key (CheckItemTiles)
            typeof(MyPlayerUnit).GetMethod("SendTouchItemTile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(me, new object[] { game.terrain.GetItemTile(new Vector2(key.x, key.y)) });
            Assert.True(Engine.RunUntil(() => escape.playerHasKey, 300), "no key");
            // With the key held, the mode's music changes to BGM_EP3_STAGE1.
            Assert.Equal("BGM_EP3_STAGE1", escape.GetModeMusic(false));
            Assert.False(game.terrain.IsCollideWith(me, exit.x / 32, exit.y / 32), "the key did not open the exit");

            me.SendRequestItemTileAction(game.terrain.GetItemTile(new Vector2(exit.x, exit.y)));
            Assert.True(Engine.RunUntil(() => me.Contains(UnitState.CLEARED), 300), "the human did not escape");
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            // With no human left on the field, the escaped human ranks first and counts as
            // surviving.
            Assert.Equal(1, game.room.myTPlayer.gameResult.rank);
            Assert.Equal(1, game.room.myTPlayer.game.survival);
            Leave();
        }
    }

    // 55 RESCUE: the side's roles come to the select panel (84 {0, roles...}); the human's pick there is answered
    // (RoomPlayerUpdated): the panel closes and the play goes on with the role (the player list's icon) and the skills.
    [Fact]
    public void RescueTheRolePanelPicksARole()
    {
        using (Second zombie = MakeRoom("events-rescue", "Saver", (int)Constants.ModeID.RESCUE, "events-rescue2", "Zed"))
        {
            Scene_Game game = StartRound(zombie);
            Panel_Rescue_Selection selection = null;
            // Several selection cells may exist, so the first active one is taken and its role is
            // the one expected back.
            Assert.True(Engine.RunUntil(() => (selection = Object.FindObjectsOfType<Panel_Rescue_Selection>().FirstOrDefault(s => s.gameObject.activeInHierarchy)) != null, 600), "no role panel");
            Panel_RescueSelect panel = Object.FindObjectOfType<Panel_RescueSelect>();
            selection.OnClick();
            Assert.True(Engine.RunUntil(() => !panel.gameObject.activeSelf && game.room.myTPlayer.game.role == selection.role, 300), "the pick was not answered");
            // The second player's client receives the same role for this player through
            // RoomPlayerUpdated.
            Assert.Equal(selection.role, zombie.game.WaitFor<RoomPlayerUpdated>(Packet.Type.RoomPlayerUpdated).player.game.role);
            Assert.True(game.commonPanel.gameObject.activeSelf && Field<bool>(game, "_enableSkillBtn"));
            Assert.Equal(100, Field<ResourceSkill[]>(game, "skills")[0].id);
            // The icon name is "role_0" followed by the role. For example, role 2 gives "role_02",
            // so only single-digit roles match.
            Assert.Contains(game.roomPlayerLabels, l => l.gameObject.activeSelf && l.role.spriteName == "role_0" + selection.role);
            Leave();
        }
    }
}
