/*
 * Draws an information-only red button with no price. A click shows the item's localized
 * explanation, looked up by a key built from its id; for example, id 42 gives ItemExplanation_42.
 */
using UnityEngine;
using sylefen;
using UnityEngine.UI;
using static Constants;

public class DescBehaviour : ShopBehaviour
{
    private const string DESC_FORMAT = "ItemExplanation_{0}";

    public override void Refresh()
    {
        base.Refresh();
        SetGreenBg();
        SetPrice(false, 0, ResourceItem.PriceType.None);
        SetRedBtnBg();
        SetBtnText(LocalizerUtility.Localized(DESC));
        SetBtnTextOutline(false);
        RefreshUntilAtCount();
        RefreshLevelLimit();
        RefreshTag();
    }

    public override void OnClickButton()
    {
        var desc = LocalizerUtility.Localized(string.Format(DESC_FORMAT, resItem.id));
        Popup_OneBtn.Show(desc);
    }
}
