/*
 * Relabels the usable state for an owned ride that is not summoned. A click confirms ownership, a
 * ride record, and that the ride is not already summoned, then sends a ride request with type 1. A
 * failed record or summon check shows an error popup.
 */
using sylefen;

public class OnRideBehaviour : UsableBehaviour
{
    public override void Refresh()
    {
        base.Refresh();
        SetBtnText(LocalizerUtility.Localized(ONRIDE));
    }

    public override void OnClickButton()
    {
        if (!myPlayer.hasValidItem(resItem.id))
            return;

        var ride = resItem.GetTRide();

        if (ride == null)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UNKNOWN_ERROR));
            return;
        }

        if (resItem.IsSummonedRide())
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UNKNOWN_ERROR));
            return;
        }

        Popup_Loading.Show();
        var p = new Packet() { type = Packet.Type.RIDE_REQUEST };
        var item = new RideRequest() { type = 1, itemID = resItem.id };
        Utility.AppendValue(p, item);
        ClientManager.SendPacket(p);
    }
}
