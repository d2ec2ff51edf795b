/*
 * Drives the shop scene the way a player would, against the in-process server. Each test creates a
 * fresh account, seeds it under a lock on Program.State, logs in, opens the shop, and then clicks
 * cells and popups in order. Results are awaited with Engine.RunUntil and checked on both sides:
 * Me is the client's view, and PlayerData is the server's record. The helpers find the active cell
 * or the topmost open popup by scanning the scene, so each step relies on the popup left by the
 * step before it.
 */
using System;
using System.Linq;
using sylefen;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop jobs: Scene_Shop from the lobby, its cells, behaviours and popups, against the server stand-in.
public class ShopTests
{
    /// <summary>
    /// Item IDs used to find cells by resItem.id and to query owned items; if no active cell
    /// carries one of these IDs, Cell throws and the test fails.
    /// </summary>
    private const int TAKURO = 201;
    private const int AWESOME_BOX = 1065;
    private const int NAME_TAG_GACHA = 1012;
    private const int PET_FOOD = 1206;
    private const int FLOWER_BUN = 6012;
    private const int WING = 1600;
    private const int PUPPY = 1700;
    private const int BICYCLE = 1800;

    /// <summary>
    /// Reads myPlayer again on every access, so it always reflects the player logged in most
    /// recently.
    /// </summary>
    private static MyPlayer Me
    {
        get { return GameManager.Get().myPlayer; }
    }

    [Fact]
    public void BuyingASkinTakesTheTablesPriceAndTheTopBarShowsTheRest()
    {
        ServerState.PlayerData player = NewPlayer("shop-buy", "ShopBuyer");
        Scene_Shop shop = OpenShop("shop-buy", "ShopBuyer");
        shop.OnClickMenu((int)Scene_Shop.Menu.SKIN);

        // The skin is not owned yet, so its cell opens the three-option term popup instead of
        // equipping it.
        Cell<BasicShopCell>(TAKURO).OnClickButton();
        Top<Popup_ThreeBtn>().OnClickOption1();     // 30 days
        Assert.True(Engine.RunUntil(() => Me.hasValidItem(TAKURO), 300), "the skin was not bought");
        // Allows for time passing during the frames: with the 30-day term, the remaining time must
        // lie between 2,505,600 and 2,592,000 seconds.
        Assert.InRange(Me.getItem(TAKURO).untilAt - Utility.getTime(), 29 * 86400, 30 * 86400);
        // New accounts start with 1000 minerals, as every money assertion here assumes; the 30-day
        // skin costs 300.
        Assert.Equal(1000 - 300, player.gameMoney);
        // The top bar shows money as a plain number, so 1000 - 300 appears as "700".
        Assert.Equal("700", GameWorld.Find("_topbar/_mineral").GetComponent<Text>().text);
        Assert.Equal(LocalizerUtility.Localized("AlertBuyItem"), GameWorld.PopupMessage());
    }

    [Fact]
    public void ABuyIsRefusedWithTheServersMessageWhenMoneyIsShort()
    {
        ServerState.PlayerData player = NewPlayer("shop-poor", "ShopPoor");
        Scene_Shop shop = OpenShop("shop-poor", "ShopPoor");
        // Only the server's record changes, under the same lock the helpers take, so the client
        // still believes it has 1000 and sends the buy anyway.
        lock (Program.State)
        {
            player.gameMoney = 100;     // spent elsewhere: the game still shows 1000
        }
        shop.OnClickMenu((int)Scene_Shop.Menu.SKIN);

        Cell<BasicShopCell>(TAKURO).OnClickButton();
        Top<Popup_ThreeBtn>().OnClickOption1();
        // The refusal comes from the server, whose message quotes both the price (300) and the
        // balance it actually holds (100).
        Assert.True(Engine.RunUntil(() => GameWorld.PopupMessage() == "Not enough minerals: it costs 300 minerals and you have 100.", 300));
        // A refused buy leaves the server's money and items untouched.
        Assert.Equal(100, player.gameMoney);
        Assert.False(Me.hasValidItem(TAKURO));
    }

    [Fact]
    public void UsableAndUsingCellsEquipTheSkinAndTheWingAndTakeTheWingOff()
    {
        ServerState.PlayerData player = NewPlayer("shop-use", "ShopUser");
        // Both items are already owned and still valid, so their cells equip them rather than sell
        // them.
        Give(player, TAKURO, 7);
        Give(player, WING, 30);
        Scene_Shop shop = OpenShop("shop-use", "ShopUser");
        // Checks that every active cell is parented under the shop layout and that at least one is
        // shown.
        Assert.True(OwnCellsOnly(shop), "the recommended menu shows other cells");

        shop.OnClickMenu((int)Scene_Shop.Menu.SKIN);
        Assert.True(OwnCellsOnly(shop), "the skin menu shows other cells");
        // An owned skin equips on a single click, with no confirmation popup.
        Cell<BasicShopCell>(TAKURO).OnClickButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@public.humanAvatarID == TAKURO, 300), "the skin was not put on");
        Assert.Equal(LocalizerUtility.Localized("AlertUseItem"), GameWorld.PopupMessage());

        shop.OnClickMenu((int)Scene_Shop.Menu.DECORATE);
        Cell<BasicShopCell>(WING).OnClickButton();
        // Slot 0 of avatarIDs holds the wing, and -1 marks the slot as empty.
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.avatarIDs[0] == WING, 300), "the wing was not put on");
        // A second click on a worn item toggles it off.
        Cell<BasicShopCell>(WING).OnClickButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.avatarIDs[0] == -1, 300), "the wing was not taken off");
        // Checks that the server's copy of the slot was cleared as well as the client's.
        Assert.Equal(-1, player.avatarIDs[0]);

        // In a room, the player's unit wears the skin.
        for (int i = 0; i < 10 && Scene_Lobby.Get() == null; ++i)
        {
            // Each Back press closes one layer. The loop allows up to ten presses, each waiting a
            // bounded time for the lobby to load.
            shop.OnBack();      // Back closes the popups, then leaves the shop
            Engine.RunUntil(() => Scene_Lobby.Get() != null, 100);
        }
        Assert.True(Scene_Lobby.Get() != null, "the lobby did not load");
        Engine.RunFrames(5);
        Scene_Lobby.Get().OnClickCreateRoom();
        // SetCreateMode reports success as a bool, so a failure surfaces here.
        Assert.True(Scene_Lobby.Get().SetCreateMode(0));
        Scene_Lobby.Get().createNameLabel.value = "Shop room";
        Scene_Lobby.Get().OnPostCreateRoom();
        // Dismisses the most recent active alert left by the create step, which would otherwise
        // block the room from opening.
        UnityEngine.Object.FindObjectsOfType<Panel_Alert>().Last(a => a.gameObject.activeInHierarchy).onCancel();
        Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null, 3000), "the waiting room did not load");
        // Single also checks that the new room holds exactly one player, the creator.
        Assert.Equal(TAKURO, GameManager.Get().room.playerList.Single().@public.humanAvatarID);
        Scene_Game.Get().OnClickLeaveRoom();
        Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the room was not left");
    }

    [Fact]
    public void GachasDrawFromTheTablesListsAndTheCubeKeepsTheChosenSkin()
    {
        ServerState.PlayerData player = NewPlayer("shop-gacha", "ShopGacha");
        Scene_Shop shop = OpenShop("shop-gacha", "ShopGacha");

        // The recommended menu's banners: the pack's list (ItemListView), its eleven draws.
        Cell<BannerShopCell>(Constants.ItemID.AWESOME_PACK_BANNER).OnClickButton();
        // The eleven-draw button; the left button of the two-button popup confirms the buy.
        ListButton("_buyBtn1").OnClick();
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Top<Popup_Gacha>() != null, 300), "no gacha popup");
        // Mileage goes up by one for each draw, so eleven draws give 11.
        Assert.Equal(11, Me.tplayer.@private.mileage);
        // The eleven-draw pack costs 500, leaving 1000 - 500 = 500.
        Assert.Equal(1000 - 500, Me.tplayer.@private.gameMoney);
        // The draw is random, so the test accepts either skin from the pack's list.
        Assert.True(Me.hasValidItem(TAKURO) || Me.hasValidItem(WING));

        shop.OnBack();                              // the list closed: the banners again
        Cell<BannerShopCell>(Constants.ItemID.AWESOME_CUBE_BANNER).OnClickButton();
        ListButton("_buyBtn0").OnClick();
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Top<Popup_Cube>() != null, 300), "no cube popup");
        // Read before answering, because the server clears cubeOffers once a choice is made; index
        // 1 matches the button clicked next.
        int chosen = player.cubeOffers[0][1];
        Top<Popup_Cube>().OnClickButton(1);
        Top<Popup_TwoBtn>().OnClickLeftButton();
        // Top returns null once no cube popup is open, and that is what this waits for.
        Assert.True(Engine.RunUntil(() => Top<Popup_Cube>() == null, 300), "the cube was not answered");
        Assert.True(Me.hasInfiniteItem(chosen), "the chosen skin is not kept");
        Assert.Empty(player.cubeOffers);
        Assert.Equal(chosen, player.cubeSave.pickedItemID);

        shop.OnBack();
        Cell<BannerShopCell>(AWESOME_BOX).OnClickButton();
        Top<Popup_ThreeBtn>().OnClickOption0();     // one box
        Assert.True(Engine.RunUntil(() => Top<Popup_AwesomeBox>() != null, 300), "no awesome box popup");
        Top<Popup_AwesomeBox>().OnClickOneMoreButton();
        Top<Popup_TwoBtn>().OnClickLeftButton();
        // The cube and both boxes bring the balance down from 500, so reaching 100 shows that the
        // second box was paid for.
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.gameMoney == 100, 300), "no second box");
        // The box popup stays open to show the second result.
        Assert.NotNull(Top<Popup_AwesomeBox>());

        shop.OnClickMenu((int)Scene_Shop.Menu.DECORATE);
        shop.OnClickTab((int)Scene_Shop.DecorateTab.NAMETAG);
        Cell<BannerShopCell>(NAME_TAG_GACHA).OnClickButton();
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Top<Popup_NameTag>() != null, 300), "no name tag popup");
        Assert.Equal(1, Me.tplayer.@private.nameTagMileage);
        // The name tag draw costs 50, so 100 becomes 50.
        Assert.Equal(50, player.gameMoney);

        // The name tag tab's nickname colour banner: 120 days (three times the price) is more than the 50 minerals left.
        Cell<BannerShopCell>(Constants.ItemID.ITEM_NICK_COLORING).OnClickButton();
        Top<Popup_ThreeBtn>().OnClickOption1();
        Assert.Equal(LocalizerUtility.Localized("AlertUpgradeNotEnoughMineral"), GameWorld.PopupMessage());
    }

    // The nickname colour bought from its banner for 30 days (50 minerals): the drawn colour, and the banner shows the name tag
    // in it with the time left; bought again for 120 days (150), the time the server now holds.
    [Fact]
    public void TheNicknameColourIsHeldForTheDaysBought()
    {
        ServerState.PlayerData player = NewPlayer("shop-colour", "ShopColour");
        Scene_Shop shop = OpenShop("shop-colour", "ShopColour");
        shop.OnClickMenu((int)Scene_Shop.Menu.DECORATE);
        shop.OnClickTab((int)Scene_Shop.DecorateTab.NAMETAG);
        // Expected day counts: 30 days bought shows 29 after elapsed time is rounded down;
        // renewing with 120 more days adds to what is left, which shows 149.
        string[] shown = { "29", "149" };
        for (int i = 0; i < shown.Length; i++)
        {
            Cell<BannerShopCell>(Constants.ItemID.ITEM_NICK_COLORING).OnClickButton();
            if (i == 0)
            {
                Top<Popup_ThreeBtn>().OnClickOption0();     // 30 days
            }
            else
            {
                Top<Popup_ThreeBtn>().OnClickOption1();     // 120 days
            }
            // Money after each pass: when i is 0, 1000 - 50 = 950; when i is 1, 950 - 150 = 800.
            Assert.True(Engine.RunUntil(() => Top<Popup_ColorBalloon>() != null && Me.hasValidItem(Constants.ItemID.ITEM_NICK_COLORING)
                && Me.tplayer.@private.gameMoney == 1000 - 50 - 150 * i, 300), "the nickname colour was not bought");
            Assert.True(player.nameColor > 0);
            BannerShopCell banner = Cell<BannerShopCell>(Constants.ItemID.ITEM_NICK_COLORING);
            Assert.True(ModeTests.Field<GameObject>(banner, "_nametag").activeSelf, "no name tag");
            // The banner writes the player's name in the colour the server drew.
            Assert.Equal(Utility.NickColorUGUI("ShopColour", player.nameColor), ModeTests.Field<Text>(banner, "_name").text);
            Assert.Equal(shown[i] + LocalizerUtility.Localized("Day"), ModeTests.Field<Text>(banner, "_status").text);
            // Closing the popup makes the next pass wait for a new balloon instead of finding this
            // one.
            Top<Popup_ColorBalloon>().Close();
        }
    }

    [Fact]
    public void TheEventMenuSellsTheEventsItemsForItsMoney()
    {
        ServerState.PlayerData player = NewPlayer("shop-event", "ShopEvent");
        lock (Program.State)
        {
            // Ten buns are exactly the wing's event price, so the counter later drops to 0.
            Program.State.AddItem(player, FLOWER_BUN, 10);     // the event's money, from gas bought before
            // The event is set before login so that the shop opens with the event menu available.
            Program.State.currentEvent = Constants.EventKey.EVENT_4TH_ANNIVERSARY;
        }
        // The finally block resets currentEvent so that later tests do not see the event.
        try
        {
            Scene_Shop shop = OpenShop("shop-event", "ShopEvent");
            shop.OnClickMenu((int)Scene_Shop.Menu.EVENT);
            // The event counter's number is its second child.
            Text buns = GameWorld.Find("_topbar/_event").transform.GetChild(1).GetComponent<Text>();
            Assert.Equal("10", buns.text);
            Cell<EventShopCell>(WING).OnClickButton();
            Top<Popup_TwoBtn>().OnClickLeftButton();
            Assert.True(Engine.RunUntil(() => Me.hasValidItem(WING), 300), "the event item was not bought");
            Assert.Equal("0", buns.text);
            // Each event item can be bought once, so the bought cell's button reads as sold out.
            Assert.Equal(LocalizerUtility.Localized("PurchaseOver"), Cell<EventShopCell>(WING).btnText.text);     // one each
        }
        finally
        {
            lock (Program.State)
            {
                Program.State.currentEvent = 0;
            }
        }
    }

    [Fact]
    public void ThePlayerIsRenamedAPetIsBoughtSummonedRenamedAndColouredAndARideIsMountedAndLeft()
    {
        ServerState.PlayerData player = NewPlayer("shop-pet", "ShopPet");
        // The rename is paid in cash: all 30 are spent, as checked afterwards.
        player.cashMoney = 30;
        Scene_Shop shop = OpenShop("shop-pet", "ShopPet");

        // The player's own new name from the name tag tab's banner: the shop checks it (NAME_CHECK), the mail area's RENAME takes it.
        shop.OnClickMenu((int)Scene_Shop.Menu.DECORATE);
        shop.OnClickTab((int)Scene_Shop.DecorateTab.NAMETAG);
        Cell<BannerShopCell>(Constants.ItemID.RENAME).OnClickButton();
        Top<Popup_TwoBtn>().OnClickLeftButton();
        TypeAndOk("ShopRenamed");
        // The server's name check answers with a confirmation popup, which must be accepted.
        Assert.True(Engine.RunUntil(() => Top<Popup_TwoBtn>() != null, 300), "the name was not checked");
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@public.name == "ShopRenamed", 300), "the player was not renamed");
        Assert.Equal(0, player.cashMoney);

        shop.OnClickMenu((int)Scene_Shop.Menu.CLUB);
        Assert.True(GameWorld.Find("_petTab").gameObject.activeSelf && GameWorld.Find("_carportTab").gameObject.activeSelf);    // on by default: the login does not name them
        shop.OnClickTab((int)Scene_Shop.ClubTab.PET);

        Cell<BasicShopCell>(PUPPY).OnClickButton();
        // Buying a pet first asks for its name, then asks for confirmation.
        TypeAndOk("Bobby");
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.pets.Count == 1, 300), "the pet was not bought");
        // A click on an owned pet's cell summons it.
        Cell<BasicShopCell>(PUPPY).OnClickButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.pets[0].state == TPet.TState.SUMMONED, 300), "the pet was not summoned");
        Cell<BannerShopCell>(PET_FOOD).OnClickButton();     // the pet tab's banner: food, for the room (RoundTests)
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Me.getItem(PET_FOOD) != null && Me.getItem(PET_FOOD).count == 1, 300), "no pet food");

        Cell<BannerShopCell>(Constants.ItemID.PET_RENAME).OnClickButton();     // the pet tab's banners: rename, name colour
        // Both pet banners first ask which pet they apply to.
        Top<Popup_SelectPet>().OnSelectPet(Me.tplayer.@private.pets[0]);
        TypeAndOk("Rex");
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.pets[0].name == "Rex", 300), "the pet was not renamed");

        Cell<BannerShopCell>(Constants.ItemID.PET_COLOR_BALLOON).OnClickButton();
        Top<Popup_SelectPet>().OnSelectPet(Me.tplayer.@private.pets[0]);
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.pets[0].nameColor > 0, 300), "the pet's name was not coloured");

        shop.OnClickTab((int)Scene_Shop.ClubTab.CARPORT);
        Cell<RideShopCell>(BICYCLE).OnClickButton();
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Me.hasValidItem(BICYCLE), 300), "the ride was not bought");
        // The same ride cell toggles between mounting and dismounting; state 0 means dismounted.
        Cell<RideShopCell>(BICYCLE).OnClickButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.rides[0].state == TRide.TState.SUMMONED, 300), "not on the ride");
        Cell<RideShopCell>(BICYCLE).OnClickButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.rides[0].state == 0, 300), "still on the ride");
        // Five purchases were paid in minerals, totalling 750, which leaves 250.
        Assert.Equal(1000 - 300 - 50 - 100 - 100 - 200, player.gameMoney);
    }

    [Fact]
    public void AnEmptyClosetKeepsWhatIsWornUnderItsNameAndWearAllPutsItBackOn()
    {
        ServerState.PlayerData player = NewPlayer("shop-closet", "ShopCloset");
        Give(player, WING, 30);
        // The wing is worn in the server record before login, so the client starts with it on.
        player.avatarIDs[0] = WING;
        // Exactly the price of one extra closet, which is checked to reach 0.
        player.cashMoney = 10;
        Scene_Shop shop = OpenShop("shop-closet", "ShopCloset");
        shop.OnClickMenu((int)Scene_Shop.Menu.LOCKER);

        // An empty closet asks for a name and saves what is currently worn under that name.
        Closet().OnClickButton();
        TypeAndOk("TooLongName");
        // The 11-character name is refused on the client, before anything is sent.
        Assert.Equal(LocalizerUtility.Localized("ClosetNameTooLong"), GameWorld.PopupMessage());
        Closet().OnClickButton();
        TypeAndOk("Party");
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.closets[0].name == "Party", 300), "the closet was not saved");
        // The saved closet records the worn wing.
        Assert.Equal(WING, player.closets[0].wingID);
        // The add-closet cell is told apart only by its button text.
        UnityEngine.Object.FindObjectsOfType<ClosetShopCell>().First(c => c.gameObject.activeInHierarchy
            && c.btnText.text == LocalizerUtility.Localized("AddCloset")).OnClickButton();
        Top<Popup_TwoBtn>().OnClickLeftButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.closets.Count == 2, 300), "no closet was added");
        Assert.Equal(0, player.cashMoney);

        shop.OnClickMenu((int)Scene_Shop.Menu.DECORATE);
        Cell<BasicShopCell>(WING).OnClickButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.avatarIDs[0] == -1, 300), "the wing was not taken off");

        shop.OnClickMenu((int)Scene_Shop.Menu.LOCKER);
        // A filled closet's click puts all its saved items back on.
        Closet().OnClickButton();
        Assert.True(Engine.RunUntil(() => Me.tplayer.@private.avatarIDs[0] == WING, 300), "wear all did not put the wing on");
    }

    // A new account on the server stand-in (LoginToLobby's password) to give things to before it logs in.
    private static ServerState.PlayerData NewPlayer(string userID, string name)
    {
        // Called for every new account, before the server state is touched.
        GameWorld.StartServer();
        lock (Program.State)
        {
            // The account must exist and be seeded before login, so that the login reply includes
            // whatever was given.
            return Program.State.CreateAccount(0, userID, "pw-" + userID, name, userID + "@example.com", "device").player;
        }
    }

    // What an earlier buy would have left: the item for that many days.
    private static void Give(ServerState.PlayerData player, int itemID, int days)
    {
        lock (Program.State)
        {
            Program.State.AddItem(player, itemID, 1);
            // Overwrites the expiry to now plus the given days in seconds. For example, 30 days
            // adds 2,592,000; the 86400L keeps the product as a long.
            player.items.Find(i => i.dataID == itemID).untilAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + days * 86400L;
        }
    }

    private static Scene_Shop OpenShop(string userID, string name)
    {
        GameWorld.LoginToLobby(userID, name).OnClickShop();
        Assert.True(Engine.RunUntil(() => Scene_Shop.Get() != null, 3000), "the shop did not load");
        // A few frames let the scene finish building its cells before tests look for them.
        Engine.RunFrames(5);
        return Scene_Shop.Get();
    }

    // The shown cell of that item (a closet cell: the first).
    private static T Cell<T>(int itemID) where T : ShopCellBase
    {
        // First throws if no active cell shows the item, which fails the test at that step.
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.gameObject.activeInHierarchy && c.resItem != null && c.resItem.id == itemID);
    }

    // Each shown cell is one of the menu's own (in its layout) and there are some.
    private static bool OwnCellsOnly(Scene_Shop shop)
    {
        ShopCellBase[] shown = UnityEngine.Object.FindObjectsOfType<ShopCellBase>().Where(c => c.gameObject.activeInHierarchy).ToArray();
        // Cells parented anywhere other than the layout, or an empty menu, make this false.
        return shown.Length > 0 && shown.All(c => c.transform.parent == shop.layout.transform);
    }

    // A buy button of the shop's gacha list (ItemListView: 0 one draw or the cube, 1 eleven draws).
    private static BuyButton ListButton(string name)
    {
        ItemListView list = UnityEngine.Object.FindObjectsOfType<ItemListView>().Single(v => v.gameObject.activeInHierarchy);
        // The buttons are private fields of ItemListView, so they are read by reflection.
        return (BuyButton)typeof(ItemListView).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(list);
    }

    // The first closet's cell (not the cell that adds a closet).
    private static ClosetShopCell Closet()
    {
        // Skips the add-closet cell, which also carries a resItem.
        return UnityEngine.Object.FindObjectsOfType<ClosetShopCell>().First(c => c.gameObject.activeInHierarchy && c.resItem != null
            && c.btnText.text != LocalizerUtility.Localized("AddCloset"));
    }

    private static T Top<T>() where T : PopupBase
    {
        // Picks the last open popup of the given type, treated as the topmost, or null when none
        // is open; waits such as "the cube was answered" rely on that null.
        return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(p => p.isOpen);
    }

    private static void TypeAndOk(string text)
    {
        Popup_Input input = Top<Popup_Input>();
        // Sets the field's text directly, without simulating typing, and then presses OK.
        input.transform.Find("_inputField").GetComponent<InputField>().text = text;
        input.OnClickLeftButton();
        // One frame lets the popup's handler run before the caller continues.
        Engine.RunFrames(1);
    }
}
