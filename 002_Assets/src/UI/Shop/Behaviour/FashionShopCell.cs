/*
 * Shop cell for a fashion set. On refresh it builds one preview entry and one list row per set
 * item, and sums the prices of items the player does not already hold indefinitely. It then
 * applies the sale percentage and shows the total in gas if any gas price remains, otherwise in
 * minerals. OnBuy passes that discounted total and currency to the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FashionShopCell : ShopCellBase
{
    [SerializeField]
    private SkinSetView _skinSetView;

    [SerializeField]
    private Transform _elemList;

    [SerializeField]
    private FashionShopCellElement _elementPrefab;

    private bool _isCash;

    private int _saledPrice;

    private float _rotateCoolTime;

    private bool _spriteFliped;

    protected override void Refresh()
    {
        base.Refresh();

        if (resItem == null)
        {
            return;
        }

        title.text = resItem.name;
        desc.text = resItem.desc;

        List<SkinViewBase.ViewInfo> skins = new List<SkinViewBase.ViewInfo>();
        int mineralPrice = 0;
        int gasPrice = 0;

        for(int i = 0; i < resItem.setElems.Count; i++)
        {
            ResourceItem item = ResourceManager.Get().getItemByID(resItem.setElems[i].id);

            // Set elements whose ID is not in the resource table are skipped entirely: no preview,
            // no price and no list row.
            if(item == null)
            {
                continue;
            }
            
            skins.Add(new SkinViewBase.ViewInfo(item.id, false));

            // Items the player holds indefinitely stay in the preview but add nothing to either
            // price.
            if(!GameManager.Get().myPlayer.hasInfiniteItem(item.id))
            {
                mineralPrice += resItem.setElems[i].price;
                gasPrice += resItem.setElems[i].cashPrice;
            }

            FashionShopCellElement element = Instantiate(_elementPrefab);
            element.transform.SetParent(_elemList);
            element.Init(item, resItem.setItemDay);
            element.transform.localPosition = new Vector3(0, 80, 0);
            element.transform.localScale = Vector3.one;
        }

        _skinSetView.Init(skins, true, false);

        if (gasPrice > 0)
        {
            _isCash = true;

            // The sale price is rounded down; for example, 150 gas at a 0.25 sale gives
            // FloorToInt(112.5) = 112.
            _saledPrice = Mathf.FloorToInt(gasPrice * (1 - resItem.salePercentage));

            priceType.sprite = gas;
            originalPrice.text = gasPrice.ToString();
            originalPrice.fontSize = 20;
            price.text = _saledPrice.ToString();
            price.fontSize = 34;

        }
        else
        {
            _isCash = false;
            _saledPrice = Mathf.FloorToInt(mineralPrice * (1 - resItem.salePercentage));

            priceType.sprite = mineral;
            originalPrice.text = mineralPrice.ToString();
            originalPrice.fontSize = 12;
            price.text = _saledPrice.ToString();
            price.fontSize = 20;
        }        
    }

    public void OnBuy()
    {
        // A discounted total of 0 shows the have-all-items alert instead of buying.
        if(_saledPrice == 0)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("AlertHaveAllItem"));
            return;
        }

        scene.Buy(resItem, _saledPrice, 
                  _isCash ? 
                  ResourceItem.PriceType.Gas : 
                  ResourceItem.PriceType.Mineral);
    }
}
