// Stands in for NGUI's UIScrollView and UIDragScrollView (NGUI by Tasharen Entertainment): not NGUI's code.
// A scroll view moves its content (its children) inside its panel's clip region: moving the view
// moves its transform and shifts the panel's clip offset the other way, as NGUI does. Nothing drags.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;

    public Vector2 customMovement = new Vector2(1f, 0f);

    public OnDragNotification onDragFinished;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    public virtual void MoveRelative(Vector3 relative)
    {
        Transform t = gameObject.transform;
        t.localPosition = t.localPosition + relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            p.clipOffset = co;
        }
    }

    // Scrolls so the content's edges meet the clip region's: x 0 left to 1 right, y 0 top to 1 bottom.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null)
        {
            return;
        }
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform);
        if (b.size.x == 0f && b.size.y == 0f)
        {
            return;
        }
        Vector3[] clip = p.localCorners;
        float hx = (clip[2].x - clip[0].x) * 0.5f;
        float hy = (clip[2].y - clip[0].y) * 0.5f;
        float cx = (clip[2].x + clip[0].x) * 0.5f;
        float cy = (clip[2].y + clip[0].y) * 0.5f;
        float left = b.center.x - b.size.x * 0.5f + hx;
        float right = b.center.x + b.size.x * 0.5f - hx;
        float top = b.center.y + b.size.y * 0.5f - hy;
        float bottom = b.center.y - b.size.y * 0.5f + hy;
        float ox = left + (right - left) * x;
        float oy = top + (bottom - top) * y;
        Vector3 move = Vector3.zero;
        if (canMoveHorizontally)
        {
            move.x = cx - ox;
        }
        if (canMoveVertically)
        {
            move.y = cy - oy;
        }
        MoveRelative(move);
    }

    // Back to the start: the content's top left corner at the clip region's.
    public void ResetPosition()
    {
        SetDragAmount(0f, 0f, false);
    }

    // NGUI updates its scroll bars here; this stand-in draws none.
    public void UpdatePosition()
    {
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
