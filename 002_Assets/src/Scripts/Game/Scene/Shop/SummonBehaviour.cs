/*
 * Shared pet drawing: hides the price, shows the pet's createdAt and coloured name, and sets the
 * green background.
 */
using UnityEngine;
using sylefen;

public class SummonBehaviour : ShopBehaviour
{
    public SummonBehaviour()
    {
    }

    protected void RefreshPossessPet()
    {
        TPet tpet = resItem.GetTPet();

        SetPrice(false);
        SetDesc(true, tpet.createdAt);
        SetTitle(Utility.NickColorUGUI(tpet.name, tpet.nameColor));

        SetGreenBg();
    }
}
