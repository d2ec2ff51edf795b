/*
 * Fills a shop cell for a lab skin item. It plays the unit sprite's "down" animation and scales
 * the sprite by item type. It lays out the title with or without a subtitle, then uses ownership
 * to set the background and description.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabSkinCell : ShopCellBase
{
    private const string HAVE_SKIN = "ItemTierHave";
    protected static readonly Vector3 BOTTOM_PIVOT_POSITION = new Vector3(83, -165, 0);

    public void Init(ResourceItem item)
    {
        if (item == null)
            return;

        ResourceUnit unit = ResourceManager.Get().getUnitByID(item.unitID);

        sprite.resourceSprite = unit.sprite;
        sprite.actionName = "down";
        sprite.Play();

        // Items other than weapons and clothes keep whatever scale the sprite already had.
        if ((ResourceItem.Type)item.type == ResourceItem.Type.WEAPON)
        {
            sprite.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if ((ResourceItem.Type)item.type == ResourceItem.Type.CLOTH)
        {
            sprite.transform.localScale = new Vector3(2f, 2f, 2f);
        }

        sprite.SetOriginPosition(BOTTOM_PIVOT_POSITION);

        // Without a subName the title shows name at y 72; with one it shows realName and subName
        // and moves down to y 62.
        if (Utility.IsNullOrEmpty(item.subName))
        {
            title.text = item.name;

            Utility.SetActive(subTitle, false);
            this.title.rectTransform.anchoredPosition = new Vector3(0f, 72f);
        }
        else
        {
            title.text = item.realName;
            subTitle.text = item.subName;

            Utility.SetActive(subTitle, true);
            this.title.rectTransform.anchoredPosition = new Vector3(0f, 62f);
        }

        // An owned skin gets the green background and the localized "have" text; otherwise red
        // with the tier name.
        bool hasItem = GameManager.Get().myPlayer.hasInfiniteItem(item.id);

        this.background.sprite = hasItem ? greenBg : redBg;

        // Item Description 
        if (hasItem)
        {
            desc.text = Utility.NickColorUGUI(LocalizerUtility.Localized(HAVE_SKIN), -1);
        }
        else
        {
            desc.text = Utility.NickColorUGUI(item.labTierName, -1);
        }

    }
}
