/*
 * Shows a shop page for one of four pack kinds (awesome pack, infinite skin pack, event awesome
 * pack, name tag), chosen in Init from the incoming item's id. Init maps the id to a Type, loads
 * that type's item list and background prefab, sorts the list, then hands everything to Refresh.
 * Refresh creates the background once per type, sets up one or two buy buttons and fills the grid
 * with one cell per item. A later Init with the same type skips the rebuild and only calls
 * RefreshPossession, which re-sorts the list and reorders the existing cells to match. Each of the
 * three Mileage components is shown only for its own type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemListView : MonoBehaviour
{
	/// <summary>
	/// Buy lays out a single centred button; Gacha11 lays out two, with the right one priced at ten
	/// times the left.
	/// </summary>
	private enum BtnType
	{
		Buy,
		Gacha11
	}

	/// <summary>
	/// Null is the default value of _curType, so the first Init with any recognised item never
	/// takes the same-type early return.
	/// </summary>
	public enum Type
	{
		Null,
		AwesomePack,
		InfiniteSkinPack,
		EventAwesomePack,
		NameTag
	}

	private const string BUY_ALERT = "BuyAlert4";

	/// <summary>
	/// Button slots are local positions; left and right sit 100 units either side of the centre at
	/// the same height.
	/// </summary>
	private static readonly Vector3 BTN_POS_LEFT = new Vector3(-100f, -250f, 0f);

	private static readonly Vector3 BTN_POS_RIGHT = new Vector3(100f, -250f, 0f);

	private static readonly Vector3 BTN_POS_CENTER = new Vector3(-0f, -250f, 0f);

	private static readonly Vector3 BG_POS = new Vector3(-300f, -80f, 0f);

	/// <summary>
	/// Offset added to a button slot to place a flower bun object over it during the anniversary
	/// event, e.g. BTN_POS_LEFT plus this gives (-42, -210, 0).
	/// </summary>
	private static readonly Vector3 FLOWERBUN_BORDER = new Vector3(58f, 40f, 0f);

	[SerializeField]
	private BuyButton _buyBtn0;

	[SerializeField]
	private Text _buyBtn0Text;

	[SerializeField]
	private BuyButton _buyBtn1;

	[SerializeField]
	private Text _buyBtn1Text;

	[SerializeField]
	private GachaListCell _listPrefab;

	[SerializeField]
	private FreeWidthGridLayout _layout;

	[SerializeField]
	private Mileage _mileage;

	[SerializeField]
	private Mileage _eventMileage;

	[SerializeField]
	private GameObject _flowerBun1;

	[SerializeField]
	private GameObject _flowerBun10;

	[SerializeField]
	private Mileage _nameTagMileage;

	/// <summary>
	/// Backgrounds are created on demand, one per Type, and kept so that returning to a type reuses
	/// its object; they are reached only through _background.
	/// </summary>
	private GameObject _awesomePackBg;

	private GameObject _infinitePackBg;

	private GameObject _eventAwesomePackBg;

	private GameObject _nameTagBg;

	private ItemListView.Type _curType;

	private List<ResourceItem> _itemList;

	private List<GachaListCell> _cells = new List<GachaListCell>();

	/// <summary>
	/// Routes reads and writes to the background field that matches _curType; with Type.Null the
	/// getter returns null and the setter drops the value.
	/// </summary>
	private GameObject _background
	{
		get
		{
			if (this._curType == ItemListView.Type.AwesomePack)
			{
				return this._awesomePackBg;
			}
			if (this._curType == ItemListView.Type.InfiniteSkinPack)
			{
				return this._infinitePackBg;
			}
			if (this._curType == ItemListView.Type.EventAwesomePack)
			{
				return this._eventAwesomePackBg;
			}
			if (this._curType == ItemListView.Type.NameTag)
			{
				return this._nameTagBg;
			}
			return null;
		}
		set
		{
			if (this._curType == ItemListView.Type.AwesomePack)
			{
				this._awesomePackBg = value;
			}
			else if (this._curType == ItemListView.Type.InfiniteSkinPack)
			{
				this._infinitePackBg = value;
			}
			else if (this._curType == ItemListView.Type.EventAwesomePack)
			{
				this._eventAwesomePackBg = value;
			}
			else if (this._curType == ItemListView.Type.NameTag)
			{
				this._nameTagBg = value;
			}
		}
	}

	/// <summary>
	/// Activates each created background only when it matches _curType, so at most one is visible;
	/// backgrounds never created are skipped.
	/// </summary>
	private void ShowCurBackground()
	{
		if (this._awesomePackBg != null)
		{
			this._awesomePackBg.SetActive(this._curType == ItemListView.Type.AwesomePack);
		}
		if (this._infinitePackBg != null)
		{
			this._infinitePackBg.SetActive(this._curType == ItemListView.Type.InfiniteSkinPack);
		}
		if (this._eventAwesomePackBg != null)
		{
			this._eventAwesomePackBg.SetActive(this._curType == ItemListView.Type.EventAwesomePack);
		}
		if (this._nameTagBg != null)
		{
			this._nameTagBg.SetActive(this._curType == ItemListView.Type.NameTag);
		}
	}

	/// <summary>
	/// A null item or any id outside the recognised set returns with nothing changed. Each pack
	/// kind accepts two ids, and the second is replaced by the item looked up with the first (1407
	/// becomes the item for 1005). The title and buttons are then built from that looked-up item.
	/// </summary>
	public void Init(ResourceItem item)
	{
		if (item == null)
		{
			return;
		}
		ItemListView.Type type;
		if (item.id == 1005 || item.id == 1407)
		{
			type = ItemListView.Type.AwesomePack;
			if (item.id == 1407)
			{
				item = ResourceManager.Get().getItemByID(1005);
			}
		}
		else if (item.id == 1068 || item.id == 1436)
		{
			type = ItemListView.Type.InfiniteSkinPack;
			if (item.id == 1436)
			{
				item = ResourceManager.Get().getItemByID(1068);
			}
		}
		else if (item.id == 1071 || item.id == 1465)
		{
			type = ItemListView.Type.EventAwesomePack;
			if (item.id == 1465)
			{
				item = ResourceManager.Get().getItemByID(1071);
			}
		}
		else
		{
			if (item.id != 1012)
			{
				return;
			}
			type = ItemListView.Type.NameTag;
		}
		// Scrolls the grid back to the top on every accepted call, even when the type is
		// unchanged.
		this._layout.rectTransform.anchoredPosition = Vector2.zero;
		// Same type: the cells already exist, so only ownership, order and mileage are refreshed,
		// and the item passed in is not used further.
		if (this._curType == type)
		{
			this.RefreshPossession();
			return;
		}
		// Switching type clears the layout, and _cells is cleared with it so it holds only cells
		// of the list about to be built.
		this._layout.Clear();
		this._cells.Clear();
		this._curType = type;
		GameObject prefab = null;
		ItemListView.BtnType btnType = ItemListView.BtnType.Buy;
		// InfiniteSkinPack is the only type with a single Buy button and no mileage init; the
		// other three use the two-button gacha layout and initialise their own Mileage.
		switch (type)
		{
		case ItemListView.Type.AwesomePack:
			prefab = Resources.Load<GameObject>("Shop_Awesomepack_bg");
			btnType = ItemListView.BtnType.Gacha11;
			this._itemList = ResourceManager.Get().GetAwesomePackList();
			this._mileage.Init(ItemListView.Type.AwesomePack);
			break;
		case ItemListView.Type.InfiniteSkinPack:
			prefab = Resources.Load<GameObject>("Shop_Cube_bg");
			btnType = ItemListView.BtnType.Buy;
			this._itemList = ResourceManager.Get().GetInfiniteSkinPackList();
			break;
		case ItemListView.Type.EventAwesomePack:
			prefab = Resources.Load<GameObject>("Shop_Event_Awesomepack_bg");
			btnType = ItemListView.BtnType.Gacha11;
			this._itemList = ResourceManager.Get().GetEventAwesomePackList();
			this._eventMileage.Init(ItemListView.Type.EventAwesomePack);
			break;
		case ItemListView.Type.NameTag:
			prefab = Resources.Load<GameObject>("Shop_Nametag_bg");
			btnType = ItemListView.BtnType.Gacha11;
			this._itemList = ResourceManager.Get().GetNameTagGachaList();
			this._nameTagMileage.Init(ItemListView.Type.NameTag);
			break;
		}
		// Sorting must happen before Refresh, because cells are added in _itemList order.
		this.SortItemList();
		this.Refresh(item, prefab, btnType, this._itemList);
	}

	/// <summary>
	/// Sorts _itemList in place. Items not owned as infinite items come first, because false
	/// compares below true. Ties order by descending GetEncrypted() value of type, then by
	/// descending id, so unowned ids 20 and 10 of one type appear as 20, 10. The skin pack inserts
	/// a descending cube tier step before the type step.
	/// </summary>
	private void SortItemList()
	{
		switch (this._curType)
		{
		case ItemListView.Type.AwesomePack:
		case ItemListView.Type.EventAwesomePack:
		case ItemListView.Type.NameTag:
			this._itemList.Sort(delegate(ResourceItem a, ResourceItem b)
			{
				bool flag = GameManager.Get().myPlayer.hasInfiniteItem(a.id);
				bool flag2 = GameManager.Get().myPlayer.hasInfiniteItem(b.id);
				if (flag == flag2)
				{
					if (a.type == b.type)
					{
						return -a.id.CompareTo(b.id);
					}
					return -a.type.GetEncrypted().CompareTo(b.type.GetEncrypted());
				}
				else
				{
					return flag.CompareTo(flag2);
				}
			});
			break;
		case ItemListView.Type.InfiniteSkinPack:
			this._itemList.Sort(delegate(ResourceItem a, ResourceItem b)
			{
				bool flag = GameManager.Get().myPlayer.hasInfiniteItem(a.id);
				bool flag2 = GameManager.Get().myPlayer.hasInfiniteItem(b.id);
				if (flag == flag2)
				{
					ResourceItem.CubeTier cubeTier = a.GetCubeTier();
					ResourceItem.CubeTier cubeTier2 = b.GetCubeTier();
					if (cubeTier == cubeTier2)
					{
						if (a.type == b.type)
						{
							return -a.id.CompareTo(b.id);
						}
						return -a.type.GetEncrypted().CompareTo(b.type.GetEncrypted());
					}
					else
					{
						return -a.GetCubeTier().CompareTo(b.GetCubeTier());
					}
				}
				else
				{
					return flag.CompareTo(flag2);
				}
			});
			break;
		}
	}

	/// <summary>
	/// Returns before touching the title, buttons or cells if any argument is null, e.g. when
	/// Resources.Load found no prefab for the type.
	/// </summary>
	private void Refresh(ResourceItem item, GameObject prefab, ItemListView.BtnType btnType, List<ResourceItem> itemList)
	{
		if (item == null || prefab == null || itemList == null)
		{
			return;
		}
		Topbar.Get().SetSceneName(item.name);
		// First visit to this type: instantiate the prefab, reparent it while keeping its
		// prefab-local position, and force unit scale. It is moved to sibling index 0 so it draws
		// behind the rest of the view, and its anchored position is then set to BG_POS.
		if (this._background == null)
		{
			this._background = UnityEngine.Object.Instantiate<GameObject>(prefab);
			Vector3 localPosition = this._background.transform.localPosition;
			this._background.transform.SetParent(base.transform);
			this._background.transform.localPosition = localPosition;
			this._background.transform.localScale = Vector3.one;
			this._background.transform.SetSiblingIndex(0);
			RectTransform component = this._background.GetComponent<RectTransform>();
			component.anchoredPosition = ItemListView.BG_POS;
		}
		this.ShowCurBackground();
		this.RefreshMileage();
		if (btnType == ItemListView.BtnType.Buy)
		{
			Utility.SetActive(this._buyBtn1, false);
			this._buyBtn0.transform.localPosition = ItemListView.BTN_POS_CENTER;
			// Index -1 with false gives the regular price and with true the discount price. A
			// discount price above zero is used on the button, and the regular price goes in the
			// last argument, which is -1 when there is no discount.
			int itemPrice = Scene_Shop.GetItemPrice(item, -1, false);
			int itemPrice2 = Scene_Shop.GetItemPrice(item, -1, true);
			ResourceItem.PriceType itemPriceType = Scene_Shop.GetItemPriceType(item, -1, false);
			ResourceItem.PriceType itemPriceType2 = Scene_Shop.GetItemPriceType(item, -1, true);
			bool isDiscount = itemPrice2 > 0;
			this._buyBtn0.Initialize((!isDiscount) ? itemPrice : itemPrice2, (!isDiscount) ? itemPriceType : itemPriceType2, LocalizerUtility.Localized("Buy"), BuyButton.Background.Red, delegate
			{
				// The purchase request is sent only after the player confirms the two-button
				// popup, and a loading popup is shown first.
				Popup_TwoBtn.Show(string.Format(LocalizerUtility.Localized("BuyAlert4"), itemPrice, LocalizerUtility.Localized(itemPriceType.ToString())), delegate
				{
					Popup_Loading.Show(null, null);
					Scene_Shop.Get().BuyItemDefault(item);
				}, null, null, null, null);
			}, (!isDiscount) ? -1 : itemPrice);
			// During the 4th anniversary event, except on the name tag page, the single button
			// gets _flowerBun10 over the centre slot and _flowerBun1 is hidden.
			if (GameManager.Get().CurrentEvent == Constants.EventKey.EVENT_4TH_ANNIVERSARY && this._curType != ItemListView.Type.NameTag)
			{
				this._flowerBun1.SetActive(false);
				this._flowerBun10.SetActive(true);
				this._flowerBun10.transform.localPosition = ItemListView.BTN_POS_CENTER + ItemListView.FLOWERBUN_BORDER;
			}
		}
		else if (btnType == ItemListView.BtnType.Gacha11)
		{
			Utility.SetActive(this._buyBtn1, true);
			// Gacha prices use index 0 for the regular price but -1 for the discount price. The
			// chosen unit price goes on the left button and is multiplied by ten on the right,
			// e.g. a unit price of 30 shows 300.
			int itemPrice3 = Scene_Shop.GetItemPrice(item, 0, false);
			int itemPrice4 = Scene_Shop.GetItemPrice(item, -1, true);
			ResourceItem.PriceType itemPriceType3 = Scene_Shop.GetItemPriceType(item, 0, false);
			ResourceItem.PriceType itemPriceType4 = Scene_Shop.GetItemPriceType(item, -1, true);
			bool discount = itemPrice4 > 0;
			this._buyBtn0.transform.localPosition = ItemListView.BTN_POS_LEFT;
			this._buyBtn0.Initialize((!discount) ? itemPrice3 : itemPrice4, (!discount) ? itemPriceType3 : itemPriceType4, LocalizerUtility.Localized("BuyAlert_Gacha11_Option0"), BuyButton.Background.Red, delegate
			{
				Popup_TwoBtn.Show(string.Format(LocalizerUtility.Localized("BuyAlert4"), (!discount) ? itemPrice3 : itemPrice4, LocalizerUtility.Localized(((!discount) ? itemPriceType3 : itemPriceType4).ToString())), delegate
				{
					Scene_Shop.Get().BuyGacha11Option0(item);
				}, null, null, null, null);
			}, (!discount) ? -1 : itemPrice3);
			this._buyBtn1.transform.localPosition = ItemListView.BTN_POS_RIGHT;
			// Unlike the left button, this option calls BuyGacha11Option1 directly without a
			// confirmation popup.
			this._buyBtn1.Initialize(((!discount) ? itemPrice3 : itemPrice4) * 10, (!discount) ? itemPriceType3 : itemPriceType4, LocalizerUtility.Localized("BuyAlert_Gacha11_Option1"), BuyButton.Background.Red, delegate
			{
				Scene_Shop.Get().BuyGacha11Option1(item);
			}, (!discount) ? -1 : itemPrice3);
			if (GameManager.Get().CurrentEvent == Constants.EventKey.EVENT_4TH_ANNIVERSARY && this._curType != ItemListView.Type.NameTag)
			{
				this._flowerBun1.SetActive(true);
				this._flowerBun10.SetActive(true);
				this._flowerBun1.transform.localPosition = ItemListView.BTN_POS_LEFT + ItemListView.FLOWERBUN_BORDER;
				this._flowerBun10.transform.localPosition = ItemListView.BTN_POS_RIGHT + ItemListView.FLOWERBUN_BORDER;
			}
		}
		// Cells are created in list order; a null result from AddFromPrefab is skipped, so _cells
		// can be shorter than itemList.
		for (int i = 0; i < itemList.Count; i++)
		{
			GachaListCell gachaListCell = this._layout.AddFromPrefab<GachaListCell>(this._listPrefab.rectTransform);
			if (gachaListCell != null)
			{
				gachaListCell.Initialize(itemList[i], this._curType);
				this._cells.Add(gachaListCell);
			}
		}
	}

	/// <summary>
	/// Each cell first updates its ownership state. _itemList is then re-sorted, because ownership
	/// drives the first sort key, and the layout is reordered to match.
	/// </summary>
	public void RefreshPossession()
	{
		for (int i = 0; i < this._cells.Count; i++)
		{
			this._cells[i].RefreshPossession();
		}
		this.SortItemList();
		this.RefreshMileage();
		this._layout.Sort<GachaListCell>(delegate(GachaListCell a, GachaListCell b)
		{
			// Each cell is ordered by the position of its resItem in the freshly sorted _itemList,
			// which keeps the grid in step with SortItemList.
			int index = Utility.GetIndex<ResourceItem>(this._itemList, a.resItem);
			int index2 = Utility.GetIndex<ResourceItem>(this._itemList, b.resItem);
			return index.CompareTo(index2);
		});
	}

	/// <summary>
	/// Shows and refreshes only the Mileage matching _curType; for InfiniteSkinPack and Null all
	/// three are hidden.
	/// </summary>
	private void RefreshMileage()
	{
		bool flag = this._curType == ItemListView.Type.AwesomePack;
		Utility.SetActive(this._mileage, flag);
		if (flag)
		{
			this._mileage.Refresh();
		}
		bool flag2 = this._curType == ItemListView.Type.EventAwesomePack;
		Utility.SetActive(this._eventMileage, flag2);
		if (flag2)
		{
			this._eventMileage.Refresh();
		}
		bool flag3 = this._curType == ItemListView.Type.NameTag;
		Utility.SetActive(this._nameTagMileage, flag3);
		if (flag3)
		{
			this._nameTagMileage.Refresh();
		}
	}

	/// <summary>
	/// Both awesome pack types share one probability popup; Type.Null opens nothing.
	/// </summary>
	public void OnClickProbDetail()
	{
		switch (this._curType)
		{
		case ItemListView.Type.AwesomePack:
		case ItemListView.Type.EventAwesomePack:
			Popup_Prob.Show(Popup_Prob.ProbType.AwesomePack);
			break;
		case ItemListView.Type.InfiniteSkinPack:
			Popup_Prob.Show(Popup_Prob.ProbType.AwesomeCube);
			break;
		case ItemListView.Type.NameTag:
			Popup_Prob.Show(Popup_Prob.ProbType.NameTag);
			break;
		}
	}
}
