using System.Collections.Generic;
using UnityEngine;

// 채팅 줄들의 표: 한 줄에 라벨 하나, 아래로 쌓이고 최대 줄 수(SetSize)를 넘으면 가장 오래된 줄을 지운다.
// 줄을 바꿀 때마다 다시 놓는다. 줄을 끌면 SetScrollView 로 붙인 스크롤 뷰가 움직인다 (UIDragScrollView).
public class UIChatTable : UITable
{
    // 줄 라벨의 원본 (없으면 빈 라벨을 만든다).
    public UILabel labelPrefab;

    private int _maxCount = 50;
    private int _lineNumber;
    private UIScrollView _scrollView;
    private List<UILabel> _lines = new List<UILabel>();

    void Awake()
    {
        // 원본이 표 안에 놓여 있으면 줄로 세지 않게 숨긴다.
        if (labelPrefab != null && labelPrefab.transform.parent == transform)
            labelPrefab.gameObject.SetActive(false);
    }

    public void SetSize(int maxCount)
    {
        _maxCount = maxCount;
        while (_lines.Count > _maxCount)
            RemoveFirst();
        Reposition();
    }

    public void SetScrollView(UIScrollView scrollView)
    {
        _scrollView = scrollView;
        for (int i = 0; i < _lines.Count; i++)
            SetDrag(_lines[i].gameObject);
    }

    public void Add(string text, string name, ChattingManager.Type type)
    {
        GameObject go = labelPrefab != null ? NGUITools.AddChild(gameObject, labelPrefab.gameObject) : NGUITools.AddChild(gameObject);
        // 번호_종류_보낸사람: 이름순(Alphabetic) 정렬이 들어온 순서가 되도록 번호가 앞에 온다.
        go.name = string.Format("{0:D8}_{1}_{2}", _lineNumber++, type, name);
        go.SetActive(true);

        UILabel label = go.GetComponent<UILabel>();
        if (label == null)
            label = go.AddComponent<UILabel>();
        label.text = text;
        SetDrag(go);

        _lines.Add(label);
        while (_lines.Count > _maxCount)
            RemoveFirst();
        Reposition();
    }

    public void Clear()
    {
        while (_lines.Count > 0)
            RemoveFirst();
        Reposition();
    }

    private void SetDrag(GameObject line)
    {
        UIDragScrollView drag = line.GetComponent<UIDragScrollView>();
        if (drag == null)
            drag = line.AddComponent<UIDragScrollView>();
        drag.scrollView = _scrollView;
    }

    private void RemoveFirst()
    {
        GameObject go = _lines[0].gameObject;
        go.SetActive(false);
        Destroy(go);
        _lines.RemoveAt(0);
    }
}
