/*
 * A vertical list of Text items inside a ScrollRect. Initialize destroys the old items, places one
 * clone of the template per string at 40-unit steps (by default), sizes the content and scrolls to
 * the top. OnScroll turns the vertical scroll position into the selected index, and
 * GetSelectedText returns that item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 글자 항목들을 세로로 늘어놓은 uGUI 스크롤 목록: 스크롤해서 가운데(맨 위 0 ~ 맨 아래 끝)에 온 항목이 선택된다.
public class ScrollableListUGUI : MonoBehaviour
{
    [SerializeField]
    private ScrollRect _scrollRect;
    [SerializeField]
    private Text _itemPrefab;
    [SerializeField]
    private float _itemHeight = 40f;

    private List<Text> _items = new List<Text>();
    private int _selectedIndex;

    public void Initialize(List<string> datas)
    {
        for (int i = 0; i < _items.Count; i++)
        {
            // Destroy takes effect only at the end of the frame, so the item is hidden first to
            // keep it from showing until then.
            _items[i].gameObject.SetActive(false);
            Destroy(_items[i].gameObject);
        }
        _items.Clear();

        // If the ScrollRect has no content, the items are parented to the ScrollRect's own
        // transform and the content is not resized.
        Transform parent = _scrollRect.content != null ? (Transform)_scrollRect.content : _scrollRect.transform;
        for (int i = 0; i < datas.Count; i++)
        {
            Text item = Instantiate(_itemPrefab, parent, false);
            item.gameObject.SetActive(true);
            item.text = datas[i];
            item.rectTransform.anchoredPosition = new Vector2(0f, -_itemHeight * i);
            _items.Add(item);
        }
        if (_scrollRect.content != null)
            _scrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _itemHeight * datas.Count);

        _selectedIndex = 0;
        // The listener is removed while the position is reset, so the reset does not run OnScroll.
        // Adding it back afterwards keeps exactly one registration across repeated Initialize
        // calls.
        _scrollRect.onValueChanged.RemoveListener(OnScroll);
        _scrollRect.verticalNormalizedPosition = 1f;
        _scrollRect.onValueChanged.AddListener(OnScroll);
    }

    public Text GetSelectedText()
    {
        if (_items.Count == 0)
            return null;
        return _items[_selectedIndex];
    }

    private void OnScroll(Vector2 position)
    {
        if (_items.Count == 0)
            return;
        // A y of 1 (top) maps to 0 and a y of 0 (bottom) maps to the last index. With 5 items, y =
        // 0.3 gives 0.7 × 4 = 2.8, which rounds to 3. The clamp catches elastic overscroll beyond
        // 0 to 1.
        int index = Mathf.RoundToInt((1f - position.y) * (_items.Count - 1));
        _selectedIndex = Mathf.Max(0, Mathf.Min(index, _items.Count - 1));
    }
}
