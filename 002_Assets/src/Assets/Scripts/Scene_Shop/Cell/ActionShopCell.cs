/*
 * Renders a shop cell for a unit's action set. Refresh looks up the unit for the item, draws its
 * sprite with the shop's action animation, and places it differently for human skins than for
 * other types. It then shows how many of the item's actions the player owns against the total.
 * RefreshTitle shifts the title to make room for an optional subtitle, and SetPopup must be called
 * before OnShowActions, which opens that popup for this cell's item.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ActionShopCell : ShopCellBase
{
    private static readonly Vector3 HUMAN_POSITION = new Vector3(83f, -155f, 0f);
    private static readonly Vector3 ZOMBIE_POSITION = new Vector3(83f, -100f, 0f);
    private static readonly Vector3 SCALE_TWO = new Vector3(2f, 2f, 2f);

    [SerializeField]
    private GameSprite _sprite;

    [SerializeField]
    private Text _count;

    private const string COUNT_FORMAT = "<color=#FFFE01>{0}</color><color=#606060>/{1}</color>";

    private Popup_ShopAction _popup;

    public void SetPopup(Popup_ShopAction popup)
    {
        _popup = popup;
    }

    protected override void Refresh()
    {
        base.Refresh();

        if (resItem == null)
        {
            return;
        }

        // A missing unit returns early, leaving the sprite and count text from any earlier refresh
        // untouched.
        var unit = ResourceManager.Get().getUnitByID(resItem.unitID);

        if (unit == null)
            return;

        _sprite.resourceSprite = unit.sprite;
        ShopBehaviour.SetSpriteAction(_sprite);
        var rect = _sprite.GetComponent<RectTransform>();

        if (rect == null)
        {
            Utility.LogError("There is no Rect Transform.. What the fuck..");
            return;
        }

        // Human skins get a bottom pivot and a fixed scale of 2. Every other type gets a centered
        // pivot, its own origin, and localScale set back to one.
        if (_resItem.type == ResourceItem.Type.HUMAN_SKIN)
        {
            rect.pivot = UGUIConstants.BOTTOM;
            _sprite.SetOriginPosition(HUMAN_POSITION);
            _sprite.SetFixedScale(true, SCALE_TWO);
        }
        else
        {
            rect.pivot = UGUIConstants.MIDDLE;
            _sprite.SetOriginPosition(ZOMBIE_POSITION);
            _sprite.SetFixedScale(false);
            rect.localScale = Vector3.one;
        }

        // Shows owned actions over the total in two colors; for example, 3 owned out of 10 listed
        // reads as 3/10.
        List<int> actionList = Popup_ShopAction.GetActionList(resItem);
        int count = actionList.Count;
        int havingCount = Popup_ShopAction.GetActionCount(actionList);
        _count.text = string.Format(COUNT_FORMAT, havingCount, count);
    }

    protected override void RefreshTitle()
    {
        base.RefreshTitle();

        if (subTitle != null)
        {
            if (!Utility.IsNullOrEmpty(_resItem.subName))
            {
                subTitle.text = _resItem.subName;
                title.rectTransform.anchoredPosition = new Vector2(0f, 80f);
                Utility.SetActive(subTitle, true);
            }
            else
            {
                title.rectTransform.anchoredPosition = new Vector2(0f, 90f);
                Utility.SetActive(subTitle, false);
            }
        }
    }

    /// <summary>
    /// _popup is used without a null check, so this throws a NullReferenceException if SetPopup was
    /// never called.
    /// </summary>
    public void OnShowActions()
    {
        _popup.Initialize(resItem);
        _popup.Open(true, true);
    }
}
