// Stands in for NGUI's UIProgressBar, UISlider and UIScrollBar (NGUI by Tasharen Entertainment):
// not NGUI's code. A bar with a value from 0 to 1 and the widgets and thumb it is drawn with.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public Transform thumb;

    public UIWidget backgroundWidget;

    public UIWidget foregroundWidget;

    private float _value = 1f;

    public float value
    {
        get { return _value; }
        set { _value = Mathf.Clamp(value, 0f, 1f); }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
