// Stands in for NGUI's UILabel (NGUI by Tasharen Entertainment): not NGUI's code.
// A text widget: text, font and effect settings kept as set; the printed size is estimated.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    private string _text = "";
    private int _fontSize = 16;
    private Font _trueTypeFont;
    private Effect _effectStyle = Effect.None;
    private Color _effectColor = Color.black;
    private Vector2 _effectDistance = Vector2.one;
    private NGUIText.Alignment _alignment = NGUIText.Alignment.Automatic;

    public string text
    {
        get { return _text; }
        set { _text = value ?? ""; }
    }

    public int fontSize
    {
        get { return _fontSize; }
        set { _fontSize = value; }
    }

    public Font trueTypeFont
    {
        get { return _trueTypeFont; }
        set { _trueTypeFont = value; }
    }

    public Effect effectStyle
    {
        get { return _effectStyle; }
        set { _effectStyle = value; }
    }

    public Color effectColor
    {
        get { return _effectColor; }
        set { _effectColor = value; }
    }

    public Vector2 effectDistance
    {
        get { return _effectDistance; }
        set { _effectDistance = value; }
    }

    public NGUIText.Alignment alignment
    {
        get { return _alignment; }
        set { _alignment = value; }
    }

    // Without a font renderer: each character (markup removed) is fontSize wide, each line fontSize high.
    public Vector2 printedSize
    {
        get
        {
            if (_text.Length == 0)
            {
                return Vector2.zero;
            }
            string[] lines = NGUIText.StripSymbols(_text).Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Mathf.Max(longest, line.Length);
            }
            return new Vector2(longest * _fontSize, lines.Length * _fontSize);
        }
    }
}
