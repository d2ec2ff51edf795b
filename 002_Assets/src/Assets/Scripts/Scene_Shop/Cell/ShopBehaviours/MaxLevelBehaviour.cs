/*
 * Marks an upgrade item as fully upgraded. Refresh hides the button and price and shows a
 * max-upgrade note at a fixed position. The static IsMaxLevel, which BannerShopCell calls before
 * it checks ownership, decides when this state applies.
 */
using UnityEngine;
using static Constants;

public class MaxLevelBehaviour : ShopBehaviour
{
    private const string MAX = "MaxUpgrade";
    private static readonly Vector2 SUB_DESC_POSITION = new Vector2(355f, 0f);

    private const int CUSTOM_ROOM_MAX_SLOT = 2;
    private const int CUSTOM_ROOM_MAX_SIZE = 7;
    
    public override void Refresh()
    {
        SetSubDesc(LocalizerUtility.Localized(MAX));
        SetBtn(false);
        SetPrice(false, 0, ResourceItem.PriceType.None);
        SetSubDescPosition(SUB_DESC_POSITION);
    }

    /// <summary>
    /// Returns false for ids that HasMaxLevel rejects and for ids not listed below. The five bonus
    /// and slot upgrades compare the player's level with the table's maximum for that upgrade type.
    /// Custom room slots and room size use the fixed caps 2 and 7, so a customRoomSize of 7 or more
    /// counts as maxed.
    /// </summary>
    public static bool IsMaxLevel(int itemID)
    {
        if (!Constants.ItemID.HasMaxLevel(itemID))
            return false;

        var ups = ResourceManager.Get().upgradeInfoes;
        var myPlayer = GameManager.Get().myPlayer;

        if (itemID == ItemID.ITEM_EXP_BONUS)
        {
            return myPlayer.tplayer.@private.expBonusLevel >= ups.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.Exp);
        }
        else if (itemID == ItemID.ITEM_MINERAL_BONUS)
        {
            return myPlayer.tplayer.@private.mineralBonusLevel >= ups.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.Gold);
        }
        else if (itemID == ItemID.ITEM_CRITICAL_BONUS)
        {
            return myPlayer.tplayer.@private.criticalBonusLevel >= ups.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.Critical);
        }
        else if (itemID == ItemID.ITEM_SLOT_ADD_CHAT_MACRO)
        {
            return myPlayer.tplayer.@private.chatMacroSlotLevel >= ups.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.ChatMacro);
        }
        else if (itemID == ItemID.ITEM_SLOT_ADD_CLOSET)
        {
            return myPlayer.tplayer.@private.closetSlotLevel >= ups.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.Closet);
        }
        else if (itemID == ItemID.ITEM_CUSTOM_ROOM_SLOT)
        {
            return myPlayer.tplayer.@private.customRoomSlotCount >= CUSTOM_ROOM_MAX_SLOT;
        }
        else if (itemID == ItemID.ITEM_CUSTOM_ROOM_SIZE_UP)
        {
            return myPlayer.tplayer.@private.customRoomSize >= CUSTOM_ROOM_MAX_SIZE;
        }

        return false;
    }
}
