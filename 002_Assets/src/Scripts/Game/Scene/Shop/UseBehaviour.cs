/*
 * Adds a description layout on top of the base refresh. Items that can be added to get a narrower,
 * left-shifted description and the add button. Other items get a wider, centred description that
 * sits lower on ride cells. UsableBehaviour and UsingBehaviour build on this.
 */
using UnityEngine;

public class UseBehaviour : ShopBehaviour
{
    #region Constant Field

    protected const string ONRIDE = "OnRide";
    protected const string OFFRIDE = "OffRide";

    /// <summary>
    /// The addable layout gives up 40 units of width and moves 23 to the left to make room for the
    /// add button.
    /// </summary>
    private const float DESC_CENTER_WIDTH = 130;
    private const float DESC_ADDABLE_WIDTH = 90;

    private static readonly Vector2 DESC_CENTER_POSITION = new Vector2(0, -40);
    private static readonly Vector2 DESC_ADDABLE_POSITION = new Vector2(-23, -40);
    private static readonly Vector2 DESC_RIDE_CENTER_POSITION = new Vector2(0, -70);

    #endregion

    #region Constructor

    public UseBehaviour()
    {
    }
    #endregion

    #region Public Method

    public override void Refresh()
    {
        base.Refresh();

        if (IsAddable())
            RefreshAddable();
        else
            RefreshNotAddable();
    }
    #endregion

    #region Private Method

    protected virtual void RefreshAddable()
    {
        SetDescPosition(DESC_ADDABLE_POSITION);
        SetDescWidth(DESC_ADDABLE_WIDTH);
        SetAddable(true);
    }

    protected virtual void RefreshNotAddable()
    {
        if (_shopCell is RideShopCell)
            SetDescPosition(DESC_RIDE_CENTER_POSITION);
        else
            SetDescPosition(DESC_CENTER_POSITION);

        SetDescWidth(DESC_CENTER_WIDTH);
        SetAddable(false);
    }

    /// <summary>
    /// Only characters, oni skins, arrows and effects qualify, and only when buyable, not a default
    /// item, and already held. A held arrow always qualifies because it is countable. Timed items
    /// qualify unless their remaining time counts as infinite. Anything not held returns false.
    /// </summary>
    private bool IsAddable()
    {
        bool isAddable = resItem.type == ResourceItem.Type.CHARACTER ||
                         resItem.type == ResourceItem.Type.ONI_SKIN ||
                         resItem.type == ResourceItem.Type.ARROW ||
                         resItem.type == ResourceItem.Type.EFFECT;

        if (isAddable)
        {
            if (resItem.buyable == false)
            {
                return false;
            }

            if (Constants.ItemID.IsDefaultItem(resItem.id))
            {
                return false;
            }

            var item = myPlayer.getItem(resItem.id);
            if (item != null)
            {
                if (isCountable)
                {
                    return true;
                }

                var diff = (long) (item.untilAt - Utility.getTime());
                return Utility.IsInfiniteInSeconds(diff) == false;
            }
        }
        else
        {
            return false;
        }

        return false;
    }

    #endregion
}
