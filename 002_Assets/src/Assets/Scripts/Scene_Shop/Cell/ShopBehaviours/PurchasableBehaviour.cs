/*
 * Draws the buy state of a shop cell and handles the purchase click. Refresh resolves the price
 * through the static GetPriceInfo, which BasicShopCell also calls, then shows an event banner, a
 * free-item state or a priced button. The price actually charged is stored in _price and
 * _priceType during Refresh. OnClickButton therefore relies on an earlier Refresh; before one, it
 * passes the fields' default values to the scene's Buy.
 */
using UnityEngine;
using sylefen;

public class PurchasableBehaviour : ShopBehaviour
{
    private const string BUY = "Buy";
    private const string BUY_ALERT = "BuyAlert4";
    private const string EVENT = "Event";
    private const string SEE_DETAIL = "SeeDetail";

    /// <summary>
    /// The amount charged on click: the discounted price when a discount applies, otherwise the
    /// original price.
    /// </summary>
    private int _price;
    private ResourceItem.PriceType _priceType;

    protected bool isBuyable
    {
        get
        {
            return resItem.buyable;
        }
    }

    private int upgradeCriticalPrice
    {
        get
        {
            return ResourceManager.Get().upgradeInfoes.GetPrice(ResourceUpgradeInfo.UpgradeType.Critical, myPlayer.tplayer.@private.criticalBonusLevel);
        }
    }

    private ResourceItem.PriceType upgradeCriticalPriceType
    {
        get
        {
            return ResourceManager.Get().upgradeInfoes.GetPriceType(ResourceUpgradeInfo.UpgradeType.Critical);
        }
    }

    private int upgradeExpPrice
    {
        get
        {
            return ResourceManager.Get().upgradeInfoes.GetPrice(ResourceUpgradeInfo.UpgradeType.Exp, myPlayer.tplayer.@private.expBonusLevel);
        }
    }

    private ResourceItem.PriceType upgradeExpPriceType
    {
        get
        {
            return ResourceManager.Get().upgradeInfoes.GetPriceType(ResourceUpgradeInfo.UpgradeType.Exp);
        }
    }

    private int upgradeMineralPrice
    {
        get
        {
            return ResourceManager.Get().upgradeInfoes.GetPrice(ResourceUpgradeInfo.UpgradeType.Gold, myPlayer.tplayer.@private.mineralBonusLevel);
        }
    }

    private ResourceItem.PriceType upgradeMineralPriceType
    {
        get
        {
            return ResourceManager.Get().upgradeInfoes.GetPriceType(ResourceUpgradeInfo.UpgradeType.Gold);
        }
    }

    public override void OnClickButton()
    {
        // Event banners open the event pack popup instead of buying.
        if (resItem.isEventBanner)
        {
            Singleton<PopupManager>.Get().OpenFromPrefab<Popup_EventAwesomePack>(PopupManager.Type.Popup_EventAwesomePack, false, true);
        }
        else
        {
            // Buy receives the price and type stored by the last RefreshPurchasable, which is the
            // discounted pair whenever a discount was shown.
            _shopCell.scene.Buy(resItem, _price, _priceType);
        }
    }

    public override void Refresh()
    {
        base.Refresh();

        int price = 0;
        int discountedPrice = 0;

        // Event banners return before any price lookup, so _price and _priceType are not updated
        // for them.
        if (resItem.isEventBanner)
        {
            RefreshEventBanner();
            return;
        }

        ResourceItem.PriceType originalPriceType = ResourceItem.PriceType.None;
        ResourceItem.PriceType discountedPriceType = ResourceItem.PriceType.None;

        GetPriceInfo(resItem, out price, out discountedPrice, out originalPriceType, out discountedPriceType);

        // Both a zero price and the -1 that GetPriceInfo uses for "no price" end up in the
        // free-item state.
        if (price <= 0)
        {
            RefreshFreeItem();
        }
        else
        {
            RefreshPurchasable(price, originalPriceType, discountedPrice, discountedPriceType);
        }
    }

    /// <summary>
    /// Resolves the displayed price, its currency type and an optional discount, using -1 for any
    /// price that does not exist. The five upgrade items are priced from the upgrade table at the
    /// player's current level and never have a discount. Every other item takes three lookups from
    /// Scene_Shop. With an empty priceList, it falls back to cashPrice as Gas, then price as
    /// Mineral. Otherwise, it uses the first of the origin and item lookups that is 0 or more.
    /// </summary>
    public static void GetPriceInfo(ResourceItem resItem, out int price, out int discountedPrice, out ResourceItem.PriceType priceType, out ResourceItem.PriceType discountedPriceType)
    {
        var myPlayer = GameManager.Get().myPlayer;

        if (resItem.id == Constants.ItemID.ITEM_SLOT_ADD_CLOSET)
        {
            // Upgrade prices are read at the current level, so the price shown changes once the
            // level goes up.
            price = ResourceManager.Get().upgradeInfoes.GetPrice(ResourceUpgradeInfo.UpgradeType.Closet, myPlayer.tplayer.@private.closetSlotLevel);
            priceType = ResourceManager.Get().upgradeInfoes.GetPriceType(ResourceUpgradeInfo.UpgradeType.Closet);
            discountedPrice = -1;
            discountedPriceType = ResourceItem.PriceType.None;
        }
        else if (resItem.id == Constants.ItemID.ITEM_SLOT_ADD_CHAT_MACRO)
        {
            price = ResourceManager.Get().upgradeInfoes.GetPrice(ResourceUpgradeInfo.UpgradeType.ChatMacro, myPlayer.tplayer.@private.chatMacroSlotLevel);
            priceType = ResourceManager.Get().upgradeInfoes.GetPriceType(ResourceUpgradeInfo.UpgradeType.ChatMacro);
            discountedPrice = -1;
            discountedPriceType = ResourceItem.PriceType.None;
        }
        else if (resItem.id == Constants.ItemID.ITEM_CRITICAL_BONUS)
        {
            price = ResourceManager.Get().upgradeInfoes.GetPrice(ResourceUpgradeInfo.UpgradeType.Critical, myPlayer.tplayer.@private.criticalBonusLevel);
            priceType = ResourceManager.Get().upgradeInfoes.GetPriceType(ResourceUpgradeInfo.UpgradeType.Critical);
            discountedPrice = -1;
            discountedPriceType = ResourceItem.PriceType.None;
        }
        else if (resItem.id == Constants.ItemID.ITEM_EXP_BONUS)
        {
            price = ResourceManager.Get().upgradeInfoes.GetPrice(ResourceUpgradeInfo.UpgradeType.Exp, myPlayer.tplayer.@private.expBonusLevel);
            priceType = ResourceManager.Get().upgradeInfoes.GetPriceType(ResourceUpgradeInfo.UpgradeType.Exp);
            discountedPrice = -1;
            discountedPriceType = ResourceItem.PriceType.None;
        }
        else if (resItem.id == Constants.ItemID.ITEM_MINERAL_BONUS)
        {
            price = ResourceManager.Get().upgradeInfoes.GetPrice(ResourceUpgradeInfo.UpgradeType.Gold, myPlayer.tplayer.@private.mineralBonusLevel);
            priceType = ResourceManager.Get().upgradeInfoes.GetPriceType(ResourceUpgradeInfo.UpgradeType.Gold);
            discountedPrice = -1;
            discountedPriceType = ResourceItem.PriceType.None;
        }
        else
        {
            // All three lookups run for every non-upgrade item, even when the empty-priceList
            // branch below ignores the origin and item results.
            var origin = Scene_Shop.GetItemPrice(resItem, 0, false);
            var discounted = Scene_Shop.GetItemPrice(resItem, -1, true);
            var item = Scene_Shop.GetItemPrice(resItem, 1, false);
            var originPriceType = Scene_Shop.GetItemPriceType(resItem, 0, false);
            var discountedPriceT = Scene_Shop.GetItemPriceType(resItem, -1, true);
            var itemPriceType = Scene_Shop.GetItemPriceType(resItem, 1, false);

            // A discount is kept only when its type matches the fallback currency. For example, a
            // cashPrice of 300 with a Mineral discount yields a price of 300 Gas and a
            // discountedPrice of -1.
            if (resItem.priceList.Count == 0)
            {
                if ((int)resItem.cashPrice > 0)
                {
                    price = (int)resItem.cashPrice;
                    priceType = ResourceItem.PriceType.Gas;

                    if (discountedPriceT == ResourceItem.PriceType.Gas)
                    {
                        discountedPrice = discounted;
                        discountedPriceType = discountedPriceT;
                    }
                    else
                    {
                        discountedPrice = -1;
                        discountedPriceType = ResourceItem.PriceType.None;
                    }
                }
                else if ((int)resItem.price > 0)
                {
                    price = (int)resItem.price;
                    priceType = ResourceItem.PriceType.Mineral;

                    if (discountedPriceT == ResourceItem.PriceType.Mineral)
                    {
                        discountedPrice = discounted;
                        discountedPriceType = discountedPriceT;
                    }
                    else
                    {
                        discountedPrice = -1;
                        discountedPriceType = ResourceItem.PriceType.None;
                    }
                }
                else
                {
                    // Neither cashPrice nor price is positive, so the item has no price and
                    // Refresh treats it as free.
                    price = -1;
                    priceType = ResourceItem.PriceType.None;
                    discountedPrice = -1;
                    discountedPriceType = ResourceItem.PriceType.None;
                }
            }
            else if (origin >= 0)
            {
                // With a price list, the discount lookup is passed through unchanged, whichever
                // base price is chosen.
                price = origin;
                priceType = originPriceType;
                discountedPrice = discounted;
                discountedPriceType = discountedPriceT;
            }
            else if (item >= 0)
            {
                price = item;
                priceType = itemPriceType;
                discountedPrice = discounted;
                discountedPriceType = discountedPriceT;
            }
            else
            {
                price = -1;
                priceType = ResourceItem.PriceType.None;
                discountedPrice = -1;
                discountedPriceType = ResourceItem.PriceType.None;
            }
        }
    }

    private void RefreshPurchasable(int price, ResourceItem.PriceType priceType, int discountedPrice = -1, ResourceItem.PriceType discountedPriceType = ResourceItem.PriceType.None)
    {
        // Items that ShowGachaListItem accepts label the button as see-detail; all others label it
        // as buy.
        SetBtnText(Constants.ItemID.ShowGachaListItem(resItem.id) ? LocalizerUtility.Localized(SEE_DETAIL) : LocalizerUtility.Localized(BUY));
        if (_shopCell is BasicShopCell)
        {
            SetDesc(false, string.Empty);
        }
        SetRedBg();
        {
            bool bDiscounted = false;
            // Any discount of 0 or more counts, and -1 means no discount. For example, a price of
            // 500 with a discount of 400 charges 400 and shows 500 as the original.
            if (discountedPrice >= 0)
            {
                bDiscounted = true;
            }

            _price = bDiscounted ? discountedPrice : price;
            _priceType = bDiscounted ? discountedPriceType : priceType;

            SetPrice(true, _price, _priceType);
            // The original price is shown only alongside a discount.
            SetOriginalPrice(bDiscounted, price);
        }

        RefreshLevelLimit();
        RefreshTag();
        SetRedBg();
        RefreshLevelLimit();
        RefreshTag();

        // The anniversary decoration is decided by the original price type, not the charged one.
        if (GameManager.Get().CurrentEvent == Constants.EventKey.EVENT_4TH_ANNIVERSARY && priceType == ResourceItem.PriceType.Gas)
        {
            SetFlowerBun();
        }
    }

    private void RefreshFreeItem()
    {
        SetBtnText(LocalizerUtility.Localized(EVENT));
        SetRedBg();
        SetPrice(false, 0, ResourceItem.PriceType.None);
    }

    private void RefreshEventBanner()
    {
        SetBtnText(LocalizerUtility.Localized(SEE_DETAIL));
        SetRedBg();
        SetPrice(false, 0, ResourceItem.PriceType.None);
    }
}
