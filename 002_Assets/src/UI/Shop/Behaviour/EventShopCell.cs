/*
 * Event shop cell that uses the tile action for item type 118 and the down action for other types.
 * It creates a new EventBehaviour on every refresh and forwards clicks to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventShopCell : ShopCellBase
{
    protected const string ACTION_DOWN = "down";
    protected const string ACTION_TILE = "Action";

    private ShopBehaviour _behaviour;

    protected override void Refresh()
    {
        base.Refresh();

        sprite.resourceSprite = resItem.sprite;

        sprite.actionName = (resItem.type == 118) ?
            ACTION_TILE : ACTION_DOWN;

        _behaviour = new EventBehaviour();

        if (_behaviour != null)
        {
            _behaviour.Initialize(this);
            _behaviour.Refresh();
        }
    }

    public void OnClickButton()
    {
        if(_behaviour != null)
        {
            _behaviour.OnClickButton();
        }
    }
}
