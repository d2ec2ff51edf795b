/*
 * Shop cell for an action item. Refresh loads the item's price and price type, picks the gas or
 * mineral icon, and marks owned items by hiding the purchase control and tinting the title. Buying
 * calls the scene's Buy and then selects the cell through the popup set by SetPopup.
 */
using UnityEngine;

public class ActionCell : ShopCellBase
{
	static readonly Color POSSESS_COLOR = new Color(1f, 254f / 255f, 1f / 255f);

	[SerializeField]
	GameObject _purchase;

	[SerializeField]
	Sprite _selected;

	[SerializeField]
	Sprite _notSelected;

	int _price;
	ResourceItem.PriceType _priceType;
	Popup_ShopAction _popup;

	public void OnClickBuy()
	{
		scene.Buy(resItem, _price, _priceType);
		OnClickSelect();
	}

	protected override void Refresh()
	{
		base.Refresh();

		_price = Scene_Shop.GetItemPrice(resItem, 0, false);
		_priceType = Scene_Shop.GetItemPriceType(resItem, 0, false);
		priceType.sprite = _priceType == ResourceItem.PriceType.Gas ? gas : mineral;
		price.text = _price.ToString();

		if (myPlayer.hasValidItem(resItem.id))
			RefreshPossess();
		else
			RefreshNotPossess();
	}

	public void OnClickSelect()
	{
		// Without a popup set through SetPopup, selecting the cell does nothing.
		if (_popup == null)
		{
			return;
		}
		_popup.OnSelectAction(this);
	}

	public void RefreshSelected()
	{
		background.sprite = _selected;
	}

	public void RefreshNotSelected()
	{
		background.sprite = _notSelected;
	}

	public void SetPopup(Popup_ShopAction popup)
	{
		_popup = popup;
	}

	void RefreshPossess()
	{
		_purchase.SetActive(false);
		title.color = POSSESS_COLOR;
	}

	void RefreshNotPossess()
	{
		_purchase.SetActive(resItem.buyable);
		title.color = Color.white;
	}
}
