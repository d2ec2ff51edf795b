/*
 * Shop row for one gas product, chosen by its index in the gas item list. Initialize looks up the
 * resource item, and Refresh shows either the count or, when the free-day parameter is nonzero, a
 * charger name. It also shows an event icon when the current gas event value matches this product.
 * Buy clicks for items 3202 and 3203 first check that the player does not already hold one, then
 * buy or confirm through the Popup_Gas popup. Gifting checks permission, lets the user pick a
 * recipient, and confirms before sending.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Global;
using sylefen;

public class GasCell : MonoBehaviour
{
    [SerializeField]
    private Text _gasText;
    [SerializeField]
    private Text _desc;
    [SerializeField]
    private GameObject _giftBtn;
    [SerializeField]
    private Popup_Gas _popup;
    [SerializeField]
    private Image _event;
    [SerializeField]
    private PlatformLabel _platformLabel;

    private const string ONLY_ONE_GAS_DELIVERY = "OnlyOneGasDelivery";
    private const string GAS_DELIVERY = "BuyGasDeliveryUGUI";
    private const string CANNOT_GIFT_NOW = "FriendsClans_CannotGiftNow";
    private const string CHECK_USER = "FriendsClans_CheckUser";
    private const string CHECK_USER_FORMAT = "{0}\n\n{1}";

    private int resourceId;
    private ResourceItem _resItem;

    /// <summary>
    /// The event icon path combines the nation short name with a file name built from FILE_NAME,
    /// the resource ID and the event value.
    /// </summary>
    private const string SPRITE_PATH = "Global/{0}/ETC/{1}";
    private const string FILE_NAME = "gas_{0}_event_icon_{1}.png";

    public MyPlayer myPlayer
    {
        get
        {
            return GameManager.Get().myPlayer;
        }
    }

    public void Initialize(int idx)
    {
        resourceId = Constants.ItemID.GAS_ITEMS[idx];
        _platformLabel.id = resourceId;
        _resItem = ResourceManager.Get().getItemByID(resourceId);

        // An unknown ID leaves _resItem null, and Refresh also returns early in that case;
        // _platformLabel has already been set.
        if(_resItem == null)
        {
            return;
        }

        Refresh();
    }

    public void Refresh()
    {
        if(_resItem == null)
        {
            return;
        }

        int count = (int)_resItem.param1;
        int freeDay = (int)_resItem.param2;
        bool free = (freeDay != 0);

        string countString = free ? LocalizerUtility.Localized("GasChargerName") : count.ToString();
        _gasText.text = countString;
        _desc.text = _resItem.desc;

        Utility.SetActive(_event, false);

        // The icon appears only while a gas event is active and this item's event value equals it;
        // for example, GasEvent 2 with value 2 loads gas_{id}_event_icon_2.png.
        if(GameManager.Get().GasEvent > 0)
        {
            int value = GameManager.Get().GetGasEventValue(resourceId);

            if (value == GameManager.Get().GasEvent)
            {
                string path = string.Format(SPRITE_PATH, Global.GlobalManager.Get().NationShortName(), string.Format(FILE_NAME, resourceId, value));
                Sprite sprite = Utility.LoadResource<Sprite>(path, true);

                _event.sprite = sprite;
                _event.SetNativeSize();

                RectTransform rectTransform = _event.GetComponent(typeof(RectTransform)) as RectTransform;
                
                if(rectTransform != null)
                {
                    // SetNativeSize runs first, and then the size is fixed at 66 by 76.
                    rectTransform.sizeDelta = new Vector2(66f, 76f);
                }

                Utility.SetActive(_event, true);
            }
        }
    }

    #region Button

    public void OnClickBuy()
    {
        // Item 3202 asks for confirmation here before buying, and 3203 leaves confirmation to the
        // popup; both are refused if the player already holds a valid one.
        if(resourceId == 3202)
        {
            if (myPlayer.hasValidItem(3202))
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized(ONLY_ONE_GAS_DELIVERY));
            }            
            else
            {
                string message = Utility.ToUguiFormat(LocalizerUtility.Localized(GAS_DELIVERY));

                Popup_TwoBtn.Show(message, delegate ()
                {
                    _popup.BuyCash(resourceId);
                });
            }
        }
        else if (resourceId == 3203)
        {
            if (myPlayer.hasValidItem(3203))
            {
                Popup_OneBtn.Show(LocalizerUtility.Localized(ONLY_ONE_GAS_DELIVERY));
            }
            else
            {
                _popup.ShowGasDeliveryConfirm(resourceId);
            }
        }
        else
        {
            _popup.BuyCash(resourceId);
        }
    }

    public void OnClickGift()
    {
        if(!GameManager.Get().CanGiftCash)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(CANNOT_GIFT_NOW));
            return;
        }

        Popup_ChooseUser popup = PopupManager.Get().OpenFromPrefab<Popup_ChooseUser>(PopupManager.Type.Popup_ChooseUser);
        popup.Initialize(Popup_ChooseUser.Type.GIFT,
            new Popup_ChooseUser.ChooseUserCallbacck(OnSelectUserToGift),
            _resItem);
    }

    /// <summary>
    /// Callback from the user picker: it shows the chosen user's level and nickname above the check
    /// message, and gifts only if the user confirms.
    /// </summary>
    private void OnSelectUserToGift(TPlayer tPlayer)
    {
        string message = string.Format(CHECK_USER_FORMAT,
            Utility.UserLevelAndNick(tPlayer.@public),
            LocalizerUtility.Localized(CHECK_USER));

        Popup_TwoBtn.Show(message, delegate ()
        {
            _popup.GiftItem(_resItem.id, (int)tPlayer.id);
        });
    }
    #endregion
}
