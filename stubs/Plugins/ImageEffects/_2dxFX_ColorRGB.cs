// Stands in for 2DxFX (Vetasoft) _2dxFX_ColorRGB, the sprite colour-offset effect.
// Nothing is drawn: the component keeps its enabled flag and colour offsets.
using UnityEngine;

public class _2dxFX_ColorRGB : MonoBehaviour
{
    public float _ColorR = 0f;
    public float _ColorG = 0f;
    public float _ColorB = 0f;

    public void SetRGB(bool enable, float r, float g, float b)
    {
        enabled = enable;
        _ColorR = r;
        _ColorG = g;
        _ColorB = b;
    }
}
