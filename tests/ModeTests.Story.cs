using System.Collections.Generic;
using System.Linq;
using sylefen;
using UnityEngine;
using Xunit;

// 39 SINGLE_STORY: the single story from the lobby's single-story cell, one player in a room of its own.
public partial class ModeTests
{
    // The cell, the episode chosen (SET_GAME_SETTING), a new game (START_GAME{isSingleStart}), the meal battle (its intro)
    // lost: a fall (66) and the retry for gas (GIVE_ASK 0 → ASK_QUESTION → ANSWER_QUESTION); the battle played again and
    // won (custom event 60), a save (64), back to waiting from the menu (65), the save loaded, the exit:
    // Panel_SingleStoryResult, and back.
    [Fact]
    public void SingleStoryFromTheLobbysCellToItsResultAndBack()
    {
        ServerState.PlayerData olivia = Account("story-olivia", "Olivia");
        // Server state is changed only under its lock.
        lock (Program.State)
        {
            // A retry costs 10 gas (needGasAmount), so 30 leaves 20 after it.
            olivia.cashMoney = 30;                      // gas for a retry
        }
        Scene_Game game = StoryRoom("story-olivia", "Olivia");
        Mode39Manager_SINGLE_STORY story = Assert.IsType<Mode39Manager_SINGLE_STORY>(game.room.modeManager);

        // The book: episode 2 chosen.
        game.singleStoryStartPanel.OnClickBook();
        game.singleStoryModeSelectPanel.OnClickEpisode(SingleStoryConstants.Episode.OLIVIA_EP2);
        game.singleStoryModeSelectPanel.OnClickSelectEpisode();
        // Episode 2 shows as episode 1 in the mode info, and its map is 7100.
        Assert.True(Engine.RunUntil(() => story.GetModeInfo().episode == 1 && game.room.troom.selectedMap == 7100, 300), "no episode 2");
        Assert.True(game.singleStoryStartPanel.gameObject.activeSelf);

        // A new game: the meal battle's intro, skipped; nobody served, the rival's students all go: the loss's animation
        // to its end, a fall; the retry for the charm's price in gas, asked and answered.
        game.singleStoryStartPanel.OnClickSingleStartGame();
        Assert.True(Engine.RunUntil(() => game.room.state == Room.State.Game && game.terrain.dataID == 7100 && game.playingAnimation != null, 600), "the episode did not begin");
        Assert.Equal(1027, game.playingAnimation.id);
        Assert.Equal("BGM_OLIVIA_EP2", story.GetModeMusic(false));
        story.OnClickSkipBtn();
        MiniGame_MealBattle battle = Field<MiniGame_MealBattle>(story, "_mealBattle");
        Assert.True(battle.IsPlaying);
        Assert.Equal(new[] { 3002, 3003 }, Field<ResourceSkill[]>(game, "skills").Select(k => k.id));
        // The loss comes without any input, so the wait is long. Animation 1028 follows the lost
        // battle.
        Assert.True(Engine.RunUntil(() => battle.IsWin == false && game.playingAnimation != null && game.playingAnimation.id == 1028, 4000), "the rival did not win");
        // The animation's end is sent by hand. The retry panel comes only after it.
        game.HandleClientGameEvent(Constants.ClientGameEvent.ANIMATION_END, new string[0]);
        SinglePanelObject retry = Field<SinglePanelObject>(game.SingleGamePanelPanel, "_costNeedLoad");
        Assert.True(Engine.RunUntil(() => retry.isActiveAndEnabled, 300), "no retry panel");
        Assert.Equal(10, story.GetModeInfo().needGasAmount);
        retry.OnClickLoadPanelRetry();
        // The question's price must match needGasAmount.
        Assert.True(Engine.RunUntil(() => AlertText() == "Retry from the save for 10 gas?", 300), "no question");
        Last<Panel_Alert>().onOK();
        // The gas taken after the answer is 30 − 10 = 20.
        Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.tplayer.@private.cashMoney == 20, 300), "no gas taken");

        // The battle again, played and won; its win animation to its end: the search skill back.
        Assert.True(Engine.RunUntil(() => game.playingAnimation != null && game.playingAnimation.id == 1027, 600), "the battle did not begin again");
        story.OnClickSkipBtn();
        ServeTheMeal(game, battle);
        Assert.True(Engine.RunUntil(() => game.playingAnimation != null && game.playingAnimation.id == 1029, 300), "no win animation");
        game.HandleClientGameEvent(Constants.ClientGameEvent.ANIMATION_END, new string[0]);
        Assert.True(battle.IsWin == true && !battle.IsPlaying);
        // After the win, the first skill button is the search skill 3000 again.
        Assert.Equal(3000, Field<ResourceSkill[]>(game, "skills")[0].id);

        // The checkpoint saves (64); the menu's "to the waiting room" (65).
        Touch(game, "CHECKPOINT_1");
        Assert.True(Engine.RunUntil(() => story.GetModeInfo().hasSaveData && game.SingleSaveData.gameObject.activeSelf, 300), "no save");
        game.OnClickSingleMenu();
        Field<SinglePanelObject>(game.SingleGamePanelPanel, "_menu").OnClickGoToWaitingRoom();
        Assert.Equal("Go back to the waiting room? Your game stays saved.", AlertText());
        Last<Panel_Alert>().onOK();
        // Leaving from the menu sets normalQuit, and that makes the next load free.
        Assert.True(Engine.RunUntil(() => game.room.state == Room.STATE_BEFORE_START && story.GetModeInfo().normalQuit, 600), "not back to waiting");

        // The save loaded (free after the menu): on its checkpoint, no meal battle.
        game.singleStoryStartPanel.OnClickSingleLoadGame();
        Assert.Equal("Olivia Ep.2", Field<UILabel>(game.singleGameLoadData, "mapName").text);     // Panel_LoadData
        Field<SinglePanelObject>(game.SingleGamePanelPanel, "_normalQuitLoad").OnClickNormalQuitLoadStart();
        Assert.True(Engine.RunUntil(() => game.room.state == Room.State.Game && game.terrain.dataID == 7100 && game.player != null, 600), "the save did not load");
        // A few frames give a meal battle or an animation time to start, if the loaded save were
        // to bring one.
        Engine.RunFrames(5);
        Assert.True(game.playingAnimation == null && !battle.IsPlaying);

        // A second's play, the exit: the result with the time played, then back to waiting and to the lobby.
        System.Threading.Thread.Sleep(1000);
        Touch(game, "EXIT");
        Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
        Popup_GameResult popup = Field<Popup_GameResult>(game, "popupGameResult");
        Assert.True(Field<Panel_SingleStoryResult>(popup, "_panelSingleStoryResult").gameObject.activeSelf);
        // The arrive time has the form m:ss:t. Only minutes and seconds are used. For example,
        // "1:05:3" gives 65.
        string[] arrived = ResultRow(Field<Panel_SingleStoryResult>(popup, "_panelSingleStoryResult"), "ArriveTime").Split(':');   // m:ss:t
        Assert.True(story.episodeRecordDic[1].hasCleared);
        popup.OnClickContinue();
        Assert.True(Engine.RunUntil(() => game.room.state == Room.STATE_BEFORE_START, 600), "not back to waiting");
        Leave();

        // The story's ranking: episode 2's tab lists the clear, with the result's time.
        Scene_Lobby.Get().OnClickRanking();
        Assert.True(Engine.RunUntil(() => Scene_Ranking.Get() != null, 300), "no ranking");
        Scene_Ranking.Get().OnClickMenu((int)Scene_Ranking.Menu.SINGLE_STORY);
        // Single fails the test unless exactly one active tab has the resource 10001.
        Object.FindObjectsOfType<TabComponent>().Single(t => t.gameObject.activeInHierarchy && Equals(t.resource, 10001)).OnClick();
        RankingCellSingleStoryMode row = null;
        Assert.True(Engine.RunUntil(() => (row = Object.FindObjectsOfType<RankingCellSingleStoryMode>().FirstOrDefault(c => c.gameObject.activeInHierarchy
            && c.transform.Find("_name").GetComponent<UnityEngine.UI.Text>().text.Contains("Olivia"))) != null, 300), "the clear is not ranked");
        // The ranking shows the whole seconds of the result's time. For example, 65 passes through
        // beautyTime.
        Assert.Equal(Utility.beautyTime(int.Parse(arrived[0]) * 60 + int.Parse(arrived[1])), Field<UnityEngine.UI.Text>(row, "_value").text);
    }

    // The retry with too little gas: the game's NotCompatible, then the gas shop (Popup_Gas); quit (GIVE_ASK 1) instead.
    [Fact]
    public void SingleStoryRetryWithoutGasIsRefused()
    {
        Scene_Game game = StoryRoom("story-nogas", "Penny");
        Mode39Manager_SINGLE_STORY story = Assert.IsType<Mode39Manager_SINGLE_STORY>(game.room.modeManager);
        game.singleStoryStartPanel.OnClickSingleStartGame();
        Assert.True(Engine.RunUntil(() => game.room.state == Room.State.Game && game.terrain.dataID == 7000 && game.player != null, 600), "the episode did not begin");
        // This account's gas is not topped up, unlike the first story test's.
        Assert.Equal(3000, Field<ResourceSkill[]>(game, "skills")[0].id);          // the search skill's button
        // The player's attack on itself loses the round and brings the retry panel.
        game.player.SendSelfAttacked(null, 200);
        SinglePanelObject retry = Field<SinglePanelObject>(game.SingleGamePanelPanel, "_costNeedLoad");
        Assert.True(Engine.RunUntil(() => retry.isActiveAndEnabled, 300), "no retry panel");
        retry.OnClickLoadPanelRetry();
        // The newest open one-button popup is taken as the refusal.
        Popup_OneBtn refusal = Object.FindObjectsOfType<Popup_OneBtn>().Last(p => p.isOpen);
        Assert.Equal("Not enough gas.", Field<UnityEngine.UI.Text>(refusal, "_message").text);
        refusal.OnClickButton();
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Popup_Gas>().Any(p => p.isOpen), 300), "no gas shop");

        retry.OnClickMultiFunctionCancel();             // "quit"
        Assert.True(Engine.RunUntil(() => AlertText() != null && AlertText().StartsWith("Quit the game?"), 300), "no question");
        Last<Panel_Alert>().onOK();
        Assert.True(Engine.RunUntil(() => game.room.state == Room.STATE_BEFORE_START, 600), "not back to waiting");
        // Quitting instead of retrying leaves no save.
        Assert.False(story.GetModeInfo().hasSaveData);
        Leave();
    }

    // The lobby's single-story cell (the default room GET_ROOMS lists): the story's waiting room.
    private static Scene_Game StoryRoom(string userID, string name)
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby(userID, name);
        // The lobby's room list stays null until GET_ROOMS is answered.
        Assert.True(Engine.RunUntil(() => Field<List<TRoomStub>>(lobby, "trooms") != null
            && Field<List<TRoomStub>>(lobby, "trooms").Exists(r => r.id == Constants.RoomJoinID.SINGLE_STORY), 300), "no single-story cell");
        lobby.onClickRoomCell(Constants.RoomJoinID.SINGLE_STORY);
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null && Scene_Game.Get().terrain.dataID > 0
            && Scene_Game.Get().singleStoryStartPanel != null, 3000), "the story's waiting room did not load");
        Scene_Game game = Scene_Game.Get();
        // The episode records arrive after the room loads, so they are awaited before any panel is
        // used.
        Assert.True(Engine.RunUntil(() => ((Mode39Manager_SINGLE_STORY)game.room.modeManager).episodeRecordDic.Count > 0, 600), "no story state");
        return game;
    }

    // The meal battle played to its end: the front student's wishes (its balloon) served one by one, each from its food's
    // row (FOOD_N, walked to with the pad) with the first skill; an empty food (the tank) called for with the second first.
    private static void ServeTheMeal(Scene_Game game, MiniGame_MealBattle battle)
    {
        MealBattleFoodTank tank = Object.FindObjectsOfType<MealBattleFoodTank>().Single();
        // The cap of 100 servings stops the loop if the battle never ends.
        for (int served = 0; battle.IsPlaying && served < 100; ++served)
        {
            MealBattleUnit student = null;
            // The wait also ends when the battle stops. The student is then null and the loop
            // breaks.
            Assert.True(Engine.RunUntil(() => !battle.IsPlaying || (student = Object.FindObjectsOfType<MealBattleUnit>()
                .FirstOrDefault(u => Field<GameObject>(u, "_answerBalloon").activeSelf)) != null, 300), "no student waits");
            if (student == null)
            {
                break;
            }
            GameObject[] wished = Field<GameObject[]>(student, "_answerFoods");
            GameObject[] got = Field<GameObject[]>(student, "_answerCheckmarks");
            // The first of the five wished foods without a checkmark is chosen. First throws if
            // every wish is already served.
            int food = Enumerable.Range(0, 5).First(i => wished[i].activeSelf && !got[i].activeSelf);
            // Food rows are numbered from 1, so index 0 is FOOD_1.
            WalkToRow(game, game.terrain.mapData.GetObjectByName("FOOD_" + (food + 1)).y);
            GameObject[] left = Field<GameObject[]>(tank, "_foods" + (food + 1));
            // Only the first slot showing is taken as the empty tank. The second skill refills it,
            // and the fourth slot's showing is awaited.
            if (left[0].activeSelf && !left[1].activeSelf)
            {
                game.OnShotSecondSkill();
                Assert.True(Engine.RunUntil(() => left[3].activeSelf, 300), "the food was not refilled");
            }
            // The first skill must be off cooldown before serving.
            Assert.True(Engine.RunUntil(() => game.skillButtons[0].isEnabled, 300), "the skill stays cooling");
            game.OnShotFirstSkill();
            // A serving counts when its checkmark shows or the balloon goes away.
            Assert.True(Engine.RunUntil(() => got[food].activeSelf || !Field<GameObject>(student, "_answerBalloon").activeSelf, 300), "the food was not served");
        }
    }

    // The pad held up or down for one step at a time, to the row at that y.
    private static void WalkToRow(Scene_Game game, int y)
    {
        // The stop condition is never true, so the walk runs all the way to the row.
        GameWorld.WalkTo(game.player, new Vector2(game.player.gamePosition.x, y), () => false);
    }

    // The player walks onto the field's object of that name.
    private static void Touch(Scene_Game game, string name)
    {
        game.player.SendTouchMapObject(Vector3.zero, game.terrain.mapData.GetObjectByName(name));
    }

    private static T Last<T>() where T : Component
    {
        // Only active objects count. Last throws when none is active.
        return Object.FindObjectsOfType<T>().Last(p => p.gameObject.activeInHierarchy);
    }
}
