// Stands in for Colorful FX (Thomas Hourdel) camera image effects: CC_Grayscale, CC_PhotoFilter.
// Nothing is drawn: each is a component whose enabled flag and settings are kept.
using UnityEngine;

public abstract class CC_Base : MonoBehaviour
{
}

public class CC_Grayscale : CC_Base
{
}

public class CC_PhotoFilter : CC_Base
{
}
