/*
 * Extends the base shop cell refresh by showing the item's sprite at native size, hiding the image
 * when no sprite is found, and showing the item description.
 */
using UnityEngine;
using UnityEngine.UI;

public class NPCShopCell : ShopCellBase
{
	[SerializeField]
	protected Image _image;

	[SerializeField]
	protected Text _desc;

	protected override void Refresh()
	{
		base.Refresh();
		Sprite pNGSprite = this.GetPNGSprite(true);
		if (pNGSprite != null)
		{
			this._image.sprite = pNGSprite;
			this._image.enabled = true;
			this._image.SetNativeSize();
		}
		else
		{
			this._image.enabled = false;
		}
		this._desc.text = this.resItem.desc;
	}
}
