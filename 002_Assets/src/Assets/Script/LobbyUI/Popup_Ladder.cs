/*
 * Shows the player's ladder standing for the current and previous seasons: tier name, colour,
 * icon, score and rank, plus the next tier to reach in the current season. Tier tables come from
 * ResourceManager.ladderTiers, keyed by season number. FindTier resolves a tier from a score and
 * rank, descending into semi-tiers. FindNextTier finds the tier just above it, and
 * MakeScoreRangeString formats a tier's requirement. Refresh runs every time the popup opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Ladder : PopupBase
{
    /// <summary>
    /// Grey used for the tier name when no tier matches.
    /// </summary>
    private static Color DEFAULT_COLOR = new Color(0.5647f, 0.5647f, 0.5647f);
    private static string SCORE_ONLY = "({0})";
    private static string SCORE_WITH_RANGE = "({0}~{1})";
    private static string SCORE_WITH_RANK = "({0},{1})";
    private static string SCORE = "ScoreFormat";
    private static string RANK = "Scene_Ranking_Rank";
    private static string NO_TIER = "NoTier";

    public Text oldTierName;
    public Image oldTierImage;
    public Text oldTierScore;
    public Text oldTierRank;

    public GameObject currentTierGameObject;

    public Text currentTierName;
    public Image currentTierImage;
    public Text currentTierScore;
    public Text currentTierRank;
    public Text currentTierRange;

    public GameObject nextTierGameObject;

    public Text nextTierName;
    public Text nextTierRange;

    public GameObject borderLine;

    public override void OnPopupOpen()
    {
        Refresh();
    }

    public void Refresh()
    {
        MyPlayer me = GameManager.Get().myPlayer;

        ResourceLadderTier.Tier tierInfo = null;
        ResourceLadderTier.Tier nextTierInfo = null;
        ResourceLadderTier.Tier lastTierInfo = null;

        int playerRank = me.tplayer.@public.ladder.currentLadderRank;
        int playerScore = me.tplayer.@public.ladder.currentLadderScore;
        int currentSeason = GameManager.Get().CurrentLadderSeason;

        int oldLadderRank = me.tplayer.@public.ladder.oldLadderRank;
        int oldLadderScore = me.tplayer.@public.ladder.oldLadderScore;

        // With no table for the season, tierInfo stays null and the panel shows NoTier in grey
        // with the icon and range hidden.
        if (ResourceManager.Get().ladderTiers.ContainsKey(currentSeason))
        {
            ResourceLadderTier ladderTier = ResourceManager.Get().ladderTiers[currentSeason];

            tierInfo = FindTier(ladderTier.personal, playerRank, playerScore);
            nextTierInfo = FindNextTier(ladderTier.personal, tierInfo);
        }

        currentTierScore.text = string.Format(LocalizerUtility.Localized(SCORE), playerScore);
        // Only a positive rank is shown as a place; zero or less reads as OutOfRank.
        currentTierRank.text = playerRank > 0 ? string.Format(LocalizerUtility.Localized("RankPlace"), playerRank) : LocalizerUtility.Localized("OutOfRank");

        Utility.SetActive(currentTierImage, tierInfo != null);
        Utility.SetActive(currentTierRange, tierInfo != null);

        if (tierInfo != null)
        {
            currentTierImage.color = tierInfo.lightColor;
            currentTierName.text = LocalizerUtility.Localized(tierInfo.name);
            currentTierName.color = tierInfo.textColor;
            currentTierRange.text = MakeScoreRangeString(tierInfo);
        }
        else
        {
            currentTierName.text = LocalizerUtility.Localized(NO_TIER);
            currentTierName.color = DEFAULT_COLOR;
        }

        // The next-tier section and its border line share one visibility, hidden when there is
        // nothing above the current tier.
        nextTierGameObject.SetActive(nextTierInfo != null);
        borderLine.SetActive(nextTierInfo != null);
        if (nextTierInfo != null)
        {
            nextTierName.text = string.Format("{0}", LocalizerUtility.Localized(nextTierInfo.name));
            nextTierName.color = nextTierInfo.textColor;
            nextTierRange.text = MakeScoreRangeString(nextTierInfo);
        }

        // The previous season uses the table for season minus one and the stored old rank and
        // score.
        if (ResourceManager.Get().ladderTiers.ContainsKey((currentSeason - 1)))
        {
            ResourceLadderTier ladderTier = ResourceManager.Get().ladderTiers[(currentSeason - 1)];

            lastTierInfo = FindTier(ladderTier.personal, oldLadderRank, oldLadderScore);
        }

        oldTierScore.text = string.Format(LocalizerUtility.Localized(SCORE), oldLadderScore);
        oldTierRank.text = oldLadderRank > 0 ? string.Format(LocalizerUtility.Localized("RankPlace"), oldLadderRank) : LocalizerUtility.Localized("OutOfRank");

        Utility.SetActive(oldTierImage, lastTierInfo != null);

        if (lastTierInfo != null)
        {
            oldTierImage.color = lastTierInfo.lightColor;
            oldTierName.text = LocalizerUtility.Localized(lastTierInfo.name);
            oldTierName.color = lastTierInfo.textColor;
        }
        else
        {
            oldTierName.text = LocalizerUtility.Localized(NO_TIER);
            oldTierName.color = DEFAULT_COLOR;
        }
    }

    /// <summary>
    /// Maps an emblem ID to a ladder origin number: 0 gives 1, and any other ID gives 9 minus it,
    /// so 3 gives 6.
    /// </summary>
    public int ToLadderOrigin(int emblemId) {
        if (emblemId == 0) {
            return 1;
        }
        return 9 - emblemId;
    }

    /// <summary>
    /// While open, this reports the back press as handled but does not close the popup itself.
    /// </summary>
    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the first tier in list order whose border the score reaches, so with borders in
    /// descending order that is the highest tier reached. For example, borders 2000, 1000 and 0
    /// with a score of 1500 skip 2000 and pick 1000.
    /// </summary>
    private ResourceLadderTier.Tier FindTier(List<ResourceLadderTier.Tier> inputTiers, int rank, int score)
    {
        for (int i = 0; i < inputTiers.Count; i++)
        {
            ResourceLadderTier.Tier tier = inputTiers[i];
            if (score < tier.border)
            {
                continue;
            }
            else
            {
                if (tier.semiTiers != null && tier.semiTiers.Count > 0)
                {
                    // A tier with semi-tiers hands the search to them. Their result, even null, is
                    // returned without trying lower entries of this list.
                    return FindTier(tier.semiTiers, rank, score);
                }
                else if (tier.rank > 0)
                {
                    // A rank-limited tier needs a rank from 0 up to tier.rank. Otherwise the
                    // search falls through to lower tiers.
                    if (rank < 0 || rank > tier.rank)
                    {
                        continue;
                    }
                    else
                    {
                        return tier;
                    }
                }
                else
                {
                    return tier;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the tier just above cursor by locating the cursor's entry in this list and stepping
    /// one entry back. For example, with A(2000), B(1000) and C(0) and no semi-tiers, cursor B
    /// skips A and matches B at i=1, so it returns A. Cursor A matches at i=0 and gets null, which
    /// hides the next-tier section.
    /// </summary>
    private ResourceLadderTier.Tier FindNextTier(List<ResourceLadderTier.Tier> inputTiers, ResourceLadderTier.Tier cursor)
    {
        if (cursor != null)
        {
            for (int i = 0; i < inputTiers.Count; i++)
            {
                ResourceLadderTier.Tier tier = inputTiers[i];
                if (cursor.border < tier.border)
                {
                    continue;
                }
                else
                {
                    ResourceLadderTier.Tier nextTier = null;
                    if (tier.semiTiers != null && tier.semiTiers.Count > 0)
                    {
                        // Inside a tier group, the next tier is looked up among its semi-tiers
                        // first. A null result means the cursor is at the top of the group, and
                        // the method climbs to the entry above.
                        nextTier = FindNextTier(tier.semiTiers, cursor);
                    }

                    if (tier.rank > 0)
                    {
                        if (cursor.rank < 0 || cursor.rank > tier.rank)
                        {
                            continue;
                        }
                    }

                    if (i == 0)
                    {
                        return nextTier;
                    }
                    else if (nextTier == null && i > 0)
                    {
                        return FindNextLowestTier(inputTiers[(i - 1)]);
                    }
                    else
                    {
                        return nextTier;
                    }
                }
            }
        }
        // With no cursor, or no matching entry, the lowest tier of the last entry becomes the
        // target.
        return FindNextLowestTier(inputTiers[(inputTiers.Count - 1)]);
    }

    /// <summary>
    /// Returns the last semi-tier of a tier, or the tier itself if it has none. That is the first
    /// step up when coming from the entry below.
    /// </summary>
    private ResourceLadderTier.Tier FindNextLowestTier(ResourceLadderTier.Tier nextTier)
    {
        List<ResourceLadderTier.Tier> lowerTiers = nextTier.semiTiers;
        if (lowerTiers != null && lowerTiers.Count > 0)
        {
            return lowerTiers[(lowerTiers.Count - 1)];
        }
        else
        {
            return nextTier;
        }
    }

    /// <summary>
    /// Rank-limited tiers show "(score,rank)". A negative top means open-ended "(score)", and
    /// otherwise the text is "(border~top)".
    /// </summary>
    private string MakeScoreRangeString(ResourceLadderTier.Tier tier)
    {
        if (tier.rank > 0)
        {
            return string.Format(SCORE_WITH_RANK, string.Format(LocalizerUtility.Localized(SCORE), tier.border), string.Format(LocalizerUtility.Localized(RANK), tier.rank));
        }
        else
        {
            if (tier.top < 0)
            {
                return string.Format(SCORE_ONLY, string.Format(LocalizerUtility.Localized(SCORE), tier.border));
            }
            else
            {
                return string.Format(SCORE_WITH_RANGE, string.Format(LocalizerUtility.Localized(SCORE), tier.border), string.Format(LocalizerUtility.Localized(SCORE), tier.top));
            }
        }
    }
}
