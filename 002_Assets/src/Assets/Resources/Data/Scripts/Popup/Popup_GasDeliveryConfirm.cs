/*
 * Confirmation panel for a gas purchase. Init stores the item and the owning Popup_Gas and shows
 * the item's price, and OnOk asks that popup to buy with cash before hiding itself. Init must run
 * first, since OnOk uses the stored popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_GasDeliveryConfirm : PopupBase
{
	private int _itemId;

	private Popup_Gas _popupGas;

	[SerializeField]
	private Text _priceText;

	public void Init(int itemId, Popup_Gas popup)
	{
		_itemId = itemId;
		_popupGas = popup;
		bool isGoogle = true;
		ResourceItem itemByID = ResourceManager.Get().getItemByID(_itemId);
		if (_priceText != null)
		{
			// The price table is indexed by nation and store column; isGoogle is fixed to true, so
			// column 0 is always used.
			_priceText.text = itemByID.IAPPrice[(int)Global.GlobalManager.Get().nation, isGoogle ? 0 : 1];
		}
	}

	public void OnOk()
	{
		_popupGas.BuyCash(_itemId);
		Utility.SetActive(this, isActive: false);
	}

	public void OnCancel()
	{
		Utility.SetActive(this, isActive: false);
	}
}
