/*
 * Lists a shop item's actions in a grid, with one ActionCell cloned from a hidden template per
 * action ID, and shows how many of them the player owns. Initialize sets the item and builds the
 * list. Refresh can run again later to rebuild everything from scratch. It does nothing before
 * Initialize because it needs the item. OnSelectAction highlights the chosen cell and resets every
 * other one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 스킨이 가진 액션 목록을 보여주는 상점 팝업 (씬에 놓인 팝업). 액션마다 ActionCell 이 하나 생긴다.
public class Popup_ShopAction : PopupBase
{
    [SerializeField] private GridLayoutGroup _scrollLayout;
    [SerializeField] private ActionCell _actionCell;
    [SerializeField] private Text _title;
    [SerializeField] private Text _count;
    [SerializeField] private Button _closeButton;

    /// <summary>
    /// The owned count is drawn in yellow and the total in grey. For example, owning 2 of 5 actions
    /// shows "2/5".
    /// </summary>
    private const string COUNT_FORMAT = "<color=#FFFE01>{0}</color><color=#606060>/{1}</color>";

    private ResourceItem _resItem;
    private List<ActionCell> _cells = new List<ActionCell>();

    public static List<int> GetActionList(ResourceItem resItem)
    {
        // Returns a copy, so callers can change it without touching the item's list.
        return new List<int>(resItem.actionIDList);
    }

    public static int GetActionCount(List<int> actionList)
    {
        int count = 0;
        for (int i = 0; i < actionList.Count; i++)
        {
            // Counts only the actions that hasValidItem accepts for the local player.
            if (GameManager.Get().myPlayer.hasValidItem(actionList[i]))
            {
                count++;
            }
        }
        return count;
    }

    void Awake()
    {
        _closeButton.onClick.AddListener(Close);
    }

    public void Initialize(ResourceItem resItem)
    {
        _resItem = resItem;
        _title.text = resItem.name;

        Refresh();
    }

    public void Refresh()
    {
        if (_resItem == null)
        {
            return;
        }

        // The template is hidden and stays hidden. Each clone is switched on by itself below.
        Utility.SetActive(_actionCell, false);
        // Every existing child of the grid is destroyed before rebuilding, so a second Refresh
        // does not add duplicate cells.
        foreach (Transform child in _scrollLayout.transform)
        {
            Destroy(child.gameObject);
        }
        _cells.Clear();

        Scene_Shop scene = GameManager.Get().currentScene as Scene_Shop;
        List<int> actionList = GetActionList(_resItem);
        for (int i = 0; i < actionList.Count; i++)
        {
            ActionCell cell = Instantiate(_actionCell);
            cell.transform.SetParent(_scrollLayout.transform);
            Utility.SetActive(cell, true);
            // The scale is reset after reparenting so each cell keeps its prefab size inside the
            // layout.
            cell.transform.localScale = Vector3.one;
            cell.SetPopup(this);
            cell.Initialize(actionList[i], scene);
            cell.RefreshNotSelected();
            _cells.Add(cell);
        }

        _count.text = string.Format(COUNT_FORMAT, GetActionCount(actionList), actionList.Count);
    }

    public void OnSelectAction(ActionCell selectedCell)
    {
        for (int i = 0; i < _cells.Count; i++)
        {
            // Matches by reference, so exactly the passed cell is highlighted.
            if (_cells[i] == selectedCell)
            {
                _cells[i].RefreshSelected();
            }
            else
            {
                _cells[i].RefreshNotSelected();
            }
        }
    }
}
