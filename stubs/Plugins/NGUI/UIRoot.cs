// Stands in for NGUI's UIRoot (NGUI by Tasharen Entertainment): not NGUI's code.
// The top of an NGUI hierarchy: the virtual screen height the UI is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
        ConstrainedOnMobiles,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    // Flexible: the screen's height within the minimum and maximum; otherwise the manual height.
    public int activeHeight
    {
        get
        {
            if (scalingStyle != Scaling.Flexible)
            {
                return manualHeight;
            }
            int h = Screen.height;
            if (h < minimumHeight)
            {
                return minimumHeight;
            }
            if (h > maximumHeight)
            {
                return maximumHeight;
            }
            return h;
        }
    }
}
