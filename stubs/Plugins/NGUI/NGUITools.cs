// Stands in for NGUI's NGUITools (NGUI by Tasharen Entertainment): not NGUI's code.
// Adding children under a parent, activating and destroying objects.
using UnityEngine;

public static class NGUITools
{
    // A new empty child of parent.
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(go, parent);
        return go;
    }

    // A copy of prefab as a child of parent.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Attach(go, parent);
        return go;
    }

    // A new child of parent holding a new T, named after T.
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    private static void Attach(GameObject go, GameObject parent)
    {
        if (go == null || parent == null)
        {
            return;
        }
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    // Destroys obj (the GameObject of a Transform), taking a GameObject out of its parent at once.
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        if (obj is Transform)
        {
            obj = (obj as Transform).gameObject;
        }
        if (obj is GameObject)
        {
            (obj as GameObject).transform.SetParent(null);
        }
        Object.Destroy(obj);
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            t.GetChild(i).gameObject.SetActive(state);
        }
    }

    // The first T on go or above it.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }
}
