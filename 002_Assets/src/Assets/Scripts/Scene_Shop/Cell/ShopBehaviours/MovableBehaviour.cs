/*
 * Turns the cell's button into a navigation link with no price. A target scene name takes
 * precedence over a menu and tab position, and when neither is set a click does nothing.
 */
using UnityEngine;

public class MovableBehaviour : ShopBehaviour
{
    private const string MOVE = "Move";

    public override void Refresh()
    {
        base.Refresh();

        SetSubDesc(resItem.subDesc);
        SetBtnText(LocalizerUtility.Localized(MOVE));
        SetPrice(false, 0, ResourceItem.PriceType.None);
    }

    public override void OnClickButton()
    {
        if (!Utility.IsNullOrEmpty(resItem.sceneToMove))
        {
            AwesomeSceneManager.Get().Load(resItem.sceneToMove);
        }
        else if (resItem.positionToMove != null)
        {
            _shopCell.scene.MoveToPosition(resItem.positionToMove.menuIdx, resItem.positionToMove.tabIdx);
        }
    }
}
