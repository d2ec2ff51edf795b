/*
 * Draws a pet with a red summon button on top of the shared pet layout. A click sends a pet
 * request carrying the pet's unit ID, but only when the pet exists and is not already summoned.
 * The loading popup is shown before sending.
 */
using sylefen;

public class SummonableBehaviour : SummonBehaviour
{
    #region Constructor

    public SummonableBehaviour()
    {
    }

    #endregion

    #region Public Method

    public override void Refresh()
    {
        base.Refresh();

        RefreshPossessPet();
        SetRedBtnBg();

        SetBtnText(LocalizerUtility.Localized(SUMMON));
    }

    public override void OnClickButton()
    {
        TPet tpet = resItem.GetTPet();
        if (tpet == null)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UNKNOWN_ERROR));
            return;
        }

        // Either failed check shows the generic unknown-error popup and sends nothing.
        if (resItem.IsSummonedPet())
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UNKNOWN_ERROR));
            return;
        }

        Popup_Loading.Show();

        var requestPacket = new Packet
        {
            type = Packet.Type.PET_REQUEST
        };

        var packetData = new PetRequest
        {
            type = 1,
            param1 = tpet.unitID
        };

        requestPacket.AppendValue(packetData);

        ClientManager.SendPacket(requestPacket);
    }

    #endregion
}
