/*
 * Follows the same flow as Panel_3rdAnniv with a different ticket item and event id: enabling
 * shows held tickets, zeroes the cells and requests counts, Refresh fills them, and OnEntry
 * validates the typed amount before EntryTo sends it. Sets are plain ints here, so the number a
 * cell passes goes unchanged into the sprite name and the packet. Refresh also tolerates a short
 * list by filling missing counts with zero.
 */
using UnityEngine;
using System.Collections.Generic;
using sylefen;


public class Panel_4rdAnniv : PopupPanel
{
	private const int TICKET_ID = 5024;
	private int _curEntryType;
	private int _curCount;
	
	[SerializeField]
	private UILabel		_myTicketCount;
	[SerializeField]
	private Cell_4rdAnniv[] _cells;
	[SerializeField]
	private GameObject	_entryPopup;
	
	// 응모하기 쪽
	[SerializeField]
	private UISprite _setImage;
	[SerializeField]
	private UILabel _popupTotalCount;
	[SerializeField]
	private UILabel _popupMyCount;
	[SerializeField]
	private UILabel _entryLabel;
	[SerializeField]
	private UIInput _input;
	
	void OnEnable()
	{
		base.OnEnable();
		
		int count = GameManager.Get().myPlayer.getItem (TICKET_ID) == null ? 0 : GameManager.Get().myPlayer.getItem (TICKET_ID).count;  
		_myTicketCount.text = string.Format (LocalizerUtility.Localized ("Anniv3rd_MyTicketCount"), count);
		
		for(int i = 0; i < _cells.Length; i++)
		{
			_cells[i].Init (this, 0, 0);
		}
		
		RequestEventCount ();
	}
	
	public void Refresh(List<int> param)
	{
		// param[0] is the ticket count and is read without a bounds check, so an empty list
		// throws.
		_myTicketCount.text = string.Format (LocalizerUtility.Localized ("Anniv3rd_MyTicketCount"), param[0]);
		
		for(int i = 0; i < _cells.Length; i++)
		{
			int myCount = 0;
			int totalCount = 0;
			// Indexes past the end give 0 instead of throwing: cell i reads param[i + 1] and
			// param[i + 9], so for i = 0 that is param[1] and param[9], and 17 entries fill eight
			// cells.
			if (param.Count > (i + 1)) {
				myCount = param[i + 1];
			}
			if (param.Count > (i + 1 + 8)) {
				totalCount = param[i + 1 + 8];
			}
			_cells[i].Init (this, myCount, totalCount);
		}
	}
	
	/// <summary>
	/// 응모하기 팝업 열기
	/// </summary>
	public void OpenEntryPopup(int type, string totalCount, string myCount)
	{
		_entryPopup.SetActive (true);
		_curEntryType = type;
		// type is used unchanged, so a cell passing 3 selects sprite "4y_Event_Character_Set_3".
		_setImage.spriteName = "4y_Event_Character_Set_" + type;
		_popupTotalCount.text = totalCount;
		_popupMyCount.text = myCount;
		_curCount = 0;
		_input.value = _entryLabel.text = "0";
	}
	
	/// <summary>
	/// 입력칸에 숫자 외 글자가 입력되어 있는지 검사
	/// </summary>
	public void CheckInputValid()
	{
		// A failed parse leaves _curCount at 0 and puts "0" back in both the input and its label.
		int val = _curCount = 0;
		if (int.TryParse (_entryLabel.text, out val)) 
		{
			_curCount = val;
		}
		else
		{
			_input.value = _entryLabel.text = "0";
			return;
		}
	}
	
	/// <summary>
	/// 응모하기
	/// </summary>
	public void OnEntry()
	{
		CheckInputValid ();
		// The amount must be positive and no more than the held ticket count, read fresh from the
		// player's item.
		if (_curCount <= 0) 
		{
			Singleton<PopupManager>.Get().ShowOneBtnAlert (LocalizerUtility.Localized ("Anniv3rd_InvalidCount"));
			return;
		}
		TItem ticket = GameManager.Get().myPlayer.getItem (TICKET_ID);
		int ticketCount = ticket == null ? 0 : ticket.count;
		if (_curCount > ticketCount) 
		{
			Singleton<PopupManager>.Get ().ShowOneBtnAlert (
				string.Format (LocalizerUtility.Localized ("Anniv3rd_CurTicketCountIs"),
				              ticketCount));
			return;
		}
		
		// The set number is the one stored by OpenEntryPopup.
		EntryTo (_curEntryType, _curCount);
		OnCloseEntryPopup ();
	}
	
	/// <summary>
	/// 응모 요청
	/// </summary>
	private void EntryTo(int setType, int count)
	{
		sylefen.Packet packet = new sylefen.Packet();
		packet.type = sylefen.Packet.Type.CUSTOM_LOBBY_EVENT;
		
		sylefen.CustomLobbyEvent lobbyEvent = new CustomLobbyEvent ();
		lobbyEvent.type = (int)Define.CUSTOM_LOBBY_EVENT_ID.ANNIV4;
		
		lobbyEvent.@params.Add (setType);					// 응모한 종류
		lobbyEvent.@params.Add (count);							// 응모한 갯수
		Utility.AppendValue(packet, lobbyEvent);
		
		ClientManager.SendPacket(packet, true);
	}
	
	/// <summary>
	/// 응모 수량 요청
	/// </summary>
	private void RequestEventCount()
	{
		sylefen.Packet packet = new sylefen.Packet();
		packet.type = sylefen.Packet.Type.CUSTOM_LOBBY_EVENT;
		
		sylefen.CustomLobbyEvent lobbyEvent = new CustomLobbyEvent ();
		// Only the event id is set; no params are added.
		lobbyEvent.type = (int)Define.CUSTOM_LOBBY_EVENT_ID.ANNIV4;
		
		Utility.AppendValue(packet, lobbyEvent);
		
		ClientManager.SendPacket(packet, true);
	}
	
	public void OnCloseEntryPopup()
	{
		_entryPopup.SetActive (false);
	}
	
	public void OnClose()
	{
		Utility.SetActive(this, false);
	}
	
	public override bool OnBack()
	{
		// Closes the inner popup before the panel; returns false only when neither is open.
		if (Utility.IsActive (_entryPopup)) 
		{
			OnCloseEntryPopup ();
			return true;
		}
		
		if(false == isOpen)
		{
			return false;
		}
		
		OnClose();
		return true;
	}
}
