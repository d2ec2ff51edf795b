// Stands in for NGUI's UIEventTrigger (NGUI by Tasharen Entertainment): not NGUI's code.
// Delegates run on the events of its object: release then click (UICamera.Click).
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    // The trigger whose delegates are running.
    public static UIEventTrigger current;

    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    internal void Release()
    {
        Run(onRelease);
    }

    internal void Click()
    {
        Run(onClick);
    }

    private void Run(List<EventDelegate> list)
    {
        if (current != null || !enabled)
        {
            return;
        }
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = null;
        }
    }
}
