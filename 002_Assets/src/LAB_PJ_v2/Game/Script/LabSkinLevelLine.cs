/*
 * One row of the skin level list. Init shows the level title, with a list icon when the level is
 * available or a lock icon and the required lab level when it is not. InitMaxLevel hides all of
 * that and shows only the max-level text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabSkinLevelLine : CachedRectTransform
{
    [SerializeField]
    private Text title;

    [SerializeField]
    private Text desc;

    [SerializeField]
    private Text maxLevelDesc;

    [SerializeField]
    private GameObject listIcon;

    [SerializeField]
    private GameObject lockIcon;

    public void Init(int skinLevel, int labLevel, bool isAvailable)
    {
        Utility.SetActive(title, true);
        // The description is shown only for locked levels, where it names the lab level needed.
        Utility.SetActive(desc, !isAvailable);
        Utility.SetActive(maxLevelDesc, false);
        listIcon.SetActive(isAvailable);
        lockIcon.SetActive(!isAvailable);

        title.text = string.Format(LocalizerUtility.Localized("LabSkinLevel"), skinLevel);

        if (!isAvailable)
        {
            desc.text = string.Format(LocalizerUtility.Localized("LabSkinLevelAvailable"), labLevel);
        }
    }

    public void InitMaxLevel()
    {
        Utility.SetActive(title, false);
        Utility.SetActive(desc, false);
        Utility.SetActive(maxLevelDesc, true);
        listIcon.SetActive(false);
        lockIcon.SetActive(false);

        maxLevelDesc.text = LocalizerUtility.Localized("LabSkinMaxLevel");
    }
}
