// Stand-in for Unity's UnityEngine.Sprite (not Unity's code): a rectangle of a texture with a pivot,
// its bounds computed as Unity does at 100 pixels per unit; nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        // For blank assets (Resources.Load): an empty sprite of an empty texture.
        private Sprite()
        {
            texture = new Texture2D(0, 0);
            pixelsPerUnit = 100f;
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // The sprite's rectangle on its texture (the stand-in does not pack sprites).
        public Rect textureRect
        {
            get { return rect; }
        }

        // Left, bottom, right, top borders in pixels (sprites made by Create have none).
        public Vector4 border { get; private set; }

        // In pixels from the rect's bottom-left corner, as Unity gives it.
        public Vector2 pivot { get; private set; }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return sprite;
        }
    }
}
