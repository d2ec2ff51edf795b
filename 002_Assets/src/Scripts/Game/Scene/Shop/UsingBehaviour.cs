/*
 * Draws an item in the in-use state: green background, yellow outlined button, border, remaining
 * count or time, level limit and tag. Unequipable items get an Unequip button that sends an
 * unequip request; others get a disabled Equipped label.
 */
using sylefen;

public class UsingBehaviour : UseBehaviour
{
    #region Constants

    protected const string USING = "Equiped";
    protected const string UNEQUIP = "Unequip";

    #endregion Constants

    public UsingBehaviour()
    {
    }

    #region Public Method

    public override void Refresh()
    {
        base.Refresh();
        SetGreenBg();
        SetPrice(false);

        SetYellowBtnBg();
        SetBtnTextOutline(true);
        SetBoarder(true);

        if (resItem.IsUnequipable())
        {
            SetBtnText(LocalizerUtility.Localized(UNEQUIP));
        }
        else
        {
            SetBtnText(LocalizerUtility.Localized(USING));
            // Disabling here overrides the re-enable done in the base Refresh.
            SetBtnInteractable(false);
        }

        RefreshUntilAtCount();
        RefreshLevelLimit();
        RefreshTag();
    }

    public override void OnClickButton()
    {
        if (resItem.IsUnequipable())
        {
            Popup_Loading.Show();
            ClientManager.SendPacket(Packet.Type.UNUSE_ITEM_REQ, new UnequipItem {dataID = resItem.id});
        }
        else return;
    }

    #endregion
}
