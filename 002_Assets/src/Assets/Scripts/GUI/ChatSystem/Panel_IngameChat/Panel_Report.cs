/*
 * Report popup with two modes: reporting a room set earlier through SetRoomInfo, or reporting a
 * player from recent chat lines. Show records the mode, and that mode routes both the setup and
 * the OK button. Room reports are refused for rooms already in GameManager.reportedRoom. Chat
 * reports are refused once ChatReportCount reaches 10, except in development mode. Both paths ask
 * for a YES/NO agreement before sending a packet. The reason sent is the list index plus one.
 */
using System;

using UnityEngine;
using System.Collections.Generic;
using sylefen;

public class Panel_Report : PopupPanel {
    private class RoomInfo 
    {
        public long roomID;
        public string roomName;
        public string masterName;
    }
    
    [SerializeField] private UIInput _chatExplainInput;    
    [SerializeField] private UIInput _roomExplainInput;
    [SerializeField] private UIScrollablePopupList _chatReportUserList;
    [SerializeField] private UIScrollablePopupList _chatReportReasonList;
    [SerializeField] private UILabel _roomName;
    [SerializeField] private UILabel _masterName;
    [SerializeField] private UIScrollablePopupList _roomReportReasonList;
    [SerializeField] private GameObject chatReportPanel;    
    [SerializeField] private GameObject roomReportPanel;    
    /// <summary>
    /// Starts filled in, so a room report shown before SetRoomInfo uses default ID 0 and null
    /// names.
    /// </summary>
    private RoomInfo _roomInfo = new RoomInfo();
    private List<ReportChat> copiedReportChats = new List<ReportChat>();
    
    public class ReportType
    {
        public static int ROOM_REPORT = 0;
        public static int CHAT_REPORT= 1;
    }
    /// <summary>
    /// -1 matches neither report type, so OnClickOk only hides the panel until Show sets a type.
    /// </summary>
    private int _type = -1;

    /// <summary>
    /// Does nothing while the panel is already visible, so an open report is not reset. A type
    /// value other than the two defined ones only hides both sub-panels.
    /// </summary>
    public void Show(int type)
    {
        if (Utility.IsActive(gameObject))
        {
            return;
        }
        _type = type;
        ResetPanels();
        if( _type == ReportType.ROOM_REPORT)
        {
            HandleRoomReport();
        }
        else if( _type == ReportType.CHAT_REPORT)
        {
            HandleChatReport();
        }
    }

    public void ShowChatReport()
    {
        Show(ReportType.CHAT_REPORT);
    }

    public void ShowRoomReport()
    {
        Show(ReportType.ROOM_REPORT);
    }

    private void HandleRoomReport()
    {
        if( _roomInfo == null)
        {
            return;
        }

        if( GameManager.Get().reportedRoom.Contains(_roomInfo.roomID) )
        {
            GameManager.Get().showAlert(LocalizerUtility.Localized("Report_Already"), Panel_Alert.ButtonType.OKAY, null);
            return;
        }

        ShowPanel();
        _roomName.text = _roomInfo.roomName;
        _masterName.text = _roomInfo.masterName;
        _roomExplainInput.defaultText = LocalizerUtility.Localized("Report_MaxText");
        _roomReportReasonList.items.Clear();
        // Four room reasons, keys "Room_Report_Reason_0" to "_3", with the first preselected.
        for( int i = 0; i < 4; ++i)
        {
            _roomReportReasonList.items.Add(LocalizerUtility.Localized("Room_Report_Reason_" + i));
        }
        _roomReportReasonList.value = _roomReportReasonList.items[0];
    }

    public void SetRoomInfo(long roomID, string roomName, string masterName)
    {
        if( _roomInfo == null)
        {
            _roomInfo = new RoomInfo();
        }
        _roomInfo.roomID = roomID;
        _roomInfo.roomName = roomName;
        _roomInfo.masterName = masterName;
    }

    private void ResetPanels()
    {
        chatReportPanel.SetActive(false);
        roomReportPanel.SetActive(false);
    }

    private void ShowPanel()
    {
        gameObject.SetActive(true);
        if( _type == ReportType.ROOM_REPORT)
        {
            roomReportPanel.SetActive(true);
        }
        else if( _type == ReportType.CHAT_REPORT)
        {
            chatReportPanel.SetActive(true);
        }
    }

    private void HandleChatReport()
    {
        // Works on a reversed copy of GameManager's chat list. The list sent later therefore keeps
        // the order shown here, even if the source changes while the popup is open.
        copiedReportChats.Clear();

        if (Constants.DEVELOPMENT_MODE || GameManager.Get().ChatReportCount < 10)
        {
            for (int i = 0; i < GameManager.Get().reportChatObjects.Count; i++)
            {
                copiedReportChats.Add(GameManager.Get().reportChatObjects[i]);
            }
            copiedReportChats.Reverse();
       
            _chatExplainInput.defaultText = LocalizerUtility.Localized("Report_MaxText");
            ShowPanel();  


            _chatReportUserList.items.Clear();

            // Builds a list of distinct names, skipping the local player and empty names. The
            // first name added becomes the default selection.
            for (int i = 0; i < copiedReportChats.Count; i++)
            {
                if (copiedReportChats[i].Name == GameManager.Get().myPlayer.tplayer.@public.name)
                    continue;

                if (_chatReportUserList.items.Contains(copiedReportChats[i].Name) == false)
                {
                    if (copiedReportChats[i].Name != string.Empty)
                    {
                        _chatReportUserList.items.Add(copiedReportChats[i].Name);
                    }

                    if (_chatReportUserList.items.Count == 1)
                    {
                        _chatReportUserList.value = _chatReportUserList.items[0];
                    }
                }
            }

            _chatReportReasonList.items.Clear();
            // Six chat reasons, keys "Report_Reason_0" to "_5".
            for (int i = 0; i < 6; ++i)
            {
                _chatReportReasonList.items.Add(LocalizerUtility.Localized("Report_Reason_" + i.ToString()));
            }
            _chatReportReasonList.value = _chatReportReasonList.items[0];
        }
        else
        {
            var alert = GameManager.Get().showAlert(LocalizerUtility.Localized("Report_Limit"), Panel_Alert.ButtonType.OKAY, null);

            alert.messageLabel.effectStyle = UILabel.Effect.Outline;
            alert.messageLabel.effectColor = Color.black;
            alert.messageLabel.effectDistance = new Vector2(2, 2);
        }
    }

    public void OnClickOk() {
        if( _type == ReportType.ROOM_REPORT)
        {
            OnClickRoomReportOK();
        }
        else if( _type == ReportType.CHAT_REPORT)
        {
            OnClickChatReportOK();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void OnClickRoomReportOK()
    {
        // The report is sent only when the alert callback reports result 1.
        var alert = GameManager.Get().showAlert(LocalizerUtility.Localized("Report_Room_Agreement"), Panel_Alert.ButtonType.YES_NO, delegate(Panel_Alert alertPanel, int result) {
            if (result == 1)
                OnClickRoomAgreement();
        });

        alert.messageLabel.effectStyle = UILabel.Effect.Outline;
        alert.messageLabel.effectColor = Color.black;
        alert.messageLabel.effectDistance = new Vector2(2, 2);
    }

    private void OnClickRoomAgreement()
    {
        Packet packet = new Packet();
        packet.type = Packet.Type.REPORT_ROOM_REQ;

        RoomReport reportData = new RoomReport();
        reportData.myUserID = GameManager.Get().myPlayer.tplayer.id;
        reportData.roomID = _roomInfo.roomID;
        reportData.comment = _roomExplainInput.value;
        // Reason index 0 is sent as type 1.
        reportData.type = _roomReportReasonList.items.IndexOf(_roomReportReasonList.value) + 1;
        Utility.AppendValue(packet, reportData);

        ClientManager.SendPacket(packet, true);
        // Recorded locally so a second report of this room is refused by HandleRoomReport.
        GameManager.Get().reportedRoom.Add(_roomInfo.roomID);
        gameObject.SetActive(false);
    }

    private void OnClickChatReportOK()
    {
        // An empty selection shows a warning instead of the agreement prompt.
        if (_chatReportUserList.value != string.Empty)
        {            
            var alert = GameManager.Get().showAlert(LocalizerUtility.Localized("Report_Agreement"), Panel_Alert.ButtonType.YES_NO, delegate(Panel_Alert alertPanel, int result) {
                if (result == 1)
                    OnClickChatAgreement();
            });

            alert.messageLabel.effectStyle = UILabel.Effect.Outline;
            alert.messageLabel.effectColor = Color.black;
            alert.messageLabel.effectDistance = new Vector2(2, 2);
        }
        else
        {
            var alert = GameManager.Get().showAlert(LocalizerUtility.Localized("Report_UserEmpty"), Panel_Alert.ButtonType.OKAY, null);

            alert.messageLabel.effectStyle = UILabel.Effect.Outline;
            alert.messageLabel.effectColor = Color.black;
            alert.messageLabel.effectDistance = new Vector2(2, 2);
        }
    }

    private void OnClickChatAgreement()
    {
        
        Packet packet = new Packet();
        packet.type = Packet.Type.REPORT_CHAT_REQ;
        ChatReport reportData = new ChatReport();
        reportData.myUserID = GameManager.Get().myPlayer.tplayer.id;

        reportData.message = _chatExplainInput.value;
        reportData.type = _chatReportReasonList.items.IndexOf(_chatReportReasonList.value) + 1;

        // Every copied chat line is attached, not only the reported user's lines. reportUserID
        // comes from the first line whose name matches the selection. If none matches, it keeps
        // the value a new ChatReport holds.
        bool eq = false;
        for (int i = 0; i < copiedReportChats.Count; i++)
        {            
            TChatReport repoChat = new TChatReport();
            var chat = copiedReportChats[i];
            repoChat.userID = chat.Id;
            repoChat.nickname = chat.Name;
            repoChat.message = chat.Text;
            repoChat.timestamp = chat.Timestamp;
            repoChat.type = (int)chat.type;
            reportData.chats.Add(repoChat);

            if (!eq && chat.Name == _chatReportUserList.value)
            {
                reportData.reportUserID = chat.Id;
                eq = true;
            }
        }
        Utility.AppendValue(packet, reportData);

        ClientManager.SendPacket(packet, true);
        gameObject.SetActive(false);
    }

    public void OnClickCancel() {
        gameObject.SetActive(false);
    }

    public override bool OnBack()
    {
        if (isOpen == false)
        {
            return false;
        }
        
        OnClickCancel();
        return true;
    }
}
