/*
 * Shows a nickname colour result. The name text is coloured from the result's colour ID. The
 * swatch image is either the base sprite tinted by a hex colour code or, for rare codes, an effect
 * sprite loaded by its number and left untinted.
 */
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class Popup_ColorBalloon : PopupBase
{

    [SerializeField]
    private Text _name;
    [SerializeField]
    private Image _color;
    [SerializeField]
    private Sprite _base;

    private const string RARE_PREFIX = "RARE_";
    
    private const string DOWN = "down";
    private const string FX = "Data/Sprites/Fx/Fx_Color_{0}.png";
    private static readonly Vector3 TWO = new Vector3(2.0f, 2.0f);
    private static readonly Vector2 POSITION = new Vector2(0.0f,40.0f);

    public void Initialize(TNickColor result, string name)
    {
        Refresh(result, name);
    }

    private void Refresh(TNickColor result, string name)
    {
        SetColor(result, name);
    }

    private void SetColor(TNickColor result, string name)
    {
        // A rare code such as RARE_3 loads Data/Sprites/Fx/Fx_Color_3.png. If the suffix is not a
        // number, TryParse sets rareId to 0. If the load returns null, the base sprite is used.
        if (result.colorCode.StartsWith(RARE_PREFIX))
        {
            int rareId = 1;
            int.TryParse(result.colorCode.Replace(RARE_PREFIX, string.Empty), out rareId);
            Sprite sprite = Utility.LoadResource<Sprite>(string.Format(FX, rareId), true);
            _color.sprite = sprite == null ? _base : sprite;
            _color.color = Color.white;
        }
        else
        {
            _color.sprite = _base;
            _color.color = Utility.HexToColor(result.colorCode);
        }
        _name.text = Utility.NickColorUGUI(name, result.colorID);
    }
}
