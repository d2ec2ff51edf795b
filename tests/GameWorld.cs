using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as a player runs it: the server stand-in on free loopback ports in this process, the
// engine stand-in's frames, and the player's clicks on the login screen. Settings point the game at
// the server before any game class reads them.
public static class GameWorld
{
    /// <summary>
    /// Static and picked once, so the server and every test in the process share these ports.
    /// </summary>
    public static readonly int TcpPort = FreePort();
    public static readonly int HttpPort = FreePort();
    /// <summary>
    /// One folder per process, so separate test processes do not share PlayerPrefs.
    /// </summary>
    private static readonly string Home = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    private static bool _serverStarted;

    [ModuleInitializer]
    internal static void Settings()
    {
        // Reading HttpPort here runs GameWorld's static initializers first, so the URL carries the
        // same port the server is given.
        Environment.SetEnvironmentVariable("GAME_HTTP_URL", "http://127.0.0.1:" + HttpPort + "/");
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Home, "playerprefs.json"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Home, "persistent"));
    }

    public static void StartServer()
    {
        if (_serverStarted)
        {
            return;
        }
        // One server per process: later calls return at once, and the accounts it holds carry over
        // between tests.
        _serverStarted = true;
        new Thread(() => Program.Main(new[] { TcpPort.ToString(), HttpPort.ToString() })) { IsBackground = true }.Start();
        // Polls for up to 100 × 50 ms = 5 s, then falls through without failing; a server that
        // never listens shows up as a failed login later.
        for (int i = 0; i < 100 && !Accepts(TcpPort); i++)
        {
            Thread.Sleep(50);
        }
    }

    // A start from Scene_Logo to the ID login panel; a new player (no saved settings) takes the first
    // language and agrees to the terms.
    public static Scene_Login BootToLogin(bool newPlayer)
    {
        StartServer();
        ClientManager.Close();
        Engine.Reset();
        // File.Delete throws DirectoryNotFoundException when the folder is missing, though it does
        // nothing for a missing file, so the folder is made first.
        Directory.CreateDirectory(Home);
        if (newPlayer)
        {
            File.Delete(Path.Combine(Home, "playerprefs.json"));
        }
        Engine.Start("Scene_Logo");
        Engine.RunFrames(1);
        // Ends the logo at once rather than waiting for its animation.
        UnityEngine.Object.FindObjectOfType<Scene_Logo>().OnAnimationEnd();
        // The login choices come up once the game data has loaded.
        Assert.True(Engine.RunUntil(() => Shown("_panelSNSLogin") && !Shown("_panelLoading"), 3000), "the login screen did not come up");
        // A returning player (with prefs kept) may not be shown the language or terms buttons.
        ClickIfShown("_languageButton");
        ClickIfShown("_agreeButton");
        Click("_panelSNSLogin/_idLoginButton");
        Assert.True(Engine.RunUntil(() => Shown("_panelZHLogin"), 30));
        return Scene_Login.Get();
    }

    // A start that logs that account (made when it is new) in through the login screen and ends in the
    // lobby, with the notices closed as a player closes them.
    public static Scene_Lobby LoginToLobby(string userID, string name)
    {
        StartServer();
        lock (Program.State)
        {
            // Made only when new. Its password follows the same "pw-" rule typed below.
            if (Program.State.FindAccount(0, userID) == null)
            {
                Program.State.CreateAccount(0, userID, "pw-" + userID, name, userID + "@example.com", "device");
            }
        }
        // Always as a new player: every lobby login starts with the PlayerPrefs deleted.
        BootToLogin(true);
        Type("_panelZHLogin/_id", userID);
        Type("_panelZHLogin/_password", "pw-" + userID);
        Click("_panelZHLogin/_loginButton");
        // The notice scene is waited for as well, so that it can be closed below.
        Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null && UnityEngine.Object.FindObjectOfType<Scene_Notice>() != null, 3000), "the lobby did not load");
        Engine.RunFrames(10);
        UnityEngine.Object.FindObjectOfType<Scene_Notice>().OnContinue();
        Engine.RunFrames(10);
        return Scene_Lobby.Get();
    }

    // The game logs in, changes to the plaza channel and enters its plaza room from the room list.
    public static Scene_Game EnterPlaza(string userID, string name)
    {
        Scene_Lobby lobby = LoginToLobby(userID, name);
        // The channel change is refused during its cool-down, so the test waits until the
        // cool-down falls below zero.
        Assert.True(Engine.RunUntil(() => ChangeChannelManager.channelMoveCoolTime < 0, 1000));
        lobby.OnClickChannelChangeBtn();
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ChannelCell>().Length >= 3, 300), "no channels listed");
        // Single throws unless exactly one listed channel is the plaza.
        UnityEngine.Object.FindObjectsOfType<ChannelCell>().Single(c => c.server.type == Constants.ChannelType.PLAZA).OnClickCell();
        lobby.changeChannelPannel.OnClickLogin();
        Assert.True(Engine.RunUntil(() => GameManager.Get().channel.type == Constants.ChannelType.PLAZA && Scene_Lobby.Get() != null, 600), "the channel did not change");
        Engine.RunFrames(5);

        long plazaID;
        lock (Program.State)
        {
            plazaID = Program.State.channels.Single(c => c.type == Constants.ChannelType.PLAZA).rooms.Single(r => r.isDefault).id;
        }
        lobby = Scene_Lobby.Get();
        lobby.SendGetRoomsPacket(false);
        // The room list is a non-public field, read through reflection; it is null until the rooms
        // arrive, hence ?. and == true.
        System.Reflection.FieldInfo trooms = typeof(Scene_Lobby).GetField("trooms", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
        Assert.True(Engine.RunUntil(() => (trooms.GetValue(lobby) as System.Collections.Generic.List<sylefen.TRoomStub>)?.Any(r => r.id == plazaID) == true, 300), "the plaza is not listed");
        lobby.onClickRoomCell(plazaID);
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && Scene_Game.Get().player != null, 3000), "the plaza did not load");
        Engine.RunFrames(5);
        return Scene_Game.Get();
    }

    // The player holds the pad that way (in the field's directions: x right, y down) until done() answers true.
    public static void Walk(Vector2 way, Func<bool> done, int maxFrames = 300)
    {
        // The pad reads its touch through a UI camera, which exists only for this walk.
        UICamera.currentCamera = new GameObject("UI Camera").AddComponent<Camera>();
        Input.SetMouseButton(0, true);
        // Up to a quarter screen from the centre, with y flipped: way (1, 0) touches 0.75 × width,
        // half height; way (0, 1) touches half width, 0.25 × height.
        Input.SetTouches(new Touch { position = new Vector2(Screen.width * (0.5f + way.x / 4), Screen.height * (0.5f - way.y / 4)) });
        bool arrived = Engine.RunUntil(done, maxFrames);
        // Let go and cleaned up before the assert, so a failed walk leaves no held button or
        // camera behind.
        Input.SetMouseButton(0, false);
        Input.SetTouches();
        UnityEngine.Object.Destroy(UICamera.currentCamera.gameObject);
        UICamera.currentCamera = null;
        Assert.True(arrived, "the walk did not get there");
    }

    // The player walks to that place of the field a tile at a time (the pad held until it moves, then let go), along y,
    // then along x (or along x first); it stops on the way once done() answers true.
    public static void WalkTo(MovableUnit player, Vector2 to, Func<bool> done, bool xFirst = false)
    {
        // At most 100 steps, each one tile in one direction.
        for (int step = 0; step < 100 && !done() && player.gamePosition != to; step++)
        {
            Vector2 at = player.gamePosition;
            // Along y while y differs, unless xFirst is set and x is not reached yet. For example,
            // from (2, 5) to (4, 1) it goes along y first, or along x when xFirst is set.
            bool alongY = at.y != to.y && (!xFirst || at.x == to.x);
            // The pad is held only until the move starts (60 frames at most); the next line waits
            // out the move.
            Walk(alongY ? new Vector2(0, Math.Sign(to.y - at.y)) : new Vector2(Math.Sign(to.x - at.x), 0), () => player.isMoving, 60);
            Assert.True(Engine.RunUntil(() => !player.isMoving, 60), "the player did not stop");
        }
    }

    public static Transform Find(string path)
    {
        // The scene's root object is the one named after the active scene. First throws when there
        // is none.
        Transform root = UnityEngine.Object.FindObjectsOfType<Transform>()
            .First(t => t.parent == null && t.name == SceneManager.GetActiveScene().name);
        return root.Find(path);
    }

    public static bool Shown(string path)
    {
        Transform t = Find(path);
        return t != null && t.gameObject.activeInHierarchy;
    }

    public static void Click(string path)
    {
        // Invokes the handlers directly, then runs one frame so their effects show.
        Find(path).GetComponent<Button>().onClick.Invoke();
        Engine.RunFrames(1);
    }

    public static void Type(string path, string text)
    {
        // No frame runs, so nothing reacts until the next frame or click.
        Find(path).GetComponent<InputField>().text = text;
    }

    // The message of the one-button popup on top, or null when none is open.
    public static string PopupMessage()
    {
        Popup_OneBtn popup = UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().LastOrDefault(p => p.isOpen);
        return popup == null ? null : popup.transform.Find("_message").GetComponent<Text>().text;
    }

    private static void ClickIfShown(string name)
    {
        // Searches every object by name, not only under the scene root.
        Transform t = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(x => x.name == name && x.gameObject.activeInHierarchy);
        if (t != null)
        {
            t.GetComponent<Button>().onClick.Invoke();
            Engine.RunFrames(1);
        }
    }

    private static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port, which is read back and released.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    private static bool Accepts(int port)
    {
        try
        {
            using (TcpClient c = new TcpClient())
            {
                // A refused connection throws SocketException, which counts as not listening yet.
                // Other exceptions are not caught.
                c.Connect(IPAddress.Loopback, port);
                return true;
            }
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
