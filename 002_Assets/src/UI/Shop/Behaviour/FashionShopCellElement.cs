/*
 * One row in a fashion set list. If the player already holds the item indefinitely, it shows a
 * check mark and a grey "have infinite" label; otherwise it shows a yellow label with the set's
 * day count. In both cases the row then activates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class FashionShopCellElement : MonoBehaviour
{
    private const string INFINITE_FORMAT = "<color=#838383>{0}({1})</color>";
    /// <summary>
    /// The placeholders are the item name, the day count and the localized word for day.
    /// </summary>
    private const string COMMON_FORMAT = "<color=#FFFE01>{0}({1}{2})</color>";

    [SerializeField]
    private GameObject _check;

    [SerializeField]
    private Text _text;

    public void Init(ResourceItem item, int dayCount)
    {
        if (GameManager.Get().myPlayer.hasInfiniteItem(item.id))
        {
            _check.SetActive(true);
            _text.text = string.Format(INFINITE_FORMAT,
                                        item.fullName,
                                        LocalizerUtility.Localized("HaveInfinite"));
        }
        else
        {
            _check.SetActive(false);
            _text.text = string.Format(COMMON_FORMAT,
                                        item.fullName,
                                        dayCount,
                                        LocalizerUtility.Localized("Day"));
        }

        Utility.SetActive(this, true);
    }    
}
