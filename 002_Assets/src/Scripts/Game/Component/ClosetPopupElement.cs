/*
 * Renders one closet popup line for an item. A held item hides the X mark and shows white text
 * with either an infinite label or the time left. An item not held shows the X and grey text with
 * a not-owned label. The element is activated at the end in both cases.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClosetPopupElement : MonoBehaviour
{
    #region Constant Field

    private const string HAVE_FORMAT = "<color=#FFFFFF>{0} ({1})</color>";
    private const string NO_HAVE_FORMAT = "<color=#838383>{0} ({1})</color>";

    #endregion

    #region Editor

    [SerializeField]
    GameObject _xImage = null;

    [SerializeField]
    Text _text;

    #endregion

    #region Public Method

    public void Init(ResourceItem item)
    {
        var myPlayer = GameManager.Get().myPlayer;

        if (myPlayer.hasValidItem(item.id))
        {
            _xImage.SetActive(false);

            string remainTime;
            if (myPlayer.hasInfiniteItem(item.id))
            {
                remainTime = LocalizerUtility.Localized("Infinite");
            }
            else
            {
                var tItem = myPlayer.getItem(item.id);
                // Time left is expiry minus the current time, e.g. untilAt 1000 and now 400 passes
                // 600 to ItemBeautyTime.
                var diff = (long)(tItem.untilAt - Utility.getTime());
                remainTime = string.Format("{0} {1}", Utility.ItemBeautyTime(diff), LocalizerUtility.Localized("Remaining"));
            }

            _text.text = string.Format(HAVE_FORMAT, item.fullName, remainTime);
        }
        else
        {
            _xImage.SetActive(true);
            _text.text = string.Format(NO_HAVE_FORMAT, item.fullName, LocalizerUtility.Localized("NotHave"));
        }

        Utility.SetActive(this, true);
    }

    #endregion
}
