/*
 * Shows progress toward rewards for the songpyun count. Init takes the current count, the amount
 * just added and a reward count. At or past the last checkpoint it shows only the finished view.
 * Otherwise it shows the next unreached checkpoint's reward, fills the slider and the
 * remaining-count text, and, when getReward is positive, raises a top alarm for the checkpoint
 * below the next one. The four reward tables are read in parallel by index.
 */
using sylefen;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Songpyun : MonoBehaviour
{
    [SerializeField]
    private GameObject topAlarm;
    [SerializeField]
    private GameObject beforeEndReward;
    [SerializeField]
    private GameObject afterEndReward;
    [SerializeField]
    private GameObject[] rewardList;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text successText;
    [SerializeField]
    private Text getItemText;
    [SerializeField]
    private Image topAlarmImage;
    [SerializeField]
    private Text afterEndCount;
    [SerializeField]
    private Text songpyunLeftCount;
    [SerializeField]
    private Text curSongpyunText;
    [SerializeField]
    private Slider slider;

    /// <summary>
    /// Ascending thresholds. Index i lines up with the same index in the name, gas-count and icon
    /// tables, so all four tables must keep the same length.
    /// </summary>
    private int[] REWARD_CHECK_POINTS = new int[] { 50, 100, 150, 200, 250, 300, 400, 500, 600, 700, 800 };
    /// <summary>
    /// A GasWithValue entry is a format key filled with the matching REWARD_GAS_COUNT; other
    /// entries are localized as plain item names.
    /// </summary>
    private readonly string[] REWARD_ITEM_NAMES = new string[] { "_item_1071_name", "GasWithValue", "_item_1071_name", "GasWithValue",
       "_item_1012_name", "_item_1071_name", "GasWithValue", "_item_5019_name", "GasWithValue", "_item_1071_name", "_item_1072_name" };
    private readonly int[] REWARD_GAS_COUNT = new int[] {0, 5, 0, 5,
       0, 0, 10, 0, 10, 0, 0 };
    private readonly string[] REWARD_ICON_NAMES = new string[] { "awesomepack", "gas", "awesomepack", "gas",
	   "Nametag_gacha", "awesomepack", "gas", "action_ticket", "gas", "awesomepack", "godsomepack" };



    public void Init(int curSongpyun, int addedSongpyun, int getReward)
    {
        title.text = string.Format(LocalizerUtility.Localized("get_songpyun"), addedSongpyun);     
        // Example: a count of 800 or more has reached the last checkpoint and shows only the end
        // count.
        if (curSongpyun >= REWARD_CHECK_POINTS[REWARD_CHECK_POINTS.Length-1])
        {
            afterEndCount.text = string.Format(LocalizerUtility.Localized("count_with_value"), curSongpyun);
            afterEndReward.SetActive(true);
            beforeEndReward.SetActive(false);
            topAlarm.SetActive(false);
        }
        else
        {
            int checkPointIdx = -1;
            string name = string.Empty;
            for (int i = 0; i < REWARD_CHECK_POINTS.Length; i++)
            {
                // The checkPointIdx == -1 test shows only the first threshold above the count.
                // Example: a count of 120 picks index 2 (150) and hides every other entry.
                if (REWARD_CHECK_POINTS[i] > curSongpyun && checkPointIdx == -1)
                {
                    checkPointIdx = i;
                    rewardList[i].transform.Find("DotCircle/Reward").GetComponent<Image>().sprite = Utility.LoadResource<Sprite>(string.Format("Data/Sprites/SongpyunRewardIcons/sp_icon_{0}.png", REWARD_ICON_NAMES[i]), true);

                    if (REWARD_ITEM_NAMES[i].Equals("GasWithValue"))
                    {
                        name = string.Format(LocalizerUtility.Localized(REWARD_ITEM_NAMES[i]), REWARD_GAS_COUNT[i]);
                    }
                    else
                    {
                        name = LocalizerUtility.Localized(REWARD_ITEM_NAMES[i]);
                    }
                    rewardList[i].transform.Find("DotCircle/Name").GetComponent<Text>().text = name;
                    rewardList[i].transform.Find("Count").GetComponent<Text>().text = string.Format(LocalizerUtility.Localized("count_with_value"), REWARD_CHECK_POINTS[i]);
                    rewardList[i].SetActive(true);
                }
                else
                {
                    rewardList[i].SetActive(false);
                }
            }

            // The else branch means some threshold is above the count, so checkPointIdx is set
            // here. Example: 120 with next checkpoint 150 shows 30 left.
            songpyunLeftCount.text = string.Format(LocalizerUtility.Localized("songpyun_left"), name, REWARD_CHECK_POINTS[checkPointIdx] - curSongpyun);
            curSongpyunText.text = LocalizerUtility.Localized("my_songpyun") + string.Format(LocalizerUtility.Localized("count_with_value"), curSongpyun);

            // The slider fills against the last threshold: 120 / 800 = 0.15.
            slider.value = (float)curSongpyun / REWARD_CHECK_POINTS[REWARD_CHECK_POINTS.Length - 1];
            if (getReward > 0)
            {
                // The granted reward is taken as the checkpoint just below the next one. Example:
                // next index 2 reports the 100 checkpoint at index 1.
                var getItemIdx = checkPointIdx - 1;
                if (REWARD_ITEM_NAMES[getItemIdx].Equals("GasWithValue"))
                {
                    name = string.Format(LocalizerUtility.Localized(REWARD_ITEM_NAMES[getItemIdx]), REWARD_GAS_COUNT[getItemIdx]);
                }
                else
                {
                    name = LocalizerUtility.Localized(REWARD_ITEM_NAMES[getItemIdx]);
                }
                successText.text = string.Format(LocalizerUtility.Localized("songpyun_success"), REWARD_CHECK_POINTS[getItemIdx]);
                getItemText.text = string.Format(LocalizerUtility.Localized("get_item"), name);
                topAlarmImage.sprite = Utility.LoadResource<Sprite>(string.Format("Data/Sprites/SongpyunRewardIcons/sp_post_icon_{0}.png", REWARD_ICON_NAMES[getItemIdx]), true);
                // Resets the alarm to y 400 before showing it.
                topAlarm.transform.localPosition = new Vector3(0f, 400f, 0f);
                topAlarm.SetActive(true);
            }
            else
            {
                topAlarm.SetActive(false);
            }

            afterEndReward.SetActive(false);
            beforeEndReward.SetActive(true);
        }
    }

    public void OnClickOK()
    {
        // Closing only deactivates this panel's object.
        Utility.SetActive(this, false);
    }
}
