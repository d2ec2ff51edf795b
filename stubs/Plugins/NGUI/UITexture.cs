// Stands in for NGUI's UITexture (NGUI by Tasharen Entertainment): not NGUI's code.
// A widget showing a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    private Texture _texture;

    public Texture mainTexture
    {
        get { return _texture; }
        set { _texture = value; }
    }

    // Sizes the widget to its texture.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (_texture != null && _texture.width > 0 && _texture.height > 0)
        {
            SetDimensions(_texture.width, _texture.height);
        }
    }
}
