/*
 * Two xUnit tests run the client against a second player (Second) in a room that MakeRoom creates,
 * and each must call Leave inside the using block before that player is disposed. The DEFENSE test
 * catches the human and checks the result panel's total time against a stopwatch. The DEFENSE_2
 * test trades custom events 89 with the second player's connection for role selection and
 * readiness, then checks the stage start, the skip and the story result. Every wait polls through
 * Engine.RunUntil with a limit, and private state is read with Field or reflection.
 */
using System.Linq;
using sylefen;
using UnityEngine;
using Xunit;

// The defense group's own path beside the raid's (ModeTests.HalloweenRaidTicketBossInfoAndResult): DEFENSE (6)'s result with
// the round's time; DEFENSE_2 (22) with its role choice (Panel_EP4RoleSelect: ROLE_SELECT 84 answered by custom event 89), its
// stage, the skip and the story result.
public partial class ModeTests
{
    // 6 DEFENSE: the human caught, Panel_DefenseResult's total time is the time the round was played.
    [Fact]
    public void DefenseTheResultShowsTheRoundsTime()
    {
        using (Second oni = MakeRoom("defense-time", "Guard", (int)Constants.ModeID.DEFENSE, "defense-time2", "Raider"))
        {
            // The stopwatch starts before StartRound, so its elapsed time is an upper bound on the
            // round's played time that the panel shows.
            System.Diagnostics.Stopwatch played = System.Diagnostics.Stopwatch.StartNew();
            Scene_Game game = StartRound(oni);
            // Skill 200 on the only human catches it, which ends the round and brings up the
            // result popup.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Panel_DefenseResult result = Field<Panel_DefenseResult>(Field<Popup_GameResult>(game, "popupGameResult"), "_panelDefenseResult");
            Assert.True(result.gameObject.activeSelf);
            // The value "01:05" splits into two parts, giving 1 * 60 + 5 = 65 seconds.
            string[] time = ResultRow(result, "TotalTime").Split(':');     // mm:ss
            Assert.Equal(2, time.Length);
            // The shown time is in whole seconds, so it can be below the stopwatch's elapsed time
            // but never above it.
            Assert.InRange(int.Parse(time[0]) * 60 + int.Parse(time[1]), 0, played.Elapsed.TotalSeconds);
            Leave();
        }
    }

    [Fact]
    public void Defense2RolesStageSkipAndTheStoryResult()
    {
        using (Second oni = MakeRoom("defense-story", "Hero", (int)Constants.ModeID.DEFENSE_2, "defense-story2", "Sidekick"))
        {
            Scene_Game game = Scene_Game.Get();
            Mode22Manager_DEFENSE_2 defense2 = Assert.IsType<Mode22Manager_DEFENSE_2>(game.room.modeManager);

            // The master's start: the room chooses its roles (state 1) and the role panel opens (89 {0}).
            game.OnClickStartGame();
            // The master's start must come first; the first custom event 89 it sends carries only
            // {0}, meaning the panel opens.
            Assert.Equal(new[] { 0 }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 89).@params);
            Panel_EP4RoleSelect panel = null;
            // The panel is assigned inside the condition so it can be used later, and the room
            // must also be back in READY_IN_ROOM.
            Assert.True(Engine.RunUntil(() => (panel = Field<Panel_EP4RoleSelect>(defense2, "_ep4RoleSelectPanel")) != null
                && panel.gameObject.activeSelf && game.room.state == TRoom.State.READY_IN_ROOM, 300), "no role panel");
            RoleSelectButton[] buttons = Field<RoleSelectButton[]>(panel, "_roleSelectButtons");
            buttons[0].OnClicked();                                            // role 1
            // The first button picks role 1, and the pick goes out as {1, role, own player id}.
            Assert.Equal(new[] { 1, 1, (int)GameManager.Get().myPlayer.id }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 89).@params);
            // The second player first asks for role 1, which the master holds, then asks for role
            // 2; only {1, 2, id} is then expected from event 89.
            oni.game.Send(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent { type = CustomEvent.Type.ROLE_SELECT, @params = { 1, 1, (int)oni.playerID } });
            oni.game.Send(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent { type = CustomEvent.Type.ROLE_SELECT, @params = { 1, 2, (int)oni.playerID } });
            Assert.Equal(new[] { 1, 2, (int)oni.playerID }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 89).@params);
            // The other player's role 2 should show on the second button, while the master's own
            // role stays 1.
            Assert.True(Engine.RunUntil(() => buttons[1].IsSelected && game.room.myTPlayer.game.role == 1, 300), "the roles were not shown");
            Assert.Equal("selected", Field<string>(game.GetUnitByDataID(2201), "_specialActionName"));    // the role's statue
            Assert.Equal("down_idle", Field<string>(game.GetUnitByDataID(2203), "_specialActionName"));
            // Readiness goes out as {3, 1}, and the second player answers with {3, 2}.
            panel.OnClickReady();
            Assert.Equal(new[] { 3, 1 }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 89).@params);
            oni.game.Send(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent { type = CustomEvent.Type.ROLE_SELECT, @params = { 3, 2 } });

            // All ready: the stage's field, its begin (4, stage 1), the play with the roles' skills; the intro skipped.
            WelcomeField field = oni.game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD, w => w.field.dataID < 100);
            oni.game.Send(Packet.Type.WELCOME_FIELD_DONE, new WelcomeFieldDone { fieldID = field.field.id });
            Assert.Equal(1, oni.game.WaitFor<TRoom>(Packet.Type.ROOM_UPDATED, r => r.state == TRoom.State.READY_IN_GAME_BEGIN).round);
            Assert.True(Engine.RunUntil(() => game.room.state == Room.State.Game && game.player != null && game.GetUnitByID(oni.playerID) != null, 600), "the stage did not begin");
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal("txt_stage_00", Field<UISprite>(game.defense2Stage, "_txt").spriteName);
            Assert.Equal(1, game.room.myTPlayer.game.role);
            // Skipping the intro must send custom event 61.
            defense2.OnClickSkipBtn();
            oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 61);

            // The story result: the stage reached and the podium of each role.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Popup_GameResult popup = Field<Popup_GameResult>(game, "popupGameResult");
            Assert.True(Field<Panel_StoryModeResult>(popup, "_panelStoryModeResult").gameObject.activeSelf);
            // The first defense record's round is 1, matching the stage reached.
            Assert.Equal(1, game.room.troom.defenseRecords[0].round);
            Leave();
        }
    }

    // The value of the result's row of that name (Panel_ResultBase's data).
    private static string ResultRow(Panel_ResultBase result, string name)
    {
        // The field is looked up on Panel_ResultBase because that class declares it. Single throws
        // unless exactly one row's label equals the localized name.
        GameResultData row = ((System.Collections.Generic.List<GameResultData>)typeof(Panel_ResultBase)
            .GetField("_resultDataList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(result))
            .Single(d => Field<UnityEngine.UI.Text>(d, "_dataName").text == LocalizerUtility.Localized(name));
        // Only the row's value text is returned, so callers parse it themselves.
        return Field<UnityEngine.UI.Text>(row, "_dataValue").text;
    }
}
