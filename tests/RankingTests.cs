using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rankings job: Scene_Ranking from the lobby fetches ranking_v5.php (setting GAME_RANKING_URL,
// by default the server stand-in's HTTP port) and lists the server stand-in's players.
public class RankingTests
{
    [Fact]
    public void RankingMenusListTheServersPlayersInOrderOfTheirValues()
    {
        GameWorld.StartServer();
        Player("ranking-a", "RankA", 50, 100);
        Player("ranking-me", "RankMe", 30, 500);
        Player("ranking-b", "RankB", 20, 900);
        GameWorld.LoginToLobby("ranking-me", "RankMe");
        Assert.Empty(Exceptions(() =>
        {
            Scene_Lobby.Get().OnClickRanking();
            // The list fills only after the web fetch returns, so this polls for up to 300 frames
            // until all three of this test's rows are there.
            Assert.True(Engine.RunUntil(() => Ours(Names<RankingCellLevel>()).Count == 3, 300), "the level ranking did not come");
            Assert.Equal(new[] { "RankA", "RankMe", "RankB" }, Ours(Names<RankingCellLevel>()));
            Assert.Equal(new[] { "_rankingCellLevelMyRecord" }, OutsideTheList());

            Scene_Ranking.Get().OnClickMenu((int)Scene_Ranking.Menu.EVENT);
            Assert.True(Engine.RunUntil(() => Ours(Names<RankingCellEvent>()).Count == 3, 300), "the event ranking did not come");
            // Event values put RankB (900) ahead of RankMe (500) and RankA (100), the reverse of
            // the level order. A tab that reused the other tab's rows would fail here.
            Assert.Equal(new[] { "RankB", "RankMe", "RankA" }, Ours(Names<RankingCellEvent>()));
            Assert.Equal(new[] { "_rankingCellEventMyRecord" }, OutsideTheList());

            // The story menus (shown by the login's flags): a tab for each episode the login names.
            Assert.True(GameManager.Get().Defense2Enabled && GameManager.Get().HeroesEnabled && GameManager.Get().SingleStoryEnabled);
            Scene_Ranking.Get().OnClickMenu((int)Scene_Ranking.Menu.DEFENSE2);
            Assert.Equal(new object[] { 909, 919, 931 }, Tabs());
            // The story menus show no own-record row.
            Assert.Empty(OutsideTheList());
            Scene_Ranking.Get().OnClickMenu((int)Scene_Ranking.Menu.HEROES);
            Assert.Equal(new object[] { 941, 949, 961, 971 }, Tabs());
        }));
    }

    [Fact]
    public void AFailedFetchShowsTheGamesErrorAndThrowsNothing()
    {
        GameWorld.LoginToLobby("ranking-closed", "RankClosed");
        Environment.SetEnvironmentVariable("GAME_RANKING_URL", "http://127.0.0.1:" + ClosedPort() + "/ranking_v5.php");
        try
        {
            Assert.Empty(Exceptions(() =>
            {
                Scene_Lobby.Get().OnClickRanking();
                Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == LocalizerUtility.Localized("Scene_Ranking_Web_Failed"), 300), "no error was shown");
                // Extra frames let anything thrown after the popup, while the failure unwinds,
                // still reach the exception log.
                Engine.RunFrames(10);
            }));
            Assert.Empty(Names<RankingCellLevel>());
        }
        finally
        {
            // Resetting in finally puts the default URL back even when an assertion fails.
            Environment.SetEnvironmentVariable("GAME_RANKING_URL", null);
        }
    }

    // The exceptions the game logs while the action runs.
    private static List<string> Exceptions(Action action)
    {
        List<string> exceptions = new List<string>();
        Application.LogCallback log = (message, trace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
        Application.logMessageReceived += log;
        try
        {
            action();
        }
        finally
        {
            // Removing the handler in finally stops it collecting after a failing action.
            Application.logMessageReceived -= log;
        }
        return exceptions;
    }

    // A loopback port nothing listens on.
    private static int ClosedPort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // The port is free again once the listener stops, so the fetch meets a closed port and
        // fails.
        listener.Stop();
        return port;
    }

    // An account of the server stand-in with that level (its exp a little into it) and event value.
    private static void Player(string userID, string name, int level, int eventValue)
    {
        lock (Program.State)
        {
            // An existing account is reused and its values overwritten, so a second run against
            // the same server state creates no duplicate.
            ServerState.Account account = Program.State.FindAccount(0, userID)
                ?? Program.State.CreateAccount(0, userID, "pw-" + userID, name, userID + "@example.com", "device");
            account.player.level = level;
            // Ten exp past the level's threshold keeps the account inside its level rather than on
            // the boundary.
            account.player.exp = ServerState.ExpForLevel(level) + 10;
            account.player.eventValue = eventValue;
        }
    }

    // This test's players among the rows' names ("Lv.30 RankMe"), in the rows' order.
    private static List<string> Ours(List<string> names)
    {
        string[] ours = { "RankA", "RankMe", "RankB" };
        // A row's name may carry a level prefix ("Lv.30 RankMe" ends with " RankMe") or be the
        // bare name. Rows of other accounts on the shared server map to null and are dropped.
        return names.Select(n => ours.FirstOrDefault(o => n.EndsWith(" " + o) || n == o)).Where(o => o != null).ToList();
    }

    // The rows shown outside the ranking list (the tab's own record), by name: no row template.
    private static List<string> OutsideTheList()
    {
        FreeWidthGridLayout layout = UnityEngine.Object.FindObjectOfType<FreeWidthGridLayout>();
        return UnityEngine.Object.FindObjectsOfType<RankingCellBase>().Where(c => c.gameObject.activeInHierarchy && c.transform.parent != layout.transform)
            .Select(c => c.name).ToList();
    }

    // The story menu's episode tabs (their map IDs), left first.
    private static List<object> Tabs()
    {
        // Only episode tabs carry an int resource. Sorting by name gives the left-to-right order.
        return UnityEngine.Object.FindObjectsOfType<TabComponent>().Where(t => t.gameObject.activeInHierarchy && t.resource is int)
            .OrderBy(t => t.name).Select(t => t.resource).ToList();
    }

    // The names shown in the ranking list's rows of that kind, top first.
    private static List<string> Names<T>() where T : RankingCellBase
    {
        FreeWidthGridLayout layout = UnityEngine.Object.FindObjectOfType<FreeWidthGridLayout>();
        List<string> names = new List<string>();
        if (layout == null)
        {
            return names;
        }
        foreach (Transform row in layout.transform)
        {
            // activeSelf skips hidden rows, and the component check keeps only the asked kind of
            // cell.
            if (row.gameObject.activeSelf && row.GetComponent<T>() != null)
            {
                names.Add(row.Find("_name").GetComponent<Text>().text);
            }
        }
        return names;
    }
}
