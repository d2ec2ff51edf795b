// Stands in for NGUI's UIPanel (NGUI by Tasharen Entertainment): not NGUI's code.
// A panel over the widgets below it: alpha, depth and clip region kept as set.
using UnityEngine;

public class UIPanel : UIRect
{
    private float _alpha = 1f;
    private int _depth = 0;
    private Vector4 _clipRange = new Vector4(0f, 0f, 0f, 0f);
    private Vector2 _clipOffset = Vector2.zero;

    public override float alpha
    {
        get { return _alpha; }
        set { _alpha = Mathf.Clamp(value, 0f, 1f); }
    }

    public int depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    // Center (x, y) and size (z, w) of the clip region.
    public Vector4 baseClipRegion
    {
        get { return _clipRange; }
        set { _clipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return _clipOffset; }
        set { _clipOffset = value; }
    }

    // The widgets this panel draws: those below it with no nearer panel.
    public BetterList<UIWidget> widgets
    {
        get
        {
            BetterList<UIWidget> list = new BetterList<UIWidget>();
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
            {
                if (w.panel == this)
                {
                    list.Add(w);
                }
            }
            return list;
        }
    }

    public override float CalculateFinalAlpha(int frameID)
    {
        UIPanel above = gameObject.transform.parent != null ? NGUITools.FindInParents<UIPanel>(gameObject.transform.parent.gameObject) : null;
        return above != null ? above.CalculateFinalAlpha(frameID) * _alpha : _alpha;
    }

    // The clip region's corners (the screen's when it has no size), moved by the clip offset.
    public override Vector3[] localCorners
    {
        get
        {
            float w = _clipRange.z > 0f ? _clipRange.z : Screen.width;
            float h = _clipRange.w > 0f ? _clipRange.w : Screen.height;
            float x0 = _clipOffset.x + _clipRange.x - w * 0.5f;
            float y0 = _clipOffset.y + _clipRange.y - h * 0.5f;
            float x1 = x0 + w;
            float y1 = y0 + h;
            return new Vector3[]
            {
                new Vector3(x0, y0, 0f),
                new Vector3(x0, y1, 0f),
                new Vector3(x1, y1, 0f),
                new Vector3(x1, y0, 0f),
            };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = NGUIMath.LocalToAncestor(gameObject.transform, null, corners[i]);
            }
            return corners;
        }
    }

    protected override void OnAnchor()
    {
    }

    protected override void OnStart()
    {
    }
}
