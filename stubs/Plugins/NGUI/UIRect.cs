// Stands in for NGUI's UIRect (NGUI by Tasharen Entertainment): not NGUI's code.
// The base of widgets and panels: an alpha, corners, and the rect above it in the tree.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public Transform cachedTransform { get { return gameObject.transform; } }

    public abstract float alpha { get; set; }

    public abstract float CalculateFinalAlpha(int frameID);

    public abstract Vector3[] localCorners { get; }

    public abstract Vector3[] worldCorners { get; }

    protected abstract void OnAnchor();

    protected abstract void OnStart();

    // The nearest UIRect on an object above this one.
    public UIRect parent
    {
        get
        {
            for (Transform t = gameObject.transform.parent; t != null; t = t.parent)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if (rect != null)
                {
                    return rect;
                }
            }
            return null;
        }
    }
}
