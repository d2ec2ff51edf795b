/*
 * Renders a banner or system-unlock shop cell. It fills in the description and an optional image,
 * then picks a ShopBehaviour from the item's type or uiType and from the player's ownership and
 * upgrade level. That behaviour draws the price and button, and an item-specific status line is
 * written afterwards. OnClickButton forwards clicks to whichever behaviour the last Refresh chose.
 * The status line reads the player's item counts, upgrade levels and expiry times, and for the two
 * nick-coloring items it also wires a probability button.
 */
using static Constants;
using UnityEngine;
using UnityEngine.UI;

public class BannerShopCell : ShopCellBase
{
    [SerializeField]
    private Image _image;

    [SerializeField]
    private Text _desc;

    [SerializeField]
    private Text _status;

    [SerializeField]
    private GameObject _nametag;

    [SerializeField]
    private Text _name;

    [SerializeField]
    private Button _probButton;

    public Image priceType;
    public Text price;
    public Text originalPrice;
    public Text btnText;

    private ShopBehaviour _behaviour;

    private const string TXT = ".txt";
    private const string PNG = ".png";
    private const string HAVING_COUNT = "HavingCount";
    private const string HAVING_SLOT = "HavingSlot";
    private const string LEVEL_FORMAT = "Lv.{0}";

    private const string CUSTOM_ROOM_SIZE_FORMAT = "CustomRoomSize";
    private const int CUSTOM_ROOM_BASE_WIDTH = 19;
    private const int CUSTOM_ROOM_BASE_HEIGHT = 16;

    protected override void Refresh()
    {
        base.Refresh();
        
        _desc.text = _resItem.desc;
        // With no sprite the image is disabled; with one, the image is resized to the sprite's
        // native size.
        var sprite = GetPNGSprite();

        if (sprite != null)
        {
            _image.sprite = sprite;
            _image.enabled = true;
            _image.SetNativeSize();
        }
        else
        {
            _image.enabled = false;
        }
        
        // Selecting the core behaviour
        if (_resItem.type == ResourceItem.Type.BANNER || _resItem.uiType == ResourceItem.Type.BANNER)
        {
            _behaviour = new MovableBehaviour();
        }
        else if (_resItem.type == ResourceItem.Type.SYSTEM_UNLOCK || _resItem.uiType == ResourceItem.Type.SYSTEM_UNLOCK)
        {
            // The max-level check runs before ownership, so a fully upgraded item shows the
            // max-level state whether or not it counts as owned. An owned item that
            // IsBuyableIfHaveOne allows stays purchasable, and any other owned item shows as in
            // use.
            var bought = myPlayer.hasValidItem(_resItem.id);

            if (MaxLevelBehaviour.IsMaxLevel(_resItem.id))
            {
                _behaviour = new MaxLevelBehaviour();
            }
            else if (bought)
            {
                if (Constants.ItemID.IsBuyableIfHaveOne(_resItem.id))
                {
                    _behaviour = new PurchasableBehaviour();
                }
                else
                {
                    _behaviour = new UsingBehaviour();
                }
            }
            else
            {
                _behaviour = new PurchasableBehaviour();
            }
        }

        // Initialize comes first so the behaviour holds this cell and its item before Refresh
        // draws into it.
        _behaviour.Initialize(this);
        _behaviour.Refresh();

        // The probability button is hidden on every refresh, and RefreshStatus turns it back on
        // only for the two nick-coloring items.
        Utility.SetActive(_probButton, false);
        RefreshStatus();
    }

    public void OnClickButton()
    {
        if (_behaviour != null)
        {
            _behaviour.OnClickButton();
        }
    }

    /// <summary>
    /// Writes one status line chosen by item id. Currency items show the owned count, bonus
    /// upgrades show their level, slot items show their level plus one, room size shows the current
    /// dimensions, and timed items show the time left. Ids not listed here leave _status unchanged.
    /// </summary>
    private void RefreshStatus()
    {
        if (resItem.id == ItemID.ITEM_GOLD_COIN
            || resItem.id == ItemID.ITEM_GACHA_STONE
            || resItem.id == ItemID.ITEM_GACHA_ICHOR
            || resItem.id == ItemID.ITEM_GOLDEN_GACHA_STONE
            || resItem.id == ItemID.ITEM_GOLDEN_GACHA_ICHOR)
        {
            var item = myPlayer.getItem(resItem.id);
            // A player without the item is shown a count of 0.
            int left = 0;
            if (item != null)
            {
                left = item.count;
            }
            var desc = string.Format(LocalizerUtility.Localized(HAVING_COUNT), left);
            _status.text = (desc);
        }
        else if (resItem.id == ItemID.ITEM_EXP_BONUS)
        {
            int level = myPlayer.tplayer.@private.expBonusLevel;
            var desc = string.Format(LEVEL_FORMAT, level);
            _status.text = (desc);
        }
        else if (resItem.id == ItemID.ITEM_MINERAL_BONUS)
        {
            int level = myPlayer.tplayer.@private.mineralBonusLevel;
            var desc = string.Format(LEVEL_FORMAT, level);
            _status.text = (desc);
        }
        else if (resItem.id == ItemID.ITEM_CRITICAL_BONUS)
        {
            int level = myPlayer.tplayer.@private.criticalBonusLevel;
            var desc = string.Format(LEVEL_FORMAT, level);
            _status.text = (desc);
        }
        else if (resItem.id == ItemID.ITEM_SLOT_ADD_CHAT_MACRO)
        {
            int slot = myPlayer.tplayer.@private.chatMacroSlotLevel;
            // The stored level is shown plus one, so level 0 reads as 1 slot.
            var desc = string.Format(LocalizerUtility.Localized(HAVING_SLOT), slot + 1);
            _status.text = (desc);
        }
        else if (resItem.id == Constants.ItemID.ITEM_CUSTOM_ROOM_SLOT)
        {
            int slot = myPlayer.tplayer.@private.customRoomSlotCount;
            var desc = string.Format(LocalizerUtility.Localized(HAVING_SLOT), slot + 1);
            _status.text = (desc);
        }
        else if (resItem.id == Constants.ItemID.ITEM_CUSTOM_ROOM_SIZE_UP)
        {
            int size = myPlayer.tplayer.@private.customRoomSize;
            // The size is added to both base dimensions; a customRoomSize of 2 gives 21 by 18.
            var desc = string.Format(LocalizerUtility.Localized(CUSTOM_ROOM_SIZE_FORMAT), CUSTOM_ROOM_BASE_WIDTH + size, CUSTOM_ROOM_BASE_HEIGHT + size);
            _status.text = (desc);
        }
        else if (resItem.id == ItemID.ITEM_VIP_1)
        {
            var item = myPlayer.getItem(resItem.id);

            if (item != null)
            {
                // The remaining time is the item's expiry minus the current time. If the player
                // has no such item, the status text is left as it was.
                var time = item.untilAt - Utility.getTime();
                _status.text = Utility.ItemBeautyTime(time);
            }
        }
        else if (resItem.id == ItemID.ITEM_NICK_COLORING)
        {
            var item = myPlayer.getItem(resItem.id);
            if (item != null)
            {
                _nametag.SetActive(true);
                var time = item.untilAt - Utility.getTime();
                _status.text = Utility.ItemBeautyTime(time);
                _name.text = Utility.NickColorUGUI(myPlayer.tplayer.@public.name, myPlayer.tplayer.@public.nameColor);
            }
            else
            {
                _nametag.SetActive(false);
            }
            Utility.SetActive(_probButton, true);
            // RemoveAllListeners clears only listeners added from code, so repeated refreshes do
            // not stack handlers. The code listener is added only when the button has no inspector
            // listener.
            _probButton.onClick.RemoveAllListeners();
            if (_probButton.onClick.GetPersistentEventCount() == 0)
                _probButton.onClick.AddListener(() =>
                {
                    Popup_Prob.Show(Popup_Prob.ProbType.NickColor);
                });
        }
        else if (resItem.id == Constants.ItemID.ITEM_PET_NICK_COLORING)
        {
            Utility.SetActive(_probButton, true);
            _probButton.onClick.RemoveAllListeners();
            if (_probButton.onClick.GetPersistentEventCount() == 0)
                _probButton.onClick.AddListener(() =>
                {
                    Popup_Prob.Show(Popup_Prob.ProbType.PetNickColor);
                });
        }
    }
}
