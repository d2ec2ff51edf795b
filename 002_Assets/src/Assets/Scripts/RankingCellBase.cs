/*
 * Base ranking row: Initialize stores the entry and Refresh fills rank, name and value, in that
 * order, through virtual steps that subclasses override or extend.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingCellBase : CachedRectTransform
{
    [SerializeField]
    protected Text _ranking;
    [SerializeField]
    protected Text _name;
    [SerializeField]
    protected Text _value;
    [SerializeField]
    protected Image _line;

    protected RankingBase _rankingInfo;

    /// <summary>
    /// Shared highlight color that subclasses apply to the local player's or clan's row.
    /// </summary>
    protected static Color YELLOW = new Color(255f / 255f, 254f / 255f, 1f / 255f);

    protected const string OUT_OF_RANKING = "Scene_Ranking_Out_Of_Rank";
    protected const string RANK = "Scene_Ranking_Rank";
    protected const string LEVEL_AND_NAME = "Scene_Ranking_LevelAndName";

    public virtual void Initialize(RankingBase rankingInfo)
    {
        _rankingInfo = rankingInfo;
        Refresh();
    }

    protected virtual void Refresh()
    {
        SetRanking();
        SetName();
        SetValue();
    }

    protected virtual void SetRanking()
    {
        // A prefab may leave this Text unassigned; the step is then skipped.
        if (_ranking == null)
        {
            return;
        }

        int rank = _rankingInfo.rank;
        // Only ranks 1 to 9999 are shown as a number; 0, negatives and values such as 10000 show
        // the out-of-rank text.
        if (rank <= 0 || rank > 9999)
        {
            _ranking.text = LocalizerUtility.Localized(OUT_OF_RANKING);
        }
        else
        {
            _ranking.text = string.Format(LocalizerUtility.Localized(RANK), rank);
        }
    }

    protected virtual void SetName()
    {
        if (_name == null)
        {
            return;
        }

        string name = _rankingInfo.name;
        _name.text = name;
    }

    /// <summary>
    /// Empty here; subclasses write _value in their Refresh override instead.
    /// </summary>
    protected virtual void SetValue()
    {

    }
}
