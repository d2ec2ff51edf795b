/*
 * Holds inspector-assigned NGUI labels, sprites and a focus object for one ranking row.
 */
using UnityEngine;

public class RankingCell : MonoBehaviour
{
    public UILabel rank;
    public UILabel name;
    public UILabel score;
    public UISprite medal;
    public UISprite medalBG;

    public GameObject focus;
}
