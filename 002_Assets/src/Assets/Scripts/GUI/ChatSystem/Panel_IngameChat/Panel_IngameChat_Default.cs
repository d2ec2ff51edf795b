/*
 * Lays out the larger in-game chat panel in one of three heights. It moves the shared chat table
 * into the matching scroll view and shows only that view's scroll bar and drag area. It then fills
 * the mode-enable buttons from the room's chat settings and passes the same set of modes to
 * ChattingModeSelector. The selector then picks the current mode and builds its drop-down from
 * that set. RefreshUI does all of this in one call and records the size for the scrollView
 * property.
 */
using UnityEngine;
using sylefen;
using System;
using System.Collections.Generic;

public class Panel_IngameChat_Default : MonoBehaviour {
    [SerializeField] private ChattingManager        _chattingManager;
    [SerializeField] private GameObject             _sizeBtns;
    [SerializeField] private ChattingModeEnableButton[] _modeEnableBtns;
    [SerializeField] private ChattingModeSelector   _modeSelector;
    [SerializeField] private GameObject             _top;
    [SerializeField] private UIScrollView               _scrollView;
    [SerializeField] private UIChatTable                _table;
    [SerializeField] private UIScrollBar                _scrollBar;
    [SerializeField] private UIDragScrollView          _dragScrollView;
    [SerializeField] private UIScrollView               _scrollViewBig;
    [SerializeField] private UIScrollBar                _scrollBarBig;
    [SerializeField] private UIDragScrollView           _dragScrollViewBig;
    [SerializeField] private UIScrollView               _scrollViewSmall;
    [SerializeField] private UIScrollBar                _scrollBarSmall;
    [SerializeField] private UIDragScrollView           _dragScrollViewSmall;
    [SerializeField] private UISprite                   _background;
    private ChattingManager.UIType                      _curUIType;

    public UIScrollView scrollViewSmall { get { return _scrollViewSmall; } }
    public UIScrollView scrollViewMedium { get { return _scrollView; } }
    public UIScrollView scrollViewBig { get { return _scrollViewBig; } }

    private bool disableRoomChatting { get { return GameManager.Get().room != null && GameManager.Get().room.disableRoomChatting; } }
    private bool disableTeamChatting { get { return GameManager.Get().room != null && GameManager.Get().room.disableTeamChatting; } }
    private bool enableClanChatting { get { return GameManager.Get().room != null && GameManager.Get().room.enableClanChatting; } }
    private bool enableWhisperChatting { get { return GameManager.Get().room != null && GameManager.Get().room.enableWhisperChatting; } }
    private bool isStarted { get { return Scene_Game.Get() != null && Scene_Game.Get().room != null && Scene_Game.Get().room.isStarted; } }

    /// <summary>
    /// Default0 maps to the small view and Default1 to the medium one. Every other UIType falls
    /// through to the big view.
    /// </summary>
    public UIScrollView scrollView
    {
        get
        {
            if (_curUIType == ChattingManager.UIType.Default0)
                return _scrollViewSmall;
            if (_curUIType == ChattingManager.UIType.Default1)
                return _scrollView;
            return _scrollViewBig;
        }
    }
    public UIChatTable table { get { return _table; } }


    /// <summary>
    /// The three branches differ only in hard-coded positions and background height. Default0 is 83
    /// high, Default1 is 136 and Default2 is 252. Each branch reparents _table and points it at the
    /// same scroll view. For a UIType outside these three, the layout is left unchanged and the
    /// SetActive calls below hide all three views.
    /// </summary>
    public void RefreshUI(ChattingManager.UIType uiType) 
    {
        _curUIType = uiType;
        _sizeBtns.SetActive(true);
        
        if (uiType == ChattingManager.UIType.Default0)
        {
            _sizeBtns.transform.localPosition = new Vector3(180f, 150f);
            _top.transform.localPosition = new Vector3(0f, 30f);
            _background.transform.localPosition = new Vector3(0f, -26f);
            _background.height = 83;
            _table.transform.SetParent(_scrollViewSmall.transform);
            _table.transform.localPosition = new Vector3(-220f, 30f);
            _table.SetScrollView(_scrollViewSmall);
        }
        else if (uiType == ChattingManager.UIType.Default1)
        {
            _sizeBtns.transform.localPosition = new Vector3(180f, 205f);
            _top.transform.localPosition = new Vector3(0f, 85f);
            _background.transform.localPosition = new Vector3(0f, 0f);
            _background.height = 136;
            _table.transform.SetParent(_scrollView.transform);
            _table.transform.localPosition = new Vector3(-220f, 60f);
            _table.SetScrollView(_scrollView);
        }
        else if (uiType == ChattingManager.UIType.Default2)
        {
            _sizeBtns.transform.localPosition = new Vector3(180f, 325f);
            _top.transform.localPosition = new Vector3(0f, 200f);
            _background.transform.localPosition = new Vector3(0f, 58f);
            _background.height = 252;
            _table.transform.SetParent(_scrollViewBig.transform);
            _table.transform.localPosition = new Vector3(-220f, 120f);
            _table.SetScrollView(_scrollViewBig);
        }

        Utility.SetActive(_scrollViewSmall, _curUIType == ChattingManager.UIType.Default0);
        Utility.SetActive(_scrollView, _curUIType == ChattingManager.UIType.Default1);
        Utility.SetActive(_scrollViewBig, _curUIType == ChattingManager.UIType.Default2);
        Utility.SetActive(_scrollBarSmall, _curUIType == ChattingManager.UIType.Default0);
        Utility.SetActive(_scrollBar, _curUIType == ChattingManager.UIType.Default1);
        Utility.SetActive(_scrollBarBig, _curUIType == ChattingManager.UIType.Default2);
        Utility.SetActive(_dragScrollViewSmall, _curUIType == ChattingManager.UIType.Default0);
        Utility.SetActive(_dragScrollView, _curUIType == ChattingManager.UIType.Default1);
        Utility.SetActive(_dragScrollViewBig, _curUIType == ChattingManager.UIType.Default2);

        var availableTypes = new List<ChattingManager.Type>();

        // In a started game the buttons are packed from index 0 in the order Team, Room, Clan,
        // Megaphone, Whisper, skipping disabled modes. For example, with team off, room on, clan
        // off and whisper on, Room goes to 0, Megaphone to 1 and Whisper to 2. On a four-button
        // panel, button 3 is then hidden and the selector receives three modes.
        if (isStarted)
        {
            int buttonIndex = 0;
            if (disableTeamChatting == false) 
            {
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Team);
                availableTypes.Add(ChattingManager.Type.Team);
                buttonIndex++;
            }
            if (disableRoomChatting == false) 
            {
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Room);
                availableTypes.Add(ChattingManager.Type.Room);
                buttonIndex++;
            }
            if (enableClanChatting) { 
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Clan);
                availableTypes.Add(ChattingManager.Type.Clan);
                buttonIndex++;
            }

            // Megaphone is added only while a button slot remains after the Team, Room and Clan
            // checks.
            if (buttonIndex < _modeEnableBtns.Length)
            {
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Megaphone);
                availableTypes.Add(ChattingManager.Type.Megaphone);
                buttonIndex++;
            }
            
            if (enableWhisperChatting) { 
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Whisper);
                availableTypes.Add(ChattingManager.Type.Whisper);
                buttonIndex++;
            }
            
            // Hides the buttons left over after packing.
            for ( ; buttonIndex < _modeEnableBtns.Length; buttonIndex++ ) {
                Utility.SetActive(_modeEnableBtns[buttonIndex], false );
            }
        }
        else
        {
            // Before the game starts, four fixed buttons are set up and buttons 2 and 3 are
            // re-shown, since an earlier in-game refresh may have hidden them.
            _modeEnableBtns[0].SetType(ChattingManager.Type.Room);
            _modeEnableBtns[1].SetType(isStarted ? ChattingManager.Type.Team : ChattingManager.Type.Clan);
            _modeEnableBtns[2].SetType(ChattingManager.Type.Megaphone);
            Utility.SetActive(_modeEnableBtns[2], true);
            _modeEnableBtns[3].SetType(ChattingManager.Type.Whisper);
            Utility.SetActive(_modeEnableBtns[3], true);

            availableTypes.Add(ChattingManager.Type.Room);
            availableTypes.Add(isStarted ? ChattingManager.Type.Team : ChattingManager.Type.Clan);
            availableTypes.Add(ChattingManager.Type.Whisper);
            availableTypes.Add(ChattingManager.Type.Megaphone);
        }
        // The selector reads the length of this array to pick its 2-, 3- or 4-button group.
        _modeSelector.SetAvailableMode(availableTypes.ToArray());
    }
}
