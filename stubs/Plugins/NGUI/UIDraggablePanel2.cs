// Stands in for UIDraggablePanel2 and UIListItem, an add-on to NGUI's scroll view (a list whose
// rows are made from a template): not its code. Every row is made at once (no row recycling).
using System.Collections.Generic;
using UnityEngine;

public class UIListItem
{
    public GameObject Target;
    public int Index;
}

public class UIDraggablePanel2 : UIScrollView
{
    public delegate void ChangeIndexDelegate(UIListItem item, int index);

    // The row to copy, and the grid that lays the rows out (without one, rows are stacked along the movement).
    public GameObject TemplatePrefab;
    public UIGrid Grid;

    private List<UIListItem> _items = new List<UIListItem>();
    private ChangeIndexDelegate _callback;

    // Makes count rows from the template and fills each through callback (callers that pass no flag
    // are taken to want the list scrolled back to its start, as the ones that keep it pass false).
    public void Init(int count, ChangeIndexDelegate callback, bool resetPosition = true)
    {
        RemoveAll();
        _callback = callback;
        GameObject parent = Grid != null ? Grid.gameObject : gameObject;
        for (int i = 0; i < count; i++)
        {
            GameObject go = TemplatePrefab != null ? NGUITools.AddChild(parent, TemplatePrefab) : NGUITools.AddChild(parent);
            go.SetActive(true);
            UIListItem item = new UIListItem();
            item.Target = go;
            item.Index = i;
            _items.Add(item);
            callback?.Invoke(item, i);
        }
        UpdateFirstPos();
        if (resetPosition)
        {
            ResetPosition();
        }
    }

    public void RemoveAll()
    {
        foreach (UIListItem item in _items)
        {
            NGUITools.Destroy(item.Target);
        }
        _items.Clear();
    }

    // Fills every row again.
    public void UpdateCurrentPosition()
    {
        if (_callback == null)
        {
            return;
        }
        foreach (UIListItem item in _items)
        {
            _callback(item, item.Index);
        }
    }

    // Lays the rows out from the first one.
    public void UpdateFirstPos()
    {
        if (Grid != null)
        {
            Grid.Reposition();
            return;
        }
        UIWidget size = TemplatePrefab != null ? TemplatePrefab.GetComponent<UIWidget>() : null;
        float w = size != null ? size.width : 100f;
        float h = size != null ? size.height : 100f;
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].Target.transform.localPosition = movement == Movement.Horizontal ? new Vector3(i * w, 0f, 0f) : new Vector3(0f, -i * h, 0f);
        }
    }
}
