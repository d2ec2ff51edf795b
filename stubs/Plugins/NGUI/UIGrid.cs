// Stands in for NGUI's UIGrid (NGUI by Tasharen Entertainment): not NGUI's code.
// Lays its children out in cells of a fixed size, in the order its sorting gives, on Start and
// on the next Update after repositionNow is set (then it disables itself, as NGUI's does).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.Alphabetic;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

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

    // The children to lay out (active ones only when hideInactive), in sorted order.
    public List<Transform> GetChildList()
    {
        Comparison<Transform> compare = null;
        if (sorting == Sorting.Alphabetic)
        {
            compare = SortByName;
        }
        else if (sorting == Sorting.Horizontal)
        {
            compare = SortHorizontal;
        }
        else if (sorting == Sorting.Vertical)
        {
            compare = SortVertical;
        }
        return ChildList(gameObject.transform, hideInactive, compare);
    }

    public static int SortByName(Transform a, Transform b)
    {
        return string.CompareOrdinal(a.gameObject.name, b.gameObject.name);
    }

    public static int SortHorizontal(Transform a, Transform b)
    {
        return a.localPosition.x.CompareTo(b.localPosition.x);
    }

    public static int SortVertical(Transform a, Transform b)
    {
        return b.localPosition.y.CompareTo(a.localPosition.y);
    }

    // A stable sort: children that compare equal keep their order.
    internal static List<Transform> ChildList(Transform t, bool hideInactive, Comparison<Transform> compare)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        if (compare != null)
        {
            list = list.OrderBy(c => c, Comparer<Transform>.Create(compare)).ToList();
        }
        return list;
    }

    public virtual void Reposition()
    {
        _reposition = false;
        List<Transform> list = GetChildList();
        int x = 0;
        int y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
