// Stands in for NGUI's UITable (NGUI by Tasharen Entertainment): not NGUI's code.
// Lays its children out in rows of `columns` cells (0: one row), each column as wide and each row
// as high as its largest child's widgets, on Start and on the next Update after repositionNow is set.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public enum Direction
    {
        Down,
        Up,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.Alphabetic;
    public bool hideInactive = true;
    public Vector2 padding = Vector2.zero;

    private bool _reposition;

    public bool repositionNow
    {
        get { return _reposition; }
        set
        {
            if (value)
            {
                _reposition = true;
                enabled = true;
            }
        }
    }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        if (_reposition)
        {
            Reposition();
        }
        enabled = false;
    }

    /// <summary>
    /// Sorting.Custom leaves the children in child order here, where NGUI's UITable applies its
    /// custom sort.
    /// </summary>
    public List<Transform> GetChildList()
    {
        Comparison<Transform> compare = null;
        if (sorting == Sorting.Alphabetic)
        {
            compare = UIGrid.SortByName;
        }
        else if (sorting == Sorting.Horizontal)
        {
            compare = UIGrid.SortHorizontal;
        }
        else if (sorting == Sorting.Vertical)
        {
            compare = UIGrid.SortVertical;
        }
        return UIGrid.ChildList(gameObject.transform, hideInactive, compare);
    }

    /// <summary>
    /// Runs no onReposition callback afterwards, which NGUI's UITable does.
    /// </summary>
    public virtual void Reposition()
    {
        _reposition = false;
        List<Transform> list = GetChildList();
        int perRow = columns > 0 ? columns : Math.Max(list.Count, 1);
        int rowCount = (list.Count + perRow - 1) / perRow;
        Vector2[] min = new Vector2[list.Count];
        Vector2[] max = new Vector2[list.Count];
        float[] colWidth = new float[perRow];
        float[] rowHeight = new float[rowCount];
        for (int i = 0; i < list.Count; i++)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
            Vector3 s = list[i].localScale;
            min[i] = new Vector2((b.center.x - b.size.x * 0.5f) * s.x, (b.center.y - b.size.y * 0.5f) * s.y);
            max[i] = new Vector2((b.center.x + b.size.x * 0.5f) * s.x, (b.center.y + b.size.y * 0.5f) * s.y);
            colWidth[i % perRow] = Math.Max(colWidth[i % perRow], Math.Abs(max[i].x - min[i].x));
            rowHeight[i / perRow] = Math.Max(rowHeight[i / perRow], Math.Abs(max[i].y - min[i].y));
        }
        float xOffset = 0f;
        float yOffset = 0f;
        for (int i = 0; i < list.Count; i++)
        {
            int x = i % perRow;
            int y = i / perRow;
            if (x == 0)
            {
                xOffset = 0f;
            }
            Vector3 pos = list[i].localPosition;
            pos.x = xOffset + padding.x - Math.Min(min[i].x, max[i].x);
            pos.y = direction == Direction.Down ? -(yOffset + padding.y) - Math.Max(min[i].y, max[i].y) : yOffset + padding.y - Math.Min(min[i].y, max[i].y);
            list[i].localPosition = pos;
            xOffset += colWidth[x] + padding.x * 2f;
            if (x == perRow - 1)
            {
                yOffset += rowHeight[y] + padding.y * 2f;
            }
        }
    }
}
