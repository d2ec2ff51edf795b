/*
 * Fills a list with cells cloned from the _cell template, one for each friend whose
 * friend.biFriend is set, and tracks one selected cell. Cells report clicks back through
 * OnClickCell, which highlights only that cell. OK does nothing until a cell is selected, then
 * closes and passes that cell's player to the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using sylefen;

// 친구 목록에서 한 명을 고르는 팝업 (선물 받을 사람 고르기). 확인을 누르면 고른 친구로 callback 을 부른다.
public class Popup_ChooseUser : PopupBase
{
    public enum Type
    {
        GIFT,
    }

    public delegate void ChooseUserCallbacck(TPlayer tPlayer);

    [SerializeField] private Text _title;
    [SerializeField] private GridLayoutGroup _scrollLayout;
    [SerializeField] private Popup_ChooseUser_Cell _cell;
    [SerializeField] private Button _okButton;
    [SerializeField] private Button _cancelButton;

    private Type _type;
    private ChooseUserCallbacck _callback;
    private ResourceItem _resItem;
    private List<Popup_ChooseUser_Cell> _cells = new List<Popup_ChooseUser_Cell>();
    private Popup_ChooseUser_Cell _selectedCell;

    void Awake()
    {
        _okButton.onClick.AddListener(OnClickOK);
        _cancelButton.onClick.AddListener(Close);
    }

    public void Initialize(Type type, ChooseUserCallbacck callback, ResourceItem resItem)
    {
        _type = type;
        _callback = callback;
        _resItem = resItem;
        // Cleared on each Initialize so that a reused popup never returns a player from its last
        // showing.
        _selectedCell = null;

        if (_type == Type.GIFT)
        {
            _title.text = _resItem.name;
        }

        Utility.SetActive(_cell, false);
        foreach (Transform child in _scrollLayout.transform)
        {
            // The old cells go first, and Unity destroys them at the end of the frame, not here.
            Destroy(child.gameObject);
        }
        _cells.Clear();

        List<TPlayer> friends = GameManager.Get().myPlayer.tfriends;
        if (friends == null)
        {
            // With no friend list the popup stays empty, and OK then does nothing.
            return;
        }

        for (int i = 0; i < friends.Count; i++)
        {
            if (!friends[i].friend.biFriend)
            {
                continue;
            }

            Popup_ChooseUser_Cell cell = Instantiate(_cell);
            cell.transform.SetParent(_scrollLayout.transform);
            Utility.SetActive(cell, true);
            // SetParent keeps the world scale by default, so the local scale is reset.
            cell.transform.localScale = Vector3.one;
            cell.Initialize(friends[i], this);
            cell.RefreshNormal();
            _cells.Add(cell);
        }
    }

    public void OnClickCell(Popup_ChooseUser_Cell selectedCell)
    {
        _selectedCell = selectedCell;
        for (int i = 0; i < _cells.Count; i++)
        {
            if (_cells[i] == selectedCell)
            {
                _cells[i].RefreshSelected();
            }
            else
            {
                _cells[i].RefreshNormal();
            }
        }
    }

    public void OnClickOK()
    {
        if (_selectedCell == null)
        {
            return;
        }

        // Read before Close, and the callback runs only after the popup has closed.
        TPlayer tPlayer = _selectedCell.tPlayer;
        Close();

        if (_callback != null)
        {
            _callback(tPlayer);
        }
    }
}
