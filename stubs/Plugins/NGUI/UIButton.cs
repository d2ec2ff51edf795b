// Stands in for NGUI's UIButton (NGUI by Tasharen Entertainment): not NGUI's code.
// A button: its onClick delegates run when it is clicked (UICamera.Click) while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    // The button whose delegates are running.
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    private bool _isEnabled = true;

    // A disabled button takes no clicks.
    public bool isEnabled
    {
        get { return _isEnabled; }
        set { _isEnabled = value; }
    }

    internal void Click()
    {
        if (current != null || !enabled || !isEnabled)
        {
            return;
        }
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}
