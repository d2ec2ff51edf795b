/*
 * Draws the summoned pet with the border, a yellow button and the unsummon label. A click sends a
 * pet request with no unit ID, but only once the pet is confirmed to exist and to be summoned.
 */
using sylefen;

public class SummonedBehaviour : SummonBehaviour
{
    #region Constructor

    public SummonedBehaviour()
    {
    }

    #endregion

    #region Public Method

    public override void Refresh()
    {
        base.Refresh();

        RefreshPossessPet();
        SetYellowBtnBg();

        SetBoarder(true);

        SetBtnText(LocalizerUtility.Localized(UNSUMMON));
    }

    public override void OnClickButton()
    {
        TPet tpet = resItem.GetTPet();
        if (tpet == null)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UNKNOWN_ERROR));
            return;
        }

        if (!resItem.IsSummonedPet())
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(UNKNOWN_ERROR));
            return;
        }

        Popup_Loading.Show();

        var requestPacket = new Packet
        {
            type = Packet.Type.PET_REQUEST
        };

        // Unlike the summon request, param1 is left unset here.
        var packetData = new PetRequest
        {
            type = 3
        };

        requestPacket.AppendValue(packetData);

        ClientManager.SendPacket(requestPacket);
    }

    #endregion
}
