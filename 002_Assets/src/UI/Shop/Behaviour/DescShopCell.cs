/*
 * Shop cell that shows the item's description after the base refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescShopCell : ShopCellBase
{
    [SerializeField]
    protected Text _desc;

    protected override void Refresh()
    {
        base.Refresh();

        _desc.text = _resItem.desc;
    }
}
