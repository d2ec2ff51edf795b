/*
 * One selectable block icon in an NGUI scroll list. Initialize sets the icon and the locked state
 * and hooks the cell into the scroll view. Clicks pass the cell and its tile to the parent panel
 * unless the cell is locked.
 */
using UnityEngine;
using sylefen;

public class Cell_SelectBlock : MonoBehaviour 
{
  public Panel_SelectBlock_Alert parent;
  public UI2DSprite iconSprite;
  public UISprite selectedSprite;
  public GameObject locked;
  public ResourceItemTile itemTile;

  /// <summary>
  /// Selection has no field of its own; it is whether the selected sprite is active.
  /// </summary>
  public bool selected
  {
    get { return Utility.IsActive(selectedSprite); }
    set { Utility.SetActiveNGUI(selectedSprite, value); }
  }

  public void Initialize(Panel_SelectBlock_Alert parent, UIScrollView scrollView, ResourceItemTile itemTile, bool locked)
  {
    this.parent = parent;
    this.itemTile = itemTile;

    iconSprite.sprite2D = itemTile.icon;
    iconSprite.MakePixelPerfect();
    iconSprite.alpha = locked ? 0.3f : 1.0f;//sprite atlas 문제로 icon alpha를 직접바꿈

    this.locked.SetActive(locked);
    selected = false;
    // Lets dragging on this cell scroll the list that holds it.
    GetComponent<UIDragScrollView>().scrollView = scrollView;
  }

  public void onClick()
  {
    // Locked cells ignore clicks, so the parent never sees them.
    if (Utility.IsActive(locked))
    {
      return;
    }

    parent.onClickCell(this, itemTile);
  }
}
