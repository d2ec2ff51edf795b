// Stands in for NGUI's UIBasicSprite (NGUI by Tasharen Entertainment): not NGUI's code.
// The base of sprites and textures: how much of the image is filled.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    protected float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp(value, 0f, 1f); }
    }
}
