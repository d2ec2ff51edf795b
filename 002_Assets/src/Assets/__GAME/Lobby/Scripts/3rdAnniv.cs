/*
 * Drives an event panel where the player spends a ticket item, looked up by TICKET_ID, to enter
 * one of seven sets. Enabling the panel shows the held ticket count, resets every cell to zero and
 * sends a count request; Refresh then fills the ticket label and the cells from a flat list of
 * integers. A cell opens the entry popup through OpenEntryPopup, and OnEntry checks the typed
 * amount against held tickets before EntryTo sends it and the popup closes. _curEntryType and
 * _curCount carry the chosen set and amount from the popup to OnEntry.
 */
using UnityEngine;
using System.Collections.Generic;
using sylefen;


public class Panel_3rdAnniv : PopupPanel
{
	/// <summary>
	/// Each value's integer is used both as the suffix of the set's sprite name and as the set
	/// number sent with an entry.
	/// </summary>
	public enum SetType
	{
		NAMDONGJIN = 0,
		LEEYURI = 1,
		KIMJUNHO = 2,
		JUNGYESEUL = 3,
		KONARAE = 4,
		JEONGDONGSEOK = 5,
		KWAKJUNHYUNG = 6
	};
	private const int TICKET_ID = 5016;
	private SetType _curEntryType;
	private int _curCount;

	[SerializeField]
	private UILabel		_myTicketCount;
	[SerializeField]
	private Cell_3rdAnniv[] _cells;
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

		// A missing ticket item counts as zero.
		int count = GameManager.Get().myPlayer.getItem (TICKET_ID) == null ? 0 : GameManager.Get().myPlayer.getItem (TICKET_ID).count;  
		_myTicketCount.text = string.Format (LocalizerUtility.Localized ("Anniv3rd_MyTicketCount"), count);

		for(int i = 0; i < _cells.Length; i++)
		{
			// Cells show zero until Refresh supplies counts.
			_cells[i].Init (this, 0, 0);
		}

		RequestEventCount ();
	}

	public void Refresh(List<int> param)
	{
		// 참가코인, 응모자수1, 응모자수2, ..., 응모자수7, 당첨자수1, 당첨자수2, ..., 당첨자수7 = 15				
		_myTicketCount.text = string.Format (LocalizerUtility.Localized ("Anniv3rd_MyTicketCount"), param[0]);

		for(int i = 0; i < _cells.Length; i++)
		{
			// Cell i gets param[i + 1] and param[i + 8]; for i = 2 that is param[3] and param[10].
			// The list must hold at least _cells.Length + 8 entries, 15 for seven cells, or
			// indexing throws.
			_cells[i].Init (this, param[i + 1], param[i + 1 + 7]);
		}
	}

	/// <summary>
	/// 응모하기 팝업 열기
	/// </summary>
	public void OpenEntryPopup(SetType type, string totalCount, string myCount)
	{
		_entryPopup.SetActive (true);
		_curEntryType = type;
		_setImage.spriteName = "3y_Event_Character_Set_" + (int)type;
		_popupTotalCount.text = totalCount;
		_popupMyCount.text = myCount;
		// The amount is reset on every opening, so a value typed for a previous set is not carried
		// over.
		_curCount = 0;
		_input.value = _entryLabel.text = "0";
	}

	/// <summary>
	/// 입력칸에 숫자 외 글자가 입력되어 있는지 검사
	/// </summary>
	public void CheckInputValid()
	{
		// _curCount is zeroed first, so a failed parse leaves it at 0 and OnEntry rejects it. Text
		// that parses, negatives included, is kept as is; text that is not a number or overflows
		// int resets the field and label to "0".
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
		// Zero and negative amounts are refused before the ticket check.
		if (_curCount <= 0) 
		{
			Singleton<PopupManager>.Get().ShowOneBtnAlert (LocalizerUtility.Localized ("Anniv3rd_InvalidCount"));
			return;
		}
		// The held count comes from the player's item, not from the count last passed to Refresh.
		TItem ticket = GameManager.Get().myPlayer.getItem (TICKET_ID);
		int ticketCount = ticket == null ? 0 : ticket.count;
		if (_curCount > ticketCount) 
		{
			Singleton<PopupManager>.Get ().ShowOneBtnAlert (
				string.Format (LocalizerUtility.Localized ("Anniv3rd_CurTicketCountIs"),
				              ticketCount));
			return;
		}

		EntryTo ((int)_curEntryType, _curCount);
		// The popup closes right after the packet is sent; nothing here waits for a reply or
		// updates the counts.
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
		lobbyEvent.type = (int)Define.CUSTOM_LOBBY_EVENT_ID.ANNIV3RD;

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
		lobbyEvent.type = (int)Define.CUSTOM_LOBBY_EVENT_ID.ANNIV3RD;
		
		// Same event id as EntryTo, but no params are added.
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
		// Back first closes the entry popup if it is showing, then the panel itself; it returns
		// false only when the popup is hidden and the panel is not open.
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
