/*
 * Plays the start of the game through the real login screen. It signs up with a nickname check,
 * refuses a wrong and an empty password, and logs in to the lobby. Each step types into and clicks
 * named panel fields through GameWorld. Results are polled with Engine.RunUntil as a popup text,
 * the active scene or the server's account, and the login is offered again on the next boot.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start job: Scene_Logo to the lobby through the login screen, the game's own GameClient and
// ClientManager, and the server stand-in.
public class LoginTests
{
    [Fact]
    public void SignUpCreatesTheAccountThatLogsInOnlyWithItsPassword()
    {
        GameWorld.BootToLogin(true);
        GameWorld.Click("_panelZHLogin/_signUpButton");
        GameWorld.Type("_panelZHSignUp/_id", "signup-user");
        GameWorld.Type("_panelZHSignUp/_name", "Hiroshi");
        GameWorld.Type("_panelZHSignUp/_Email", "hiroshi@example.com");
        GameWorld.Type("_panelZHSignUp/_password", "secret1");
        GameWorld.Type("_panelZHSignUp/_confirmPassword", "secret1");
        GameWorld.Click("_panelZHSignUp/_nameCheckButton");
        // Sign-up is pressed only after the screen's nameChecked flag shows the nickname check
        // passed.
        Assert.True(Engine.RunUntil(() => Scene_Login.Get().nameChecked, 3000), "the nickname was not checked");
        GameWorld.Click("_panelZHSignUp/_signUpButton");
        Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == LocalizerUtility.Localized("CreateAccountSuccessNew"), 3000));
        Assert.Equal("Hiroshi", Program.State.FindAccount(0, "signup-user").player.name);

        GameWorld.BootToLogin(true);
        GameWorld.Type("_panelZHLogin/_id", "signup-user");
        GameWorld.Type("_panelZHLogin/_password", "wrong");
        GameWorld.Click("_panelZHLogin/_loginButton");
        // The server's refusal text is shown as it comes.
        Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == "Wrong password.", 3000), "no refusal was shown");
        // Extra frames after the refusal would let any scene change happen, yet the login screen
        // must still be active.
        Engine.RunFrames(30);
        Assert.Equal("Scene_Login", SceneManager.GetActiveScene().name);

        GameWorld.Type("_panelZHLogin/_password", "secret1");
        GameWorld.Click("_panelZHLogin/_loginButton");
        Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer != null
            && GameManager.Get().myPlayer.tplayer.@public.name == "Hiroshi", 3000), "the created player did not log in");
        Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the lobby did not load");
    }

    [Fact]
    public void LoginEndsInTheLobbyShowingTheNicknameAndTheAccountIsOfferedNextTime()
    {
        GameWorld.StartServer();
        if (Program.State.FindAccount(0, "lobby-user") == null)
        {
            Program.State.CreateAccount(0, "lobby-user", "pw123", "Takeshi", "t@example.com", "device");
        }
        GameWorld.BootToLogin(true);

        GameWorld.Type("_panelZHLogin/_id", "lobby-user");
        GameWorld.Type("_panelZHLogin/_password", "");
        GameWorld.Click("_panelZHLogin/_loginButton");
        // The empty password is refused at once, with no wait, so no request had to complete
        // first.
        Assert.Equal(LocalizerUtility.Localized("EmptyFields"), GameWorld.PopupMessage());
        Engine.RunFrames(30);
        Assert.Equal("Scene_Login", SceneManager.GetActiveScene().name);

        GameWorld.Type("_panelZHLogin/_password", "pw123");
        GameWorld.Click("_panelZHLogin/_loginButton");
        Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the lobby did not load");
        Engine.RunFrames(10);
        Assert.Contains("Takeshi", Scene_Lobby.Get().nameLabel.text);

        // Booted with false, the login screen holds the id and password of the last successful
        // login.
        Scene_Login login = GameWorld.BootToLogin(false);
        Assert.Equal("lobby-user", login.id);
        Assert.Equal("pw123", login.pwd);
    }
}
