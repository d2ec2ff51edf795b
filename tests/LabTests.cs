/*
 * Drives the lab, the collection book, the mineral and gas shops and the offer walls the way a
 * player does, through the real login against the server that GameWorld runs on a background
 * thread. Each test first sets up the server's player record under the lock on Program.State,
 * which that thread shares. It then logs in, clicks through scenes and popups, and checks both the
 * client's copy of the player and the server's record. Engine.RunUntil runs frames until the
 * expected UI shows. Tests that change shared switches, such as the nation or paid purchases, put
 * them back in finally blocks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LabTests
{
    // A player of the lab's tests with that level and gas, made when new.
    private static ServerState.PlayerData Player(string userID, string name, int level, int gas)
    {
        GameWorld.StartServer();
        lock (Program.State)
        {
            // A record left by an earlier run is reused. Level and gas are set again on every
            // call, so each test starts from known values.
            ServerState.Account account = Program.State.FindAccount(0, userID)
                ?? Program.State.CreateAccount(0, userID, "pw-" + userID, name, userID + "@example.com", "device");
            account.player.level = level;
            account.player.cashMoney = gas;
            // The server's own record is returned, so tests can read later what the server charged
            // or credited.
            return account.player;
        }
    }

    private static string Label(string path)
    {
        return GameWorld.Find(path).GetComponent<UILabel>().text;
    }

    // The alert with that message that is still open, or null.
    private static Panel_Alert Alert(string message)
    {
        // Disabled alerts are skipped, so a closed alert with the same text does not count.
        return UnityEngine.Object.FindObjectsOfType<Panel_Alert>().LastOrDefault(a => a.enabled && a.messageLabel.text == message);
    }

    private static void Yes(string message)
    {
        Assert.True(Engine.RunUntil(() => Alert(message) != null, 100), "no alert " + message);
        Alert(message).onOK();
    }

    // Back presses until the lobby loads: the first one also closes the scene's blank loadingAlert
    // (the engine stand-in fills that public field of Scene_Base).
    private static void BackToLobby(Scene_Base scene)
    {
        // The loop presses back at most three times, with up to 60 frames after each press. The
        // final wait gives the scene change up to 3000 frames.
        for (int i = 0; i < 3 && Scene_Lobby.Get() == null; i++)
        {
            scene.OnBack();
            Engine.RunUntil(() => Scene_Lobby.Get() != null, 60);
        }
        Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the lobby did not load");
    }

    [Fact]
    public void LabResearchesRevealsRenewsSellsTheSkinAndUpgrades()
    {
        ServerState.PlayerData player = Player("lab-lab", "LabLab", 10, 3);
        GameWorld.LoginToLobby("lab-lab", "LabLab");
        Scene_Lobby.Get().OnClickLab();
        // The level label is checked as well, so the scene has received its data and not only
        // created its objects.
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Scene_Lab>() != null && Label("_curLevel") == "Lv. 1", 3000));
        Scene_Lab lab = UnityEngine.Object.FindObjectOfType<Scene_Lab>();

        // The list of the skins of lab level 1 (skin levels 1 to 2): Takuro and Ao Oni.
        lab.OnClickList();
        Engine.RunFrames(2);
        // Only instantiated cells have names ending in "(Clone)", so the template cell is not
        // counted.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<LabSkinCell>().Count(c => c.name.EndsWith("(Clone)")));
        UnityEngine.Object.FindObjectOfType<Popup_GettableSkinList>().Close();

        // The instant upgrade declined leaves the research's answer a research.
        lab.OnClickRightBtn();
        Assert.True(Engine.RunUntil(() => Alert(LocalizerUtility.Localized("Scene_Lab_Really_IUpgrade")) != null, 100));
        // Cancel is pressed, so research starts from an unchanged lab.
        Alert(LocalizerUtility.Localized("Scene_Lab_Really_IUpgrade")).onCancel();

        // Research, finished at once for gas, and the reveal.
        lab.OnClickResearch();
        // The test waits for both the server's labStatus and the status label, so the request has
        // made a full round trip before the next click.
        Assert.True(Engine.RunUntil(() => player.labStatus == 2 && Label("_statusLabel") == LocalizerUtility.Localized("Scene_Lab_Researching"), 300));
        lab.OnClickRightBtn();
        Yes(LocalizerUtility.Localized("Scene_Lab_Really_IResearch"));
        Assert.True(Engine.RunUntil(() => Label("_statusLabel") == LocalizerUtility.Localized("Scene_Lab_ResearchEnd"), 300), Label("_statusLabel"));
        // The player started with 3 gas, and finishing at once cost 1, which leaves 2.
        Assert.Equal(2, player.cashMoney);
        lab.OnClickResearch();
        // labItemID is the skin the server picked, and the name label must show that item's name
        // from the table.
        int skin = player.labItemID;
        Assert.True(Engine.RunUntil(() => Label("_skinName") == ResourceManager.Get().getItemByID(skin).name, 300), Label("_skinName"));

        // Research again for gas: the new skin shows once the effect has run.
        lab.OnClickResearch();
        Yes(LocalizerUtility.Localized("Scene_Lab_Research_Renew_Confirm"));
        UIImageButton research = GameWorld.Find("_researchButton").GetComponent<UIImageButton>();
        // The button turning disabled marks the start of the effect. The server record is read
        // after that, under the lock.
        Assert.True(Engine.RunUntil(() => !research.isEnabled, 300), "the effect did not start");
        lock (Program.State)
        {
            // 3 gas, minus 1 for the instant finish and 1 for the renew, leaves 1.
            Assert.Equal(1, player.cashMoney);
            skin = player.labItemID;
        }
        Assert.True(Engine.RunUntil(() => research.isEnabled && Label("_skinName") == ResourceManager.Get().getItemByID(skin).name, 300), "the new skin was not shown");
        // The expected mineral price is the table's labPrice reduced by the server's discount and
        // rounded. For example, a labPrice of 500 with a discount of 0.1 gives 450.
        int price = (int)Math.Round(ResourceManager.Get().getItemByID(skin).labPrice * (1 - player.labDiscount));
        // Buy it for minerals (the discount is the server's).
        lab.OnClickBuySkin();
        UnityEngine.Object.FindObjectOfType<Panel_BuyInfSkin>().OnClickBuy();
        Assert.True(Engine.RunUntil(() => Alert(LocalizerUtility.Localized("AlertBuyItem")) != null, 300));
        Assert.True(GameManager.Get().myPlayer.hasInfiniteItem(skin));
        // The assertions take a new account's minerals to be 1000, less the skin's price.
        Assert.Equal(1000 - price, GameManager.Get().myPlayer.tplayer.@private.gameMoney);
        Alert(LocalizerUtility.Localized("AlertBuyItem")).onOK();

        // Upgrade with minerals: the lab's time passes on the server's clock, and the player comes back.
        lab.OnClickLeftBtn();
        Yes(LocalizerUtility.Localized("Scene_Lab_Really_Upgrade"));
        Assert.True(Engine.RunUntil(() => Label("_statusLabel") == LocalizerUtility.Localized("Scene_Lab_Upgrading"), 300), Label("_statusLabel"));
        // The minerals upgrade takes another 300 on top of the skin.
        Assert.Equal(1000 - price - 300, player.gameMoney);
        lock (Program.State)
        {
            // Setting labCompleteAt to now makes the upgrade due at once, so the reopened lab
            // shows level 2.
            player.labCompleteAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        BackToLobby(lab);
        Scene_Lobby.Get().OnClickLab();
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Scene_Lab>() != null && Label("_curLevel") == "Lv. 2", 3000));
        lab = UnityEngine.Object.FindObjectOfType<Scene_Lab>();

        // Not enough gas for the instant upgrade to level 3.
        lab.OnClickRightBtn();
        Yes(LocalizerUtility.Localized("Scene_Lab_Really_IUpgrade"));
        Assert.True(Engine.RunUntil(() => Alert("Not enough gas: 30 needed, 1 owned.") != null, 300));
        // The refusal leaves the lab at level 2.
        Assert.Equal(2, player.labLevel);
    }

    [Fact]
    public void CollectionBookUncoversOwnedSkinsAndPlaysTheCompletionOfAWholeSet()
    {
        // Owns Hiroshi (200) of the set "First Friends" (200, 201) and Ao Oni, so the lab finds Takuro.
        ServerState.PlayerData player = Player("lab-book", "LabBook", 20, 5);
        lock (Program.State)
        {
            foreach (int skin in new[] { 200, 107 })
            {
                Program.State.AddItem(player, skin, 1);
                // untilAt is set 20 years ahead (20 × 365 × 86400 seconds), so both skins stay
                // owned for the whole test.
                player.items.Find(i => i.dataID == skin).untilAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 20L * 365 * 86400;
            }
        }
        GameWorld.LoginToLobby("lab-book", "LabBook");

        // Takuro from the lab completes the set.
        Scene_Lobby.Get().OnClickLab();
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Scene_Lab>() != null && Label("_curLevel") == "Lv. 1", 3000));
        Scene_Lab lab = UnityEngine.Object.FindObjectOfType<Scene_Lab>();
        lab.OnClickResearch();
        Assert.True(Engine.RunUntil(() => Label("_statusLabel") == LocalizerUtility.Localized("Scene_Lab_Researching"), 300));
        lab.OnClickRightBtn();
        Yes(LocalizerUtility.Localized("Scene_Lab_Really_IResearch"));
        Assert.True(Engine.RunUntil(() => Label("_statusLabel") == LocalizerUtility.Localized("Scene_Lab_ResearchEnd"), 300));
        lab.OnClickResearch();
        Assert.True(Engine.RunUntil(() => Label("_skinName") == "Takuro", 300));
        lab.OnClickBuySkin();
        UnityEngine.Object.FindObjectOfType<Panel_BuyInfSkin>().OnClickBuy();
        // The test waits until the client owns the skin before it closes the purchase alert.
        Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.hasInfiniteItem(201), 300));
        Alert(LocalizerUtility.Localized("AlertBuyItem")).onOK();
        BackToLobby(lab);

        Scene_Lobby.Get().OnClickCollection();
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Scene_Collection>() != null, 3000));
        Engine.RunFrames(5);
        CollectionCell cell = UnityEngine.Object.FindObjectsOfType<CollectionCell>().First(c => c.collectionID == 1);
        // The gold frame, the absence of blinders and the complete mark show that the whole set is
        // owned.
        Assert.Equal("frame_g", cell.frame.spriteName);
        Assert.Empty(cell.blinders);
        Assert.True(cell.completeMark.gameObject.activeSelf);

        // The set is newly complete: the animation first, its end (an animation event) opens the info.
        string name = ResourceManager.Get().GetCollectionById(1).name;
        cell.OnClickCell();
        Assert.Equal(name, Label("_animationPanel/_collectionTitle"));
        // Until the animation ends, only the animation panel has the set's title.
        Assert.NotEqual(name, Label("_infoPanel/_collectionTitle"));
        // InfoPanelCall is the handler of the animation's end event and is called directly here.
        UnityEngine.Object.FindObjectOfType<Panel_GetCollectionAnimation>().InfoPanelCall();
        Assert.Equal(name, Label("_infoPanel/_collectionTitle"));
        Panel_CollectionInfo info = UnityEngine.Object.FindObjectOfType<Panel_CollectionInfo>();
        CollectionInfoButtonScript takuro = UnityEngine.Object.FindObjectsOfType<CollectionInfoButtonScript>().First(b => b.skinID == 201);
        takuro.OnClickSkin();
        Assert.Equal(LocalizerUtility.Localized("Status_Have"), Label("_infoPanel/_haveOrNot"));
        // The description opens with a localized category line, followed by a line break.
        Assert.StartsWith(LocalizerUtility.Localized("Category") + " : " + LocalizerUtility.Localized("HumanSkin") + "\n", Label("_infoPanel/_skinDesc"));
        // GoLab on the info panel loads the lab scene.
        info.GoLab();
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Scene_Lab>() != null, 3000), "the lab did not load");
    }

    [Fact]
    public void MineralsBoughtWithGasGrowByTheTablesAmountAndShortGasShowsTheMessage()
    {
        ServerState.PlayerData player = Player("lab-mineral", "LabMineral", 1, 6);
        GameWorld.LoginToLobby("lab-mineral", "LabMineral");
        Scene_Lobby.Get().OnClickRanking();
        Assert.True(Engine.RunUntil(() => Topbar.Get() != null, 3000), "no topbar");
        Engine.RunFrames(5);
        Topbar.Get().OnClickMineralCharge();
        // The popup's cell sells the mineral item of the table.
        MineralCell cell = UnityEngine.Object.FindObjectsOfType<MineralCell>()[0];
        Engine.RunFrames(2);
        // The next assertions take the table's param1 as the minerals one purchase adds, and its
        // cashPrice as the gas it costs.
        ResourceItem mineral = ResourceManager.Get().getItemByID(Constants.ItemID.MINERAL);

        cell.OnClickBuy();
        // The left button of the confirmation popup confirms the purchase.
        UnityEngine.Object.FindObjectsOfType<Popup_TwoBtn>().Last(p => p.isOpen).OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == LocalizerUtility.Localized("AlertBuyItem"), 300), GameWorld.PopupMessage());
        Assert.Equal(1000 + (int)mineral.param1, GameManager.Get().myPlayer.tplayer.@private.gameMoney);
        // The player started with 6 gas.
        Assert.Equal(6 - mineral.cashPrice, GameManager.Get().myPlayer.tplayer.@private.cashMoney);
        UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().Last(p => p.isOpen).OnClickButton();

        cell.OnClickBuy();
        UnityEngine.Object.FindObjectsOfType<Popup_TwoBtn>().Last(p => p.isOpen).OnClickLeftButton();
        // Going by the message, the first purchase cost 5 and left 1. The second purchase is
        // refused, so the server keeps the minerals of a single purchase.
        Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == "Not enough gas: 5 needed, 1 owned.", 300), GameWorld.PopupMessage());
        Assert.Equal(1000 + (int)mineral.param1, player.gameMoney);
    }

    [Fact]
    public void OfferWallsWithoutAdContentShowShopErrorAndCreditNothing()
    {
        ServerState.PlayerData player = Player("lab-offer", "LabOffer", 1, 2);
        GameWorld.LoginToLobby("lab-offer", "LabOffer");
        Scene_Lobby.Get().OnClickRanking();
        Assert.True(Engine.RunUntil(() => Topbar.Get() != null, 3000), "no topbar");
        Engine.RunFrames(5);
        // Outside Korea the wall asks Tapjoy at once and closes; no error shows while its content loads.
        Topbar.Get().OnClickFreeGas();
        Assert.Null(GameWorld.PopupMessage());
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Popup_OfferWall>(), w => w.isOpen);

        // A Korean player's region keeps the wall open with its three offer walls.
        Global.Nations region = Global.GlobalManager.Get().nation;
        try
        {
            // Only the client's nation is changed, and the finally block restores it so later
            // tests see the original region.
            Global.GlobalManager.Get().nation = Global.Nations.KOREA;
            Topbar.Get().OnClickFreeGas();
            Popup_OfferWall wall = UnityEngine.Object.FindObjectsOfType<Popup_OfferWall>().Single(w => w.isOpen);
            Assert.Null(GameWorld.PopupMessage());
            wall.OnTapjoyOfferwall();
            // With no ad content, the first wall shows ShopError. The popup is closed before the
            // next wall is tried.
            Assert.Equal(LocalizerUtility.Localized("ShopError"), GameWorld.PopupMessage());
            UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>().Last(p => p.isOpen).OnClickButton();
            wall.OnTnkOfferwall();
            // This wall opens no error popup.
            Assert.Null(GameWorld.PopupMessage());
            wall.OnClickFreeGas4();
            Assert.Equal(LocalizerUtility.Localized("ShopError"), GameWorld.PopupMessage());
        }
        finally
        {
            Global.GlobalManager.Get().nation = region;
        }
        // Thirty frames give any late credit time to arrive, yet both the server's record and the
        // client's copy must still show 2.
        Engine.RunFrames(30);
        Assert.Equal(2, player.cashMoney);
        Assert.Equal(2, GameManager.Get().myPlayer.tplayer.@private.cashMoney);
    }

    // The topbar's gas popup of a player in the ranking scene, and its first cell (gas x10).
    private static GasCell OpenGas(string userID, string name, int gas, out ServerState.PlayerData player)
    {
        player = Player(userID, name, 1, gas);
        GameWorld.LoginToLobby(userID, name);
        Scene_Lobby.Get().OnClickRanking();
        Assert.True(Engine.RunUntil(() => Topbar.Get() != null, 3000), "no topbar");
        Engine.RunFrames(5);
        Topbar.Get().OnClickCashCharge();
        Engine.RunFrames(2);
        // The popup names its cells cells0 to cells4, and cells0 is the first one.
        return UnityEngine.Object.FindObjectsOfType<GasCell>().First(c => c.name == "cells0");
    }

    [Fact]
    public void GasForMoneyFailsUnpaid()
    {
        ServerState.PlayerData player;
        GasCell cell = OpenGas("lab-gas", "LabGas", 0, out player);
        GasCell[] cells = Enumerable.Range(0, 5).Select(i => UnityEngine.Object.FindObjectsOfType<GasCell>().First(c => c.name == "cells" + i)).ToArray();
        // GasCell keeps its label in the private field _gasText, so the test reads it through
        // reflection.
        Assert.Equal(new[] { "10", "30", "55", "120", "360" }, cells.Select(c => ((UnityEngine.UI.Text)typeof(GasCell)
            .GetField("_gasText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(c)).text));  // the five gas items
        cell.OnClickBuy();
        cells[4].OnClickBuy();
        Engine.RunFrames(30);
        // Without the paid switch nothing goes through: no product is left pending, no loading
        // popup stays open, and neither copy of the gas changes.
        Assert.Null(UnityIAPManager.Get().GetCurrentPurchasingProductId());
        Assert.False(Singleton<PopupManager>.Get().Contains(PopupManager.Type.Popup_Loading));
        Assert.Equal(0, player.cashMoney);
        Assert.Equal(0, GameManager.Get().myPlayer.tplayer.@private.cashMoney);
        CloseGas();
    }

    // Closes the gas popup as the player leaves it (a popup left open keeps listening after the game
    // is started again in the next test).
    private static void CloseGas()
    {
        foreach (Popup_Gas popup in UnityEngine.Object.FindObjectsOfType<Popup_Gas>().Where(p => p.isOpen))
        {
            popup.Close();
        }
    }

    [Fact]
    public void GasForMoneyPaidByTheTestIsCreditedAndGiftedToTheChosenFriend()
    {
        using (TestClient friend = TestClient.Login("lab-friend", "pw-friend", "LabFriend"))
        {
            // Both purchase paths are told to report payment. The finally block switches them
            // back, so other tests see unpaid purchases.
            UnityEngine.Purchasing.UnityPurchasing.SetPaidForTest(true);
            AndroidInAppPurchaseManager.SetPaidForTest(true);
            try
            {
                ServerState.PlayerData player;
                GasCell cell = OpenGas("lab-paid", "LabPaid", 0, out player);
                cell.OnClickBuy();
                Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.tplayer.@private.cashMoney == 10, 300), "the gas was not credited");
                Assert.Equal(10, player.cashMoney);

                // The player had asked the friend, who accepts now: the game gets its friend list.
                lock (Program.State)
                {
                    // The friend's ID is added on the server as if the player had asked earlier.
                    // The friend's ADD_FRIEND then makes the friendship mutual.
                    player.friendIDs.Add(friend.playerID);
                }
                friend.Send(sylefen.Packet.Type.ADD_FRIEND, new sylefen.AddFriend { playerID = player.id });
                Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.tfriends != null
                    && GameManager.Get().myPlayer.tfriends.Exists(f => f.id == friend.playerID && f.friend.biFriend), 300), "no friend list");

                cell.OnClickGift();
                Popup_ChooseUser choose = UnityEngine.Object.FindObjectsOfType<Popup_ChooseUser>().Single(p => p.isOpen);
                // The friend is chosen, the choice is confirmed, and the left button of the
                // two-button popup sends the gift.
                UnityEngine.Object.FindObjectsOfType<Popup_ChooseUser_Cell>().Single(c => c.tPlayer != null && c.tPlayer.id == friend.playerID).OnClickCell();
                choose.transform.Find("_okButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                UnityEngine.Object.FindObjectsOfType<Popup_TwoBtn>().Last(p => p.isOpen).OnClickLeftButton();
                // The friend's own connection receives a PLAYER_UPDATED that carries the 10 gas.
                sylefen.PlayerUpdated gifted = friend.WaitFor<sylefen.PlayerUpdated>(sylefen.Packet.Type.PLAYER_UPDATED);
                Assert.Equal(10, gifted.player.@private.cashMoney);
                Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == LocalizerUtility.Localized("AlertGiftItem"), 300), GameWorld.PopupMessage());
                // No Android purchase is left waiting for the server's validation.
                Assert.False(AndroidIAPManager.Get().isWaitingForServerValidation);
                // The buyer's own gas stays at 10, so the gift did not come out of it.
                Assert.Equal(10, player.cashMoney);
            }
            finally
            {
                // The popup is closed even when an assertion fails, so it does not linger into the
                // next test.
                CloseGas();
                UnityEngine.Purchasing.UnityPurchasing.SetPaidForTest(false);
                AndroidInAppPurchaseManager.SetPaidForTest(false);
            }
        }
    }
}
