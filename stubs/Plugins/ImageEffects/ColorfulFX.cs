// Stands in for Colorful FX (Thomas Hourdel) camera image effects: CC_Grayscale, CC_PhotoFilter.
// Nothing is drawn: each is a component whose enabled flag and settings are kept.
using UnityEngine;

public abstract class CC_Base : MonoBehaviour
{
}

public class CC_Grayscale : CC_Base
{
    public float amount = 1f;
}

public class CC_PhotoFilter : CC_Base
{
    public Color color = new Color(1f, 0.5f, 0.2f, 1f);
    public float density = 0.35f;
}
