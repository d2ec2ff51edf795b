// Stand-in for Unity's UnityEngine.UI layout and canvas helpers (not Unity's code): LayoutGroup,
// GridLayoutGroup, CanvasScaler, Shadow, Outline and GraphicRaycaster keep their settings; no layout
// pass runs and nothing is drawn or hit-tested.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public class Shadow : UIBehaviour
    {
    }

    public class Outline : Shadow
    {
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
