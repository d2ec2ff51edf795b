/*
 * Copies a hidden SpriteRenderer's current sprite and colour to a UI graphic on every LateUpdate,
 * after animation has changed it. Start picks the target once: a UI2DSprite on this object if
 * there is one, otherwise the first Image on this object or its children, inactive ones included.
 */
using UnityEngine;
using UnityEngine.UI;

// 애니메이션되는 SpriteRenderer 의 그림과 색을 같은 오브젝트(또는 그 자식)의 UI 그림으로 옮긴다:
// NGUI 화면에서는 UI2DSprite, uGUI 화면에서는 Image. SpriteRenderer 는 그리지 않는다.
public class CloneSpriteRenderer : MonoBehaviour
{
    private SpriteRenderer _source;
    private UI2DSprite _ngui;
    private Image _image;

    void Start()
    {
        _source = GetComponent<SpriteRenderer>();
        _ngui = GetComponent<UI2DSprite>();
        if (_ngui == null)
            _image = GetComponentInChildren<Image>(true);
        if (_source != null)
            _source.enabled = false;
        Clone();
    }

    void LateUpdate()
    {
        Clone();
    }

    private void Clone()
    {
        if (_source == null)
            return;

        if (_ngui != null)
        {
            // Resizing happens only when the sprite changes, so most frames just copy the colour.
            // The size follows the sprite's texture rect, rounded to whole pixels.
            if (_ngui.sprite2D != _source.sprite)
            {
                _ngui.sprite2D = _source.sprite;
                if (_source.sprite != null)
                    _ngui.SetDimensions(Mathf.RoundToInt(_source.sprite.textureRect.width), Mathf.RoundToInt(_source.sprite.textureRect.height));
            }
            _ngui.color = _source.color;
        }
        else if (_image != null)
        {
            if (_image.sprite != _source.sprite)
            {
                _image.sprite = _source.sprite;
                _image.SetNativeSize();
            }
            _image.color = _source.color;
        }
    }
}
