// Stands in for NGUI's UICenterOnChild (NGUI by Tasharen Entertainment): not NGUI's code.
// Sits on the content of a scroll view and centers the scroll view on one of its children at once.
// A blank one beside a scroll view (a scene that is not written) centers that scroll view's rows.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    private GameObject _centeredObject;

    public GameObject centeredObject { get { return _centeredObject; } }

    private UIScrollView scrollView
    {
        get
        {
            UIScrollView view = Above();
            return view != null ? view : Beside();
        }
    }

    // The transform whose children are the rows: its own, or the rows of the scroll view beside it.
    private Transform rows
    {
        get
        {
            UIDraggablePanel2 beside = Beside() as UIDraggablePanel2;
            return beside != null && beside.Grid != null ? beside.Grid.transform : gameObject.transform;
        }
    }

    // The scroll view above it (found without making blank objects above take one).
    private UIScrollView Above()
    {
        for (Transform t = gameObject.transform.parent; t != null; t = t.parent)
        {
            UIScrollView[] views = t.gameObject.GetComponents<UIScrollView>();
            if (views.Length > 0)
            {
                return views[0];
            }
        }
        return null;
    }

    // A scene that is not written holds its fields side by side: one with no rows of its own and no
    // scroll view above it works on the scroll view beside it.
    private UIScrollView Beside()
    {
        Transform t = gameObject.transform;
        Transform above = t.parent;
        if (above == null || t.childCount > 0 || Above() != null)
        {
            return null;
        }
        for (int i = 0; i < above.childCount; i++)
        {
            UIScrollView[] views = above.GetChild(i).gameObject.GetComponents<UIScrollView>();
            if (views.Length > 0)
            {
                return views[0];
            }
        }
        return null;
    }

    // Centers on the active child nearest to the middle of the scroll view's clip region.
    public void Recenter()
    {
        UIScrollView view = scrollView;
        Vector3 center = ClipCenter(view);
        Transform nearest = null;
        float best = float.MaxValue;
        Transform t = rows;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            float d = (PositionIn(view, child) - center).sqrMagnitude;
            if (d < best)
            {
                best = d;
                nearest = child;
            }
        }
        if (nearest != null)
        {
            CenterOn(nearest);
        }
    }

    public void CenterOn(Transform target)
    {
        if (target == null)
        {
            return;
        }
        _centeredObject = target.gameObject;
        UIScrollView view = scrollView;
        if (view == null)
        {
            return;
        }
        Vector3 offset = PositionIn(view, target) - ClipCenter(view);
        if (!view.canMoveHorizontally)
        {
            offset.x = 0f;
        }
        if (!view.canMoveVertically)
        {
            offset.y = 0f;
        }
        offset.z = 0f;
        view.MoveRelative(-offset);
    }

    private static Vector3 PositionIn(UIScrollView view, Transform t)
    {
        return NGUIMath.LocalToAncestor(t, view != null ? view.gameObject.transform : null, Vector3.zero);
    }

    private static Vector3 ClipCenter(UIScrollView view)
    {
        UIPanel p = view != null ? view.panel : null;
        if (p == null)
        {
            return Vector3.zero;
        }
        Vector3[] c = p.localCorners;
        return (c[0] + c[2]) * 0.5f;
    }
}
