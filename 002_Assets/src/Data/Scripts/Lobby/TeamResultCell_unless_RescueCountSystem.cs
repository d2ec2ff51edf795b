/*
 * Holds the labels and the focus and medal objects of one team result row.
 */
using sylefen;
using UnityEngine;

public class TeamResultCell : MonoBehaviour
{
    public UILabel members;
    public UILabel round;
    public UILabel time;
    public UILabel rank;
    public GameObject focus;
    public GameObject medal;
}
