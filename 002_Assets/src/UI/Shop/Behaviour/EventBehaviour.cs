/*
 * Shop behaviour for limited event items. It sets the cell's price and name from the item's event
 * info and enables buying only while the per-event purchase limit is not used up. A click runs the
 * base handler first and then the scene's BuyEventItem.
 */
using UnityEngine;
using UnityEngine.UI;
using sylefen;

public class EventBehaviour : ShopBehaviour
{
    private const string BUY = "Buy";
    private const string PURCHASE_OVER = "PurchaseOver";
    private const string GAS_NAME = "GasWithValue";
    private const string MINERAL_NAME = "MineralWithValue";

    public override void OnClickButton()
    {
        base.OnClickButton();

        _shopCell.scene.BuyEventItem(resItem);
    }

    public override void Refresh()
    {
        base.Refresh();

        ResourceItem.EventInfo info = resItem.GetEventInfo();

        // Items without event info keep only the base refresh.
        if(info == null)
        {
            return;
        }

        SetPrice(true, info.price, info.priceType);

        SetRedBg();
        if (!string.IsNullOrEmpty(info.eventName))
        {
            SetName(LocalizerUtility.Localized(info.eventName));
        }
        // For gas and mineral items, a day-count name replaces any event name set above.
        ResourceItem.EventItemType eventItemType = info.eventItemType;
        if (eventItemType == ResourceItem.EventItemType.Gas)
        {
            SetName(string.Format(LocalizerUtility.Localized(GAS_NAME), info.days));
        }
        else if (eventItemType == ResourceItem.EventItemType.Mineral)
        {
            SetName(string.Format(LocalizerUtility.Localized(MINERAL_NAME), info.days));
        }

        int amount = info.amount;

        TEventItem boughtEventItem = myPlayer.GetEventItem(resItem.id, GameManager.Get().CurrentEvent);

        if (boughtEventItem != null)
        {
            amount -= boughtEventItem.eventCount;
        }

        // An amount of -1 means unlimited. Otherwise the count left is the amount minus what was
        // already bought in the current event; for example, a limit of 3 with 3 bought leaves 0,
        // and the button is disabled.
        if (info.amount == -1 || amount > 0)
        {
            SetBtnText(LocalizerUtility.Localized(BUY));
            SetRedBtnBg();
            SetBtnInteractable(true);

            if(GameManager.Get().CurrentEvent == Constants.EventKey.EVENT_4TH_ANNIVERSARY)
            {
                if (info.priceType == ResourceItem.PriceType.Gas)
                {
                    SetFlowerBun();
                }
            }
        }        
        else
        {
            SetBtnText(LocalizerUtility.Localized(PURCHASE_OVER), new Color(1f, 1f, 1f, 0.4f));
            SetBlackBtnBg();
            SetBtnInteractable(false);
        }
    }
}
