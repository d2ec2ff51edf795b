using System;
using System.Collections.Generic;
using UnityEngine;

// 탭 묶음: 한 번에 하나의 탭만 선택된다. 선택이 바뀌면 (callback 을 부르라고 할 때) 탭의 순서로 callback 을 부른다.
// 탭은 장면에 놓인 자식들이거나, AddButtons 로 _tabPrefab 을 복사해 만든 것들이다.
public class TabManager : MonoBehaviour
{
    public TabComponent[] tabs;

    [SerializeField]
    private TabComponent _tabPrefab;

    private Action<int> _callback;
    private int _selectedIndex = -1;

    public TabComponent selected
    {
        get
        {
            if (tabs == null || _selectedIndex < 0 || _selectedIndex >= tabs.Length)
                return null;
            return tabs[_selectedIndex];
        }
    }

    public void Init(Action<int> callback, bool selectFirst)
    {
        _callback = callback;

        if (tabs == null)
        {
            List<TabComponent> found = new List<TabComponent>(GetComponentsInChildren<TabComponent>(true));
            found.Remove(_tabPrefab);
            tabs = found.ToArray();
        }
        for (int i = 0; i < tabs.Length; i++)
            tabs[i].Init(this, i);

        if (selectFirst)
            OnClick(0, true);
    }

    // 탭을 선택한다. callback 이 true 면 선택을 알리는 callback 도 부른다.
    public void OnClick(int index, bool callback = false)
    {
        _selectedIndex = index;
        if (tabs != null)
        {
            for (int i = 0; i < tabs.Length; i++)
                tabs[i].SetSelected(i == index);
        }

        if (callback && _callback != null)
            _callback(index);
    }

    // 지금 탭들을 지우고 datas 의 탭들로 바꾼다. selectFirst 면 첫 탭을 선택해 둔다 (callback 없이).
    public void AddButtons(List<TabComponentData> datas, bool selectFirst)
    {
        if (tabs != null)
        {
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i].gameObject.SetActive(false);
                Destroy(tabs[i].gameObject);
            }
        }

        Transform parent = _tabPrefab != null ? _tabPrefab.transform.parent : transform;
        tabs = new TabComponent[datas.Count];
        for (int i = 0; i < datas.Count; i++)
        {
            TabComponent tab;
            if (_tabPrefab != null)
            {
                tab = Instantiate(_tabPrefab, parent);
                tab.gameObject.SetActive(true);
            }
            else
            {
                GameObject go = new GameObject("Tab");
                go.transform.SetParent(parent, false);
                tab = go.AddComponent<TabComponent>();
            }
            tab.name = string.Format("Tab{0:D2}", i);
            tab.Set(datas[i]);
            tab.Init(this, i);
            tabs[i] = tab;
        }

        OnClick(selectFirst && tabs.Length > 0 ? 0 : -1, false);
    }
}
