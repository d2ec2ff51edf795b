/*
 * Works like Cell_3rdAnniv but with a plain integer type set in the inspector: Init fills both
 * count labels through money formatting, and OnClick passes the type and the label text to the
 * owning panel.
 */
using UnityEngine;

public class Cell_4rdAnniv : MonoBehaviour 
{
    [SerializeField]
    private int type;
    [SerializeField]
    private UILabel _totalCount;
    [SerializeField]
    private UILabel _myCount;

    private Panel_4rdAnniv _panel;

    public void Init(Panel_4rdAnniv panel, int totalCount, int myCount)
    {
        _panel = panel;
        _totalCount.text = Utility.ToMoneyNum(totalCount);
        _myCount.text = Utility.ToMoneyNum(myCount);
    }

    public void OnClick()
    {
        _panel.OpenEntryPopup(type, _totalCount.text, _myCount.text);
    }
}
