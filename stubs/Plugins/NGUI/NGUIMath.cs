// Stands in for NGUI's NGUIMath (NGUI by Tasharen Entertainment): not NGUI's code.
// Widget geometry: pivot offsets, corner positions and widget bounds (no rotation of the camera).
using UnityEngine;

public static class NGUIMath
{
    // Where the pivot lies inside a widget: (0,0) bottom left to (1,1) top right.
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = new Vector2(0.5f, 0.5f);
        if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.BottomLeft)
        {
            v.x = 0f;
        }
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
        {
            v.x = 1f;
        }
        if (pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight)
        {
            v.y = 0f;
        }
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
        {
            v.y = 1f;
        }
        return v;
    }

    // A point in t's local space carried up the Transform tree to the space of ancestor (null: world space).
    internal static Vector3 LocalToAncestor(Transform t, Transform ancestor, Vector3 p)
    {
        while (t != null && t != ancestor)
        {
            Vector3 s = t.localScale;
            p = t.localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
            t = t.parent;
        }
        return p;
    }

    // The world-space box around every active widget under trans (trans included).
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        if (trans == null)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        return WidgetBounds(trans, null, trans.position);
    }

    // The box around every active widget under trans, in trans's own space.
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return WidgetBounds(trans, trans, Vector3.zero);
    }

    private static Bounds WidgetBounds(Transform trans, Transform space, Vector3 empty)
    {
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
        bool found = false;
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        foreach (UIWidget w in widgets)
        {
            if (!w.enabled)
            {
                continue;
            }
            foreach (Vector3 corner in w.localCorners)
            {
                Vector3 c = LocalToAncestor(w.gameObject.transform, space, corner);
                if (!found)
                {
                    min = c;
                    max = c;
                    found = true;
                    continue;
                }
                min = new Vector3(Mathf.Min(min.x, c.x), Mathf.Min(min.y, c.y), Mathf.Min(min.z, c.z));
                max = new Vector3(Mathf.Max(max.x, c.x), Mathf.Max(max.y, c.y), Mathf.Max(max.z, c.z));
            }
        }
        if (!found)
        {
            return new Bounds(empty, Vector3.zero);
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
