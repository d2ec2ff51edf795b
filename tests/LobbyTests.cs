/*
 * Drives the lobby of a logged-in player through its buttons and checks both what the client shows
 * and what the in-process server state records. Each test seeds accounts through Player or Login,
 * which change the shared Program.State under its lock. It then acts on Scene_Lobby and polls with
 * Engine.RunUntil until the expected scene, label or server value appears. A static log hook
 * collects every Unity log message into Logged. Tests clear it after setup and end with
 * AssertNoException, so any exception logged in between fails the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using sylefen;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The lobby's jobs from a live lobby (GameWorld's start), through the game's own classes and the server
// stand-in: the side scenes, notices and attendance, the channel change, the profile panels, log out / quit.
public class LobbyTests
{
    /// <summary>
    /// Shared by every test in the class and filled from Unity's log callback, so each read and
    /// write locks on the list itself.
    /// </summary>
    private static readonly List<string> Logged = new List<string>();

    /// <summary>
    /// A static constructor runs once per type, so the hook is registered a single time however
    /// many tests run; registering it per test would add each message more than once.
    /// </summary>
    static LobbyTests()
    {
        Application.logMessageReceived += (condition, stack, type) =>
        {
            lock (Logged)
            {
                // Only exceptions keep their stack trace, after a newline. Each entry starts with
                // the LogType name and a colon, e.g. "Exception: ...", which is the prefix
                // AssertNoException matches.
                Logged.Add(type + ": " + condition + (type == LogType.Exception ? "\n" + stack : string.Empty));
            }
        };
    }

    /// <summary>
    /// Opens each side scene from the lobby and returns. Below the level limits, collection and
    /// clan only alert; a second player at the higher of the two limits opens both.
    /// </summary>
    [Fact]
    public void EachSideSceneOpensFromTheLobbyAndGoesBack()
    {
        Login("lobby-sides", "Rover", 1);
        // The shop returns through its top bar's back button; lab, ranking and setting get no back
        // action, so GoAndBack falls back to the current scene's own OnBack.
        GoAndBack("Scene_Shop", () => Scene_Lobby.Get().OnClickShop(), (int)sylefen.Scene.SHOP, () => Topbar.Get().OnClickBackBtn());
        GoAndBack("Scene_Lab", () => Scene_Lobby.Get().OnClickLab(), (int)sylefen.Scene.LAB);
        GoAndBack("Scene_Ranking", () => Scene_Lobby.Get().OnClickRanking(), (int)sylefen.Scene.RANKING);
        GoAndBack("Scene_Setting", () => Scene_Lobby.Get().onClickSetting(), (int)sylefen.Scene.SETTING);
        // The uGUI scenes' top bar opens the settings too.
        Scene_Lobby.Get().OnClickShop();
        // The shop is left open so its top bar can open the settings; waiting for Topbar.Get()
        // keeps the click from reaching a bar that is not there yet.
        Assert.True(Engine.RunUntil(() => Topbar.Get() != null, 300));
        GoAndBack("Scene_Setting", () => Topbar.Get().OnClickSetting(), (int)sylefen.Scene.SETTING);

        // Below their levels the collection and the clan only say so.
        Scene_Lobby.Get().OnClickCollection();
        Engine.RunFrames(5);
        // The expected text is the localized template filled with the limit from the resource
        // data, so the check follows whatever limit the data holds.
        Assert.Equal(string.Format(LocalizerUtility.Localized("NeedProperLevel"), ResourceManager.Get().levelLimitInfo.collectionLevelLimit), AlertMessage());
        // OnBack dismisses the collection's alert here, so the clan's alert is the one read next.
        Scene_Lobby.Get().OnBack();
        Scene_Lobby.Get().OnClickClan();
        Engine.RunFrames(5);
        Assert.Equal(string.Format(LocalizerUtility.Localized("NeedProperLevel"), ResourceManager.Get().levelLimitInfo.clanLevelLimit), AlertMessage());
        Assert.Equal("Scene_Lobby", SceneManager.GetActiveScene().name);
        // The friend scene goes back through Panel_TopBar, a different top bar type from the
        // shop's.
        GoAndBack("Scene_Friend", () => Scene_Lobby.Get().OnClickFriend(), (int)sylefen.Scene.FRIEND, () => Panel_TopBar.Get().OnClickBackBtn());
        AssertNoException();

        // At their levels they open.
        int level = Math.Max(ResourceManager.Get().levelLimitInfo.collectionLevelLimit, ResourceManager.Get().levelLimitInfo.clanLevelLimit);
        // The level is the larger of the two limits, e.g. limits 10 and 15 give 15, so one new
        // player clears both checks; a fresh user ID leaves the first player's level as it was.
        Login("lobby-sides-veteran", "Veteran", level);
        GoAndBack("Scene_Collection", () => Scene_Lobby.Get().OnClickCollection(), (int)sylefen.Scene.COLLECTION);
        GoAndBack("Scene_Clan", () => Scene_Lobby.Get().OnClickClan(), (int)sylefen.Scene.CLAN);
        AssertNoException();
    }

    /// <summary>
    /// Logs in by hand, so the notice scene stays open. Checks the notice cells, the three-day
    /// attendance and the cross-promotion reward, which is given on the first JOIN_EVENT and
    /// refused on the second.
    /// </summary>
    [Fact]
    public void NoticesAndAttendanceComeFromTheLoginAndTheCrossPromotionRewardsOnce()
    {
        GameWorld.StartServer();
        ServerState.PlayerData player = Player("lobby-notice", "Noticer", 1);
        lock (Program.State)
        {
            // Logged in yesterday and the day before: today is the third day in a row.
            player.lastLoginDay = DateTime.UtcNow.Date.AddDays(-1);
            // Last login yesterday with two days counted: today's login should make it 3, which
            // both dayContinued and the three check marks confirm.
            player.dayContinued = 2;
            // Cleared so the event's reward can be given again even if the account was used in an
            // earlier run.
            player.joinedEvents.Clear();
        }
        ClearLog();
        // LoginToLobby is not used here because the notice scene must still be open to be
        // inspected.
        GameWorld.BootToLogin(true);
        GameWorld.Type("_panelZHLogin/_id", "lobby-notice");
        GameWorld.Type("_panelZHLogin/_password", "pw-lobby-notice");
        GameWorld.Click("_panelZHLogin/_loginButton");
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Scene_Notice>() != null, 3000), "no notices after login");
        Engine.RunFrames(10);
        Scene_Notice notice = UnityEngine.Object.FindObjectOfType<Scene_Notice>();

        // One NoticeCell per notice the server holds.
        Assert.Equal(Program.State.notices.Count, notice.GetComponentsInChildren<NoticeCell>().Length);
        Assert.Equal(3, GameManager.Get().loginResult.dayContinued);
        Assert.Equal(3, notice.eventPanel.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("checkMarkPrefab")));

        // The cross-promotion: its button opens the store page; once its app is installed the game
        // sends JOIN_EVENT (as Scene_Base.checkNoticeEventReward does) and the reward comes once.
        Assert.True(notice.adPanel.gameObject.activeSelf);
        // The button's effect is checked through the collected log, whose entry must name the
        // store page for the event's package ID.
        notice.OnGetReward();
        lock (Logged)
        {
            Assert.Contains(Logged, l => l.Contains("Application.OpenURL: market://details?id=" + GameManager.Get().loginResult.noticeEvent.packageID));
        }
        int minerals = Minerals();
        // Sends the JOIN_EVENT packet directly; the reward is 30 minerals over the count read just
        // before.
        JoinEvent(GameManager.Get().loginResult.noticeEvent.id);
        Assert.True(Engine.RunUntil(() => Minerals() == minerals + 30, 300), "no reward");
        Assert.True(Engine.RunUntil(() => AlertMessage() != null && AlertMessage().Contains("30 x Mineral"), 100), "no reward alert");
        Scene_Lobby.Get().OnBack();
        // A second JOIN_EVENT for the same event is refused with an alert and leaves the minerals
        // at the first reward's total.
        JoinEvent(GameManager.Get().loginResult.noticeEvent.id);
        Assert.True(Engine.RunUntil(() => AlertMessage() == "You already received the reward of this event.", 300));
        Assert.Equal(minerals + 30, Minerals());

        // Continuing closes the notice scene and leaves the lobby as the active scene.
        notice.OnContinue();
        Engine.RunFrames(5);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Scene_Notice>());
        Assert.Equal("Scene_Lobby", SceneManager.GetActiveScene().name);
        AssertNoException();
    }

    /// <summary>
    /// The first press falls inside the channel cool-down and only alerts. Once the static counter
    /// drops below zero, the channel list opens, and choosing channel 2 moves the player there on
    /// both client and server.
    /// </summary>
    [Fact]
    public void ChannelChangeLogsIntoTheChosenChannelAfterTheCoolDown()
    {
        Scene_Lobby lobby = Login("lobby-channel", "Wayfarer", 1);
        Assert.Equal(1, GameManager.Get().channel.serverID);

        lobby.OnClickChannelChangeBtn();
        Engine.RunFrames(2);
        Assert.Equal(LocalizerUtility.Localized("ChangeChannelCoolTimeAlert"), AlertMessage());
        lobby.OnBack();
        // Polls the static cool-down counter; the channel list only opens after it has run out.
        Assert.True(Engine.RunUntil(() => ChangeChannelManager.channelMoveCoolTime < 0, 1000));

        lobby.OnClickChannelChangeBtn();
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ChannelCell>().Length >= 3, 300), "no channels listed");
        Assert.Equal(Constants.ChannelType.PLAZA, GameManager.Get().curPLAZAServer.type);
        // Single fails the test unless exactly one listed cell is labeled "2".
        UnityEngine.Object.FindObjectsOfType<ChannelCell>().Single(c => c.channelLabel.text == "2").OnClickCell();
        lobby.changeChannelPannel.OnClickLogin();
        Assert.True(Engine.RunUntil(() => GameManager.Get().channel.serverID == 2, 600), "the channel did not change");
        Engine.RunFrames(5);

        Assert.Equal("2", lobby.channelLabel.text);
        // The panel's label is a private field, read through the Label helper.
        Assert.Equal("[ Channel 2 ]", Label(lobby.changeChannelPannel, "nowChannelLabel"));
        Assert.False(ChangeChannelManager.Get().isChangeChannel);
        // On the server the player now belongs to channel 2 and has left channel 1's online list.
        ServerState.PlayerData player = Program.State.FindAccount(0, "lobby-channel").player;
        Assert.Equal(2, player.channelID);
        Assert.DoesNotContain(player.id, Program.State.GetChannel(1).online);
        Assert.Equal("Scene_Lobby", SceneManager.GetActiveScene().name);
        AssertNoException();
    }

    /// <summary>
    /// A channel pointing at a closed port: the game reports the lost connection, then shows
    /// FailedConnect on the login screen.
    /// </summary>
    [Fact]
    public void ARefusedChannelConnectionShowsFailedConnect()
    {
        Scene_Lobby lobby = Login("lobby-refused", "Knocker", 1);
        Assert.True(Engine.RunUntil(() => ChangeChannelManager.channelMoveCoolTime < 0, 1000));
        lobby.OnClickChannelChangeBtn();
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ChannelCell>().Length >= 3, 300), "no channels listed");

        // Port from ClosedPort, which was bound and released at once, so a connection to it is
        // refused.
        ServerManager.Server closed = new ServerManager.Server { id = 99, name = "Channel 99", address = "127.0.0.1", port = ClosedPort(), maxUserCount = 500 };
        lobby.changeChannelPannel.OnClickChannel(closed);
        lobby.changeChannelPannel.OnClickLogin();

        // The old channel's connection was closed for the change: the game says so and goes back to the
        // login screen, which shows why.
        Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == LocalizerUtility.Localized("SocketDisconnected"), 600), "no disconnection popup");
        // Dismisses the disconnection popup; Last picks the most recently found open one.
        UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().Last(p => p.isOpen).OnClickButton();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Scene_Login" && GameWorld.PopupMessage() == LocalizerUtility.Localized("FailedConnect"), 600), "FailedConnect was not shown");
        AssertNoException();
    }

    /// <summary>
    /// Seeds ladder scores, experience and an active hot-time window, then checks the profile
    /// panel, the ladder popup and the hot-time panel against the server's values.
    /// </summary>
    [Fact]
    public void ProfileLadderAndHotTimeShowThePlayersValues()
    {
        GameWorld.StartServer();
        ServerState.PlayerData rival = Player("lobby-ladder-rival", "Rival", 5);
        ServerState.PlayerData player = Player("lobby-profile", "Profiler", 3);
        lock (Program.State)
        {
            // The rival's higher score ranks above the player; the expected ranks come from the
            // server state's own Rank and LadderRank.
            rival.ladderScore = 2200;
            player.ladderScore = 1500;
            // Level 3's threshold plus 120, so the experience label starts with 120 out of the 300
            // the game shows for this level.
            player.exp = ServerState.ExpForLevel(3) + 120;
            DateTimeOffset now = DateTimeOffset.UtcNow;
            // From an hour ago to an hour ahead, in Unix seconds, so hot time is running at login.
            Program.State.hotTimeFrom = now.AddHours(-1).ToUnixTimeSeconds();
            Program.State.hotTimeTo = now.AddHours(1).ToUnixTimeSeconds();
        }
        ClearLog();
        Scene_Lobby lobby = GameWorld.LoginToLobby("lobby-profile", "Profiler");

        Panel_Player panel = lobby.playerPanel;
        Assert.Equal("Lv. 3", panel.levelLabel.text);
        Assert.Equal("Profiler", panel.nameLabel.text);
        Assert.Equal(Program.State.Rank(player) + LocalizerUtility.Localized("RankSlot"), panel.rankingLabel.text);
        // StartsWith because the label goes on after the numbers.
        Assert.StartsWith("120/300 ", panel.expLabel.text);

        lobby.OnClickMyLadder();
        Engine.RunFrames(5);
        Popup_Ladder ladder = UnityEngine.Object.FindObjectOfType<Popup_Ladder>();
        // 1500 points falls in the Silver tier.
        Assert.Equal(LocalizerUtility.Localized("Silver"), ladder.currentTierName.text);
        Assert.Equal("1500 pts", ladder.currentTierScore.text);
        Assert.Equal("#" + Program.State.LadderRank(player), ladder.currentTierRank.text);
        Singleton<PopupManager>.Get().Close(ladder);

        lobby.OnClickHotTimeBtn();
        Assert.True(Shown(lobby.hotTimePanel));
        Assert.Equal(Program.State.hotTimeComment, Label(lobby.hotTimePanel, "_comment"));
        // The ratio minus one as a whole percentage, e.g. a ratio of 1.5 gives "EXP +50%".
        Assert.Equal($"EXP +{(Program.State.hotTimeEXPRatio - 1) * 100:0}%", Label(lobby.hotTimePanel, "_expLabel"));
        AssertNoException();
    }

    /// <summary>
    /// Back from the lobby opens the exit alert: log out returns to the login screen and takes the
    /// player offline on the server; exit requests quitting.
    /// </summary>
    [Fact]
    public void BackFromTheLobbyLogsOutOrQuits()
    {
        Scene_Lobby lobby = Login("lobby-exit", "Leaver", 1);
        lobby.OnBack();
        Engine.RunFrames(2);
        Panel_Exit_Alert exit = UnityEngine.Object.FindObjectOfType<Panel_Exit_Alert>();
        exit.onClickLogout();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Scene_Login", 300), "no login screen after log out");
        // The server marks the logged-out player with channelID -1; it is polled separately from
        // the scene change.
        Assert.True(Engine.RunUntil(() => Program.State.FindAccount(0, "lobby-exit").player.channelID == -1, 300), "still online");

        // Login finds the existing account, so the same player logs in again.
        lobby = Login("lobby-exit", "Leaver", 1);
        lobby.OnBack();
        Engine.RunFrames(2);
        UnityEngine.Object.FindObjectOfType<Panel_Exit_Alert>().onClickExit();
        Assert.True(Engine.QuitRequested);
        AssertNoException();
    }

    // The player (made when new) at that level, logged into the lobby with the notices closed.
    private static Scene_Lobby Login(string userID, string name, int level)
    {
        GameWorld.StartServer();
        // Creates the account only when missing and resets its level either way.
        Player(userID, name, level);
        // Cleared after setup so AssertNoException only sees what happens from the login on.
        ClearLog();
        return GameWorld.LoginToLobby(userID, name);
    }

    /// <summary>
    /// Finds or creates the account, with 0 as the first argument as every lookup here uses. The
    /// password is "pw-" plus the user ID, which the hand-typed login uses. The level is set under
    /// the state lock.
    /// </summary>
    private static ServerState.PlayerData Player(string userID, string name, int level)
    {
        lock (Program.State)
        {
            ServerState.Account account = Program.State.FindAccount(0, userID)
                ?? Program.State.CreateAccount(0, userID, "pw-" + userID, name, userID + "@example.com", "device");
            account.player.level = level;
            return account.player;
        }
    }

    // Clicks the side scene's button, checks that the scene came and told the server, and goes back.
    private static void GoAndBack(string scene, Action click, int sceneID, Action back = null)
    {
        // The click is followed by a wait for the named scene type, a wait for its loading alerts
        // to close, and a wait for the server to record the scene's ID.
        click();
        Assert.True(Engine.RunUntil(() => GameManager.Get().currentScene != null && GameManager.Get().currentScene.GetType().Name == scene, 300), scene + " did not open");
        // The player waits for what the scene asked the server (its loading alert) before going back.
        Engine.RunFrames(2);
        Assert.True(Engine.RunUntil(() => !UnityEngine.Object.FindObjectsOfType<Panel_Alert>().Any(a => a.IsLoading), 300), scene + " kept loading");
        // The server's record of this client's player, where the SCENE_CHANGE value lands.
        ServerState.PlayerData player = Program.State.players[GameManager.Get().myPlayer.id];
        Assert.True(Engine.RunUntil(() => player.scene == sceneID, 300), scene + " did not tell the server (SCENE_CHANGE)");
        (back ?? GameManager.Get().currentScene.OnBack)();
        Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null && SceneManager.GetActiveScene().name == "Scene_Lobby", 300), "no way back from " + scene);
        Engine.RunFrames(5);
    }

    private static void JoinEvent(string name)
    {
        // The device ID comes from the game's own generator, as the game's own JOIN_EVENT would
        // use.
        ClientManager.SendPacket(Packet.Type.JOIN_EVENT, new JoinEvent { name = name, deviceID = AndroidManager.GenerateDeviceUniqueIdentifier(false) });
    }

    private static int Minerals()
    {
        // Reads the client's item list, so it shows what the client has received; no mineral item
        // counts as 0.
        TItem item = GameManager.Get().myPlayer.tplayer.@private.items.FirstOrDefault(i => i.dataID == Constants.ItemID.MINERAL);
        return item == null ? 0 : item.count;
    }

    // The message of the NGUI alert on top, or null.
    private static string AlertMessage()
    {
        // Inactive alerts are skipped so a closed alert's text is not returned.
        Panel_Alert alert = UnityEngine.Object.FindObjectsOfType<Panel_Alert>().LastOrDefault(a => a.gameObject.activeInHierarchy);
        return alert == null ? null : alert.messageLabel.text;
    }

    // The message shown on top, whether an NGUI alert or a uGUI popup.
    private static string Message()
    {
        // A uGUI popup's message comes first; the NGUI alert is used only when GameWorld reports
        // none.
        return GameWorld.PopupMessage() ?? AlertMessage();
    }

    private static string Label(Component owner, string field)
    {
        // Reads a private instance field by name and casts it to UILabel; a missing field or
        // another type throws.
        return ((UILabel)owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner)).text;
    }

    private static bool Shown(Component c)
    {
        return c != null && c.gameObject.activeInHierarchy;
    }

    private static int ClosedPort()
    {
        // Port 0 lets the system pick a free loopback port; stopping the listener right away
        // leaves that port closed.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static void ClearLog()
    {
        lock (Logged)
        {
            Logged.Clear();
        }
    }

    private static void AssertNoException()
    {
        lock (Logged)
        {
            // Only entries prefixed "Exception:" count; errors and other log types do not fail the
            // test.
            string[] exceptions = Logged.Where(l => l.StartsWith(LogType.Exception + ":")).ToArray();
            // All exception entries are joined into the failure message.
            Assert.True(exceptions.Length == 0, string.Join("\n", exceptions));
        }
    }
}
