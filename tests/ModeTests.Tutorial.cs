using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The offline story tutorial (mode 101, no server), reached as the game reaches it: the lobby's first room of 22.
public partial class ModeTests
{
    // At home the player hits a role's switch: its training (the role's skill, its place, the guide's line), its goal and
    // back home; the skip inside a training takes the player home; the exit's "yes" leaves for the lobby. Back in the
    // yard, the tenth skip's way home shows the egg on the exit, and its line leads to the lobby.
    [Fact]
    public void StoryTutorialRunsItsTrainingsAndTheExitReturnsToTheLobby()
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby("tutorial-story", "Trainee");
        lobby.OnClickCreateRoom();
        // The mode is chosen by its place in the channel's mode list, not by its ID. If DEFENSE_2
        // is not in the list, IndexOf gives -1 and SetCreateMode's false fails the test here.
        Assert.True(lobby.SetCreateMode(((System.Collections.Generic.List<int>)Field<object>(lobby, "_currentChannelModes")).IndexOf((int)Constants.ModeID.DEFENSE_2)));
        lobby.OnPostCreateRoom();
        Scene_Game game = StoryTutorial();
        ModeManager_Tutorial_Story story = Assert.IsType<ModeManager_Tutorial_Story>(game.room.modeManager);
        int[] switches = { 1011, 1011, 1012, 1013, 1014 };     // archer (its first training skipped), medic, chairman, fireman
        // Matches switches entry by entry: skills[i] is the first skill the player holds during
        // switches[i]'s training, so both arrays must keep the same length and order.
        int[] skills = { 1000, 1000, 1030, 1010, 1021 };
        for (int i = 0; i < switches.Length; i++)
        {
            Training(game, switches[i]);
            Assert.Equal(skills[i], Field<ResourceSkill[]>(game, "skills")[0].id);
            game.npcDialog.OnClick();
            if (i == 0)
            {
                game.OnClickSkipCredits();                          // the skip button
            }
            else
            {
                // The goal follows the switch's ID: switch 1013 walks to GOAL_3.
                MapData.MapObject goal = game.terrain.mapData.GetObjectByName("GOAL_" + (switches[i] - 1010));
                GameWorld.WalkTo(game.player, new Vector2(goal.x, goal.y), () => game.npcDialog.isActiveAndEnabled);
                Assert.True(game.npcDialog.isActiveAndEnabled, "no goal line");
                game.npcDialog.OnClick();                           // its action: back home
            }
            // _curStage is read as an object and compared by its name. Both conditions are needed:
            // the stage is cleared and the player's controls are back.
            Assert.True(Engine.RunUntil(() => Field<object>(story, "_curStage").ToString() == "NULL" && game.controller.activeSelf, 300), "not back home");
        }
        // Five trainings ran, the first of them skipped, and the list holds four.
        Assert.Equal(4, Field<System.Collections.IList>(story, "_clearsStage").Count);

        MapData.MapObject exit = game.terrain.mapData.GetObjectByName("EXIT");
        GameWorld.WalkTo(game.player, new Vector2(exit.x, exit.y), () => game.npcDialog.isActiveAndEnabled);
        game.npcDialog.DialogSelect(0);                             // "leave the training yard?" yes
        Assert.True(Engine.RunUntil(() => InLobby(), 3000), "the exit did not return to the lobby");

        // The lobby's mode info: 22's tutorial button plays it again.
        Scene_Lobby.Get().OnClickInfo();
        Scene_Lobby.Get().OnClickInfoCell((int)Constants.ModeID.DEFENSE_2);
        typeof(Scene_Lobby).GetMethod("OnClickCutSceneBtn", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Scene_Lobby.Get(), null);
        game = StoryTutorial();
        story = (ModeManager_Tutorial_Story)game.room.modeManager;
        for (int skip = 1; skip <= 10; skip++)
        {
            Training(game, 1011);
            game.npcDialog.OnClick();
            game.OnClickSkipCredits();
            // Skips one to nine end with the controls back. The tenth ends with a line on screen
            // instead, which the egg's line below taps.
            Assert.True(Engine.RunUntil(() => Field<object>(story, "_curStage").ToString() == "NULL"
                && (skip < 10 ? game.controller.activeSelf : game.npcDialog.isActiveAndEnabled), 300), "not back home");
        }
        // After the tenth skip, unit 249 stands exactly on the EXIT object's place.
        Assert.Equal(new Vector2(exit.x, exit.y), (Vector2)game.GetUnitByDataID(249).gamePosition);
        game.npcDialog.OnClick();                                   // the egg's line leads out of the yard
        Assert.True(Engine.RunUntil(() => InLobby(), 3000), "the egg's line did not return to the lobby");
    }

    // The question "play the tutorial": its "yes", the training yard and the guide's opening line tapped.
    private static Scene_Game StoryTutorial()
    {
        // The newest active alert with text is taken as the question on top; an alert with empty
        // text is never picked.
        UnityEngine.Object.FindObjectsOfType<Panel_Alert>().Last(a => a.gameObject.activeInHierarchy && a.messageLabel.text != "").onOK();
        // Waits for the map ID as well as the player, so the scene that is still loading is not
        // taken for the tutorial.
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && Scene_Game.Get().player != null && Scene_Game.Get().terrain.dataID == 6001, 3000), "the tutorial did not load");
        Scene_Game game = Scene_Game.Get();
        Assert.True(Engine.RunUntil(() => game.npcDialog.isActiveAndEnabled, 300), "no opening line");
        game.npcDialog.OnClick();
        return game;
    }

    // From home the player walks above the switch (along x, then down to face it) and shoots it with the skill button: its
    // training starts on its SPAWN_n.
    private static void Training(Scene_Game game, int switchID)
    {
        GameWorld.WalkTo(game.player, (Vector2)game.GetUnitByDataID(switchID).gamePosition - new Vector2(0, 32), () => false, true);
        game.OnShotFirstSkill();
        Assert.True(Engine.RunUntil(() => game.npcDialog.isActiveAndEnabled && game.controller.activeSelf, 300), "no training");
        // The spawn follows the switch's ID: switch 1011 puts the player on SPAWN_1.
        MapData.MapObject spawn = game.terrain.mapData.GetObjectByName("SPAWN_" + (switchID - 1010));
        Assert.Equal(new Vector2(spawn.x, spawn.y), (Vector2)game.player.gamePosition);
    }
}
