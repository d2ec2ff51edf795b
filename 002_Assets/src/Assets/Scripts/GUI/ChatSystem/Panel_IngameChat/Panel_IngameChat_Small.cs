/*
 * Fills the mode-enable buttons of the compact in-game chat panel and hides its size buttons. It
 * uses the same room-setting rules and packing order as the default panel, but without any layout
 * changes and without passing a mode list to a selector. Before the game starts, it sets up four
 * fixed buttons and re-shows buttons 2 and 3.
 */
using UnityEngine;
using sylefen;
using System;

public class Panel_IngameChat_Small : MonoBehaviour {
    [SerializeField] private ChattingManager        _chattingManager;
    [SerializeField] private GameObject             _sizeBtns;
    [SerializeField] private ChattingModeEnableButton[] _modeEnableBtns;

    private bool disableRoomChatting { get { return GameManager.Get().room != null && GameManager.Get().room.disableRoomChatting; } }
    private bool disableTeamChatting { get { return GameManager.Get().room != null && GameManager.Get().room.disableTeamChatting; } }
    private bool enableClanChatting { get { return GameManager.Get().room != null && GameManager.Get().room.enableClanChatting; } }
    private bool enableWhisperChatting { get { return GameManager.Get().room != null && GameManager.Get().room.enableWhisperChatting; } }
    private bool isStarted { get { return Scene_Game.Get() != null && Scene_Game.Get().room != null && Scene_Game.Get().room.isStarted; } }

    public void RefreshUI() 
    {
        _sizeBtns.SetActive(false);

        if (isStarted)
        {
            int buttonIndex = 0;
            if (disableTeamChatting == false) 
            {
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Team);
                buttonIndex++;
            }
            if (disableRoomChatting == false) 
            {
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Room);
                buttonIndex++;
            }
            if (enableClanChatting) { 
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Clan);
                buttonIndex++;
            }

            // Megaphone only takes a slot if one is still free after Team, Room and Clan. Any
            // buttons left after Whisper are hidden below.
            if (buttonIndex < _modeEnableBtns.Length)
            {
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Megaphone);
                buttonIndex++;
            }
            
            if (enableWhisperChatting) { 
                _modeEnableBtns[buttonIndex].SetType(ChattingManager.Type.Whisper);
                buttonIndex++;
            }
            
            for ( ; buttonIndex < _modeEnableBtns.Length; buttonIndex++ ) {
                Utility.SetActive(_modeEnableBtns[buttonIndex], false );
            }
        }
        else
        {
            _modeEnableBtns[0].SetType(ChattingManager.Type.Room);
            _modeEnableBtns[1].SetType(isStarted ? ChattingManager.Type.Team : ChattingManager.Type.Clan);
            _modeEnableBtns[2].SetType(ChattingManager.Type.Megaphone);
            Utility.SetActive(_modeEnableBtns[2], true);
            _modeEnableBtns[3].SetType(ChattingManager.Type.Whisper);
            Utility.SetActive(_modeEnableBtns[3], true);
        }
    }
}
