/*
 * Draws an item with a green background, a red Use button without outline, its remaining count or
 * time, the level limit and the tag. A click first checks the client version. It then sends an
 * unequip for two special item IDs, or a use request for items the player holds, with a loading
 * popup.
 */
using sylefen;
using UnityEngine;

public class UsableBehaviour : UseBehaviour
{
    #region Constant Field

    protected const string USE = "Use";
    protected const string SENDING_USE_PACKET = "Using";
    protected const string ALERT_CANNOT_USABLE_ITEM_VERSION = "AlertCannotUsableItemVersion";

    #endregion

    #region Constructor

    public UsableBehaviour()
    {
    }

    #endregion

    #region Public Method

    public override void Refresh()
    {
        base.Refresh();

        SetGreenBg();
        SetPrice(false);
        SetRedBtnBg();
        SetBtnText(LocalizerUtility.Localized(USE));
        SetBtnTextOutline(false);
        SetPrice(false);
        RefreshUntilAtCount();
        RefreshLevelLimit();

        RefreshTag();
    }

    public override void OnClickButton()
    {
        if (resItem.IsSupportableClientVersion() == false)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(ALERT_CANNOT_USABLE_ITEM_VERSION));
            return;
        }

        // Items 899 and 1300 unequip the ID stored at avatarIDs index 1 and 3 respectively instead
        // of being used, and show no loading popup.
        if (resItem.id == 899)
        {
            ClientManager.SendPacket(Packet.Type.UNUSE_ITEM_REQ,
                    new UnequipItem { dataID = myPlayer.tplayer.@private.avatarIDs[1]});
            return;
        }


        if (resItem.id == 1300)
        {
            ClientManager.SendPacket(Packet.Type.UNUSE_ITEM_REQ,
                    new UnequipItem { dataID = myPlayer.tplayer.@private.avatarIDs[3] });
            return;
        }

        // Items that are buyable-if-owned and items the player no longer holds return without
        // sending anything.
        if (Constants.ItemID.IsBuyableIfHaveOne(resItem.id))
        {
            return;
        }

        if (!myPlayer.hasValidItem(resItem.id))
        {
            return;
        }

        Popup_Loading.Show(LocalizerUtility.Localized(SENDING_USE_PACKET));
        ClientManager.SendPacket(Packet.Type.USE_ITEM_REQ, new UseItem {dataID = resItem.id});
    }

    #endregion
}
