// Stands in for NGUI's UISprite (NGUI by Tasharen Entertainment): not NGUI's code.
// A widget showing one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    private UIAtlas _atlas;
    private string _spriteName;

    public UIAtlas atlas
    {
        get { return _atlas; }
        set { _atlas = value; }
    }

    public string spriteName
    {
        get { return _spriteName; }
        set { _spriteName = value; }
    }

    public UISpriteData GetAtlasSprite()
    {
        return _atlas != null ? _atlas.GetSprite(_spriteName) : null;
    }

    // Sizes the widget to its sprite's size in the atlas.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        if (sp != null)
        {
            SetDimensions(sp.width, sp.height);
        }
    }
}
