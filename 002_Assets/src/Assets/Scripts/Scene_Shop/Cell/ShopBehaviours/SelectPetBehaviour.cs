/*
 * Offers a select button that hands the item's pet record to the pet-selection popup found at
 * Initialize. If that lookup returned null, clicks do nothing.
 */
using sylefen;

public class SelectPetBehaviour : ShopBehaviour
{
    private Popup_SelectPet _parent;
    private const string SELECT = "Choice";

    public override void Initialize(ShopCellBase cell)
    {
        base.Initialize(cell);
        _parent = Singleton<PopupManager>.Get().TryGetPopup<Popup_SelectPet>(PopupManager.Type.Popup_SelectPet);
    }

    public override void Refresh()
    {
        base.Refresh();
        SetRedBtnBg();
        SetBtnText(LocalizerUtility.Localized(SELECT));
    }

    public override void OnClickButton()
    {
        if (_parent != null)
        {
            _parent.OnSelectPet(resItem.GetTPet());
        }
    }
}
