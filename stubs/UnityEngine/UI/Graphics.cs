// Stand-in for Unity's UnityEngine.UI graphics (not Unity's code): Graphic, MaskableGraphic, Text and
// Image keep the state that callers set and read back; nothing is drawn. Text measures itself with
// the stand-in's TextGenerator metric.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        // Unity's editor gives a new Text its built-in Arial font.
        private static Font _defaultFont;

        private string _text = "";
        private TextGenerator _generatorForLayout;
        private Font _font;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public Font font
        {
            get
            {
                if (_font == null)
                {
                    if (_defaultFont == null)
                    {
                        _defaultFont = new Font();
                        _defaultFont.name = "Arial";
                    }
                    _font = _defaultFont;
                }
                return _font;
            }
            set { _font = value; }
        }
        public int fontSize { get; set; } = 14;

        public TextGenerator cachedTextGeneratorForLayout
        {
            get { return _generatorForLayout ?? (_generatorForLayout = new TextGenerator()); }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            // Only the extents, font and size are filled in, whereas Unity's Text also passes its
            // alignment, style, line spacing, rich text, scale factor and overflow settings to the
            // generator.
            TextGenerationSettings settings = new TextGenerationSettings();
            settings.generationExtents = extents;
            settings.font = font;
            settings.fontSize = fontSize;
            return settings;
        }

        public float preferredWidth
        {
            // Here and in preferredHeight the generator's result is returned as it is, whereas
            // Unity's Text divides it by its pixelsPerUnit.
            get { return cachedTextGeneratorForLayout.GetPreferredWidth(_text, GetGenerationSettings(Vector2.zero)); }
        }

        public float preferredHeight
        {
            get
            {
                Vector2 size = rectTransform != null ? rectTransform.rect.size : Vector2.zero;
                return cachedTextGeneratorForLayout.GetPreferredHeight(_text, GetGenerationSettings(new Vector2(size.x, 0f)));
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        // The sprite's size in pixels, at the canvas's 100 reference pixels per unit.
        public override void SetNativeSize()
        {
            if (sprite == null || rectTransform == null)
            {
                return;
            }
            float scale = sprite.pixelsPerUnit > 0f ? 100f / sprite.pixelsPerUnit : 1f;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
        }
    }
}
