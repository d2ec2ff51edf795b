/*
 * Lets the player pick the chat mode for outgoing messages from a small drop-down of mode buttons.
 * A panel calls SetAvailableMode with the modes it allows. That call picks the current mode, tells
 * ChattingManager, and then fills the list. One of three prebuilt button groups is used, chosen by
 * whether two, three or some other number of modes are on offer. The closed state shows only
 * _selectButton with the current mode's label. OpenList swaps it for the button group, and a click
 * on any button comes back through OnSelectButton, which closes the list again.
 */
using System.Collections.Generic;
using UnityEngine;
using sylefen;

public class ChattingModeSelector : MonoBehaviour {
    [SerializeField]
    private UILabel    _selectLabel;
    [SerializeField]
    private GameObject _selectButton;

    [SerializeField]
    private GameObject _selectButtonList2;

    [SerializeField]
    private GameObject _selectButtonList3;

    [SerializeField]
    private GameObject _selectButtonList4;
    
    [SerializeField]
    private ChattingModeSelectButton[] _buttons2;

    [SerializeField]
    private ChattingModeSelectButton[] _buttons3;
    
    [SerializeField]
    private ChattingModeSelectButton[] _buttons4;
    
    /// <summary>
    /// Button array and list object of the group in use, reassigned by Init and RefreshList; they
    /// stay null until Init has run.
    /// </summary>
    private ChattingModeSelectButton[] buttons;
    private GameObject selectButtonList;
    private bool _isInit;

    /// <summary>
    /// Fixed order in which the non-current modes are laid onto the buttons, whatever order the
    /// caller passed the available modes in.
    /// </summary>
    private readonly ChattingManager.Type[] _typesBySortOrder = new ChattingManager.Type[] {
        ChattingManager.Type.Team,
        ChattingManager.Type.Room,
        ChattingManager.Type.Clan,
        ChattingManager.Type.Whisper,
        ChattingManager.Type.Megaphone,
    };

    private List<ChattingManager.Type> _availableTypes = new List<ChattingManager.Type>();

    /// <summary>
    /// Type.Count is none of the sort-order modes, so the first OnSelectButton call gets past its
    /// same-type early return and sets the label.
    /// </summary>
    private ChattingManager.Type curType = ChattingManager.Type.Count;


    /// <summary>
    /// Runs its body only once, picking the group from _availableTypes.Count, which must already be
    /// filled. A count of 2 uses the 2-button set, 3 uses the 3-button set, and any other count, 0
    /// and 1 included, uses the 4-button set. The _isInit guard keeps the OnSelectButtonFunc
    /// handlers from being added twice.
    /// </summary>
    private void Init() {
        if (_isInit)
        {
            return;
        }
        
        _selectButtonList2.SetActive(false);
        _selectButtonList3.SetActive(false);
        _selectButtonList4.SetActive(false);
        if (_availableTypes.Count == 2)
        {
            buttons = _buttons2;
            selectButtonList = _selectButtonList2;
        }
        else if (_availableTypes.Count == 3)
        {
            buttons = _buttons3;
            selectButtonList = _selectButtonList3;
        }
        else
        {
            buttons = _buttons4;
            selectButtonList = _selectButtonList4;
        }

        for (int i = 0; i < buttons.Length; i++) {
            if (buttons[i] != null) {
                buttons[i].OnSelectButtonFunc += OnSelectButton;
            }
        }

        _selectButton.SetActive(true);
        selectButtonList.SetActive(false);
        _isInit = true;
    }

    /// <summary>
    /// Unhooks only the group last chosen, which is the group Init or RefreshList last hooked.
    /// </summary>
    private void OnDestroy() {
        if ( buttons == null ) {
            return;
        }

        for ( int i = 0; i < buttons.Length; i++ ) {
            if ( buttons[i] != null ) {
                buttons[i].OnSelectButtonFunc -= OnSelectButton;
            }
        }
    }

    /// <summary>
    /// Decides the mode after the list changes. The current mode is kept if it is still offered,
    /// otherwise Room is used if offered, otherwise the first type passed. For example, with
    /// curType Clan and types {Team, Megaphone}, neither of the first two checks matches, so Team
    /// is selected.
    /// </summary>
    public void SetAvailableMode(params ChattingManager.Type[] types)
    {
        bool isChangeType = false;
        bool hasRoom = false;
        _availableTypes.Clear();
        for (int i = 0; i < types.Length; i++)
        {
            _availableTypes.Add(types[i]);
            if (types[i] == ChattingManager.Type.Room)
            {
                hasRoom = true;
            }
            if (types[i] == curType)
            {
                isChangeType = true;
            }
        }
        
        // Must run before OnSelectButton, which uses selectButtonList.
        Init();
        
        if (isChangeType)
        {
            OnSelectButton(curType);
            ChattingManager.Get().SetChattingMode(curType);
        }
        else if(hasRoom)
        {
            OnSelectButton(ChattingManager.Type.Room);
            ChattingManager.Get().SetChattingMode(ChattingManager.Type.Room);
        }
        else
        {
            OnSelectButton(types[0]);
            ChattingManager.Get().SetChattingMode(types[0]);
        }
        // Called even when OnSelectButton returned early for an unchanged mode, so the buttons
        // still reflect the new set of available modes.
        RefreshList();
    }

    public void OpenList() {
        _selectButton.SetActive(false);
        selectButtonList.SetActive(true);
    }

    public void OnSelectButton(ChattingManager.Type selectedType) {
        _selectButton.SetActive(true);
        selectButtonList.SetActive(false);
        // The list is closed before this check, so choosing the mode already in use still
        // collapses the drop-down.
        if ( curType == selectedType ) {
            return;
        }

        curType = selectedType;
        _selectLabel.text = ChattingManager.GetTypeText(curType);
        RefreshList();
    }

    /// <summary>
    /// Repeats Init's group choice on every call, because the number of available modes may have
    /// changed since Init.
    /// </summary>
    public void RefreshList() {
        _selectButtonList2.SetActive(false);
        _selectButtonList3.SetActive(false);
        _selectButtonList4.SetActive(false);
        if (_availableTypes.Count == 2)
        {
            buttons = _buttons2;
            selectButtonList = _selectButtonList2;
        }
        else if (_availableTypes.Count == 3)
        {
            buttons = _buttons3;
            selectButtonList = _selectButtonList3;
        }
        else
        {
            buttons = _buttons4;
            selectButtonList = _selectButtonList4;
        }
        
        for ( int i = 0; i < buttons.Length; i++ ) {
            if ( buttons[i] != null ) {
                // Removing before adding leaves exactly one subscription per button, however many
                // times this runs.
                buttons[i].OnSelectButtonFunc -= OnSelectButton;
                buttons[i].OnSelectButtonFunc += OnSelectButton;
            }
        }

        // typeIndex only advances when a button is filled. The loop stops early at the end of the
        // array or at a null slot.
        int typeIndex = 0;
        for ( int i = 0; i < _typesBySortOrder.Length; i++ ) {
            if (typeIndex >= buttons.Length) {
                break;
            }

            if ( buttons[typeIndex] == null ) {
                break;
            }

            if ( _typesBySortOrder[i] == curType || _availableTypes.Contains(_typesBySortOrder[i]) == false) {
                continue;
            }

            buttons[typeIndex++].SetType(_typesBySortOrder[i]);
        }

        // The last button always shows the current mode. Example with a four-button group, modes
        // {Team, Room, Clan, Megaphone} and curType Room: Team, Clan and Megaphone go to buttons 0
        // to 2, Whisper is skipped as unavailable, and button 3 gets Room.
        buttons[buttons.Length - 1].SetType(curType);
    }

    /// <summary>
    /// Indexes at or past the array length are ignored, as are null slots.
    /// </summary>
    public void SelectModeButton(int index) {
        if (index >= buttons.Length) {
            return;
        }
        
        if (buttons[index] != null)
        {
            buttons[index].OnSelectBtn();
        }
    }
}
