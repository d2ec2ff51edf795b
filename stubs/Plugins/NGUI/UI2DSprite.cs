// Stands in for NGUI's UI2DSprite (NGUI by Tasharen Entertainment): not NGUI's code.
// A widget showing a Unity Sprite.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
    private Sprite _sprite;

    public Sprite sprite2D
    {
        get { return _sprite; }
        set { _sprite = value; }
    }

    // Sizes the widget to its sprite's rectangle.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (_sprite != null)
        {
            Rect r = _sprite.textureRect;
            SetDimensions(Mathf.RoundToInt(r.width), Mathf.RoundToInt(r.height));
        }
    }
}
