/*
 * Exercises the lobby features that deliver items and messages: the post box, the forced rename,
 * coupon and anniversary codes, and the lobby events. Tests seed server state under a lock on
 * Program.State, log in through GameWorld.LoginToLobby and sometimes keep a second TestClient
 * account alongside. Results are checked on both sides: the client's player and labels, and the
 * server's PlayerData. Helpers find visible post box cells and popups of an exact type. They also
 * gather alert texts from both NGUI alerts and open uGUI one-button popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The post box, the forced rename, coupons and the lobby events, from the live lobby against the
// server stand-in.
public class MailTests
{
    [Fact]
    public void PostBoxGivesEachWelcomePostAndOpensItsPopup()
    {
        // The second account logs in first and stays for the whole test; its name is expected in
        // the confession post, and the using block disposes it afterwards.
        using (TestClient suitor = TestClient.Login("mail-suitor", "pw-suitor", "MailSuitor"))
        {
            Scene_Lobby lobby = GameWorld.LoginToLobby("mail-post", "MailPost");
            // The server's copy of the player, for checking offers and posts after the client
            // acts.
            ServerState.PlayerData me = Program.State.FindAccount(0, "mail-post").player;
            lobby.OnClickPostbox();
            // Six welcome posts and the video ad row (the player has not watched one yet).
            Assert.True(Engine.RunUntil(() => Cells().Count == 7, 300), "the post box did not fill");

            // The video ad row is the only cell without a post; pressing it yields the ad-failed
            // alert.
            Cells().Single(c => c.post == null).OnGet();
            Assert.Contains(LocalizerUtility.Localized("VideoAdFailed"), Alerts());

            Get(PostBoxCellType.AWESOME_PACK);
            // Both the gacha popup and item 201 are waited for, so the pack must open its popup
            // and leave the item with the player.
            Assert.True(Engine.RunUntil(() => Open<Popup_Gacha>(typeof(Popup_Gacha)) && GameManager.Get().myPlayer.hasValidItem(201), 300), "no awesome pack");
            Get(PostBoxCellType.NAME_TAG);
            Assert.True(Engine.RunUntil(() => Open<Popup_NameTag>(typeof(Popup_NameTag)), 300), "no name tag");
            Get(PostBoxCellType.AWESOME_CUBE);
            Assert.True(Engine.RunUntil(() => Open<Popup_Cube>(typeof(Popup_Cube)), 300), "no cube");
            // The cube post leaves exactly one pending cube offer on the server.
            Assert.Single(me.cubeOffers);

            Get(PostBoxCellType.COUPLE_CONFESSION);
            Panel_Confession_UI confession = UnityEngine.Object.FindObjectsOfType<Panel_Confession_UI>().Single();
            Assert.Contains("MailSuitor", confession.content.text);
            // Invokes the button's onClick as a click would.
            confession.acceptBtn.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Alerts().Contains("You and MailSuitor are now a couple."), 300), "the confession was not answered");
            Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.tplayer.@public.coupleName == "MailSuitor", 300), "not a couple");     // the player's update follows the answer

            int gold = GameManager.Get().myPlayer.tplayer.@private.gameMoney;
            // Get-all takes the remaining plain posts together; afterwards only the video ad row
            // stays visible and the server holds no posts.
            lobby.panelPostbox.OnGetAll();
            Assert.True(Engine.RunUntil(() => Alerts().Contains("You received 500 gold, Mineral x5."), 300), "the plain posts were not received");
            Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.tplayer.@private.gameMoney == gold + 500 && Cells().Count == 1, 300));
            Assert.Empty(me.posts);
        }
    }

    [Fact]
    public void BadNameMustChangeAndATakenNameIsRefused()
    {
        GameWorld.StartServer();
        lock (Program.State)
        {
            ServerState.Account account = Program.State.FindAccount(0, "mail-rename")
                ?? Program.State.CreateAccount(0, "mail-rename", "pw-mail-rename", "MailBadName", "r@example.com", "device");
            // Set on the server before login, so the lobby demands a new name.
            account.player.badName = true;
        }
        Scene_Lobby lobby = GameWorld.LoginToLobby("mail-rename", "MailBadName");

        // The player's own current name counts as taken and is refused.
        EnterName("MailBadName");
        Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == "The nickname MailBadName is already taken.", 300), "the taken name was not refused");
        // The exact type check closes a plain Popup_OneBtn and skips open popups of derived types.
        UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().Last(p => p.isOpen && p.GetType() == typeof(Popup_OneBtn)).OnClickButton();

        EnterName("MailGoodName");
        Popup_TwoBtn confirm = null;
        // The assignment inside the lambda keeps the last open two-button popup found, so it can
        // be confirmed after the wait.
        Assert.True(Engine.RunUntil(() => (confirm = UnityEngine.Object.FindObjectsOfType<Popup_TwoBtn>().LastOrDefault(p => p.isOpen)) != null, 300), "no confirmation");
        confirm.OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => lobby.playerPanel.nameLabel.text.Contains("MailGoodName"), 300), "the name did not change");
        // The top label ends with a space and the new name.
        Assert.True(Engine.RunUntil(() => lobby.nameLabel.text.EndsWith(" MailGoodName"), 300), "the lobby's top label kept the old name");
        // The rename clears the flag both on the server and in the client's GameManager.
        Assert.False(Program.State.FindAccount(0, "mail-rename").player.badName);
        Assert.False(GameManager.Get().BadNameChangeNeeded);
    }

    [Fact]
    public void CouponAndAnniversaryPasswordGiveTheirItems()
    {
        Scene_Lobby lobby = GameWorld.LoginToLobby("mail-coupon", "MailCoupon");
        // The count before the coupon, for comparing after the reward.
        int minerals = GameManager.Get().myPlayer.getItem(Constants.ItemID.MINERAL).count;
        EnterCoupon("WELCOME2026");
        Assert.True(Engine.RunUntil(() => Alerts().Contains("Coupon WELCOME2026: you received Mineral x30."), 300), "the coupon was not answered");
        Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.getItem(Constants.ItemID.MINERAL).count == minerals + 30, 300));

        // The panel is made from its resource under the lobby and initialised by hand; its input
        // is set directly rather than typed.
        Panel_AnniversaryPassword password = NGUITools.AddChild(lobby.gameObject, Resources.Load<GameObject>("Panel_AnniversaryPassword")).GetComponent<Panel_AnniversaryPassword>();
        password.Init();
        // The lower-case password is answered under its upper-case coupon name, as the expected
        // alert shows.
        password.password.value = "happy4th";
        password.OnClickConfigure();
        Assert.True(Engine.RunUntil(() => Alerts().Contains("Coupon HAPPY4TH: you received 4th Anniversary Ticket x3."), 300), "the password was not answered");
        Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.hasValidItem(5024), 300));
    }

    [Fact]
    public void UnknownOrUsedCouponIsRefused()
    {
        GameWorld.LoginToLobby("mail-coupon-refused", "MailRefused");
        EnterCoupon("NOSUCHCODE");
        Assert.True(Engine.RunUntil(() => Alerts().Contains("The coupon NOSUCHCODE does not exist."), 300), "the unknown coupon was not refused");
        // The same code twice: the first use pays and the second is refused, so the server's
        // minerals must equal the start amount plus one reward of 30.
        EnterCoupon("WELCOME2026");
        EnterCoupon("WELCOME2026");
        Assert.True(Engine.RunUntil(() => Alerts().Contains("The coupon WELCOME2026 has already been used."), 300), "the used coupon was not refused");
        Assert.Equal(ServerState.START_MINERALS + 30, Program.State.FindAccount(0, "mail-coupon-refused").player.items.Single(i => i.dataID == Constants.ItemID.MINERAL).count);
    }

    [Fact]
    public void LobbyEventsAnswerFromTheServersCounts()
    {
        // Seeds tickets for both anniversaries, a Halloween ticket, a pending cube offer and
        // Valentine minerals. Then it checks each lobby event against the server's counts.
        GameWorld.StartServer();
        lock (Program.State)
        {
            ServerState.Account account = Program.State.FindAccount(0, "mail-event")
                ?? Program.State.CreateAccount(0, "mail-event", "pw-mail-event", "MailEvent", "e@example.com", "device");
            Program.State.GiveItem(account.player, 5016, 5);
            Program.State.GiveItem(account.player, 5024, 5);
            Program.State.GiveItem(account.player, Panel_HalloweenEntrance.TICKET_ID, 1);
            // A pending offer of three choices, which makes the cube popup come up after login.
            account.player.cubeOffers.Add(new List<int> { 107, 200, 201 });
            // 2500 Valentine minerals should reach two reward steps, checked at the end as two
            // Valentine posts.
            account.player.valentineMinerals = 2500;
        }
        Scene_Lobby lobby = GameWorld.LoginToLobby("mail-event", "MailEvent");
        ServerState.PlayerData me = Program.State.FindAccount(0, "mail-event").player;

        // A cube still to pick comes up in the lobby.
        Assert.True(Open<Popup_Cube>(typeof(Popup_Cube)), "no cube to pick");
        Popup_Cube cube = UnityEngine.Object.FindObjectsOfType<Popup_Cube>().Single(p => p.isOpen);
        Assert.Contains("Takuro", cube.transform.Find("_name2").GetComponent<Text>().text);
        // Button 2 picks the offer's third entry, 201, which the client must then hold after the
        // confirmation.
        cube.OnClickButton(2);
        UnityEngine.Object.FindObjectsOfType<Popup_TwoBtn>().Last(p => p.isOpen).OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => !cube.isOpen && GameManager.Get().myPlayer.hasValidItem(201), 300), "the skin was not picked");
        Assert.Empty(me.cubeOffers);

        // The 3rd anniversary.
        Panel_3rdAnniv anniv = lobby.annivPanel;
        lobby.OnClick3rdAnnivBtn();
        UILabel tickets = anniv.transform.Find("_myTicketCount").GetComponent<UILabel>();
        anniv.transform.Find("_cells1").GetComponent<Cell_3rdAnniv>().OnClick();     // LEEYURI
        anniv.transform.Find("_entryLabel").GetComponent<UILabel>().text = "9";
        // 9 tickets asked while 5 are held is refused with an alert naming the count 5.
        anniv.OnEntry();
        Assert.Contains(string.Format(LocalizerUtility.Localized("Anniv3rd_CurTicketCountIs"), 5), Alerts());
        anniv.transform.Find("_entryLabel").GetComponent<UILabel>().text = "2";
        // 2 of the 5 are entered, leaving 3; the server records 2 at index 1, the first cell, of
        // the third anniversary's row.
        anniv.OnEntry();
        string three = string.Format(LocalizerUtility.Localized("Anniv3rd_MyTicketCount"), 3);
        Assert.True(Engine.RunUntil(() => tickets.text == three && me.lobbyEventEntries[2][1] == 2, 300), "the entry was not counted");
        anniv.transform.Find("_cells3").GetComponent<Cell_3rdAnniv>().OnClick();     // JUNGYESEUL
        anniv.transform.Find("_entryLabel").GetComponent<UILabel>().text = "1";
        anniv.OnEntry();
        UILabel mine = anniv.transform.Find("_cells3/_myCount").GetComponent<UILabel>();
        Assert.True(Engine.RunUntil(() => mine.text == "1", 300), "the second set's entry was not counted");
        // Counts by cell index: cell 1 holds 2 and cell 3 holds 1, the rest 0.
        Assert.Equal(new[] { 0, 2, 0, 1, 0, 0, 0 }, me.lobbyEventEntries[2]);

        // The 4th anniversary.
        lobby.OnClick4thAnnivBtn();
        anniv.OnClose();
        Panel_4rdAnniv anniv4 = lobby.Anniv4thPannel;
        anniv4.transform.Find("_cells3").GetComponent<Cell_4rdAnniv>().OnClick();
        anniv4.transform.Find("_entryLabel").GetComponent<UILabel>().text = "0";
        // An entry of 0 is refused as an invalid count.
        anniv4.OnEntry();
        Assert.Contains(LocalizerUtility.Localized("Anniv3rd_InvalidCount"), Alerts());
        anniv4.transform.Find("_entryLabel").GetComponent<UILabel>().text = "4";
        // 4 of the 5 fourth-anniversary tickets leaves 1, stored at index 3 for the third cell.
        anniv4.OnEntry();
        string one = string.Format(LocalizerUtility.Localized("Anniv3rd_MyTicketCount"), 1);
        Assert.True(Engine.RunUntil(() => anniv4.transform.Find("_myTicketCount").GetComponent<UILabel>().text == one, 300), "the 4th entry was not counted");
        Assert.Equal(4, me.lobbyEventEntries[4][3]);

        // The Halloween raid: with a ticket, the boss's hit points.
        lobby.OnClickInfoCell((int)Constants.ModeID.HOLLOWIN_RAID);
        lobby.OnClickInfoStart();
        UILabel bossHP = lobby.halloweenRaidInfoPanel.transform.Find("_leftHP").GetComponent<UILabel>();
        // The boss's hit points on the panel equal the server's value formatted by
        // Utility.ToMoneyNum.
        Assert.True(Engine.RunUntil(() => bossHP.text == Utility.ToMoneyNum(Program.State.halloweenBossHP), 300), "no raid boss");
        Assert.True(lobby.halloweenEntrancePanel.isOpen);

        // Valentine: the reward steps reached become posts.
        NGUITools.AddChild(lobby.gameObject, Resources.Load<GameObject>("Panel_ValentineEvent")).GetComponent<Panel_ValentineEvent>().Show();
        // Showing the panel lets the server turn the reached steps into posts.
        Assert.True(Engine.RunUntil(() => me.valentineRewards == 2, 300), "no Valentine rewards");
        Assert.Equal(2, me.posts.Count(p => p.message.StartsWith("Valentine")));
    }

    private static List<PostBoxCell> Cells()
    {
        // Only cells active in the hierarchy count, so hidden or pooled rows are left out.
        return UnityEngine.Object.FindObjectsOfType<PostBoxCell>().Where(c => c.gameObject.activeInHierarchy).ToList();
    }

    private static void Get(PostBoxCellType type)
    {
        // Single fails unless exactly one visible cell holds a post of that type.
        Cells().Single(c => c.post != null && c.post.type == (int)type).OnGet();
        Engine.RunFrames(1);
    }

    private static bool Open<T>(Type exact) where T : PopupBase
    {
        // T narrows the search and exact excludes subclasses, so e.g. a derived popup does not
        // count as its base.
        return UnityEngine.Object.FindObjectsOfType<T>().Any(p => p.isOpen && p.GetType() == exact);
    }

    // The messages of the NGUI alerts and one-button popups shown.
    private static List<string> Alerts()
    {
        // Panel_Alert texts are taken whether or not active; one-button popups only when open,
        // read from their "_message" child.
        return UnityEngine.Object.FindObjectsOfType<Panel_Alert>().Select(a => a.messageLabel.text)
            .Concat(UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().Where(p => p.isOpen).Select(p => p.transform.Find("_message").GetComponent<Text>().text))
            .ToList();
    }

    // The forced rename's input popup: the name typed and its button.
    private static void EnterName(string name)
    {
        Popup_Input_OneBtn input = null;
        // The assignment inside the lambda keeps the last open input popup for the steps after the
        // wait.
        Assert.True(Engine.RunUntil(() => (input = UnityEngine.Object.FindObjectsOfType<Popup_Input_OneBtn>().LastOrDefault(p => p.isOpen)) != null, 300), "no rename popup");
        input.transform.Find("_inputField").GetComponent<InputField>().text = name;
        input.OnClickButton();
        Engine.RunFrames(1);
    }

    // The settings panel's coupon button (the in-game panel, closed: its OnEnable needs a game scene),
    // the code typed and OK.
    private static void EnterCoupon(string code)
    {
        GameObject go = new GameObject("Panel_Setting");
        // Kept inactive so the component's OnEnable does not run; only OnClickCoupon is called on
        // it.
        go.SetActive(false);
        go.AddComponent<Panel_Setting>().OnClickCoupon();
        // The coupon button's input alert is taken as the last one found.
        Panel_Input_Alert alert = UnityEngine.Object.FindObjectsOfType<Panel_Input_Alert>().Last();
        alert.text = code;
        alert.onOK();
        Engine.RunFrames(1);
    }
}
