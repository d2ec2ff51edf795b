/*
 * Drives the game's chat and settings screens by calling the handlers that a player's clicks would
 * reach, while TestClient connections play the other players against the server running in this
 * process. Each test logs in through GameWorld and acts on the UI. It then polls with
 * Engine.RunUntil until a condition holds or its limit runs out, and asserts on what a TestClient
 * received or what Program.State recorded. Small helpers find UI pieces by their child names or
 * open scenes. Settings such as sound toggles and PlayerPrefs outlive a test, so the tests that
 * change them set them back at the end.
 */
using System;
using System.Linq;
using sylefen;
using UnityEngine;
using Xunit;

// Chat, whisper block, reports and the settings scene, from the live lobby against the server stand-in;
// the second player is a TestClient.
public class ChatTests
{
    /// <summary>
    /// Looked up again on each access rather than kept in a field, so it follows whatever
    /// ChattingManager.Get() returns after a relogin or scene load.
    /// </summary>
    private static ChattingManager Chat
    {
        get { return ChattingManager.Get(); }
    }

    // Types into one of the chat's inputs (a blank child named after its field) as a player types.
    private static void TypeChat(string field, string text)
    {
        // Setting the input's value replaces keystrokes; the caller then calls the matching submit
        // handler, which reads this value.
        Chat.transform.Find(field).GetComponent<UIInput>().value = text;
    }

    // Whether a line of the chat window (or its one-line view) shows that text.
    private static bool ChatShows(string text)
    {
        // Both the window's table and the _lastChat label are searched, so a line counts whether
        // it landed in the full window or only the one-line view; Contains is used because shown
        // lines carry a speaker prefix and markup around the text.
        return Chat.ingameChatDefault.table.GetComponentsInChildren<UILabel>().Any(l => l.text.Contains(text))
            || Chat.transform.Find("_lastChat").GetComponent<UILabel>().text.Contains(text);
    }

    // The click on the chat's mode button that shows that mode.
    private static void SelectMode(ChattingManager.Type type)
    {
        // Matches the button by its label against ChattingManager.GetTypeText, so the label text
        // must be unique among mode buttons; First throws when nothing matches, which fails the
        // test.
        UnityEngine.Object.FindObjectsOfType<ChattingModeSelectButton>()
            .First(b => b.transform.Find("_label").GetComponent<UILabel>().text == ChattingManager.GetTypeText(type))
            .OnSelectBtn();
    }

    [Fact]
    public void TwoPlayersSeeEachOthersChatAndWhispers()
    {
        GameWorld.LoginToLobby("chat-ann", "ChatAnn");
        using (TestClient bob = TestClient.Login("chat-bob", "pw-bob", "ChatBob"))
        {
            // Ann's line in the lobby channel reaches Bob; Bob's reaches Ann's chat.
            Assert.Equal(ChattingManager.Type.Room, Chat.chattingMode);
            TypeChat("_input", "hello from Ann");
            Chat.OnSubmitChatting();
            // The predicate skips any other SAY packets Bob receives until the one with exactly
            // this text arrives.
            Say got = bob.WaitFor<Say>(Packet.Type.SAY, s => s.text == "hello from Ann");
            Assert.Equal("ChatAnn", got.unitName);

            Say line = new Say();
            line.type = (int)ChattingManager.Type.Room;
            line.text = "hi Ann, Bob here";
            bob.Send(Packet.Type.SAY, line);
            Assert.True(Engine.RunUntil(() => ChatShows("hi Ann, Bob here"), 300), "Bob's line did not show");
            // The last entry of chatObjects carries Bob's name, so the incoming line is stored
            // under its sender as well as drawn.
            Assert.Equal("ChatBob", GameManager.Get().chatObjects.ToList().Last().Name);

            // A whisper reaches the named player only; one to nobody gets the server's refusal. (The chat
            // takes no whisper in the game's first 3 seconds: ChattingManager.SendWhisper.)
            Engine.RunUntil(() => Time.time > 3.5f, 200);
            // Whisper mode must be selected before typing, because the whisper inputs are separate
            // children (_inputWhisperNick, _inputWhisper) from the room chat's _input.
            SelectMode(ChattingManager.Type.Whisper);
            TypeChat("_inputWhisperNick", "ChatBob");
            TypeChat("_inputWhisper", "psst Bob");
            Chat.OnSubmitWhisper();
            // Bob receives the text with a "From ChatAnn: " prefix, while Ann's own window shows
            // the "To ChatBob: " form checked next.
            Assert.Equal("From ChatAnn: psst Bob", bob.WaitFor<Say>(Packet.Type.SAY, s => s.type == 5).text);
            Assert.True(Engine.RunUntil(() => ChatShows("To ChatBob: psst Bob"), 300));

            TypeChat("_inputWhisperNick", "Nobody");
            TypeChat("_inputWhisper", "anyone there?");
            Chat.OnSubmitWhisper();
            // The refusal for an unknown name arrives as a chat line that names the missing
            // player, not as an alert.
            Assert.True(Engine.RunUntil(() => ChatShows("No player named Nobody is online."), 300), "no refusal");
        }
    }

    [Fact]
    public void ClanChatReachesTheClanOnly()
    {
        // The server must be running before Program.State is touched, because the account has to
        // exist and be changed before the game logs in with it.
        GameWorld.StartServer();
        lock (Program.State)
        {
            // Created only when absent, so a rerun in the same process reuses the account; the
            // level below is set on every run.
            if (Program.State.FindAccount(0, "chat-owl") == null)
            {
                Program.State.CreateAccount(0, "chat-owl", "pw-chat-owl", "ChatOwl", "chat-owl@example.com", "device");
            }
            Program.State.FindAccount(0, "chat-owl").player.level = 3;     // old enough to join a clan
        }
        GameWorld.LoginToLobby("chat-owl", "ChatOwl");
        using (TestClient chief = TestClient.Login("chat-chief", "pw-chief", "ChatChief"))
        using (TestClient stranger = TestClient.Login("chat-stranger", "pw-stranger", "ChatStranger"))
        {
            // The chief's clan invites the player, who says yes to the alert.
            chief.Send(Packet.Type.CREATE_CLAN, new CreateClan { name = "Chat Owls" });
            Assert.Equal(0, chief.WaitFor<CreateClanResult>(Packet.Type.CREATE_CLAN_RESULT).status);
            chief.Send(Packet.Type.INVITE_CLAN, new InviteClan { userName = "ChatOwl" });
            // Alert matches only an enabled panel with exactly this text, so the invitation
            // wording must match word for word.
            Assert.True(Engine.RunUntil(() => Alert("ChatChief invites you to the clan Chat Owls.") != null, 300), "no invitation");
            Alert("ChatChief invites you to the clan Chat Owls.").onOK();
            // Membership is read from the server's record rather than the UI: clanID turns nonzero
            // once the server has applied the acceptance.
            Assert.True(Engine.RunUntil(() => Program.State.FindAccount(0, "chat-owl").player.clanID != 0, 300), "not in the clan");

            SelectMode(ChattingManager.Type.Clan);
            TypeChat("_input", "owls unite");
            Chat.OnSubmitChatting();
            // The chief receives the line with the clan type, which shows the mode choice
            // travelled with the text.
            Assert.Equal((int)ChattingManager.Type.Clan, chief.WaitFor<Say>(Packet.Type.SAY, s => s.text == "owls unite").type);
            chief.Send(Packet.Type.SAY, new Say { type = (int)ChattingManager.Type.Clan, text = "hoot" });
            Assert.True(Engine.RunUntil(() => ChatShows("hoot"), 300), "the chief's line did not show");
            // Checked last, after lines have gone both ways, so a clan line wrongly sent to the
            // stranger has had time to arrive.
            Assert.False(stranger.Got(Packet.Type.SAY));
        }
    }

    [Fact]
    public void MegaphoneCostsGasAndIsRefusedForWantOfIt()
    {
        GameWorld.StartServer();
        lock (Program.State)
        {
            if (Program.State.FindAccount(0, "chat-mega") == null)
            {
                Program.State.CreateAccount(0, "chat-mega", "pw-chat-mega", "ChatMega", "chat-mega@example.com", "device");
            }
            Program.State.FindAccount(0, "chat-mega").player.cashMoney = 5;      // one megaphone (GameData MegaPhonePrice)
        }
        GameWorld.LoginToLobby("chat-mega", "ChatMega");
        using (TestClient listener = TestClient.Login("chat-ear", "pw-ear", "ChatEar"))
        {
            SelectMode(ChattingManager.Type.Megaphone);
            // Entering megaphone mode shows the remaining gas, with 5 put into the localized
            // Chatting_Megaphone_LeftGas text.
            Assert.True(ChatShows(string.Format(LocalizerUtility.Localized("Chatting_Megaphone_LeftGas"), 5)));
            TypeChat("_input", "big news");
            Chat.OnSubmitChatting();
            // Submitting opens the _megaphoneWarnAlert confirmation; the line only goes out once
            // OnClickUse is pressed.
            Chat.transform.Find("_megaphoneWarnAlert").GetComponent<Panel_MegaphoneAlert>().OnClickUse();
            Assert.Equal(3, listener.WaitFor<Say>(Packet.Type.SAY, s => s.text == "big news").type);
            // With all 5 gas spent on one megaphone, the input's placeholder turns to the NeedGas
            // text and the client's own cash count reads 0.
            Assert.True(Engine.RunUntil(() => Chat.input.defaultText == LocalizerUtility.Localized("Chatting_Megaphone_NeedGas"), 300), "NeedGas not shown");
            Assert.Equal(0, GameManager.Get().myPlayer.tplayer.@private.cashMoney);

            TypeChat("_input", "more news");
            Chat.OnSubmitChatting();
            Chat.transform.Find("_megaphoneWarnAlert").GetComponent<Panel_MegaphoneAlert>().OnClickUse();
            // The second attempt ends in a "Not enough gas" line; the listener gets nothing more
            // and the server's count stays at 0.
            Assert.True(Engine.RunUntil(() => ChatShows("Not enough gas"), 300), "no refusal");
            Assert.False(listener.Got(Packet.Type.SAY));
            Assert.Equal(0, Program.State.FindAccount(0, "chat-mega").player.cashMoney);
        }
    }

    // The alert on top that shows that message, or null.
    private static Panel_Alert Alert(string message)
    {
        // Requires an enabled panel and an exact text match, so closed alerts with the same
        // message are skipped; null means none yet, which the RunUntil conditions rely on.
        return UnityEngine.Object.FindObjectsOfType<Panel_Alert>().LastOrDefault(a => a.enabled && a.messageLabel.text == message);
    }

    [Fact]
    public void ChatLineAndRoomAreReportedOnce()
    {
        // The lobby is kept for its reportPanel, which the report steps drive directly.
        Scene_Lobby lobby = GameWorld.LoginToLobby("chat-judge", "ChatJudge");
        using (TestClient rude = TestClient.Login("chat-rude", "pw-rude", "ChatRude"))
        {
            Say line = new Say();
            line.type = (int)ChattingManager.Type.Room;
            line.text = "rude words";
            rude.Send(Packet.Type.SAY, line);
            Assert.True(Engine.RunUntil(() => ChatShows("rude words"), 300));

            // The stand-in's scene holds its panels open: the report panel is closed first.
            lobby.reportPanel.OnClickCancel();
            // The chat report takes ChatRude as its target from the chat, as the check on
            // chatReports below shows; OK first asks for agreement.
            lobby.reportPanel.ShowChatReport();
            lobby.reportPanel.OnClickOk();
            Alert(LocalizerUtility.Localized("Report_Agreement")).onOK();
            Assert.True(Engine.RunUntil(() => Alert(LocalizerUtility.Localized("Report_Success")) != null, 300), "chat report not answered");
            Assert.Equal(rude.playerID, Program.State.chatReports.Last().reportedID);
            // Closing this Report_Success alert matters: otherwise the later wait for
            // Report_Success would find this alert at once instead of the room report's answer.
            Alert(LocalizerUtility.Localized("Report_Success")).onClickConfirm();

            // The rude player's room, as its room cell hands it to the report panel.
            rude.Send(Packet.Type.CREATE_ROOM, new CreateRoom { mode = 2, name = "Rude room", playerLimit = 8 });
            long roomID = rude.WaitFor<CreateRoomResult>(Packet.Type.CREATE_ROOM_RESULT).roomID;
            // The room's id comes from the server's CreateRoomResult, so the report names a room
            // that really exists.
            lobby.reportPanel.SetRoomInfo(roomID, "Rude room", "ChatRude");
            lobby.reportPanel.ShowRoomReport();
            lobby.reportPanel.OnClickOk();
            Alert(LocalizerUtility.Localized("Report_Room_Agreement")).onOK();
            // Waits for both the client's success alert and the server's stored room report, since
            // either can come first.
            Assert.True(Engine.RunUntil(() => Alert(LocalizerUtility.Localized("Report_Success")) != null
                && Program.State.roomReports.Any(r => r.roomID == roomID), 300), "room report not answered");
            // Asserted without waiting, so the Report_Already refusal for the same room is decided
            // in the client from the report already made.
            lobby.reportPanel.ShowRoomReport();
            Assert.NotNull(Alert(LocalizerUtility.Localized("Report_Already")));
        }
    }

    // Opens the settings scene from the lobby's settings button.
    private static Scene_Setting OpenSettings()
    {
        Scene_Lobby.Get().onClickSetting();
        // Waits for the scene to exist, then runs 5 more frames so it finishes starting up before
        // its handlers are called.
        Assert.True(Engine.RunUntil(() => Scene_Setting.Get() != null, 600), "the settings scene did not load");
        Engine.RunFrames(5);
        return Scene_Setting.Get();
    }

    // The rows of the whisper block list: name and level as they show.
    private static string[] BlockRows(Scene_Setting setting)
    {
        // Each row reads as name, a space and level, e.g. "ChatPest Lv.1", in the order
        // GetComponentsInChildren returns the cells.
        return setting.whisperBlockScrollView.GetComponentsInChildren<WhisperBlockCell>()
            .Select(c => c.transform.Find("_name").GetComponent<UILabel>().text + " " + c.transform.Find("_level").GetComponent<UILabel>().text)
            .ToArray();
    }

    [Fact]
    public void BlockedPlayersWhispersDoNotArrive()
    {
        GameWorld.LoginToLobby("chat-quiet", "ChatQuiet");
        using (TestClient pest = TestClient.Login("chat-pest", "pw-pest", "ChatPest"))
        {
            Scene_Setting setting = OpenSettings();
            setting.OnClickWhisperBlock();
            Assert.Empty(BlockRows(setting));
            setting.OnBlockByNickName();
            // The last Panel_Input_Alert found is taken as the one OnBlockByNickName just opened.
            Panel_Input_Alert input = UnityEngine.Object.FindObjectsOfType<Panel_Input_Alert>().Last();
            input.text = "ChatPest";
            input.onOK();
            // The row appears only after the server answers the block, hence the wait rather than
            // an immediate check.
            Assert.True(Engine.RunUntil(() => BlockRows(setting).Length == 1, 300), "the block was not answered");
            Assert.Equal("ChatPest Lv.1", BlockRows(setting)[0]);

            Say whisper = new Say();
            whisper.type = (int)ChattingManager.Type.Whisper;
            whisper.targetName = "ChatQuiet";
            whisper.text = "hey";
            pest.Send(Packet.Type.SAY, whisper);
            // The server answers the blocked sender with a refusal naming the blocker, and nothing
            // containing "hey" reaches the blocker's chatObjects.
            Assert.Equal("ChatQuiet does not accept your whispers.", pest.WaitFor<Say>(Packet.Type.SAY).text);
            Assert.DoesNotContain(GameManager.Get().chatObjects.ToList(), c => c.Text.Contains("hey"));

            // The block-any option goes to the server when the panel closes.
            setting.OnBlockAnyWhisperOn();
            // Closing the panel is what sends the option, so each toggle is followed by a close
            // and a wait on the server's flag.
            setting.OnClickWhisperBlockClose();
            Assert.True(Engine.RunUntil(() => Program.State.FindAccount(0, "chat-quiet").player.whisperOptionFlag == WhisperBlockManager.Option.ANY, 300));
            // Set back to 0 so the account does not refuse every whisper later in the test.
            setting.OnBlockAnyWhisperOff();
            setting.OnClickWhisperBlockClose();
            Assert.True(Engine.RunUntil(() => Program.State.FindAccount(0, "chat-quiet").player.whisperOptionFlag == 0, 300));

            // The list comes back with the next login (LoadOptions), and a row's remove button unblocks.
            GameWorld.LoginToLobby("chat-quiet", "ChatQuiet");
            // Opened again because the relogin left the earlier settings scene behind; the list
            // now comes from the server.
            setting = OpenSettings();
            setting.OnClickWhisperBlock();
            Assert.Equal(new[] { "ChatPest Lv.1" }, BlockRows(setting));
            setting.whisperBlockScrollView.GetComponentInChildren<WhisperBlockCell>().OnRemoveButton();
            Assert.True(Engine.RunUntil(() => BlockRows(setting).Length == 0, 300), "the unblock was not answered");
            // The same Say object is sent again; now the sender gets the "To" echo instead of the
            // refusal, and the line reaches the receiver's chatObjects.
            pest.Send(Packet.Type.SAY, whisper);
            Assert.Equal("To ChatQuiet: hey", pest.WaitFor<Say>(Packet.Type.SAY).text);
            Assert.True(Engine.RunUntil(() => GameManager.Get().chatObjects.ToList().Any(c => c.Text == "From ChatPest: hey"), 300));
        }
    }

    // The next start of the game with the settings kept (PlayerPrefs), logged in again through the
    // login screen as the player does, and the notices closed.
    private static void StartAgain(string userID)
    {
        GameWorld.BootToLogin(false);
        GameWorld.Type("_panelZHLogin/_id", userID);
        GameWorld.Type("_panelZHLogin/_password", "pw-" + userID);
        GameWorld.Click("_panelZHLogin/_loginButton");
        // The notices scene is awaited with the lobby because it shows after login and must be
        // closed before the lobby is used.
        Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null && UnityEngine.Object.FindObjectOfType<Scene_Notice>() != null, 3000), "the lobby did not load");
        Engine.RunFrames(10);
        UnityEngine.Object.FindObjectOfType<Scene_Notice>().OnContinue();
        Engine.RunFrames(10);
    }

    [Fact]
    public void SoundTogglesAndControllerLayoutAreKeptForTheNextStart()
    {
        GameWorld.LoginToLobby("chat-pad", "ChatPad");
        Scene_Setting setting = OpenSettings();
        // The value only takes effect through ReleaseBgmSlider, as when letting go of the handle,
        // which is why both calls are made.
        setting.transform.Find("_bgmSlider").GetComponent<UISlider>().value = 0.4f;
        setting.ReleaseBgmSlider();
        setting.OnFxMute();
        setting.OnHitEffectOff();
        setting.OnKeyboardChatOn();
        Assert.Equal(0.4f, GameManager.Get().bgmVolume, 3);
        Assert.False(GameManager.Get().fxEnabled);
        // The fx mute button shows the mute by switching to the "btn_sound_p" sprite.
        Assert.Equal("btn_sound_p", setting.transform.Find("_fxMuteBtn").GetComponent<UISprite>().spriteName);
        Assert.False(GameManager.Get().UseHitEffect);
        Assert.True(GameManager.Get().KeyboardChat);

        // The player drags the stick, enlarges the first skill button and confirms.
        setting.OnClickControllerSetting();
        Panel_ControllerSetting pad = setting.panel_controllerSetting;
        // The stick is moved by setting its position; OnReleaseController then records that
        // position as the player's layout.
        pad.go[0].transform.localPosition = new Vector3(200f, 160f, 0f);
        pad.OnReleaseController();
        pad.OnEnlargeSkill0();
        // Confirm saves the layout, and the frames run afterwards let the save finish before the
        // restart.
        pad.OnClickConfirm();
        Engine.RunFrames(5);

        StartAgain("chat-pad");
        setting = OpenSettings();
        setting.OnClickControllerSetting();
        pad = setting.panel_controllerSetting;
        // Assert.Equal goes through Vector3.Equals, which compares components exactly rather than
        // with the tolerant ==, so the saved position must come back as the same floats.
        Assert.Equal(new Vector3(200f, 160f, 0f), pad.go[0].transform.localPosition);
        Assert.Equal(1.4f, pad.sprite[1].transform.localScale.x, 3);
        // The third control was never moved, so it must still sit at its default position after
        // the restart.
        Assert.Equal(Panel_ControllerSetting.posDefault[2], pad.go[2].transform.localPosition);

        // The game's settings live on in this process: back as they were for the other tests.
        setting.OnFxMute();
        setting.OnHitEffectOn();
        setting.OnKeyboardChatOff();
    }

    [Fact]
    public void ChatMacrosAreSavedWithoutBadWordsInTheOwnedSlots()
    {
        GameWorld.LoginToLobby("chat-macro", "ChatMacro");
        Scene_Setting setting = OpenSettings();
        setting.OnClickMacroSetting();
        // The slot name and the first line are typed into the macro inputs before saving.
        setting.chatMacroSlotName.value = "Greetings";
        setting.chatMacros[0].value = "good game";
        setting.OnClickSaveMacro();
        // MacroManager holds the new macro straight after OnClickSaveMacro, with no server round
        // trip waited on.
        Assert.Equal("Greetings", MacroManager.get().GetMacroName(0));
        Assert.Equal("good game", MacroManager.get().GetMacroStrings(0)[0]);

        setting.OnClickMacroSetting();
        // A bad word in the second line of slot 0 makes the save fail with a ContainBadword alert,
        // and that line is not kept.
        setting.chatMacros[1].value = "you shit";
        setting.OnClickSaveMacro();
        Assert.NotNull(Alert(LocalizerUtility.Localized("ContainBadword")));
        Assert.NotEqual("you shit", MacroManager.get().GetMacroStrings(0)[1]);

        // One slot is owned (chatMacroSlotLevel 0): the next one must be bought.
        setting.OnClickNextMacroSlot();
        Assert.NotNull(Alert(LocalizerUtility.Localized("NeedBuySlot")));
    }

    [Fact]
    public void PrivacyTogglesAreKeptByTheServer()
    {
        GameWorld.LoginToLobby("chat-private", "ChatPrivate");
        Scene_Setting setting = OpenSettings();
        setting.OnInvitePushOff();
        setting.OnFriendRequestAllowOff();
        // The server's own PlayerData object is read on each poll, so the wait sees the options as
        // soon as the server applies them.
        ServerState.PlayerData me = Program.State.FindAccount(0, "chat-private").player;
        Assert.True(Engine.RunUntil(() => me.refuseInviteRoom && me.refuseAddFriend, 300), "the server did not keep the options");
        // The invite push button's Value reads false once invites are turned off.
        Assert.False(setting.invitePushButton.Value);

        // The friends area's add-friend answer honours the option.
        using (TestClient asker = TestClient.Login("chat-asker", "pw-asker", "ChatAsker"))
        {
            asker.Send(Packet.Type.ADD_FRIEND, new AddFriend { name = "ChatPrivate" });
            // While friend requests are refused, the server's answer carries this message naming
            // the player.
            Assert.Equal("ChatPrivate does not accept friend requests.", asker.WaitFor<AddFriendResult>(Packet.Type.ADD_FRIEND_RESULT).message);
            setting.OnFriendRequestAllowOn();
            Assert.True(Engine.RunUntil(() => !me.refuseAddFriend, 300));
            asker.Send(Packet.Type.ADD_FRIEND, new AddFriend { name = "ChatPrivate" });
            // Once requests are allowed again, the same request succeeds with status 0.
            Assert.Equal(0, asker.WaitFor<AddFriendResult>(Packet.Type.ADD_FRIEND_RESULT).status);
        }
        // Only friend requests were turned back on; room invites are still refused until the line
        // below sets them back for the other tests.
        Assert.True(me.refuseInviteRoom);
        setting.OnInvitePushOn();
    }

    // The login screen came up and is done connecting (as GameWorld.BootToLogin waits for it).
    private static void AtTheLogin()
    {
        Assert.True(Engine.RunUntil(() => Scene_Login.Get() != null, 600), "no way to the login");
        // Done means the SNS login panel shows and the loading panel is gone, within a larger
        // limit than for the scene to appear.
        Assert.True(Engine.RunUntil(() => GameWorld.Shown("_panelSNSLogin") && !GameWorld.Shown("_panelLoading"), 3000), "the login screen did not come up");
    }

    [Fact]
    public void HighEndAsksForARestartThatGoesToTheLogin()
    {
        GameWorld.LoginToLobby("chat-highend", "ChatHighEnd");
        // Turning high-end off first makes OnHighEndOn a real change, which is what brings up the
        // SetHighEndAlert question.
        GameManager.Get().HighEnd = false;      // a player who had turned the high-end graphics off
        Scene_Setting setting = OpenSettings();
        setting.OnHighEndOn();
        // Agreeing sets HighEnd at once; the SetRestart alert that follows sends the game back to
        // the login.
        Alert(LocalizerUtility.Localized("SetHighEndAlert")).onOK();
        Assert.True(GameManager.Get().HighEnd);
        Alert(LocalizerUtility.Localized("SetRestart")).onOK();
        AtTheLogin();
    }

    [Fact]
    public void PurchaseRestoreFindsNothingToRestore()
    {
        GameWorld.LoginToLobby("chat-restore", "ChatRestore");
        OpenSettings().OnClickPurchaseRestoreButton();
        Assert.True(Engine.RunUntil(() => Alert(LocalizerUtility.Localized("PurchaseRestore_Nothing")) != null, 300));
    }

    [Fact]
    public void LinksOnlyLogAndLogOutGoesToTheLogin()
    {
        GameWorld.LoginToLobby("chat-leave", "ChatLeave");
        Scene_Setting setting = OpenSettings();
        System.IO.TextWriter console = Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        // Console output is captured so each Application.OpenURL log line can be counted; the
        // finally block restores it even when a handler throws.
        Console.SetOut(log);
        try
        {
            setting.OnClickCafe();
            setting.OnClickEmail();
            setting.OpenEmailLink();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Split gives one more piece than there are matches: three logged links give four pieces,
        // so the count is 3.
        Assert.Equal(3, log.ToString().Split("Application.OpenURL: ").Length - 1);

        // Each press first closes a panel left open (the stand-in's scene holds its panels open).
        for (int i = 0; i < 10 && UnityEngine.Object.FindObjectOfType<Panel_Exit_Alert>() == null; i++)
        {
            // At most 10 presses of 10 frames each; the loop stops as soon as a Panel_Exit_Alert
            // exists.
            setting.OnClickToLogin();
            Engine.RunFrames(10);
        }
        UnityEngine.Object.FindObjectOfType<Panel_Exit_Alert>().onClickLogout();
        // The closed connection is told (SocketDisconnected); its OK goes to the login.
        Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == LocalizerUtility.Localized("SocketDisconnected"), 300));
        // The popup's OK is pressed on the last open Popup_OneBtn, which leads to the login.
        UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().Last(p => p.isOpen).OnClickButton();
        AtTheLogin();
    }

    // The game logs in and makes a room as a player does; the server's id of the room.
    private static long CreateRoom(string userID, string name)
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby(userID, name);
        lobby.OnClickCreateRoom();
        // SetCreateMode(0) returns whether that mode could be chosen; it must be true before the
        // room is named and posted.
        Assert.True(lobby.SetCreateMode(0));
        lobby.createNameLabel.value = name + "'s room";
        lobby.OnPostCreateRoom();
        // The alert that opens after OnPostCreateRoom is answered with cancel; the room is still
        // made, as the wait below shows.
        UnityEngine.Object.FindObjectsOfType<Panel_Alert>().Last(a => a.gameObject.activeInHierarchy && a.messageLabel.text != "").onCancel();
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null, 3000), "the waiting room did not load");
        Engine.RunFrames(5);
        // The room's id comes from the server's record of the player, found by the id the client
        // holds.
        return Program.State.players[GameManager.Get().myPlayer.id].roomID;
    }

    [Fact]
    public void RoomChatReachesThePlayersOfTheRoomOnly()
    {
        // The game makes a room; a second player joins it on the game port.
        long roomID = CreateRoom("chat-host", "ChatHost");

        using (TestClient outside = TestClient.Login("chat-outside", "pw-outside", "ChatOutside"))
        using (TestClient guest = TestClient.Login("chat-guest", "pw-guest", "ChatGuest"))
        {
            guest.Send(Packet.Type.JOIN_ROOM, new JoinRoom { roomID = roomID });
            JoinRoomResult joined = guest.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT);
            // TestClient's non-public constructor takes the game port from JoinRoomResult, so it
            // is called through reflection to open the second connection.
            using (TestClient guestGame = (TestClient)Activator.CreateInstance(typeof(TestClient),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { joined.port }, null))
            {
                // The game port accepts the guest only with the room id and the token that the
                // lobby gave in JoinRoomResult.
                guestGame.Send(Packet.Type.LOGIN_GAME, new LoginGame { playerID = guest.playerID, roomID = roomID, token = joined.token });
                Assert.Equal(0, guestGame.WaitFor<JoinRoomResult>(Packet.Type.JOIN_ROOM_RESULT).status);

                Assert.Equal(ChattingManager.Type.Room, Chat.chattingMode);
                TypeChat("_input", "ready?");
                Chat.OnSubmitChatting();
                Say got = guestGame.WaitFor<Say>(Packet.Type.SAY, s => s.text == "ready?");
                // The received line carries the host's player id as its unitID.
                Assert.Equal(GameManager.Get().myPlayer.id, got.unitID);

                guestGame.Send(Packet.Type.SAY, new Say { type = (int)ChattingManager.Type.Room, text = "ready!" });
                // The waiting room hides its chat window while the stand-in's blank panels (npc dialog, plaza
                // panels) count as open: the line is in the window's table all the same.
                Assert.True(Engine.RunUntil(() => Chat.ingameChatDefault.table.GetComponentsInChildren<UILabel>(true)
                    .Any(l => l.text.Contains("ChatGuest[/b][/i][/u][/s][/sup]: ready!")), 300), "the guest's line did not show");
                // Neither the outsider nor the guest's lobby connection gets the room line; it
                // reaches only the game connection.
                Assert.False(outside.Got(Packet.Type.SAY));
                Assert.False(guest.Got(Packet.Type.SAY));
            }
        }
    }

    [Fact]
    public void InGameSettingsPanelShowsThePlayerAndKeepsSoundAndLayout()
    {
        CreateRoom("chat-ingame", "ChatInGame");
        Scene_Game.Get().OpenSetting();
        Panel_Setting panel = Panel_Setting.Get();
        Assert.Equal("ChatInGame", panel.transform.Find("_nick").GetComponent<UILabel>().text);
        // A fresh account shows 0 gas in the in-game panel.
        Assert.Equal("0", panel.transform.Find("_gas").GetComponent<UILabel>().text);

        // Compared with the value before the click, so the check holds whichever way the earlier
        // tests left the music.
        bool bgm = GameManager.Get().bgmEnabled;
        panel.OnBgmMute();
        Assert.Equal(!bgm, GameManager.Get().bgmEnabled);
        panel.OnClickControllerSetting();
        panel.panel_controllerSetting.OnReduceController();
        panel.panel_controllerSetting.OnClickConfirm();
        // One OnReduceController step lowers the first control's scale by 0.1 from its default,
        // and confirming stores that value in PlayerPrefs under its key.
        Assert.Equal(Panel_ControllerSetting.scaleDefault[0] - 0.1f, PlayerPrefs.GetFloat(Panel_ControllerSetting.keyScale[0]), 3);

        panel.OnClickPurchaseRestoreButton();
        Assert.True(Engine.RunUntil(() => Alert(LocalizerUtility.Localized("PurchaseRestore_Nothing")) != null, 300));
        // OnBack returns true when it has closed the panel, after which isOpen is false.
        Assert.True(panel.OnBack());
        Assert.False(panel.isOpen);
    }
}
