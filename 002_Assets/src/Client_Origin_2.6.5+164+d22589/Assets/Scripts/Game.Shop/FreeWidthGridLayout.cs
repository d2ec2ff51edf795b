using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 폭이 제각각인 셀들을 왼쪽 위부터 한 줄에 들어가는 만큼 놓고, 넘치면 다음 줄로 넘긴다.
// 셀을 더하거나 정렬할 때마다 다시 놓고, 자기 높이를 셀들이 차지한 높이로 맞춘다 (스크롤 내용).
public class FreeWidthGridLayout : CachedRectTransform
{
    public Vector2 spacing;

    private List<RectTransform> _cells = new List<RectTransform>();

    public T AddFromPrefab<T>(RectTransform prefab) where T : Component
    {
        RectTransform cell = Instantiate(prefab, rectTransform, false);
        cell.gameObject.SetActive(true);
        _cells.Add(cell);
        Reposition();
        return cell.GetComponent<T>();
    }

    public void Clear()
    {
        for (int i = 0; i < _cells.Count; i++)
        {
            _cells[i].gameObject.SetActive(false);
            Destroy(_cells[i].gameObject);
        }
        _cells.Clear();
        Reposition();
    }

    // 같다고 비교되는 셀들은 순서를 지킨다.
    public void Sort<T>(Comparison<T> comparison) where T : Component
    {
        _cells = _cells.OrderBy(cell => cell.GetComponent<T>(), Comparer<T>.Create(comparison)).ToList();
        Reposition();
    }

    private void Reposition()
    {
        float width = rectTransform.rect.width;
        float x = 0f;
        float y = 0f;
        float rowHeight = 0f;
        Vector2[] sizes = new Vector2[_cells.Count];
        Vector2[] positions = new Vector2[_cells.Count];

        for (int i = 0; i < _cells.Count; i++)
        {
            sizes[i] = _cells[i].rect.size;
            if (x > 0f && x + sizes[i].x > width)
            {
                x = 0f;
                y += rowHeight + spacing.y;
                rowHeight = 0f;
            }
            positions[i] = new Vector2(x, -y);
            x += sizes[i].x + spacing.x;
            rowHeight = Mathf.Max(rowHeight, sizes[i].y);
        }

        // 높이를 먼저 정하고 셀을 놓는다 (셀은 위 왼쪽 모서리에 붙는다).
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y + rowHeight);
        for (int i = 0; i < _cells.Count; i++)
        {
            RectTransform cell = _cells[i];
            cell.anchorMin = new Vector2(0f, 1f);
            cell.anchorMax = new Vector2(0f, 1f);
            cell.pivot = new Vector2(0f, 1f);
            cell.sizeDelta = sizes[i];
            cell.anchoredPosition = positions[i];
        }
    }
}
