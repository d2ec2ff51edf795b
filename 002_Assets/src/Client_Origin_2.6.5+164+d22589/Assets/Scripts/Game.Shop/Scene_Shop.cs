/*
 * Runs the shop scene: it sorts every resource item into per-category lists, draws the cells for
 * the selected menu and tab, turns a cell's purchase into a confirmation popup and a server
 * request, and redraws when the server's result arrives. Awake builds the item lists and tab
 * managers. Start selects the recommend menu and calls Refresh, which switches the tab bars and
 * scroll areas and then rebuilds banners and item cells into the visible layout. Cells call Buy,
 * which picks a handler by item id or type. The handlers show popups and send buy, use, rename or
 * pet packets behind a loading popup. handleEvent takes each result, closes the loading popup,
 * replaces the player's tplayer with the returned state and calls RefreshOnHandlePacket;
 * _currentMenu and _currentTab are the shared state that every refresh reads.
 */
using sylefen;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// UI 구조
/// MenuTabManager
/// 추천 / 스킨 / 꾸미기 / 동아리 / 보관함 / 이벤트
/// 
/// TabManager
/// 스킨 탭 매니저 : 인간 / 좀비 / 전투
/// 꾸미기 탭 매니저 : 악세사리 / 화살 스킨 / 네임태그 / 채팅 말풍선
/// 동아리 탭 매니저 : 펫 / 컴퓨터 / 마녀 / 패션쇼 / 차고
/// 보관함 탭 매니저 : 옷장 / 획득 물품
/// 
/// ItemListView : 세부 아이템들을 보여줌
/// Popup_ShopAction : 액션 아이템의 미리보기
/// </summary>
public class Scene_Shop : Scene_Base
{
    /// <summary>
    /// Indices of the club tab manager's tabs, cast from _currentTab in RefreshItems. When the club
    /// menu opens, RefreshUI selects index 4 (CARPORT) if riding is enabled and index 3 (FASHION)
    /// otherwise, so the order of these values must match the tab order.
    /// </summary>
    public enum ClubTab
    {
        PET,
        COMPUTER,
        WITCH,
        FASHION,
        CARPORT,
    }

    /// <summary>
    /// Indices of the top menu tab manager. OnClickMenu and MoveToPosition cast a tab index
    /// straight to this enum, and RefreshBanners compares banner positions against
    /// (int)_currentMenu, so the values must stay in the menu's tab order.
    /// </summary>
    public enum Menu
    {
        RECOMMEND,
        SKIN,
        DECORATE,
        CLUB,
        LOCKER,
        EVENT,
    }

    /// <summary>
    /// Indices of the skin tab manager's tabs, cast from _currentTab when the SKIN menu is active.
    /// </summary>
    public enum SkinTab
    {
        HUMAN,
        ZOMBIE,
        ACTION,
    }

    /// <summary>
    /// Indices of the decorate tab manager's tabs, cast from _currentTab when the DECORATE menu is
    /// active.
    /// </summary>
    public enum DecorateTab
    {
        ACC,
        ARROW,
        NAMETAG,
        CHATBALLOON,
    }

    /// <summary>
    /// Indices of the locker tab manager's tabs. GARAGE is drawn by RefreshGarage from the item
    /// list of type 107.
    /// </summary>
    public enum LockerTab
    {
        CLOSET,
        GARAGE,
    }

    /// <summary>
    /// Which of the two top-level views is shown. SetUIType switches between them, and OnBack
    /// returns from ITEM_LIST_VIEW to MAIN_UI before it leaves the scene.
    /// </summary>
    public enum SceneUIType
    {
        MAIN_UI,
        ITEM_LIST_VIEW,
    }

    /// <summary>
    /// Picks the layout of whichever scroll area is visible. hasTab depends on _currentMenu, so
    /// every cell added after a menu change lands in the area that RefreshUI just activated.
    /// </summary>
    public FreeWidthGridLayout layout
    {
        get { return hasTab ? _tabRectLayout : _fullRectLayout; }
    }

    /// <summary>
    /// These constants are localization keys passed to LocalizerUtility.Localized. Many of them are
    /// format strings, and the argument order at each call site has to match the placeholders in
    /// the localized text.
    /// </summary>
    private const string PET_SET_NICKNAME = "PetSetNickname";
    private const string CHECK_PET_NAME = "CheckPetNameUGUI";
    private const string PET_NOT_EXIST = "PetNotExists";
    private const string NOT_ENOUGH_GAS = "AlertUpgradeNotEnoughGas";
    private const string NOT_ENOUGH_MINERAL = "AlertUpgradeNotEnoughMineral";
    private const string PET_RESET_NICKNAME = "NewPetNameUGUI";
    private const string SELECT_PET_TO_RENAME = "SelectPetToRename";
    private const string CHECK_PET_RENAME = "ReallyThisNewNameUGUI";
    private const string UPGRADE_MAX_LEVEL = "AlertUpgradeDone";
    private const string UPGRADE_EXP = "AlertUpgradeExp";
    private const string UPGRADE_MINERAL = "AlertUpgradeMineral";
    private const string UPGRADE_CRITICAL = "AlertUpgradeCritical";
    private const string UPGRADE_CHAT_MACRO = "AlertUpgradeChattingMacroSlot";
    private const string UPGRADE_CLOSET = "AlertUpgradeClosetSlot";
    private const string NO_LADDER_ID_TO_RESET = "Reset_Ladder_ID_No_Ladder_ID";
    private const string ONLY_RESET_ONCE = "Reset_Ladder_ID_Once";
    private const string RESET_LADDER_ID = "AlertResetLadderID";
    private const string RECOVER_LADDER = "AlertRecoverLadder";
    private const string ALERT_RENAME = "AlertNickName";
    private const string ALERT_RENAME_TITLE = "AlertRenameTitle";
    private const string ALERT_RENAME_BODY = "AlertRenameContent";
    private const string PET_TO_COLOR = "SelectPetToNameColor";
    private const string PET_NAME_COLOR_ALERT = "PetNameColorAlertUGUI";
    private const string CANNOT_BUY_EVENT_MORE = "AlertCannotButEventMore";
    private const string BUY_EVENT = "BuyAlertEventUGUI";
    private const string BUY_EVENT_NOT_ENOUGH_MONEY = "AlertBuyNotEnoughCurrency";
    /// <summary>
    /// INFINITE_SKIN and DAY build the period labels in GetItemDay: a day value of -1 uses the
    /// first key, and any other value becomes the number followed by the DAY text.
    /// </summary>
    private const string INFINITE_SKIN = "Infinite";
    private const string DAY = "Day";
    private const string BUY_INFINITE_SKIN_MESSAGE = "BuyAlertInfinite";
    private const string BUY_SKIN_MESSAGE = "BuyAlert2_new";
    private const string BUY = "Buy2";
    private const string BUY_ARROW_SKIN_MESSAGE = "BuyArrowSkinAlertUGUI";
    private const string BUY_GACHA11 = "BuyAlert_Gacha11";
    private const string GACHA11_OPTION_0 = "BuyAlert_Gacha11_Option0";
    private const string GACHA11_OPTION_1 = "BuyAlert_Gacha11_Option1";
    private const string GACHA11_OPTION_1_CONFIRM = "BuyAlert_Gacha11_Option1_Confirm";
    private const string GACHA11_OPTION_1_CONFIRM_MINERAL = "BuyAlert_Gacha11_Option1_Confirm_Mineral";
    private const string BUY_ALERT_GAS = "BuyAlertGas";
    private const string BUY_ALERT_MINERAL = "BuyAlertMineral";
    private const string BUY_ALERT2_GAS = "BuyAlert2_Gas";
    private const string BUY_ALERT2_MINERAL = "BuyAlert2_Mineral";
    private const string BUY_30_DAY = "Buy30Day";
    private const string BUY_120_DAY = "Buy120Day";
    private const string ACTION_BUY_ALERT = "ActionBuyAlert";
    private const string ACTION_BUY_ALERT_WITH_TICKET = "ActionBuyAlertWithTicket";
    private const string BUY_ALERT_WITH_FREE_TICKET = "BuyAlertWithFreeTicket";
    private const string SET_BUY_ALERT = "BuyAlertSet";
    /// <summary>
    /// Localized as the top bar title in Awake, and again whenever SetUIType returns to MAIN_UI.
    /// </summary>
    private const string SCENE_SHOP = "Shop";
    private const string BUY_ALERT = "BuyAlert4";
    private const string BUY_ALERT_EVENT = "BuyAlert4Event";
    private const string BUY_ZOMBIE_POTION_ALERT = "BuyZombiePotionAlert";
    private const string BUY_PET_FOOD_ALERT = "BuyPetFoodAlert";
    private const string BUY_MINERAL_BOOST_ALERT = "BuyMineralBoostAlert";
    private const string BUY_EXP_BOOST_ALERT = "BuyExpBoostAlert";
    private const string BUY_ALERT_RIDING = "BuyAlertRiding";
    private const string ALERT_CANNOT_BUY_4TH_SKIN = "AlertCannotBuy4thSkin";
    private const string ALERT_CANNOT_BUYABLE_VERSION = "AlertCannotBuyableItemVersion";
    private const string USE_ITEM_RESULT = "AlertUseItem";
    private const string UNEQUIP_ITEM_RESULT = "AlertUnequipItem";
    private const string BUY_ITEM_RESULT = "AlertBuyItem";

    /// <summary>
    /// The shop has two scroll areas. The tab rect is used for menus that have a sub-tab bar, the
    /// full rect for the others. RefreshUI activates exactly one of them, and ClearOtherRects
    /// resets only the visible one.
    /// </summary>
    [SerializeField]
    private ScrollRect   _fullScrollRect;
    [SerializeField]
    private ScrollRect   _tabScrollRect;
    /// <summary>
    /// Layouts inside the two scroll areas. The layout property returns one of these, and all
    /// Refresh methods add cells to it through AddFromPrefab.
    /// </summary>
    [SerializeField]
    private FreeWidthGridLayout _fullRectLayout;
    [SerializeField]
    private FreeWidthGridLayout _tabRectLayout;
    /// <summary>
    /// Cell prefabs. Each Refresh method instantiates one of them per item through
    /// layout.AddFromPrefab and then calls Initialize with the item and this scene.
    /// </summary>
    [SerializeField]
    private RecommendShopCell _recommendShopCellPrefab;
    [SerializeField]
    private BannerShopCell _bannerShopCellPrefab;
    [SerializeField]
    private DescShopCell _descShopCellPrefab;
    [SerializeField]
    private NPCShopCell _npcShopCellPrefab;
    [SerializeField]
    private BasicShopCell _basicShopCellPrefab;
    [SerializeField]
    private ActionShopCell _actionShopCellPrefab;
    [SerializeField]
    private EventShopCell _eventShopCellPrefab;
    [SerializeField]
    private FashionShopCell _fashionShopCellPrefab;
    [SerializeField]
    private ClosetShopCell _closetShopCellPrefab;
    [SerializeField]
    private RideShopCell _rideShopCellPrefab;
    /// <summary>
    /// Empty-garage text. Refresh hides it first, and RefreshGarage shows it again only when the
    /// filtered garage list is empty.
    /// </summary>
    [SerializeField]
    private Text _noItemInGarage;

    /// <summary>
    /// Set in Awake only after the init-scene check passes and returned by Get. If Awake redirects
    /// to Scene_Init, it stays unchanged.
    /// </summary>
    private static Scene_Shop _singleton;
    /// <summary>
    /// Current top-level view. OnBack reads it to decide whether to leave the item list view or go
    /// back to the lobby.
    /// </summary>
    private SceneUIType _curUIType = SceneUIType.MAIN_UI;
    [SerializeField]
    private GameObject      _mainUI;
    [SerializeField]
    private ItemListView    _itemListView;
    [SerializeField]
    private Topbar          _topbar;

    #region TabManager
    /// <summary>
    /// The menu manager reports clicks to OnClickMenu. The four sub-tab managers all report to
    /// OnClickTab, and currentTabManager decides which of them is in use.
    /// </summary>
    [SerializeField]
    private TabManager      _menuTabManager;
    [SerializeField]
    private TabManager      _skinTabManager;
    [SerializeField]
    private TabManager      _decorateTabManager;
    [SerializeField]
    private TabManager      _clubTabManager;
    [SerializeField]
    private TabManager      _lockerTabManager;
    #endregion

    /// <summary>
    /// Shown in Start only when GameManager reports a current event greater than zero.
    /// </summary>
    [SerializeField]
    private GameObject      _eventTab;
    [SerializeField]
    private Popup_ShopAction _popupShopAction;
    [SerializeField]
    private Popup_ShopCloset _popupShopCloset;
    /// <summary>
    /// This and the four tab objects below are switched on or off in Awake from the GameManager
    /// feature flags.
    /// </summary>
    [SerializeField]
    private GameObject _decorateMenu;
    [SerializeField]
    private GameObject _actionTab;
    [SerializeField]
    private GameObject _petTab;
    [SerializeField]
    private GameObject _fashionTab;
    [SerializeField]
    private GameObject _carportTab;

    /// <summary>
    /// _currentTab is -1 when the menu has no sub-tabs. RefreshUI sets it to -1 for RECOMMEND and
    /// EVENT, and RefreshBanners treats -1 as matching any tab position.
    /// </summary>
    private Menu             _currentMenu;
    private int              _currentTab = -1;
    /// <summary>
    /// Master item lists filled once by InitItems. Each Refresh method copies one with ToList
    /// before RemoveAll and Sort, so filtering for display never shrinks these lists.
    /// </summary>
    private List<ResourceItem> _recommendItems;
    private List<ResourceItem> _humanSkins;
    private List<ResourceItem> _zombieSkins;
    private List<ResourceItem> _actionSkins;
    private List<ResourceItem> _arrowSkins;
    private List<ResourceItem> _accs;
    private List<ResourceItem> _chatBalloons;
    private List<ResourceItem> _nameTags;
    private List<ResourceItem> _pets;
    private List<ResourceItem> _fashionShows;
    private List<ResourceItem> _etcs;
    private List<ResourceItem> _eventItems;
    private List<ResourceItem> _banners;
    private List<ResourceItem> _rides;

    /// <summary>
    /// Nickname held between the NAME_CHECK request in CheckNickname and its result in
    /// HandleNameCheckResult, which sends it in a RENAME packet.
    /// </summary>
    private string       _nameToChange;

    /// <summary>
    /// Entry point for a purchase from a cell. The balance and version checks come first. The
    /// else-if chain then tests specific ids before broad types, so an item whose id matches a
    /// special case never reaches its type's handler. For example, a package with the olympic pack
    /// id goes to BuyOlympicAwesomePack, not to the PACKAGE branch. Anything left unmatched falls
    /// through to BuyItemETC.
    /// </summary>
    public void Buy(ResourceItem resItem, int price, ResourceItem.PriceType priceType)
    {
        // HasEnoughGasOrMineral shows its own shortage popup, so Buy only returns here. Passing
        // resItem lets the rename item, gacha-list items and action items held with a ticket skip
        // the balance test.
        if (!HasEnoughGasOrMineral(price, priceType, resItem))
            return;

        if (resItem.IsSupportableClientVersion() == false)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(ALERT_CANNOT_BUYABLE_VERSION));
            return;
        }

        // Gacha-list items are not bought here. The scene switches to the item list view and hands
        // the item to it.
        if (Constants.ItemID.ShowGachaListItem(resItem.id))
        {
            SetUIType(SceneUIType.ITEM_LIST_VIEW);
            _itemListView.Init(resItem);
        }
        else if (resItem.isGacha11)
        {
            BuyGacha11(resItem);
        }
        else if (resItem.type == ResourceItem.Type.PET)
        {
            BuyPet(resItem);
        }
        else if (resItem.id == Constants.ItemID.PET_RENAME)
        {
            BuyPetRename(resItem);
        }
        else if (resItem.id == Constants.ItemID.PET_COLOR_BALLOON)
        {
            BuyPetColorBalloon(resItem);
        }
        else if (resItem.id == Constants.ItemID.UPGRADE_EXP)
        {
            BuyUpgradeExp(resItem);
        }
        else if (resItem.id == Constants.ItemID.UPGRADE_MINERAL)
        {
            BuyUpgradeMineral(resItem);
        }
        else if (resItem.id == Constants.ItemID.UPGRADE_CRITICAL)
        {
            BuyUpgradeCritical(resItem);
        }
        else if (resItem.id == Constants.ItemID.UPGRADE_CHAT_MACRO_SLOT)
        {
            BuyUpgradeChattingMacroSlot(resItem, price);
        }
        else if (resItem.id == Constants.ItemID.UPGRADE_CLOSET_SLOT)
        {
            BuyUpgradeClosetSlot(resItem, price);
        }
        else if (resItem.id == Constants.ItemID.RESET_LADDER_ID)
        {
            BuyResetLadderID(resItem);
        }
        else if (resItem.id == Constants.ItemID.RECOVER_LADDER)
        {
            BuyRecoverLadder(resItem);
        }
        else if (resItem.id == Constants.ItemID.RENAME)
        {
            Rename();
        }
        else if (resItem.id == 1007
              || resItem.id == 1008
              || resItem.id == 1024
              || resItem.id == 1004
              || resItem.id == 1009
              || resItem.id == 1012)
        {
            // A fixed set of item ids shares this generic confirmation, which shows the price and
            // the localized price-type name and then sends the request with 0 in the slot where
            // BuyAccessory and BuyItemETC pass their day counts.
            string message = string.Format(LocalizerUtility.Localized(BUY_ALERT), price, LocalizerUtility.Localized(priceType.ToString()));
            Popup_TwoBtn.Show(message, () => {
                Popup_Loading.Show();
                SendBuyItemRequest(resItem.id, 0);
            });
        }
        else if (resItem.id == Constants.ItemID.ZPOTION_1)
        {
            BuyZombiePotion(resItem, price, priceType);
        }
        else if (resItem.id == Constants.ItemID.MINERAL_BOOST)
        {
            BuyMineralBoost(resItem, price, priceType);
        }
        else if (resItem.id == Constants.ItemID.EXP_BOOST)
        {
            BuyExpBoost(resItem, price, priceType);
        }
        else if (ResourceItem.Type.IsSkin(resItem.type))
        {
            BuySkin(resItem);
        }
        // 화살 스킨
        else if (resItem.type == ResourceItem.Type.ARROW_SKIN)
        {
            BuyArrowSkin(resItem, price, priceType);
        }
        else if (resItem.id == Constants.ItemID.OLYMPIC_AWESOME_PACK)
        {
            BuyOlympicAwesomePack(resItem);
        }
        else if (resItem.id == Constants.ItemID.CHILDREN_AWESOME_PACK)
        {
            BuyChildrenAwesomePack(resItem);
        }
        else if (resItem.type == ResourceItem.Type.PACKAGE)
        {
            // Packages ask for confirmation first. Packages with recommend options go through
            // BuyMultiRecommendItems, which may ask for a pet nickname and shows its own loading
            // popup. Plain packages show loading here and use the default request.
            string message = string.Format(LocalizerUtility.Localized(BUY_ALERT), price, LocalizerUtility.Localized(priceType.ToString()));
            Popup_TwoBtn.Show(message, () => {
                if (resItem.isNewRecommendWithOption)
                {
                    BuyMultiRecommendItems(resItem);
                }
                else
                {
                    Popup_Loading.Show();
                    BuyItemDefault(resItem);
                }
            });
        }
        else if (resItem.type == ResourceItem.Type.ACCESSORY)
        {
            BuyAccessory(resItem, price);
        }
        else if (resItem.id == Constants.ItemID.PET_FOOD)
        {
            BuyPetFood(resItem, price, priceType);
        }
        else if (resItem.type == ResourceItem.Type.ACTION)
        {
            BuyAction(resItem, price);
        }
        else if (resItem.type == ResourceItem.Type.FASHION_SHOW)
        {
            BuyFashionShow(resItem, price, priceType);
        }
        else if (resItem.type == ResourceItem.Type.RIDE)
        {
            BuyRide(resItem, price, priceType);
        }
        else
        {
            BuyItemETC(resItem, price);
        }
    }

    /// <summary>
    /// Handles skins, which can have one or two price options held in priceList and dayList. A skin
    /// with an empty priceList counts as free and is requested at once with 7, with no confirmation
    /// and no loading popup.
    /// </summary>
    private void BuySkin(ResourceItem resItem)
    {
        if (!ResourceItem.Type.IsSkin(resItem.type))
            return;

        if (IsFreeItem(resItem))
        {
            SendBuyItemRequest(resItem.id, 7);
            return;
        }

        // Options 0 and 1 are read through GetItemPrice, which returns -1 for an index past the
        // end of priceList.
        int price0 = GetItemPrice(resItem, 0);
        int price1 = GetItemPrice(resItem, 1);

        string price0Str = price0.ToString();
        string price1Str = price1.ToString();

        ResourceItem.PriceType price0Type = GetItemPriceType(resItem, 0);
        ResourceItem.PriceType price1Type = GetItemPriceType(resItem, 1);

        string price0TypeStr = price0Type.ToString();
        string price1TypeStr = price1Type.ToString();

        // A negative first price means only the second option is offered. For example, priceList
        // [-1, 500] gives a single confirmation for 500, which sends option index 1.
        if (0 > price0)
        {
            // 무제한으로만 사는 스킨
            string message = string.Format(LocalizerUtility.Localized(BUY_INFINITE_SKIN_MESSAGE), price1, LocalizerUtility.Localized(price1TypeStr));
            Popup_TwoBtn.Show(message, () => {
                Popup_Loading.Show();
                SendBuyItemRequest(resItem.id, 30, null, null, null, 1);
            });
            return;
        }

        // 선택권이 있는 스킨
        string day0 = GetItemDay(resItem, 0);
        string day1 = GetItemDay(resItem, 1);

        string infinite_skin_message = string.Format(LocalizerUtility.Localized(BUY_SKIN_MESSAGE)
            , day0, price0, LocalizerUtility.Localized(price0TypeStr)
            , day1, price1, LocalizerUtility.Localized(price1TypeStr));

        string option0 = Utility.BuildString(day0, LocalizerUtility.Localized(BUY));
        string option1 = Utility.BuildString(day1, LocalizerUtility.Localized(BUY));

        // The first button relies on the check Buy already made with the price the caller passed.
        // The second button checks price1 against its own currency before sending. The trailing
        // argument is the option index, 0 or 1, matching the prices shown.
        Popup_ThreeBtn.Show(infinite_skin_message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 7, null, null, null, 0);
        }, () => {
            if (!HasEnoughGasOrMineral(price1, price1Type))
                return;
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 30, null, null, null, 1);
        }, null, null, option0, option1);
    }

    /// <summary>
    /// Both guards return silently. A valid arrow skin gets a single confirmation showing the price
    /// and the localized currency name.
    /// </summary>
    private void BuyArrowSkin(ResourceItem resItem, int price, ResourceItem.PriceType priceType)
    {
        if (resItem == null)
            return;
        if (ResourceItem.Type.ARROW_SKIN != resItem.type)
            return;

        string priceTypeStr = LocalizerUtility.Localized(priceType.ToString());
        string message = string.Format(LocalizerUtility.Localized(BUY_ARROW_SKIN_MESSAGE), price, priceTypeStr);

        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 0);
        });
    }

    /// <summary>
    /// A gas-priced item (cashPrice above zero) uses the gas message key, and any other item uses
    /// the mineral variant. Both show the option 0 and option 1 prices, and each button leads to
    /// one of the two option methods.
    /// </summary>
    private void BuyGacha11(ResourceItem resItem)
    {
        string message = string.Empty;
        if (0 < resItem.cashPrice)
            message = string.Format(LocalizerUtility.Localized(BUY_GACHA11), GetItemPrice(resItem, 0), GetItemPrice(resItem, 1));
        else
            message = string.Format(LocalizerUtility.Localized("BuyAlert_Gacha11_Mineral"), GetItemPrice(resItem, 0), GetItemPrice(resItem, 1));

        Popup_ThreeBtn.Show(message, () => {
            BuyGacha11Option0(resItem);
        }, () => {
            BuyGacha11Option1(resItem);
        }, null, null, LocalizerUtility.Localized(GACHA11_OPTION_0), LocalizerUtility.Localized(GACHA11_OPTION_1));
    }

    /// <summary>
    /// Sends option 0 right away with no further confirmation or balance check. The loading popup
    /// is shown before the request is sent.
    /// </summary>
    public void BuyGacha11Option0(ResourceItem item)
    {
        Popup_Loading.Show();
        SendBuyItemRequest(item.id, 0, null, null, null, 0);
    }

    /// <summary>
    /// Option 1 costs ten times the option-0 price, using the discount price when one exists. For
    /// example, 50 gives 500. The confirmation text shows the item name and that total, and the
    /// balance is checked against option 1's price type only after the player accepts.
    /// </summary>
    public void BuyGacha11Option1(ResourceItem item)
    {
        int price = GetItemPrice(item, 0, IsItemDiscounted(item)) * 10;
        string message = string.Format(LocalizerUtility.Localized((0 < item.cashPrice) ? GACHA11_OPTION_1_CONFIRM : GACHA11_OPTION_1_CONFIRM_MINERAL), item.name, (price));
        // The alert reports result 1 for confirm. Any other result closes without sending
        // anything.
        Panel_Alert.Callback callback = (Panel_Alert alert, int result) => {
            if (1 == result)
            {
                ResourceItem.PriceType priceType = GetItemPriceType(item, 1);
                if (!HasEnoughGasOrMineral(price, priceType))
                    return;

                Popup_Loading.Show();
                SendBuyItemRequest(item.id, 0, null, null, null, 1);
            }
        };
        Singleton<PopupManager>.Get().ShowTwoBtnAlert(message, callback);
    }

    /// <summary>
    /// Sends a plain buy request without a loading popup, so callers show Popup_Loading themselves
    /// before calling it.
    /// </summary>
    public void BuyItemDefault(ResourceItem resItem)
    {
        if (resItem == null)
            return;

        SendBuyItemRequest(resItem.id, 0);
    }

    /// <summary>
    /// True only for option-style recommend items where at least one option has the PET type. These
    /// items need a pet nickname before they can be bought.
    /// </summary>
    private bool IsMultiRecommendItemWithPet(ResourceItem resItem)
    {
        if (resItem == null)
            return false;

        if (!resItem.isNewRecommendWithOption)
            return false;

        for (int i = 0, iLength = resItem.recommendOptionList.Count; i < iLength; ++i)
        {
            ResourceItem.RecommendOption option = resItem.recommendOptionList[i];
            if (option.optionType == ResourceItem.RecommendOption.OptionType.PET)
                return true;
        }

        return false;
    }

    /// <summary>
    /// With a pet option, the player must enter a nickname that passes IsValidPetName and then
    /// confirm it. An invalid name just ends the flow without sending anything. The nickname
    /// travels as the third request argument.
    /// </summary>
    public void BuyMultiRecommendItems(ResourceItem resItem)
    {
        if (resItem == null)
            return;

        // 펫 구매있음
        if (IsMultiRecommendItemWithPet(resItem))
        {
            var inputpopup = Popup_Input.Show(LocalizerUtility.Localized(PET_SET_NICKNAME), (string nickname) => {
                if (Popup_Input.IsValidPetName(nickname))
                {
                    string message = string.Format(LocalizerUtility.Localized(CHECK_PET_NAME), nickname);
                    Popup_TwoBtn.Show(message, () => {
                        Popup_Loading.Show();
                        SendBuyItemRequest(resItem.id, 0, nickname);
                    });
                }
            });
        }
        // 펫 구매없음
        else
        {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 0);
        }
    }

    /// <summary>
    /// Checks the id again, then buys with no confirmation. On success HandleGacha skips the
    /// generic alert for this pack id.
    /// </summary>
    private void BuyOlympicAwesomePack(ResourceItem resItem)
    {
        if (resItem.id != Constants.ItemID.OLYMPIC_AWESOME_PACK)
            return;

        Popup_Loading.Show();
        BuyItemDefault(resItem);
    }

    /// <summary>
    /// Same as the olympic pack: the id is checked, the loading popup is shown, and the default buy
    /// request is sent with no confirmation.
    /// </summary>
    private void BuyChildrenAwesomePack(ResourceItem resItem)
    {
        if (resItem.id != Constants.ItemID.CHILDREN_AWESOME_PACK)
            return;

        Popup_Loading.Show();
        BuyItemDefault(resItem);
    }

    /// <summary>
    /// Accessories are free when IsFreeItem says so and are then requested at once with 7.
    /// Otherwise the player chooses 30 or 120 days, and 120 days costs three times the price. For
    /// example, a price of 100 gives 100 for 30 days and 300 for 120 days.
    /// </summary>
    private void BuyAccessory(ResourceItem resItem, int price)
    {
        if (resItem == null)
            return;

        if (resItem.type != ResourceItem.Type.ACCESSORY)
            return;

        if (IsFreeItem(resItem))
        {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 7);
            return;
        }

        // The currency defaults to gas and switches to mineral when the item's mineral price field
        // is positive. It does not use the priceType that Buy received.
        ResourceItem.PriceType priceType = ResourceItem.PriceType.Gas;
        string priceTypeStr = LocalizerUtility.Localized(BUY_ALERT2_GAS);
        int day0 = 30;
        int day1 = 120;
        if (resItem.price > 0)
        {
            priceType = ResourceItem.PriceType.Mineral;
            priceTypeStr = LocalizerUtility.Localized(BUY_ALERT2_MINERAL);
        }
        string message = string.Format(priceTypeStr, day0, price, day1, price * 3);
        string option0 = LocalizerUtility.Localized(BUY_30_DAY);
        string option1 = LocalizerUtility.Localized(BUY_120_DAY);
        Popup_ThreeBtn.Show(message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, day0);
        }, () => { 
            // Buy only checked the single price, so the 120-day button checks the tripled price
            // against the chosen currency again.
            if(!HasEnoughGasOrMineral(price * 3, priceType))
                return;
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, day1);
        }, null, null, option0, option1);
    }

    /// <summary>
    /// The EXP upgrade is refused with the done alert when the player's current bonus level is at
    /// or above the maximum level in upgradeInfoes. Otherwise it confirms and sends the default
    /// buy.
    /// </summary>
    private void BuyUpgradeExp(ResourceItem resItem)
    {
        int expBonusLevel = myPlayer.tplayer.@private.expBonusLevel;
        int maxLevel = ResourceManager.Get().upgradeInfoes.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.Exp);

        if (expBonusLevel >= maxLevel)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UPGRADE_MAX_LEVEL));
            return;
        }

        Popup_TwoBtn.Show(LocalizerUtility.Localized(UPGRADE_EXP), () => {
            Popup_Loading.Show();
            BuyItemDefault(resItem);
        });
    }

    /// <summary>
    /// Same pattern as the EXP upgrade, using the mineral bonus level and the Gold upgrade type's
    /// maximum level.
    /// </summary>
    private void BuyUpgradeMineral(ResourceItem resItem)
    {
        int mineralBonusLevel = myPlayer.tplayer.@private.mineralBonusLevel;
        int maxLevel = ResourceManager.Get().upgradeInfoes.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.Gold);

        if (mineralBonusLevel >= maxLevel)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UPGRADE_MAX_LEVEL));
            return;
        }

        Popup_TwoBtn.Show(LocalizerUtility.Localized(UPGRADE_MINERAL), () => {
            Popup_Loading.Show();
            BuyItemDefault(resItem);
        });
    }

    /// <summary>
    /// Same pattern as the EXP upgrade, using the critical bonus level and the Critical upgrade
    /// type's maximum level.
    /// </summary>
    private void BuyUpgradeCritical(ResourceItem resItem)
    {
        int criticalLevel = myPlayer.tplayer.@private.criticalBonusLevel;
        int maxLevel = ResourceManager.Get().upgradeInfoes.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.Critical);

        if (criticalLevel >= maxLevel)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UPGRADE_MAX_LEVEL));
            return;
        }

        Popup_TwoBtn.Show(LocalizerUtility.Localized(UPGRADE_CRITICAL), () => {
            Popup_Loading.Show();
            BuyItemDefault(resItem);
        });
    }

    /// <summary>
    /// Same maximum-level guard as the other upgrades, but the confirmation text also shows the
    /// price passed in from Buy.
    /// </summary>
    private void BuyUpgradeChattingMacroSlot(ResourceItem resItem, int price)
    {
        int chatMacroLevel = myPlayer.tplayer.@private.chatMacroSlotLevel;
        int maxLevel = ResourceManager.Get().upgradeInfoes.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.ChatMacro);

        if (chatMacroLevel >= maxLevel)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UPGRADE_MAX_LEVEL));
            return;
        }

        string message = string.Format(LocalizerUtility.Localized(UPGRADE_CHAT_MACRO), price);
        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            BuyItemDefault(resItem);
        });
    }

    /// <summary>
    /// Same maximum-level guard for closet slots, with the price in the message. RefreshCloset also
    /// hides its upgrade cell once MaxLevelBehaviour reports the maximum level.
    /// </summary>
    private void BuyUpgradeClosetSlot(ResourceItem resItem, int price)
    {
        int closetLevel = myPlayer.tplayer.@private.closetSlotLevel;
        int maxLevel = ResourceManager.Get().upgradeInfoes.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.Closet);

        if (closetLevel >= maxLevel)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UPGRADE_MAX_LEVEL));
            return;
        }

        string message = string.Format(LocalizerUtility.Localized(UPGRADE_CLOSET), price);
        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            BuyItemDefault(resItem);
        });
    }

    /// <summary>
    /// Resets the ladder id by using an item, not by buying it. The player must already hold the
    /// reset item with a count above zero: a missing item shows the no-id alert and a zero count
    /// shows the once-only alert. The USE_ITEM_REQ result arrives in HandleUseItemResult.
    /// </summary>
    private void BuyResetLadderID(ResourceItem resItem)
    {
        var resetItem = myPlayer.getItem(Constants.ItemID.RESET_LADDER_ID);
        if (resetItem == null)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(NO_LADDER_ID_TO_RESET));
            return;
        }

        if (resetItem.count == 0)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(ONLY_RESET_ONCE));
            return;
        }

        Popup_TwoBtn.Show(LocalizerUtility.Localized(RESET_LADDER_ID), () => {
            Popup_Loading.Show();
            var packet = new UseItem();
            packet.dataID = resItem.id;
            ClientManager.SendPacket(sylefen.Packet.Type.USE_ITEM_REQ, packet);
        });
    }

    /// <summary>
    /// Only a confirmation popup followed by the default buy request. There is no precondition
    /// check here.
    /// </summary>
    private void BuyRecoverLadder(ResourceItem resItem)
    {
        Popup_TwoBtn.Show(LocalizerUtility.Localized(RECOVER_LADDER), () => {
            Popup_Loading.Show();
            BuyItemDefault(resItem);
        });
    }

    /// <summary>
    /// Two steps: a confirmation, then a name input. All whitespace is removed, so "a b" becomes
    /// "ab", and a name left empty is ignored. The rename itself is only sent after the server
    /// approves the name in HandleNameCheckResult.
    /// </summary>
    private void Rename()
    {
        Popup_TwoBtn.Show(LocalizerUtility.Localized(ALERT_RENAME), () => {

            Popup_Input.Show(LocalizerUtility.Localized(ALERT_RENAME_BODY), (string nickname) => {
                nickname = Regex.Replace(nickname, @"\s+", string.Empty);
                if (nickname.Length < 1)
                    return;

                CheckNickname(nickname);
            }, null, LocalizerUtility.Localized(ALERT_RENAME_TITLE));
        });
    }

    /// <summary>
    /// All three guards must pass: the item must be non-null, of type PET_FOOD and have the
    /// PET_FOOD id. Then a single confirmation shows the price and currency.
    /// </summary>
    private void BuyPetFood(ResourceItem resItem, int price, ResourceItem.PriceType priceType)
    {
        if (resItem == null)
            return;

        if (resItem.type != ResourceItem.Type.PET_FOOD)
            return;

        if (resItem.id != Constants.ItemID.PET_FOOD)
            return;

        string message = string.Format(LocalizerUtility.Localized(BUY_PET_FOOD_ALERT), price, LocalizerUtility.Localized(priceType.ToString()));
        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 0);
        });
    }

    /// <summary>
    /// The message depends on whether the player holds a valid action ticket. With a ticket it
    /// names the ticket item, without one it shows the price. Buy already skipped the balance check
    /// in the ticket case. Both paths send option index 0.
    /// </summary>
    private void BuyAction(ResourceItem resItem, int price)
    {
        if (resItem == null)
            return;

        if (resItem.type != ResourceItem.Type.ACTION)
            return;

        var hasItem = GameManager.Get().myPlayer.hasValidItem(Constants.ItemID.ACTION_TICKET);
        string message = hasItem ? Utility.ToUguiFormat(
            string.Format(LocalizerUtility.Localized(ACTION_BUY_ALERT_WITH_TICKET), ResourceManager.Get().getItemByID(Constants.ItemID.ACTION_TICKET).name)) :
            Utility.ToUguiFormat(string.Format(LocalizerUtility.Localized(ACTION_BUY_ALERT), price));
        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 0, null, null, null, 0);
        });
    }

    /// <summary>
    /// The message shows the set's setItemDay, the price and the currency name. Any price type
    /// other than Gas is labelled Mineral.
    /// </summary>
    private void BuyFashionShow(ResourceItem resItem, int price, ResourceItem.PriceType priceType)
    {
        if (resItem == null)
            return;

        if (resItem.type != ResourceItem.Type.FASHION_SHOW)
            return;

        string message = Utility.ToUguiFormat(string.Format(LocalizerUtility.Localized(SET_BUY_ALERT), resItem.setItemDay, price, 
            (priceType == ResourceItem.PriceType.Gas ? LocalizerUtility.Localized("Gas") : LocalizerUtility.Localized("Mineral"))));
        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 0);
        });
    }

    /// <summary>
    /// Same shape as BuyFashionShow without the day count. Any non-gas price type is shown as
    /// Mineral.
    /// </summary>
    private void BuyRide(ResourceItem resItem, int price, ResourceItem.PriceType priceType)
    {
        if (resItem == null)
            return;

        if (resItem.type != ResourceItem.Type.RIDE)
            return;

        string message = Utility.ToUguiFormat(string.Format(LocalizerUtility.Localized(BUY_ALERT_RIDING), price,
            (priceType == ResourceItem.PriceType.Gas ? LocalizerUtility.Localized("Gas") : LocalizerUtility.Localized("Mineral"))));
        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 0);
        });
    }

    /// <summary>
    /// Single confirmation with price and localized currency, then a plain buy with 0.
    /// </summary>
    private void BuyZombiePotion(ResourceItem resItem, int price, ResourceItem.PriceType priceType)
    {
        string message = string.Format(LocalizerUtility.Localized(BUY_ZOMBIE_POTION_ALERT), price, LocalizerUtility.Localized(priceType.ToString()));
        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 0);
        });
    }

    /// <summary>
    /// Same confirmation flow as the zombie potion, using the EXP boost message key.
    /// </summary>
    private void BuyExpBoost(ResourceItem resItem, int price, ResourceItem.PriceType priceType)
    {
        string message = string.Format(LocalizerUtility.Localized(BUY_EXP_BOOST_ALERT), price, LocalizerUtility.Localized(priceType.ToString()));
        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 0);
        });
    }

    /// <summary>
    /// Same confirmation flow as the zombie potion, using the mineral boost message key.
    /// </summary>
    private void BuyMineralBoost(ResourceItem resItem, int price, ResourceItem.PriceType priceType)
    {
        string message = string.Format(LocalizerUtility.Localized(BUY_MINERAL_BOOST_ALERT), price, LocalizerUtility.Localized(priceType.ToString()));
        Popup_TwoBtn.Show(message, () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, 0);
        });
    }

    /// <summary>
    /// Fallback for items no other branch handles. Free items are requested at once with 7.
    /// Otherwise the 30/120-day choice always uses the mineral message, and the 120-day button
    /// checks minerals for three times the price, whatever price type the item has.
    /// </summary>
    private void BuyItemETC(ResourceItem resItem, int price)
    {
        if (resItem == null)
            return;

        if (IsFreeItem(resItem))
        {
            SendBuyItemRequest(resItem.id, 7);
            return;
        }

        int day0 = 30;
        int day1 = 120;
        string gasMessage = string.Format(LocalizerUtility.Localized(BUY_ALERT2_MINERAL), day0, price, day1, price * 3);
        Panel_Alert.OnSelect onSelect0 = () => {
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, day0);
        };
        Panel_Alert.OnSelect onSelect1 = () => {
            if (!HasEnoughMineral(price * 3))
                return;
            Popup_Loading.Show();
            SendBuyItemRequest(resItem.id, day1);
        };
        string option0 = LocalizerUtility.Localized(BUY_30_DAY);
        string option1 = LocalizerUtility.Localized(BUY_120_DAY);

        Popup_ThreeBtn.Show(gasMessage, onSelect0, onSelect1, null, null, option0, option1);
    }

    /// <summary>
    /// The nickname must pass IsValidPetName and be confirmed, and is then sent as the third
    /// request argument. An invalid name ends the flow silently.
    /// </summary>
    private void BuyPet(ResourceItem resItem)
    {
        var inputpopup = Popup_Input.Show(LocalizerUtility.Localized(PET_SET_NICKNAME), (string nickname) => {
            if (Popup_Input.IsValidPetName(nickname))
            {
                string message = string.Format(LocalizerUtility.Localized(CHECK_PET_NAME), nickname);
                Popup_TwoBtn.Show(message, () => {
                    Popup_Loading.Show();
                    SendBuyItemRequest(resItem.id, 0, nickname);
                });
            }
        });
    }

    /// <summary>
    /// Needs at least one owned pet. The flow is select a pet, enter a new name, then confirm.
    /// Before sending, the pet selection popup is closed. The request is a raw PET_RENAME packet
    /// carrying the new name and the pet's unitID, and its result is handled by
    /// HandlePetRenameResult.
    /// </summary>
    private void BuyPetRename(ResourceItem resItem)
    {
        if (GameManager.Get().myPlayer.tplayer.@private.pets.Count == 0)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(PET_NOT_EXIST));
            return;
        }

        Popup_SelectPet.Show(LocalizerUtility.Localized(SELECT_PET_TO_RENAME), (TPet selected) => {
            string message0 = string.Format(LocalizerUtility.Localized(PET_RESET_NICKNAME), selected.name);
            Popup_Input.Show(message0, (string petName) => {
                if (Popup_Input.IsValidPetName(petName))
                {
                    string message1 = string.Format(LocalizerUtility.Localized(CHECK_PET_RENAME), petName);
                    Popup_TwoBtn.Show(message1, () => {
                        var selectPet = Singleton<PopupManager>.Get().TryGetPopup<Popup_SelectPet>(PopupManager.Type.Popup_SelectPet);
                        selectPet.Close();

                        Popup_Loading.Show();
                        Packet packet = new Packet();
                        packet.type = Packet.Type.PET_RENAME;
                        PetRename petRename = new PetRename();
                        petRename.name = petName;
                        petRename.unitID = selected.unitID;
                        Utility.AppendValue(packet, petRename);
                        ClientManager.SendPacket(packet);
                    });
                }
            });
        });
    }

    /// <summary>
    /// Needs at least one owned pet. After a pet is chosen and the player confirms, the selection
    /// popup is closed and PET_NAME_COLOR is sent with the pet's unitID. HandlePetNameColorResult
    /// shows the colour that the server assigns.
    /// </summary>
    private void BuyPetColorBalloon(ResourceItem resItem)
    {
        if (GameManager.Get().myPlayer.tplayer.@private.pets.Count == 0)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(PET_NOT_EXIST));
            return;
        }

        Popup_SelectPet.Show(LocalizerUtility.Localized(PET_TO_COLOR), (TPet selected) => {
            string message = string.Format(LocalizerUtility.Localized(PET_NAME_COLOR_ALERT), selected.name);
            Popup_TwoBtn.Show(message, () => {
                var selectPet = Singleton<PopupManager>.Get().TryGetPopup<Popup_SelectPet>(PopupManager.Type.Popup_SelectPet);
                selectPet.Close();

                Popup_Loading.Show();
                ClientManager.SendPacket(sylefen.Packet.Type.PET_NAME_COLOR,
                    new PetNameColor() { unitID = selected.unitID });
            });
        });
    }

    /// <summary>
    /// 이벤트상품 전용.
    /// </summary>
    private bool CanBuyEventItem(ResourceItem.EventInfo eventInfo)
    {
        return true;
    }


    // 이벤트 구매.
    public void BuyEventItem(ResourceItem resItem)
    {
        // Purchases from the event tab, which has per-item limits, free tickets and an event
        // currency. With a missing player, item or event info, nothing happens.
        var player = GameManager.Get().myPlayer;
        if (player == null || resItem == null)
            return;

        var eventInfo = resItem.GetEventInfo();
        if (eventInfo == null)
            return;

        var priceType = eventInfo.priceType;
        if (!CanBuyEventItem(eventInfo))
            return;

        // amount is the per-event limit, and -1 means unlimited. Already bought counts are
        // subtracted: with amount 3 and eventCount 2 one purchase remains, and with eventCount 3
        // the limit alert is shown.
        int remainingAmount = eventInfo.amount;
        var eventItem = player.GetEventItem(resItem.id, GameManager.Get().CurrentEvent);
        if(eventItem != null)
            remainingAmount -= eventItem.eventCount;

        bool hasMoney = false;

        // 무료이용권 사랑의 과자.
        bool hasTicket = false;
        ResourceItem freeTicketItem = null;
        // Each held free ticket is checked in list order. The first ticket whose freeToBuyList
        // contains this item is used and the loop stops. A held ticket that does not cover the
        // item leaves hasTicket false.
        for (int i = 0; i < Constants.ItemID.FREE_TICKETS.Count; ++i)
        {
            var freeTiketID = Constants.ItemID.FREE_TICKETS[i];
            var freeTiket = player.hasValidItem(freeTiketID);
            if (freeTiket)
            {
                var item = ResourceManager.Get().getItemByID(freeTiketID);
                if (item != null)
                {
                    hasTicket = item.freeToBuyList.Contains(resItem.id);
                    if (hasTicket)
                    {
                        freeTicketItem = item;
                        break;
                    }
                }
            }
        }

        // The balance is only checked without a ticket. Event currency compares the price with the
        // count of the moneyItemID item, minerals use gameMoney and gas uses cashMoney. Any other
        // price type leaves hasMoney false.
        if (!hasTicket)
        {
            if (priceType == ResourceItem.PriceType.Event)
            {
                TItem item = player.getItem(eventInfo.moneyItemID);
                hasMoney = item != null && (eventInfo.price <= item.count);
            }
            else if (priceType == ResourceItem.PriceType.Mineral)
            {
                hasMoney = player.tplayer.@private.gameMoney >= (eventInfo.price);
            }
            else if (priceType == ResourceItem.PriceType.Gas)
            {
                hasMoney = player.tplayer.@private.cashMoney >= (eventInfo.price);
            }
        }

        // Priority order: a reached limit wins over a ticket, a ticket over money, and money over
        // the shortage alert. The ticket and money paths send identical request arguments.
        if (eventInfo.amount != -1 && remainingAmount < 1)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(CANNOT_BUY_EVENT_MORE));
        }
        else if (hasTicket)
        {
            string gasMessage = string.Format(LocalizerUtility.Localized(BUY_ALERT_WITH_FREE_TICKET), freeTicketItem.name);
            Popup_TwoBtn.Show(gasMessage, () => {
                Popup_Loading.Show();
                SendBuyItemRequest(resItem.id, 0, null, null, null, -1, 1);
            });
        }
        else if (hasMoney)
        {
            // Without an eventName, the item name is used, formatted with the day count unless the
            // event item is a PRODUCT. A localized eventName has its line breaks replaced with
            // spaces. The name only appears in the message for items limited to more than one
            // purchase.
            string eventName;

            if (string.IsNullOrEmpty(eventInfo.eventName))
            {
                eventName = (eventInfo.eventItemType == GameConst.EventItemType.PRODUCT) ? resItem.name : string.Format(resItem.name, eventInfo.days);
            }
            else
            {
                eventName = LocalizerUtility.Localized(eventInfo.eventName).Replace("\n", " ");
            }

            string message = string.Empty;
            // Items limited to one purchase, and unlimited ones (-1), show a price message in
            // their currency. The event-currency message needs the money item to exist, otherwise
            // the message stays empty. Items with a higher limit show the event name and the
            // remaining count instead.
            if (eventInfo.amount <= 1)
            {
                if (eventInfo.priceType == ResourceItem.PriceType.Mineral)
                    message = string.Format(LocalizerUtility.Localized(BUY_ALERT_MINERAL), eventInfo.price);
                else if (eventInfo.priceType == ResourceItem.PriceType.Gas)
                    message = string.Format(LocalizerUtility.Localized(BUY_ALERT_GAS), eventInfo.price);
                else if (eventInfo.priceType == ResourceItem.PriceType.Event)
                {
                    var moneyItem = ResourceManager.Get().getItemByID(eventInfo.moneyItemID);
                    if (moneyItem != null)
                        message = string.Format(LocalizerUtility.Localized(BUY_ALERT_EVENT), moneyItem.name, eventInfo.price);
                }
            }
            else
            {
                message = string.Format(LocalizerUtility.Localized(BUY_EVENT), eventName, remainingAmount);
            }

            Popup_TwoBtn.Show(message, () => {
                Popup_Loading.Show();
                SendBuyItemRequest(resItem.id, 0, null, null, null, -1, 1);
            });
        }
        else
        {
            // Shortage alert matching the currency. A price type outside the three handled here
            // shows nothing.
            if (priceType == ResourceItem.PriceType.Event)
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized(BUY_EVENT_NOT_ENOUGH_MONEY));
            }
            else if (priceType == ResourceItem.PriceType.Mineral)
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized(NOT_ENOUGH_MINERAL));
            }
            else if (priceType == ResourceItem.PriceType.Gas)
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized(NOT_ENOUGH_GAS));
            }
        }
    }

    /// <summary>
    /// Stores the name before asking the server, because the NAME_CHECK result only reports status
    /// and message. HandleNameCheckResult sends RENAME with this stored value.
    /// </summary>
    private void CheckNickname(string nickname)
    {
        _nameToChange = nickname;
        ClientManager.SendPacket(sylefen.Packet.Type.NAME_CHECK, new NameCheck() {
            name = nickname,
            type = 1
        });
    }

    #region Callback
    /// <summary>
    /// Skins are judged only by an empty priceList. Other items are free when both the mineral and
    /// gas prices are zero, except item 1014, which is never treated as free.
    /// </summary>
    private bool IsFreeItem(ResourceItem resItem)
    {
        if (resItem == null)
            return false;

        int itemID = resItem.id;

        // Skin은 혼자 판단.
        if (ResourceItem.Type.IsSkin(resItem.type))
            return resItem.priceList.Count == 0;

        return (resItem.price == 0 && resItem.cashPrice == 0) && resItem.id != 1014;
    }

    /// <summary>
    /// Items exempted through resItem always pass. Gas and mineral prices are checked against the
    /// player's balances, and each failed check shows its own alert. Any other price type, such as
    /// Event or None, passes.
    /// </summary>
    public bool HasEnoughGasOrMineral(int price, ResourceItem.PriceType priceType, ResourceItem resItem = null)
    {
        if (resItem != null)
        {
            if(resItem.id == Constants.ItemID.RENAME
                || Constants.ItemID.ShowGachaListItem(resItem.id)
                || (resItem.type == ResourceItem.Type.ACTION && GameManager.Get().myPlayer.hasValidItem(Constants.ItemID.ACTION_TICKET)))
                return true;
        }

        if (priceType == ResourceItem.PriceType.Gas)
        {
            return HasEnoughGas(price);
        }
        else if (priceType == ResourceItem.PriceType.Mineral)
        {
            return HasEnoughMineral(price);
        }
        return true;
    }

    /// <summary>
    /// The check fails only when the price is strictly greater than cashMoney. With 100 gas, a
    /// price of 100 passes and a price of 101 shows the alert.
    /// </summary>
    private bool HasEnoughGas(int price)
    {
        if (price > GameManager.Get().myPlayer.tplayer.@private.cashMoney)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(NOT_ENOUGH_GAS));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same strict comparison against gameMoney: a price equal to the balance is allowed.
    /// </summary>
    private bool HasEnoughMineral(int price)
    {
        if (price > GameManager.Get().myPlayer.tplayer.@private.gameMoney)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(NOT_ENOUGH_MINERAL));
            return false;
        }

        return true;
    }
    #endregion

    #region Handle Packet
    /// <summary>
    /// The base class handles the event first. Only socket packets are handled here, and the packet
    /// type selects a handler, each receiving the payload unpacked with GetExtensible.
    /// </summary>
    public override void handleEvent(GameEvent e)
    {
        base.handleEvent(e);

        if (e.type == GameEventType.SOCKET_GOT_PACKET)
        {
            Packet packet = e.args[0] as Packet;
            if (packet.type == sylefen.Packet.Type.BUY_ITEM_RESULT)
            {
                HandleBuyItemResult(Utility.GetExtensible<sylefen.BuyItemResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.USE_ITEM_RESULT)
            {
                HandleUseItemResult(Utility.GetExtensible<sylefen.UseItemResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.UNEQUIP_ITEM_RESULT)
            {
                HandleUnequipItemResult(Utility.GetExtensible<sylefen.UnequipItemResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.RENAME_RESULT)
            {
                HandleRenameResult(Utility.GetExtensible<sylefen.RenameResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.NAME_CHECK_RESULT)
            {
                HandleNameCheckResult(Utility.GetExtensible<sylefen.NameCheckResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.PLAYER_UPDATED)
            {
                HandlePlayerUpdated();
            }
            else if (packet.type == sylefen.Packet.Type.QUERY_BUY_ITEM_RESULT)
            {
                HandleQueryBuyItemResult();
            }
            else if (packet.type == sylefen.Packet.Type.PET_RESULT)
            {
                HandlePetResult(Utility.GetExtensible<sylefen.PetResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.PET_RENAME_RESULT)
            {
                HandlePetRenameResult(Utility.GetExtensible<sylefen.PetRenameResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.PET_NAME_COLOR_RESULT)
            {
                HandlePetNameColorResult(Utility.GetExtensible<sylefen.PetNameColorResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.CLOSET_RESULT)
            {
                HandleClosetResult(Utility.GetExtensible<sylefen.ClosetResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.RIDE_RESULT)
            {
                HandleRideResult(Utility.GetExtensible<sylefen.RideResult>(packet));
            }
            else if (packet.type == sylefen.Packet.Type.RESULT_SELECT_CUBE_SKIN)
            {
                HandleResultSelectCubeSkin(Utility.GetExtensible<sylefen.ResultSelectCubeSkin>(packet));
            }
        }
    }

    /// <summary>
    /// Mineral and gas purchase results are ignored here, before the loading popup is closed. On
    /// success the order is: store-purchase completion when the store flag is off, reward popups,
    /// the new player state, the sound, the list redraw that keeps the scroll position, and finally
    /// open popups. On failure the server message is shown.
    /// </summary>
    private void HandleBuyItemResult(sylefen.BuyItemResult packet)
    {
        if (Constants.ItemID.IsMineral(packet.itemID))
            return;

        if (Constants.ItemID.IsGas(packet.itemID))
            return;

        Singleton<PopupManager>.Get().CloseLoading();
        if (LMPacketResult.isSuccess(packet.status))
        {
            if(!Constants.ONESTORE)
                UnityIAPManager.Get().OnPurchaseComplete();
            HandleGacha(packet);
            GameManager.Get().myPlayer.tplayer = packet.player;
            AudioController.Play("SE_BUY_SKIN");
            RefreshOnHandlePacket();

            RefreshPopups();
        }
        else
        {
            if(!Constants.ONESTORE)
                UnityIAPManager.Get().OnPurchaseFailed();
            Popup_OneBtn.Show(packet.message);
        }
    }

    /// <summary>
    /// The type of the first gacha entry picks a single popup for all entries: 1 and 5 open the
    /// awesome-pack popup with different images, 4 the cube popup with tiers, 2 the name tag popup
    /// and 3 the awesome box with tiers. Other types show nothing. Without gacha entries, a nick
    /// colour opens the colour balloon popup, and any other item except the olympic pack gets the
    /// generic bought alert.
    /// </summary>
    private void HandleGacha(sylefen.BuyItemResult packet)
    {
        if (packet.gachas2 != null && packet.gachas2.Count > 0)
        {
            if (packet.gachas2[0].type == 1)
            {
                Popup_Gacha popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Gacha>(PopupManager.Type.Popup_AwesomePack, false, true);
                if (popup != null)
                {
                    List<GainedItems> gainedItems = new List<GainedItems>();
                    for (int i = 0; i < packet.gachas2.Count; ++i)
                    {
                        gainedItems.Add(new GainedItems(packet.gachas2[i].itemID, packet.gachas2[i].count));
                    }
                    popup.Initialize(gainedItems, "awesome.png");
                }
            }
            else if (packet.gachas2[0].type == 4)
            {
                Popup_Cube popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Cube>(PopupManager.Type.Popup_Cube, false, true);
                if (popup != null)
                {
                    List<GainedItems> gainedItems = new List<GainedItems>();
                    for (int i = 0; i < packet.gachas2.Count; ++i)
                    {
                        gainedItems.Add(new GainedItems(packet.gachas2[i].itemID, packet.gachas2[i].count, packet.gachas2[i].tier));
                    }
                    popup.Initialize(gainedItems);
                }
            }
            else if (packet.gachas2[0].type == 5)
            {
                Popup_Gacha popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Gacha>(PopupManager.Type.Popup_AwesomePack, false, true);
                if (popup != null)
                {
                    List<GainedItems> gainedItems = new List<GainedItems>();
                    for (int i = 0; i < packet.gachas2.Count; ++i)
                    {
                        gainedItems.Add(new GainedItems(packet.gachas2[i].itemID, packet.gachas2[i].count));
                    }
                    popup.Initialize(gainedItems, "awesome_bunny.png");
                }
            }
            else if (packet.gachas2[0].type == 2)
            {
                Popup_NameTag popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_NameTag>(PopupManager.Type.Popup_NameTag, false, true);
                if (popup != null)
                {
                    List<GainedItems> gainedItems = new List<GainedItems>();
                    for (int i = 0; i < packet.gachas2.Count; ++i)
                    {
                        gainedItems.Add(new GainedItems(packet.gachas2[i].itemID, packet.gachas2[i].count));
                    }
                    popup.Initialize(gainedItems);
                }
            } else if (packet.gachas2[0].type == 3)
            {
                Popup_AwesomeBox popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_AwesomeBox>(PopupManager.Type.Popup_AwesomeBox, false, true);
                if (popup != null)
                {
                    List<GainedItems> gainedItems = new List<GainedItems>();
                    for (int i = 0; i < packet.gachas2.Count; ++i)
                    {
                        gainedItems.Add(new GainedItems(packet.gachas2[i].itemID, packet.gachas2[i].count, packet.gachas2[i].tier));
                    }
                    popup.Initialize(gainedItems);
                }
            }
        }
        else if (packet.nickColor != null)
        {
            Popup_ColorBalloon popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_ColorBalloon>(PopupManager.Type.Popup_ColorBalloon, false, true);
            // The player's current public name is passed so the popup can preview the colour on
            // it.
            popup.Initialize(packet.nickColor, myPlayer.tplayer.@public.name);
        }
        else if (packet.itemID != Constants.ItemID.OLYMPIC_AWESOME_PACK)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(BUY_ITEM_RESULT));
        }
    }

    /// <summary>
    /// Refreshes possession state in views that stay open across a purchase: the item list view
    /// when it is active and the action preview popup when it exists.
    /// </summary>
    private void RefreshPopups()
    {
        if (Utility.IsActive(_itemListView))
            _itemListView.RefreshPossession();

        Popup_ShopAction popup = Singleton<PopupManager>.Get().TryGetPopup<Popup_ShopAction>(PopupManager.Type.Popup_ShopAction);
        if (popup != null)
            popup.Refresh();
    }

    /// <summary>
    /// Overrides the base handler and calls it first. On success it shows the used alert, plays the
    /// buy sound and redraws without resetting the scroll position.
    /// </summary>
    protected override void HandleUseItemResult(sylefen.UseItemResult packet)
    {
        base.HandleUseItemResult(packet);

        if (LMPacketResult.isSuccess(packet.status))
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(USE_ITEM_RESULT));
            AudioController.Play("SE_BUY_SKIN");
            RefreshOnHandlePacket();
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
        }
    }

    /// <summary>
    /// The message is chosen from the base skin layer in the player state held before the update:
    /// an id below zero shows the used alert, any other id the unequip alert. Only then is tplayer
    /// replaced and the list redrawn.
    /// </summary>
    private void HandleUnequipItemResult(sylefen.UnequipItemResult packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();

        if (LMPacketResult.isSuccess(packet.status))
        {
            if (myPlayer.tplayer.@private.avatarIDs[Constants.BASE_SKINLAYER_IDX] < 0)
                Popup_OneBtn.Show(LocalizerUtility.Localized(USE_ITEM_RESULT));
            else
                Popup_OneBtn.Show(LocalizerUtility.Localized(UNEQUIP_ITEM_RESULT));

            GameManager.Get().myPlayer.tplayer = packet.player;
            RefreshOnHandlePacket();
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
        }
    }

    /// <summary>
    /// On success the generic bought alert is shown, the returned player state is stored and the
    /// list is redrawn.
    /// </summary>
    private void HandleRenameResult(sylefen.RenameResult packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();
        if (LMPacketResult.isSuccess(packet.status))
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(BUY_ITEM_RESULT));
            GameManager.Get().myPlayer.tplayer = packet.player;
            RefreshOnHandlePacket();
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
        }
    }

    /// <summary>
    /// On success the server message is shown as a confirmation, and confirming sends RENAME with
    /// the stored name and clears it. On failure the name is cleared at once. Dismissing the
    /// confirmation leaves the name stored until the next CheckNickname overwrites it.
    /// </summary>
    private void HandleNameCheckResult(sylefen.NameCheckResult packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();
        if (LMPacketResult.isSuccess(packet.status))
        {
            Popup_TwoBtn.Show(Utility.ToUguiFormat(packet.message), () => {
                ClientManager.SendPacket(sylefen.Packet.Type.RENAME, new Rename() { name = _nameToChange });
                _nameToChange = string.Empty;
            });
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
            _nameToChange = string.Empty;
        }
    }

    /// <summary>
    /// The player state was changed elsewhere, so the current menu and tab are redrawn in place.
    /// </summary>
    private void HandlePlayerUpdated()
    {
        RefreshOnHandlePacket();
    }

    /// <summary>
    /// Redraws in place so cells reflect the queried purchase state.
    /// </summary>
    private void HandleQueryBuyItemResult()
    {
        RefreshOnHandlePacket();
    }

    /// <summary>
    /// A successful result without player data keeps the current tplayer but still redraws.
    /// </summary>
    private void HandlePetResult(sylefen.PetResult packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();

        if (LMPacketResult.isSuccess(packet.status))
        {
            if(packet.player != null)
                GameManager.Get().myPlayer.tplayer = packet.player;

            RefreshOnHandlePacket();
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
        }
    }

    /// <summary>
    /// Shows the generic bought alert on success. The player state is replaced only when the packet
    /// carries it.
    /// </summary>
    private void HandlePetRenameResult(sylefen.PetRenameResult packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();

        if (LMPacketResult.isSuccess(packet.status))
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(BUY_ITEM_RESULT));

            if (packet.player != null)
                GameManager.Get().myPlayer.tplayer = packet.player;

            RefreshOnHandlePacket();
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
        }
    }

    /// <summary>
    /// The pet's name is found by unitID in the player state held before the update. If several
    /// pets match, the last one wins; if none matches, the popup gets null. The colour popup is
    /// built from the packet's colour code and id, and the new player state is stored afterwards.
    /// </summary>
    private void HandlePetNameColorResult(sylefen.PetNameColorResult packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();

        if (LMPacketResult.isSuccess(packet.status))
        {
            var targetID = packet.unitID;
            var pets = myPlayer.tplayer.@private.pets;
            string petName = null;
            for (int i = 0; i < pets.Count; ++i)
            {
                var pet = pets[i];
                if (pet.unitID == targetID)
                {
                    petName = pet.name;
                }
            }

            AudioController.Play("SE_BUY_SKIN");
            var popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_ColorBalloon>(PopupManager.Type.Popup_ColorBalloon_Pet, false, true);
            var nickColor = new TNickColor
            {
                colorCode = packet.colorCode,
                colorID = packet.colorID
            };

            popup.Initialize(nickColor, petName);

            if (packet.player != null)
                GameManager.Get().myPlayer.tplayer = packet.player;

            RefreshOnHandlePacket();
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
        }
    }

    /// <summary>
    /// For an open closet popup, a BUY_SUCCESS result closes it and an UPDATE result refreshes it.
    /// Other result types leave it unchanged. The server message is shown on success as well as on
    /// failure.
    /// </summary>
    private void HandleClosetResult(sylefen.ClosetResult packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();

        if (LMPacketResult.isSuccess(packet.status))
        {
            if (packet.player != null)
                GameManager.Get().myPlayer.tplayer = packet.player;

            var closetPopup = Singleton<PopupManager>.Get().TryGetPopup<Popup_ShopCloset>(PopupManager.Type.Popup_ShopCloset);
            if (closetPopup != null)
            {
                if (packet.type == (int)ClosetResultType.BUY_SUCCESS)
                    closetPopup.Close();
                else if (packet.type == (int)ClosetResultType.UPDATE)
                    closetPopup.Refresh();
            }
            RefreshOnHandlePacket();
            Popup_OneBtn.Show(packet.message);
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
        }
    }

    /// <summary>
    /// On success the returned player state is stored when present and the list is redrawn. On
    /// failure the server message is shown.
    /// </summary>
    private void HandleRideResult(sylefen.RideResult packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();

        if (LMPacketResult.isSuccess(packet.status))
        {
            if (packet.player != null)
                GameManager.Get().myPlayer.tplayer = packet.player;

            RefreshOnHandlePacket();
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
        }
    }

    /// <summary>
    /// On success the cube popup is closed, both the lists and the open popups are refreshed, and
    /// the server message is shown.
    /// </summary>
    private void HandleResultSelectCubeSkin(sylefen.ResultSelectCubeSkin packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();
        if (LMPacketResult.isSuccess(packet.status))
        {
            if (packet.player != null)
                GameManager.Get().myPlayer.tplayer = packet.player;

            Popup_Cube popupCube = Singleton<PopupManager>.Get().TryGetPopup<Popup_Cube>(PopupManager.Type.Popup_Cube);
            if (popupCube != null)
                popupCube.ClosePopup();

            RefreshOnHandlePacket();
            RefreshPopups();
            Popup_OneBtn.Show(packet.message);
        }
        else
        {
            Popup_OneBtn.Show(packet.message);
        }
    }
    #endregion Handle Packet

    #region Refresh UI
    /// <summary>
    /// Clears the visible layout, then adds banners before the items so they sit at the top of the
    /// same layout. The menu and tab then pick one list to draw. A tab index outside the enum adds
    /// no items.
    /// </summary>
    private void RefreshItems(bool initScrollRectPosition = true)
    {
        ClearOtherRects(initScrollRectPosition);
        RefreshBanners();
        if (_currentMenu == Menu.RECOMMEND)
        {
            RefreshRecommend();
        }
        else if (_currentMenu == Menu.SKIN)
        {
            SkinTab tab = (SkinTab)_currentTab;
            if (tab == SkinTab.HUMAN)
            {
                RefreshHumanSkin();
            }
            else if (tab == SkinTab.ZOMBIE)
            {
                RefreshZombieSkin();
            }
            else if (tab == SkinTab.ACTION)
            {
                RefreshAction();
            }
        }
        else if (_currentMenu == Menu.DECORATE)
        {
            DecorateTab tab = (DecorateTab)_currentTab;
            if (tab == DecorateTab.ACC)
            {
                RefreshAcc();
            }
            else if (tab == DecorateTab.ARROW)
            {
                RefreshArrowSkin();
            }
            else if (tab == DecorateTab.NAMETAG)
            {
                RefreshNameTag();
            }
            else if (tab == DecorateTab.CHATBALLOON)
            {
                RefreshChatBalloon();
            }
        }
        else if (_currentMenu == Menu.CLUB)
        {
            ClubTab tab = (ClubTab)_currentTab;
            if (tab == ClubTab.PET)
            {
                RefreshPet();
            }
            else if (tab == ClubTab.COMPUTER)
            {
                RefreshComputer();
            }
            else if (tab == ClubTab.WITCH)
            {
                RefreshWitch();
            }
            else if (tab == ClubTab.FASHION)
            {
                RefreshFashion();
            }
            else if (tab == ClubTab.CARPORT)
            {
                RefreshCarport();
            }
        }
        else if (_currentMenu == Menu.LOCKER)
        {
            LockerTab tab = (LockerTab)_currentTab;
            if (tab == LockerTab.CLOSET)
            {
                RefreshCloset();
            }
            else if (tab == LockerTab.GARAGE)
            {
                RefreshGarage();
            }
        }
        else if (_currentMenu == Menu.EVENT)
        {
            RefreshEvent();
        }
    }

    /// <summary>
    /// Filters banners on a copy of the list. A banner without positions is dropped. A banner is
    /// kept when any position has the current menu index and either side's tab is -1 or the tabs
    /// are equal. For example, {menu 1, tab -1} shows on every SKIN tab, while {menu 1, tab 2}
    /// shows only on SkinTab.ACTION.
    /// </summary>
    private void RefreshBanners()
    {
        List<ResourceItem> banners = _banners.ToList();
        banners.RemoveAll((item) => {
            var pos = item.bannerPosition;

            if (pos == null || pos.Count <= 0)
                return true;

            bool unknownPos = true;

            for (int i = 0; i < pos.Count; ++i)
            {
                var p = pos[i];
                if (p.menuIdx == (int)_currentMenu)
                {
                    if (p.tabIdx == -1 || _currentTab == -1)
                    {
                        unknownPos = false;
                        break;
                    }
                    else if (p.tabIdx == _currentTab)
                    {
                        unknownPos = false;
                        break;
                    }
                }
            }

            // Event awesome package banners are dropped when the player can no longer buy that
            // package.
            if (item.id == Constants.ItemID.EVENT_AWESOME_PACKAGE
                || item.id == Constants.ItemID.EVENT_AWESOME_PACKAGE_2)
            {
                if (!myPlayer.canBuyEventAwesomePackPackage())
                    return true;
            }

            // 이벤트 올스킨 다 보유시 배너 삭제.
            if(item.id == 1071)
            {
                if (myPlayer.hasEventAllSkin())
                    return true;
            }

            return unknownPos;
        });

        // Sorting uses uiType as the effective type when it is set. With equal types, higher order
        // comes first and ties go to the higher id. With different types, NPC and DESC banners
        // come before all others. Within the same group, higher order comes first.
        banners.Sort((a, b) => {
            int aType = a.type;
            int bType = b.type;

            if (a.uiType != ResourceItem.Type.NONE)
                aType = a.uiType;

            if (b.uiType != ResourceItem.Type.NONE)
                bType = b.uiType;

            if (aType == bType)
            {
                if (a.order == b.order)
                    return b.id.CompareTo(a.id);
                else
                    return b.order.CompareTo(a.order);
            }

            // NPC, DESC는 타입 다르면 무시해주기.
            bool aType_npc_desc = aType == ResourceItem.Type.NPC || aType == ResourceItem.Type.DESC;
            bool bType_npc_desc = bType == ResourceItem.Type.NPC || bType == ResourceItem.Type.DESC;

            if(aType_npc_desc == bType_npc_desc)
                return b.order.CompareTo(a.order);
            
            return bType_npc_desc.CompareTo(aType_npc_desc);
        });

        // The banner cell is chosen from either type or uiType, but description and NPC cells only
        // from type. A banner that matches none of these adds no cell.
        for (int i = 0; i < banners.Count; ++i)
        {
            var banner = banners[i];

            if (banner.type == ResourceItem.Type.BANNER || banner.type == ResourceItem.Type.BANNER_2
                || banner.uiType == ResourceItem.Type.BANNER || banner.uiType == ResourceItem.Type.BANNER_2)
            {
                BannerShopCell shopCell = layout.AddFromPrefab<BannerShopCell>(_bannerShopCellPrefab.rectTransform);
                if (shopCell != null)
                {
                    shopCell.Initialize(banner, this);
                }
            }
            else if (banner.type == ResourceItem.Type.DESC)
            {
                DescShopCell shopCell = layout.AddFromPrefab<DescShopCell>(_descShopCellPrefab.rectTransform);
                if (shopCell != null)
                {
                    shopCell.Initialize(banner, this);
                }
            }
            else if (banner.type == ResourceItem.Type.NPC)
            {
                NPCShopCell shopCell = layout.AddFromPrefab<NPCShopCell>(_npcShopCellPrefab.rectTransform);
                if (shopCell != null)
                {
                    shopCell.Initialize(banner, this);
                }
            }
        }
    }

    /// <summary>
    /// Recommended items are dropped when hidden by RemoveItemFromList, when the player owns any id
    /// in skinSetIds, when they are the start package (the flag is cleared before that test, so it
    /// always is dropped here), when an event awesome package can no longer be bought, or when the
    /// player owns any option's setID.
    /// </summary>
    private void RefreshRecommend()
    {
        List<ResourceItem> recommendItems = _recommendItems.ToList();
        recommendItems.RemoveAll((item) =>{
            // List는 무조껀 리스트내의 사는 제품을 뺀다.
            var list = item.skinSetIds;
            if (RemoveItemFromList(item))
                return true;

            for (int i = 0; i < list.Count; ++i)
            {
                if (myPlayer.hasValidItem(list[i]))
                    return true;
            }

            bool startPackageUntilAt = Utility.getTime() <= GameManager.Get().gameOptions.startPackageUntilAt;
            // 서버 점검 이후에 영구적으로 삭제.
            startPackageUntilAt = false;
            if (!startPackageUntilAt && item.id == Constants.ItemID.START_PACKAGE)
                return true;

            if(item.id == Constants.ItemID.EVENT_AWESOME_PACKAGE)
            {
                if (!myPlayer.canBuyEventAwesomePackPackage())
                    return true;
            }

            // 이벤트 올스킨 다 보유시 삭제.
            if (item.id == 1465)
            {
                if (myPlayer.hasEventAllSkin())
                    return true;
            }

            if (item.isNewRecommendWithOption)
            {
                var count = item.recommendOptionList.Count;
                for (int i = 0; i < count; ++i)
                {
                    if(GameManager.Get().myPlayer.hasValidItem(item.recommendOptionList[i].setID))
                        return true;
                }
            }
            return false;
        });
        // Higher order comes first. Ties return 0, and List.Sort is not stable, so the order of
        // equal items is not fixed.
        recommendItems.Sort((a, b) => {
            if (a.order == b.order)
                return 0;
            return (a.order < b.order) ? 1 : -1;
        });
        for (int i = 0; i < recommendItems.Count; ++i)
        {
            var recommendItem = recommendItems[i];
            RecommendShopCell shopCell = layout.AddFromPrefab<RecommendShopCell>(_recommendShopCellPrefab.rectTransform);
            if (shopCell != null)
            {
                shopCell.Initialize(recommendItem, this);
            }
        }
    }

    /// <summary>
    /// Besides the shared visibility filter, a skin is dropped when ResourceManager has no unit for
    /// its unitID.
    /// </summary>
    private void RefreshHumanSkin()
    {
        List<ResourceItem> humanSkins = _humanSkins.ToList();
        humanSkins.RemoveAll((item) => {

            if (RemoveItemFromList(item))
                return true;

            var unit = ResourceManager.Get().getUnitByID(item.unitID);
            if (unit == null)
                return true;
            return false;
        });
        DefaultSorting(ref humanSkins);
        RefreshBasicShopCell(humanSkins);
    }

    /// <summary>
    /// Same filtering as the human skins: the shared visibility filter plus the unit lookup for
    /// unitID.
    /// </summary>
    private void RefreshZombieSkin()
    {
        List<ResourceItem> zombieSkins = _zombieSkins.ToList();

        zombieSkins.RemoveAll((item) => {

            if (RemoveItemFromList(item))
                return true;

            var unit = ResourceManager.Get().getUnitByID(item.unitID);
            if (unit == null)
                return true;
            return false;
        });
        DefaultSorting(ref zombieSkins);
        RefreshBasicShopCell(zombieSkins);
    }

    /// <summary>
    /// The shared remove and sort steps, then one basic cell per arrow skin.
    /// </summary>
    private void RefreshArrowSkin()
    {
        List<ResourceItem> arrowSkins = _arrowSkins.ToList();
        DefaultRemove(ref arrowSkins);
        DefaultSorting(ref arrowSkins);
        RefreshBasicShopCell(arrowSkins);
    }

    /// <summary>
    /// The list comes from human and zombie skins with at least two action ids, and only skins the
    /// player holds are shown. Higher type codes come first, so type 101 comes before 100, then ids
    /// ascend. Each cell gets the action preview popup.
    /// </summary>
    private void RefreshAction()
    {
        List<ResourceItem> actionSkins = _actionSkins.ToList();
        actionSkins.RemoveAll(((item) => {
            return !myPlayer.hasValidItem(item.id);
        }));
        actionSkins.Sort((a, b) => {
            if ((int)a.type != (int)b.type)
            {
                if ((int)a.type < (int)b.type)
                    return 1;
                return -1;
            }

            if (a.id == b.id)
                return 0;
            return (a.id > b.id) ? 1 : -1;
        });
        for (int i = 0; i < actionSkins.Count; ++i)
        {
            var actionSkin = actionSkins[i];
            ActionShopCell shopCell = layout.AddFromPrefab<ActionShopCell>(_actionShopCellPrefab.rectTransform);
            if (shopCell != null)
            {
                shopCell.Initialize(actionSkin, this);
                shopCell.SetPopup(_popupShopAction);
            }
        }
    }

    /// <summary>
    /// Accessories, name tags and chat balloons share one pipeline: the shared remove step,
    /// AccSorting, then basic cells.
    /// </summary>
    private void RefreshAcc()
    {
        List<ResourceItem> accs = _accs.ToList();
        DefaultRemove(ref accs);
        AccSorting(ref accs);
        RefreshBasicShopCell(accs);
    }

    private void RefreshNameTag()
    {
        List<ResourceItem> accs = _nameTags.ToList();
        DefaultRemove(ref accs);
        AccSorting(ref accs);
        RefreshBasicShopCell(accs);
    }

    private void RefreshChatBalloon()
    {
        List<ResourceItem> accs = _chatBalloons.ToList();
        DefaultRemove(ref accs);
        AccSorting(ref accs);
        RefreshBasicShopCell(accs);
    }

    /// <summary>
    /// Pets use the shared remove step, then PetSorting, which puts owned pets first.
    /// </summary>
    private void RefreshPet()
    {
        List<ResourceItem> pets = _pets.ToList();
        DefaultRemove(ref pets);
        PetSorting(ref pets);
        RefreshBasicShopCell(pets);
    }

    private void RefreshComputer()
    {

    }

    private void RefreshWitch()
    {

    }

    /// <summary>
    /// After the shared filter, a fashion set is dropped when the player holds every element
    /// permanently. A set with no elements is dropped too, because the loop finds nothing missing.
    /// Sets are drawn in ascending order.
    /// </summary>
    private void RefreshFashion()
    {
        List<ResourceItem> fashionShows = _fashionShows.ToList();
        DefaultRemove(ref fashionShows);
        fashionShows.RemoveAll((item) => {
            var items = item.setElems;
            for (int i = 0; i < items.Count; ++i)
            {
                if (!myPlayer.hasInfiniteItem(items[i].id))
                    return false;
            }
            return true;
        });
        FashionShowSorting(ref fashionShows);

        for (int i = 0; i < fashionShows.Count; ++i)
        {
            var fashionShow = fashionShows[i];
            FashionShopCell shopCell = layout.AddFromPrefab<FashionShopCell>(_fashionShopCellPrefab.rectTransform);
            if (shopCell != null)
            {
                shopCell.Initialize(fashionShow, this);
            }
        }
    }

    /// <summary>
    /// Draws one cell per owned closet in ascending closetID order. Each cell is initialized with
    /// the closet-slot upgrade item and then with the closet data. An extra upgrade cell is
    /// appended until the closet slot upgrade reaches its maximum level.
    /// </summary>
    private void RefreshCloset()
    {
        List<sylefen.TCloset> closets = myPlayer.tplayer.@private.closets;
        closets.Sort((sylefen.TCloset a, sylefen.TCloset b)=> {
            return a.closetID.CompareTo(b.closetID);
        });

        for (int i = 0; i < closets.Count; ++i)
        {
            var closet = closets[i];
            ClosetShopCell shopCell = layout.AddFromPrefab<ClosetShopCell>(_closetShopCellPrefab.rectTransform);
            if (shopCell != null)
            {
                shopCell.Initialize(Constants.ItemID.UPGRADE_CLOSET_SLOT, this);
                shopCell.Initialize(closet);
                shopCell.SetPopup(_popupShopCloset);
            }
        }

        if(!MaxLevelBehaviour.IsMaxLevel(Constants.ItemID.UPGRADE_CLOSET_SLOT))
        {
            ClosetShopCell upgradeCell = layout.AddFromPrefab<ClosetShopCell>(_closetShopCellPrefab.rectTransform);
            if (upgradeCell != null)
            {
                upgradeCell.Initialize(Constants.ItemID.UPGRADE_CLOSET_SLOT, this);
                upgradeCell.InitializeUpgradeCloset();
                upgradeCell.SetPopup(_popupShopCloset);
            }
        }
    }

    /// <summary>
    /// Garage items are drawn unsorted after the shared filter. The empty text is shown only when
    /// nothing is left.
    /// </summary>
    private void RefreshGarage()
    {
        List<ResourceItem> etcs = _etcs.ToList();
        DefaultRemove(ref etcs);
        RefreshBasicShopCell(etcs);

        // 보유중인 아이템이 없습니다 표시하기
        if (etcs.Count == 0)
            Utility.SetActive(_noItemInGarage, true);
    }

    /// <summary>
    /// The shared remove and sort steps, then ride cells instead of basic cells.
    /// </summary>
    private void RefreshCarport()
    {
        List<ResourceItem> rides = _rides.ToList();
        DefaultRemove(ref rides);
        DefaultSorting(ref rides);
        RefreshRideShopCell(rides);
    }

    /// <summary>
    /// Event items are not filtered, only sorted, so every item with event info appears on the
    /// event tab.
    /// </summary>
    private void RefreshEvent()
    {
        List<ResourceItem> eventItems = _eventItems.ToList();
        EventSort(ref eventItems);
        for (int i = 0; i < eventItems.Count; ++i)
        {
            var eventItem = eventItems[i];
            EventShopCell shopCell = layout.AddFromPrefab<EventShopCell>(_eventShopCellPrefab.rectTransform);
            if (shopCell != null)
            {
                shopCell.Initialize(eventItem, this);
            }
        }
    }

    /// <summary>
    /// CheckItemDate is called before any flags are read. An item stays when it is new, rotating,
    /// visible, owned or the start package. True means remove, so a hidden item the player owns
    /// still appears.
    /// </summary>
    private bool RemoveItemFromList(ResourceItem resItem)
    {
        resItem.CheckItemDate();

        return !(resItem.isNewItem || resItem.isRotationItem || resItem.visible
            || myPlayer.hasValidItem(resItem.id) || resItem.id == Constants.ItemID.START_PACKAGE);
    }

    /// <summary>
    /// Adds to the visibility filter: the start package is removed once the current time is past
    /// startPackageUntilAt.
    /// </summary>
    private void DefaultRemove(ref List<ResourceItem> lst)
    {
        lst.RemoveAll((item) => {
            if (RemoveItemFromList(item))
                return true;

            var startPackageUntilAt = Utility.getTime() <= GameManager.Get().gameOptions.startPackageUntilAt ? true : false;

            if (item.id == Constants.ItemID.START_PACKAGE && !startPackageUntilAt)
                return true;

            return false;
        });
    }

    /// <summary>
    /// Precedence: among new or rotating items where either is owned, unowned comes first. Then new
    /// items come before the rest, and rotating items before the rest, with higher rotationOrder
    /// first inside each group. Then owned items come first, then higher order for types other than
    /// 100 and 101, and finally the higher id.
    /// </summary>
    private void DefaultSorting(ref List<ResourceItem> lst)
    {
        lst.Sort((a, b) => {
            bool aReceived = myPlayer.hasValidItem(a.id);
            bool bReceived = myPlayer.hasValidItem(b.id);

            if ((a.isNewItem || a.isRotationItem) && (b.isNewItem || b.isRotationItem) && (aReceived || bReceived))
                return -bReceived.CompareTo(aReceived);

            if (a.isNewItem || b.isNewItem)
            {
                var compare = -a.isNewItem.CompareTo(b.isNewItem);
                if (a.isNewItem == b.isNewItem)
                {
                    if (a.rotationOrder != b.rotationOrder)
                        compare = (a.rotationOrder < b.rotationOrder) ? 1 : -1;
                }
                return compare;
            }

            if (a.isRotationItem || b.isRotationItem)
            {
                var compare = -a.isRotationItem.CompareTo(b.isRotationItem);
                if (a.isRotationItem == b.isRotationItem)
                {
                    if (a.rotationOrder != b.rotationOrder)
                        compare = (a.rotationOrder < b.rotationOrder) ? 1 : -1;
                }
                return compare;
            }

            if (aReceived != bReceived)
                return -aReceived.CompareTo(bReceived);

            // ZOMBIE_SKIN, HUMAN_SKIN은 id 순으로 정렬.
            int aType = (int)a.type;
            if (!(101 == aType || 100 == aType) && a.order != b.order)
                return (a.order < b.order) ? 1 : -1;
            
            return -a.id.CompareTo(b.id);
        });
    }

    /// <summary>
    /// Owned accessories come first. Within the same ownership, higher order comes first, and equal
    /// orders fall back to ascending accType.
    /// </summary>
    private void AccSorting(ref List<ResourceItem> lst)
    {
        lst.Sort((a, b) => {
            bool aReceived = myPlayer.hasValidItem(a.id);
            bool bReceived = myPlayer.hasValidItem(b.id);

            int compare = -aReceived.CompareTo(bReceived);
            if (aReceived == bReceived)
            {
                if (a.order != b.order)
                    compare = (a.order < b.order) ? 1 : -1;
                else if (a.accType != b.accType)
                    compare = ((int)a.accType > (int)b.accType) ? 1 : -1;
            }
            
            return compare;
        });
    }

    /// <summary>
    /// Ownership is decided by IsPossessPet, which matches unitID against the player's pets. Owned
    /// pets come first, then higher order.
    /// </summary>
    private void PetSorting(ref List<ResourceItem> lst)
    {
        var petList = myPlayer.tplayer.@private.pets;
        lst.Sort((a, b) => {
            bool aReceived = IsPossessPet(a);
            bool bReceived = IsPossessPet(b);
            if (aReceived != bReceived)
                return bReceived.CompareTo(aReceived);

            var compare = (a.order < b.order) ? 1 : -1;
            if (a.order == b.order)
                compare = 0;

            return compare;
        });
    }

    /// <summary>
    /// GetEventInfo is non-null here because _eventItems only holds items that have event info.
    /// Lower event order comes first, then the lower id.
    /// </summary>
    private void EventSort(ref List<ResourceItem> lst)
    {
        lst.Sort((a, b) => {
            int aOrder = a.GetEventInfo().order;
            int bOrder = b.GetEventInfo().order;

            if (aOrder != bOrder)
                return aOrder.CompareTo(bOrder);

            return a.id.CompareTo(b.id);
        });
    }

    /// <summary>
    /// Ascending order, the reverse of the descending order used by the other sorts.
    /// </summary>
    private void FashionShowSorting(ref List<ResourceItem> lst)
    {
        lst.Sort((a, b) => {
            int aOrder = a.order;
            int bOrder = b.order;

            return aOrder.CompareTo(bOrder);
        });
    }

    /// <summary>
    /// Adds one basic cell per item in list order to whichever layout is visible.
    /// </summary>
    private void RefreshBasicShopCell(List<ResourceItem> lst)
    {
        for (int i = 0; i < lst.Count; ++i)
        {
            var skin = lst[i];
            BasicShopCell shopCell = layout.AddFromPrefab<BasicShopCell>(_basicShopCellPrefab.rectTransform);
            if (shopCell != null)
            {
                shopCell.Initialize(skin, this);
            }
        }
    }

    /// <summary>
    /// Same as RefreshBasicShopCell, using the ride cell prefab.
    /// </summary>
    private void RefreshRideShopCell(List<ResourceItem> lst)
    {
        for (int i = 0; i < lst.Count; ++i)
        {
            var skin = lst[i];
            RideShopCell shopCell = layout.AddFromPrefab<RideShopCell>(_rideShopCellPrefab.rectTransform);
            if (shopCell != null)
            {
                shopCell.Initialize(skin, this);
            }
        }
    }

    /// <summary>
    /// Clears only the layout that hasTab selects. A vertical normalized position of 1 scrolls to
    /// the top. Redraws triggered by packets pass false so the player keeps their scroll position.
    /// </summary>
    private void ClearOtherRects(bool initScrollRectPosition = true)
    {
        if (hasTab)
        {
            _tabRectLayout.Clear();
            if (initScrollRectPosition)
                _tabScrollRect.verticalNormalizedPosition = 1;
        }
        else
        {
            _fullRectLayout.Clear();
            if (initScrollRectPosition)
                _fullScrollRect.verticalNormalizedPosition = 1;
        }
    }
    #endregion Refresh UI

    /// <summary>
    /// Returns the instance registered in Awake.
    /// </summary>
    public static Scene_Shop Get()
    {
        return _singleton;
    }

    /// <summary>
    /// The sub-tab manager for the current menu. RECOMMEND and EVENT have none and return null,
    /// which MoveToPosition checks.
    /// </summary>
    private TabManager currentTabManager
    {
        get
        {
            if (_currentMenu == Menu.SKIN)
                return _skinTabManager;
            else if (_currentMenu == Menu.DECORATE)
                return _decorateTabManager;
            else if (_currentMenu == Menu.CLUB)
                return _clubTabManager;
            else if (_currentMenu == Menu.LOCKER)
                return _lockerTabManager;
            return null;
        }
    }

    /// <summary>
    /// True for the four menus with sub-tabs. It decides both the visible scroll area and the
    /// layout cells are added to.
    /// </summary>
    public bool hasTab
    {
        get
        {
            return (_currentMenu == Menu.SKIN || _currentMenu == Menu.DECORATE || _currentMenu == Menu.CLUB || _currentMenu == Menu.LOCKER);
        }
    }

    /// <summary>
    /// Shortcut to the player held by GameManager. Each read returns whatever player state is
    /// current at that moment.
    /// </summary>
    public MyPlayer myPlayer
    {
        get
        {
            return GameManager.Get().myPlayer;
        }
    }

    /// <summary>
    /// If the init scene has not been loaded, Scene_Init is loaded and Awake returns before
    /// base.Awake and the singleton registration. The tab managers and item lists are prepared
    /// before Start's first Refresh needs them.
    /// </summary>
    private void Awake()
    {
        if (!GameManager.Get().isSceneInitLoaded)
        {
            SceneManager.LoadScene("Scene_Init");
            return;
        }

        base.Awake();
        _singleton = this;

        AndroidManager.ShowBannerAd(false);

        if (GameManager.Get().showSnow)
        {
            ShowBackgroundParticle(true);
        }

        InitTabManagers();
        InitItems();

        _topbar.SetSceneName(LocalizerUtility.Localized(SCENE_SHOP));
        PlayBGM("BGM_SHOP");

        // Each feature flag shows or hides its menu or tab. MoveToPosition later refuses inactive
        // tabs.
        _decorateMenu.SetActive(GameManager.Get().DecorateShopEnabled);
        _actionTab.SetActive(GameManager.Get().ActionEnabled);
        _petTab.SetActive(GameManager.Get().PetEnabled);
        _fashionTab.SetActive(GameManager.Get().FashionShowEnabled);
        _carportTab.SetActive(GameManager.Get().RideEnabled);
    }

    /// <summary>
    /// Starts on the recommend menu with no tab and shows the event menu only during an event.
    /// Refresh(true) also picks the default sub-tab. A saved shop position is applied once and then
    /// cleared, so it is not reused.
    /// </summary>
    private void Start()
    {
        _currentMenu = Menu.RECOMMEND;
        _currentTab = -1;

        _eventTab.SetActive(GameManager.Get().CurrentEvent > 0);
        _menuTabManager.OnClick(0, true);
        Refresh(true);

        if (GameManager.Get().savedShopPos != null)
        {
            MoveToPosition(GameManager.Get().savedShopPos[0], GameManager.Get().savedShopPos[1]);
            GameManager.Get().savedShopPos = null;
        }
    }

    /// <summary>
    /// The menu manager routes clicks to OnClickMenu and all sub-tab managers route to OnClickTab.
    /// They share one handler because _currentMenu decides which enum the index means.
    /// </summary>
    private void InitTabManagers()
    {
        _menuTabManager.Init(OnClickMenu, false);
        _skinTabManager.Init(OnClickTab, false);
        _decorateTabManager.Init(OnClickTab, false);
        _clubTabManager.Init(OnClickTab, false);
        _lockerTabManager.Init(OnClickTab, false);
    }

    /// <summary>
    /// GM-only items are removed unless this is a test server. An item can land in several lists: a
    /// human or zombie skin with two or more action ids is also in _actionSkins. Accessory-type
    /// items with accType 0, AURA or RING go to _accs, while name tags and chat balloons get their
    /// own lists.
    /// </summary>
    private void InitItems()
    {
        List<ResourceItem> values = ResourceManager.Get().items.Values.ToList<ResourceItem>();

        if (GameManager.Get().IsTestServer() == false)
        {
            values.RemoveAll((item) => { return item.onlyGM == true; });
        }

        _recommendItems = values.Where((item) => { return item.isNewRecommend || item.isNewRecommendWithOption; }).ToList();
        _humanSkins = values.Where((item) => { return item.type == 101; }).ToList();
        _zombieSkins = values.Where((item) => { return item.type == 100; }).ToList();
        _arrowSkins = values.Where((item) => { return item.type == 103; }).ToList();
        _actionSkins = values.Where((item) => { return (item.type == 101 || item.type == 100) && item.actionIDList.Count >= 2; }).ToList();
        _accs = values.Where((item) => { return item.type == 106 && (item.accType == 0 || item.accType == ResourceItem.AccType.AURA || item.accType == ResourceItem.AccType.RING); }).ToList();
        _nameTags = values.Where((item) => { return item.type == 106 && item.accType == ResourceItem.AccType.NAME_TAG; }).ToList();
        _chatBalloons = values.Where((item) => { return item.type == 106 && item.accType == ResourceItem.AccType.CHAT_BALLOON; }).ToList();
        _pets = values.Where((item) => { return item.type == 108; }).ToList();
        _fashionShows = values.Where((item) => { return item.type == 116; }).ToList();
        _etcs = values.Where((item) => { return item.type == 107; }).ToList();
        _rides = values.Where((item) => { return item.type == ResourceItem.Type.RIDE; }).ToList();
        _eventItems = values.Where((item) => { return item.GetEventInfo() != null; }).ToList();
        _banners = values.Where((item) => { return ResourceItem.Type.IsBanner(item.type) || ResourceItem.Type.IsBanner(item.uiType); }).ToList();
    }

    /// <summary>
    /// With isDiscount, the matching discount entry's gas price is returned when positive,
    /// otherwise its mineral price, and -1 when there is no entry. Otherwise, for priceList [100,
    /// 300], option -1 gives 100, option 1 gives 300 and option 2 gives -1. Without a priceList,
    /// the gas price is preferred over the mineral price.
    /// </summary>
    public static int GetItemPrice(ResourceItem item, int priceOption = -1, bool isDiscount = false)
    {
        if (isDiscount)
        {
            var discounts = GameManager.Get().myPlayer.discountItems;
            for (int i = 0; i < discounts.Count; ++i)
            {
                if (discounts[i].dataID == item.id)
                {
                    return (discounts[i].cashPrice > 0 ? discounts[i].cashPrice : discounts[i].price);
                }
            }
            return -1;
        }

        if (item.priceList.Count != 0)
        {
            if (priceOption == -1)
                return item.priceList[0];

            if (priceOption <= item.priceList.Count - 1)
                return item.priceList[priceOption];

            return -1;
        }
        return (item.cashPrice > 0) ? item.cashPrice : item.price;
    }

    /// <summary>
    /// Mirrors GetItemPrice with the same fall-backs. A discount is Gas when its gas price is
    /// positive, an out-of-range option gives None, and an item without a priceList is Gas, Mineral
    /// or None depending on which price is positive.
    /// </summary>
    public static ResourceItem.PriceType GetItemPriceType(ResourceItem item, int priceOption = -1, bool isDiscount = false)
    {
        if (isDiscount)
        {
            var discounts = GameManager.Get().myPlayer.discountItems;
            for (int i = 0; i < discounts.Count; ++i)
            {
                if (discounts[i].dataID == item.id)
                {
                    return (discounts[i].cashPrice > 0) ? ResourceItem.PriceType.Gas : ResourceItem.PriceType.Mineral;
                }
            }

            return ResourceItem.PriceType.None;
        }

        if (item.priceList.Count != 0)
        {
            if (priceOption == -1)
                return item.priceTypeList[0];

            if (priceOption <= item.priceTypeList.Count - 1)
                return item.priceTypeList[priceOption];

            return ResourceItem.PriceType.None;
        }

        if (item.cashPrice > 0)
            return ResourceItem.PriceType.Gas;

        if (item.price > 0)
            return ResourceItem.PriceType.Mineral;

        return ResourceItem.PriceType.None;
    }

    /// <summary>
    /// True when the player's discount list has an entry with this item's id. BuyGacha11Option1
    /// uses it to choose the discounted price.
    /// </summary>
    public static bool IsItemDiscounted(ResourceItem item)
    {
        var discounts = GameManager.Get().myPlayer.discountItems;
        for (int i = 0; i < discounts.Count; ++i)
        {
            if (discounts[i].dataID == item.id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the option's day count and turns it into a label: -1 gives the Infinite text, and 30
    /// gives "30" followed by the Day text.
    /// </summary>
    private string GetItemDay(ResourceItem item, int priceOption)
    {
        int day = item.dayList[priceOption];

        if (day == -1)
            return LocalizerUtility.Localized(INFINITE_SKIN);
        else
            return Utility.BuildString(day.ToString(), LocalizerUtility.Localized(DAY));
    }

    /// <summary>
    /// Jumps to a menu and tab. An out-of-range or inactive menu shows the "Ing" alert and falls
    /// back to menu 0 and tab 0. For menus with sub-tabs, the tab index gets the same check and
    /// falls back to tab 0. Refresh runs without initTab, so the chosen tab is kept.
    /// </summary>
    public void MoveToPosition(int menuIdx, int tabIdx)
    {
        if (menuIdx >= _menuTabManager.tabs.Length // 비정상적인 접근 OR
            || Utility.IsActive(_menuTabManager.tabs[menuIdx]) == false) // 비활성화된 탭별메뉴에 접근 시도
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("Ing"));
            menuIdx = 0;
            tabIdx = 0;
        }

        _currentMenu = (Menu)menuIdx;
        _menuTabManager.OnClick(menuIdx);

        if (currentTabManager != null)
        {
            if (tabIdx >= currentTabManager.tabs.Length // 비정상적인 접근 OR
            || Utility.IsActive(currentTabManager.tabs[tabIdx]) == false) // 비활성화된 탭에 접근 시도
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized("Ing"));
                tabIdx = 0;
            }

            _currentTab = tabIdx;
            currentTabManager.OnClick(tabIdx);
        }
        Refresh();
    }

    /// <summary>
    /// Clicking the current menu does nothing. A new menu is redrawn with initTab, so its default
    /// sub-tab is selected and the scroll is reset.
    /// </summary>
    public void OnClickMenu(int idx)
    {
        if (_currentMenu == (Menu)idx)
            return;

        _currentMenu = (Menu)idx;
        Refresh(true);
    }

    /// <summary>
    /// Clicking the current tab does nothing. A new tab keeps the menu and redraws its list from
    /// the top.
    /// </summary>
    public void OnClickTab(int idx)
    {
        if (_currentTab == idx)
            return;

        _currentTab = idx;
        Refresh();
    }

    /// <summary>
    /// Used after server results: the selected tab and the scroll position are both kept.
    /// </summary>
    public void RefreshOnHandlePacket()
    {
        Refresh(false, false);
    }

    /// <summary>
    /// The garage text is hidden first so that only RefreshGarage can show it again. RefreshUI must
    /// run before RefreshItems because it sets _currentTab and activates the scroll area that
    /// layout resolves to. The top bar shows event money on the event tab or when the current event
    /// shows it on every tab.
    /// </summary>
    private void Refresh(bool initTab = false, bool initScrollRectPosition = true)
    {
        Utility.SetActive(_noItemInGarage, false);
        RefreshUI(initTab);
        RefreshItems(initScrollRectPosition);

        _topbar.RefreshMoney();
        _topbar.RefreshEvent(IsEventTab() || Constants.EventKey.isAllTabShowEventMoney(GameManager.Get().CurrentEvent));
    }

    /// <summary>
    /// Hides all four sub-tab bars and then shows the one for the current menu. With initTab, its
    /// default tab is clicked, and the club menu defaults to CARPORT or FASHION depending on
    /// riding. RECOMMEND and EVENT reset _currentTab to -1.
    /// </summary>
    private void RefreshUI(bool initTab = false)
    {
        Utility.SetActive(_skinTabManager, false);
        Utility.SetActive(_decorateTabManager, false);
        Utility.SetActive(_clubTabManager, false);
        Utility.SetActive(_lockerTabManager, false);

        if (_currentMenu == Menu.RECOMMEND)
        {
            _currentTab = -1;
        }
        else if (_currentMenu == Menu.SKIN)
        {
            Utility.SetActive(_skinTabManager, true);
            if (initTab)
                _skinTabManager.OnClick(0, true);
        }
        else if (_currentMenu == Menu.DECORATE)
        {
            Utility.SetActive(_decorateTabManager, true);
            if (initTab)
                _decorateTabManager.OnClick(0, true);
        }
        else if (_currentMenu == Menu.CLUB)
        {
            Utility.SetActive(_clubTabManager, true);
            if (initTab)
                _clubTabManager.OnClick(GameManager.Get().RideEnabled ? 4 : 3, true);
        }
        else if (_currentMenu == Menu.LOCKER)
        {
            Utility.SetActive(_lockerTabManager, true);
            if (initTab)
                _lockerTabManager.OnClick(0, true);
        }
        else if (_currentMenu == Menu.EVENT)
        {
            _currentTab = -1;
        }

        Utility.SetActive(_tabScrollRect, hasTab);
        Utility.SetActive(_fullScrollRect, !hasTab);
    }

    /// <summary>
    /// Exactly one of the main UI and the item list view is active after this call. Returning to
    /// the main UI restores the shop title in the top bar.
    /// </summary>
    public void SetUIType(SceneUIType type)
    {
        _curUIType = type;

        _mainUI.SetActive(type == SceneUIType.MAIN_UI);
        Utility.SetActive(_itemListView, type == SceneUIType.ITEM_LIST_VIEW);

        if (type == SceneUIType.MAIN_UI)
        {
            _topbar.SetSceneName(LocalizerUtility.Localized(SCENE_SHOP));
        }
    }

    #region Back
    /// <summary>
    /// Base back-handling comes first and ends the call when it reports handled. Next, the item
    /// list view falls back to the main UI. Only from the main UI does back load the lobby.
    /// </summary>
    public override void OnBack()
    {
        if (OnBackBase())
            return;

        if (_curUIType != SceneUIType.MAIN_UI)
        {
            SetUIType(SceneUIType.MAIN_UI);
            return;
        }

        AwesomeSceneManager.Get().LoadLobby(false);
    }
    /// <summary>
    /// Ownership is matched by unitID against the player's pet list, not by item id. An empty pet
    /// list gives false.
    /// </summary>
    public static bool IsPossessPet(ResourceItem resItem)
    {
        var player = GameManager.Get().myPlayer;
        var petList = player.tplayer.@private.pets;
        for(int i = 0; i < petList.Count; ++i)
        {
            var pet = petList[i];
            if(pet.unitID == resItem.unitID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Refresh uses this to decide whether the top bar shows the event currency.
    /// </summary>
    public bool IsEventTab()
    {
        return _currentMenu == Menu.EVENT;
    }
    #endregion
}
