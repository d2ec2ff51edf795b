/*
 * Sets up one item icon cell for four UI contexts. Init takes the atlas, sprite and id from the
 * item resource, then by prefab type shows or hides the background, amount label and load-data
 * label and puts the visible label right of the icon. SetAmountText and SetLoadDataAmountText
 * update the two labels afterwards and color a zero amount red.
 */
using UnityEngine;

public class InventoryItemPrefab : MonoBehaviour
{
    public enum PrefabType
    {
        ON_LOAD_PANEL = 0,
        REVIVE_ITEM_UI,
        REVIVE_ITEM_UI_IN_LOAD_DATA,
        INVENTORY_ITEM_UI
    }
    [SerializeField]
    private UISprite background;
    [SerializeField]
    private UILabel amountText;
    [SerializeField]
    private UILabel LoadDataAmount;

    public UISprite icon;
    public int itemID;

    private Color32 whiteColor = new Color32(255, 255, 255, 255);
    private Color32 loadNormalAmountColor = new Color32(52, 25, 16, 255);
    private Color32 loadZeroAmountColor = new Color32(255, 45, 45, 255);

    public void Init(ResourceItem resItem, PrefabType type, bool enough)
    {
        itemID = resItem.id;
        icon.atlas = DataManager.get().SINGLE_STORY;
        icon.spriteName = resItem.iconName;
        icon.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        // Alpha is reset on every call so dimming from an earlier call does not persist.
        icon.alpha = 1.0f;
        amountText.alpha = 1.0f;
        if (type == PrefabType.ON_LOAD_PANEL)
        {
            Utility.SetActive(background, true);
            Utility.SetActive(amountText, true);
            // The load panel always shows an amount of 1, dimmed to 0.2 alpha when there are not
            // enough items.
            amountText.text = "1";

            // Label x is icon x + 4 + half the icon width, e.g. an icon at 0 with width 40 puts
            // the label at 24.
            amountText.transform.localPosition = new Vector3(icon.transform.localPosition.x + 4 + (icon.width * 0.5f), amountText.transform.localPosition.y, amountText.transform.localPosition.z);
            Utility.SetActive(LoadDataAmount, false);
            if (!enough)
            {
                amountText.alpha = 0.2f;
                icon.alpha = 0.2f;
            }
        }
        else if (type == PrefabType.REVIVE_ITEM_UI)
        {

            Utility.SetActive(background, false);
            Utility.SetActive(amountText, true);
            Utility.SetActive(LoadDataAmount, false);
            amountText.transform.localPosition = new Vector3(icon.transform.localPosition.x + 6 + (icon.width * 0.5f), amountText.transform.localPosition.y, amountText.transform.localPosition.z);

        }
        else if (type == PrefabType.REVIVE_ITEM_UI_IN_LOAD_DATA)
        {
            Utility.SetActive(background, false);
            Utility.SetActive(amountText, false);
            Utility.SetActive(LoadDataAmount, true);
            // Both load-data and inventory cells undo the 1.5 scale and size the icon
            // pixel-perfect before the label is placed from its width.
            icon.transform.localScale = Vector3.one;
            icon.MakePixelPerfect();
            LoadDataAmount.transform.localPosition = new Vector3(icon.transform.localPosition.x + 5 + (icon.width * 0.5f), icon.transform.localPosition.y, icon.transform.localPosition.z);
        }
        else if (type == PrefabType.INVENTORY_ITEM_UI)
        {
            Utility.SetActive(background, false);
            Utility.SetActive(amountText, false);
            Utility.SetActive(LoadDataAmount, false);
            icon.transform.localScale = Vector3.one;
            icon.MakePixelPerfect();

        }
    }

    public void SetAmountText(int amount)
    {
        amountText.text = amount.ToString();
        // Zero shows in red, any other amount in white.
        amountText.color = amount == 0 ? loadZeroAmountColor : whiteColor;
    }

    public void SetLoadDataAmountText(int amount, bool format)
    {
        string text;
        // "{0:00}" pads to at least two digits, so 5 shows as "05" and 123 stays "123".
        if (format)
            text = string.Format("{0:00}", amount);
        else
            text = amount.ToString();

        LoadDataAmount.text = text;
        // Zero shows in red, any other amount in the darker normal load color.
        LoadDataAmount.color = amount == 0 ? loadZeroAmountColor : loadNormalAmountColor;
    }
}
