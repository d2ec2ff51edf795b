/*
 * On each Refresh, picks a ShopBehaviour for a recommended shop entry, sets the background to the
 * item's sprite, then initialises and refreshes the behaviour; button clicks are forwarded to it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RecommendShopCell : ShopCellBase
{
	private ShopBehaviour _behaviour;

	protected override void Refresh()
	{
		base.Refresh();
		// Either type or uiType can mark the entry; links get a MovableBehaviour.
		if (this._resItem.type == ResourceItem.Type.RecommendLink || this._resItem.uiType == ResourceItem.Type.RecommendLink)
		{
			this._behaviour = new MovableBehaviour();
		}
		else if (this._resItem.type == ResourceItem.Type.RecommendItem || this._resItem.uiType == ResourceItem.Type.RecommendItem)
		{
			// An owned item stays purchasable only if its id is listed as buyable again; otherwise
			// the cell uses the using behaviour.
			bool flag = this.myPlayer.hasValidItem(this._resItem.id);
			if (flag)
			{
				if (Constants.ItemID.IsBuyableIfHaveOne(this._resItem.id))
				{
					this._behaviour = new PurchasableBehaviour();
				}
				else
				{
					this._behaviour = new UsingBehaviour();
				}
			}
			else
			{
				this._behaviour = new PurchasableBehaviour();
			}
		}
		this.RefreshRecommend();
		this._behaviour.Initialize(this);
		this._behaviour.Refresh();
	}

	public void OnClickButton()
	{
		if (this._behaviour != null)
		{
			this._behaviour.OnClickButton();
		}
	}

	private void RefreshRecommend()
	{
		this.background.sprite = this.GetPNGSprite(true);
	}
}
