/*
 * Confirmation popup for buying an infinite skin. Show looks up the item and its unit and stays
 * closed if either is missing. It then shows the unit's name, animated sprite and discounted
 * price. Buy passes the purchase to the lab scene and closes, while cancel and back only close.
 */
using sylefen;
using UnityEngine;

public class Panel_BuyInfSkin : PopupPanel
{
    [SerializeField] private Scene_Lab _scene_lab;

    [SerializeField] private UILabel _skinName;
    [SerializeField] private GameSprite _skin;

    [SerializeField] private UILabel _wannaBuy;

    public void Show(TLab lab)
    {
        ResourceItem item = ResourceManager.Get().getItemByID(lab.itemID);

        if (item == null)
            return;

        ResourceUnit unit = ResourceManager.Get().getUnitByID(item.unitID);

        if (unit == null)
            return;

        gameObject.SetActive(true);
        _skinName.text = unit.name;
        _skin.resourceSprite = unit.sprite;
        // Price is labPrice * (1 - discount) rounded, so 1000 with discount 0.15 shows 850.
        _wannaBuy.text = string.Format(LocalizerUtility.Localized("Scene_Lab_UWannaBuyInfSkin_WannaBuy"), Mathf.RoundToInt(item.labPrice * (1 - lab.discount)));
       
        _skin.actionName = "down";
        _skin.Play();

        // Clothes are shown at scale 2 and every other type at 1.
        if (item.type == (int)ResourceItem.Type.CLOTH)
        {
            _skin.SetFixedScale(true, new Vector2(2f, 2f));
        }
        else
        {
            _skin.SetFixedScale(true, new Vector2(1f, 1f));
        }
    }

    

    private void LateUpdate()
    {
        // Play is called again in every LateUpdate while the panel is active.
        _skin.Play();
    }

    public void OnClickBuy()
    {
        _scene_lab.BuySkin();

        gameObject.SetActive(false);
    }

    public void OnClickCancel()
    {
        gameObject.SetActive(false);
    }

    public override bool OnBack()
    {
        // Returns false when closed, so the back press passes on; otherwise it closes the panel
        // like cancel.
        if (!isOpen)
            return false;

        OnClickCancel();

        return true;
    }
}
