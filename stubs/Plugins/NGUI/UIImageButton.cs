// Stands in for NGUI's UIImageButton (NGUI by Tasharen Entertainment): not NGUI's code.
// A button that shows its normal or disabled sprite on its target, with a text label.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public UILabel textLabel;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    private bool _isEnabled = true;

    // A disabled button takes no clicks and shows its disabled sprite.
    public bool isEnabled
    {
        get { return _isEnabled; }
        set
        {
            _isEnabled = value;
            string sprite = value ? normalSprite : disabledSprite;
            if (target != null && !string.IsNullOrEmpty(sprite))
            {
                target.spriteName = sprite;
            }
        }
    }
}
