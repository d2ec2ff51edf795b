// Stands in for NGUI's UIPopupList (NGUI by Tasharen Entertainment): not NGUI's code.
// A drop-down list: keeps its items and chosen value, and runs its change delegates when the value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    // The list whose delegates are running.
    public static UIPopupList current;

    public List<string> items = new List<string>();

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string _selectedItem;

    public string value
    {
        get { return _selectedItem; }
        set
        {
            if (_selectedItem == value)
            {
                return;
            }
            _selectedItem = value;
            UIPopupList before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }
}
