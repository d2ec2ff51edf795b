// Stands in for NGUI's UIWidget (NGUI by Tasharen Entertainment): not NGUI's code.
// A rectangle on screen: color and alpha, size, depth and pivot, kept as callers set them.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth = 0;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            mColor = c;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    // The panel that draws this widget: the nearest one on this object or above it.
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
    }

    public override float CalculateFinalAlpha(int frameID)
    {
        UIRect p = parent;
        return p != null ? p.CalculateFinalAlpha(frameID) * alpha : alpha;
    }

    // Bottom left, top left, top right, bottom right, around the pivot.
    public override Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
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

    // Nothing is drawn, so there is no geometry to rebuild.
    public virtual void MarkAsChanged()
    {
    }

    // Snaps the position to whole units and the scale to 1 (keeping flips), as NGUI does.
    public virtual void MakePixelPerfect()
    {
        Transform t = gameObject.transform;
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3((float)System.Math.Round(pos.x), (float)System.Math.Round(pos.y), (float)System.Math.Round(pos.z));
        Vector3 scale = t.localScale;
        t.localScale = new Vector3(scale.x < 0f ? -1f : 1f, scale.y < 0f ? -1f : 1f, 1f);
    }

    // Fits a BoxCollider on this object to the widget's rectangle.
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null)
        {
            return;
        }
        Vector3[] c = localCorners;
        box.center = (c[0] + c[2]) * 0.5f;
        box.size = new Vector3(mWidth, mHeight, box.size.z);
    }

    protected override void OnAnchor()
    {
    }

    protected override void OnStart()
    {
    }
}
