/*
 * Reveals a queue of results one entry at a time; each GainedItems entry holds three item ids with
 * their day counts and tiers, shown in three slots. Initialize takes the queue and shows the first
 * entry. The Next button consumes the following entry, fires the animator's NEXT trigger, and
 * switches the Next and End buttons once the queue is empty. The two buy buttons confirm a price
 * through a two-button alert and check the balance through Scene_Shop. They then close this popup,
 * show loading and send a purchase request for the item with option 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Popup_AwesomeBox : PopupBase
{
    private static readonly Vector2 TWO = new Vector2(2, 2);
    private const string DOWN = "down";

    [SerializeField] private Animator _animator;
    [SerializeField] private GameSprite[] _sprite;
    [SerializeField] private Text[] _name;
    [SerializeField] protected Text _countRemainingText;
    [SerializeField] private GameObject[] _highTierItemFx;
    [SerializeField] private GameObject _btns_Next;
    [SerializeField] private GameObject _btns_End;

    private const string INFINITE_FORMAT = "{0} ({1})";
    private const string MINERAL_FORMAT = "{0} {1}";
    private const string INFINITE = "Infinite";

    private const string DAY_FORMAT = "{0} ({1}{2})";
    private const string DAY = "Day";

    private const string COUNT_FORMAT = "{0} {1}{2}";
    private const string COUNT = "Count";

    private const string NEXT = "NEXT";

    private const string COUNT_REMAINING = "CountRemainingWithNumber";

    /// <summary>
    /// Consumed from the front. Initialize keeps the caller's list rather than a copy, so entries
    /// are removed from the caller's list as well.
    /// </summary>
    private List<GainedItems> _results;

    public void Initialize(List<GainedItems> results)
    {
        _results = results;

        Consume(true);
    }

    /// <summary>
    /// Returns false when nothing is left; the first entry is shown without the NEXT trigger, so
    /// only later entries play that transition.
    /// </summary>
    private bool Consume(bool first)
    {
        if (_results.Count == 0)
        {
            return false;
        }

        if (!first)
        {
            this._animator.SetTrigger(NEXT);
        }

        GainedItems result = _results[0];
        this._results.RemoveAt(0);

        Refresh(result);
        return true;
    }

    private void Refresh(GainedItems result)
    {
        // Exactly three slots are filled, so itemIDs, dayCounts, tiers and each serialized array
        // need at least three elements.
        for (int i = 0; i < 3; i++)
        {
            ResourceItem resItem = ResourceManager.Get().getItemByID(result.itemIDs[i]);
            _sprite[i].resourceSprite = resItem.sprite;
            _sprite[i].actionName = DOWN;
            _sprite[i].Play();
            _sprite[i].MakePixelPerfect();
            _sprite[i].SetFixedScale(true, TWO);

            // Labels are picked in this order. Item 1053 puts the count before the name via
            // MINERAL_FORMAT. Countable items show name, number and the localized Count word. An
            // infinite duration shows the localized Infinite word. Anything else shows days: for
            // example a 7-day item named Hat reads "Hat (7Day)" if Day localizes to "Day".
            if (result.itemIDs[i] == 1053)
            {
                _name[i].text = string.Format(MINERAL_FORMAT, result.dayCounts[i], resItem.name);
            }
            else if (resItem.countable)
            {
                _name[i].text = string.Format(COUNT_FORMAT, resItem.name, result.dayCounts[i], LocalizerUtility.Localized(COUNT));
            }
            else if (Utility.IsInfiniteInDays(result.dayCounts[i]))
            {
                _name[i].text = string.Format(INFINITE_FORMAT, resItem.name, LocalizerUtility.Localized(INFINITE));
            }
            else
            {
                _name[i].text = string.Format(DAY_FORMAT, resItem.name, result.dayCounts[i], LocalizerUtility.Localized(DAY));
            }
            // Tier 1 turns on that slot's effect object and colours its name yellow.
            _highTierItemFx[i].SetActive(result.tiers[i] == 1);
            _name[i].color = result.tiers[i] == 1 ? Color.yellow : Color.white;
        }

        // The count is read after the current entry was removed, so three left shows the localized
        // text with 3 and none left shows nothing.
        _countRemainingText.text = _results.Count == 0 ? string.Empty : string.Format(LocalizerUtility.Localized(COUNT_REMAINING), _results.Count);

        _btns_Next.SetActive(_results.Count != 0);
        _btns_End.SetActive(_results.Count == 0);
    }


    public void OnClickNextButton()
    {
        // If the queue was already empty, the buttons are forced into the End state.
        if (!Consume(false))
        {
            _btns_Next.SetActive(false);
            _btns_End.SetActive(true);
        }
    }

    public void OnClickOneMoreButton()
    {
        ResourceItem resItem = ResourceManager.Get().getItemByID(1065);
        string msg = string.Format(LocalizerUtility.Localized("BuyAlertMineral"), Scene_Shop.GetItemPrice(resItem, 0));

        // Result 1 is the confirming button. The price is fetched again and the balance checked
        // before buying; if the balance is too low the handler returns and this popup stays open.
        PopupManager.Get().ShowTwoBtnAlert(msg, delegate (Panel_Alert alert, int result)
        {
            if (result == 1)
            {
                int price = Scene_Shop.GetItemPrice(resItem, 0);
                ResourceItem.PriceType type = Scene_Shop.GetItemPriceType(resItem, 0);
                if (!Scene_Shop.Get().HasEnoughGasOrMineral(price, type))
                {
                    return;
                }

                Close();
                Popup_Loading.Show();
                Scene_Shop.Get().SendBuyItemRequest(resItem.id, 0, null);
            }
        });
    }

    public void OnClickSetMoreButton()
    {
        ResourceItem resItem = ResourceManager.Get().getItemByID(1065);
        string msg = string.Format(LocalizerUtility.Localized("BuyAlert_Gacha11_Option1_Confirm_Mineral"), resItem.name, Scene_Shop.GetItemPrice(resItem, 1));

        PopupManager.Get().ShowTwoBtnAlert(msg, delegate (Panel_Alert alert, int result)
        {
            if (result == 1)
            {
                int price = Scene_Shop.GetItemPrice(resItem, 1);
                ResourceItem.PriceType type = Scene_Shop.GetItemPriceType(resItem, 1);
                if (!Scene_Shop.Get().HasEnoughGasOrMineral(price, type))
                {
                    return;
                }

                Close();
                Popup_Loading.Show();
                // Unlike OnClickOneMoreButton, the price uses option 1 and the request passes 1 as
                // its last argument.
                Scene_Shop.Get().SendBuyItemRequest(resItem.id, 0, null, null, null, 1);
            }
        });
    }

    public void OnClickConfirmButton()
    {
        Close();
    }
}
