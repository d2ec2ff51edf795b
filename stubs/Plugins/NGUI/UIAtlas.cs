// Stands in for NGUI's UIAtlas and UISpriteData (NGUI by Tasharen Entertainment): not NGUI's code.
// An atlas: one texture and the named rectangles of the sprites on it.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;

    // The game's NGUI keeps the Sprite made from this rectangle here.
    public Sprite cachedSprite;
}

public class UIAtlas : MonoBehaviour
{
    private List<UISpriteData> _sprites = new List<UISpriteData>();
    private Texture _texture;

    public List<UISpriteData> spriteList
    {
        get { return _sprites; }
        set { _sprites = value ?? new List<UISpriteData>(); }
    }

    public Texture texture
    {
        get { return _texture; }
        set { _texture = value; }
    }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        for (int i = 0; i < _sprites.Count; i++)
        {
            if (_sprites[i].name == name)
            {
                return _sprites[i];
            }
        }
        return null;
    }
}
