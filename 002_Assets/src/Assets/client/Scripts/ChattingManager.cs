/*
 * Runs chat for both the lobby and the in-game screens. It sends SAY packets, keeps a shared
 * history of received chat lines, and renders that history into a one-line label or a table,
 * depending on the current UIType. A per-type listening mask filters every rendering path: the
 * table, the one-line label and the keyboard-chat mirror. The component registers itself as the
 * singleton and as an event listener in Awake and unregisters in OnDestroy. Each mode or size
 * change reroutes through RefreshOneLineUI or the RefreshDefaultUI coroutine, so the visible root
 * and the rendered history stay in step with _uiType.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using sylefen;

public class ChattingManager : MonoBehaviour, EventListener {

    #region Singleton
    private static ChattingManager _singleton = null;

    public static ChattingManager Get() {
        return _singleton;
    }
    #endregion

    /// <summary>
    /// Count is not a real channel; it sizes the listening mask and the keyboard table, and
    /// IsListening and SetListen treat it as out of range.
    /// </summary>
    public enum Type {
        Room,
        Team,    
		Clan,        
		Megaphone,   
		System,
        Whisper,
        Count,
    }

	/// <summary>
	/// Ordered from smallest to largest layout; ToBiggerUI and ToSmallerUI step through it with ++
	/// and --, so the order matters.
	/// </summary>
	public enum UIType {
		OneLine,
		Default0,
		Default1,
		Default2,
	}

    public const int MAX_CHAT_COUNT_MIN = 13;
    public const int MAX_CHAT_COUNT_DEFAULT = 30;
    /// <summary>
    /// History capacity used by InitializeSize and AddChat: 13 when the game manager asks for a
    /// minimal history, otherwise 30; it can change at runtime and is re-applied on the next
    /// default-UI refresh.
    /// </summary>
    public int MAX_CHAT_COUNT
    {
        get
        {
            if(GameManager.Get() != null && GameManager.Get().ChatWindowHistoryMinimum)
            {
                return MAX_CHAT_COUNT_MIN;
            }

            return MAX_CHAT_COUNT_DEFAULT;
        }
    }

    public static string GetTypeText(Type type) {
        switch (type) {
        case Type.Room: return LocalizerUtility.Localized("Chatting_Room");
        case Type.Team: return LocalizerUtility.Localized("Chatting_Team");
        case Type.Clan: return LocalizerUtility.Localized("Chatting_Clan");
        case Type.Megaphone: return LocalizerUtility.Localized("Chatting_Megaphone");
        case Type.Whisper: return LocalizerUtility.Localized("Chatting_Whisper");
        }

        return string.Empty;
    }

    public Panel_IngameChat_Default ingameChatDefault { get { return _ingameChatDefault; } }

    [SerializeField] ChattingModeSelector _modeSelector;

    [SerializeField] UIInput _input;
	[SerializeField] UIInput _inputOneLine;
    [SerializeField] UIInput _inputWhisper;
    [SerializeField] UIInput _inputWhisperNick;
    [SerializeField] UIScrollView _scrollView;
	[SerializeField] UIChatTable _table;
    [SerializeField] GameObject _prefab;
	[SerializeField] UILabel _lastChat;
    [SerializeField] bool _isLobby;
    
	[SerializeField] GameObject _oneLineUI;
	[SerializeField] GameObject _defaultUI;

    [SerializeField] Panel_MegaphoneAlert _megaphoneWarnAlert;
	[SerializeField] Panel_IngameChat_Small _ingameChatSmall;
	[SerializeField] Panel_IngameChat_Default _ingameChatDefault;

    [SerializeField] GameObject _chatObjectForTest;
    [SerializeField] InputField _inputForTest;
	[SerializeField] GameObject _keyboardChatGameObj;
	[SerializeField] UIChatTable _keyboardChatTable;

	/// <summary>
	/// Indexed by (int)Type; every entry starts false until InitListen turns all six channels on.
	/// </summary>
	private bool[] _isListening = new bool[(int)Type.Count];
    private Type _chattingMode = Type.Count;
    private UIType _uiType;

    private bool _duringChattingForTest;
    private bool _duringKeyboardChat;

    /// <summary>
    /// The history is owned by GameManager rather than this component, so it lives on across scenes
    /// and chat UI instances.
    /// </summary>
    private FixedSizeList<ChatObject> chatList
    {
        get { return GameManager.Get().chatObjects; }
    }

    private bool disableRoomChatting
    {
        get { return GameManager.Get() != null && GameManager.Get().room != null && GameManager.Get().room.disableRoomChatting; }
    }

    private bool disableTeamChatting
    {
        get { return GameManager.Get().room != null && GameManager.Get().room.disableTeamChatting; }
    }

    private bool disableWhisperChatting
    {
        get { return false; }
    }

    private bool isStarted
    {
        get { return Scene_Game.Get() != null && Scene_Game.Get().room != null && Scene_Game.Get().room.isStarted; }
    }

    public Type chattingMode { get { return _chattingMode; } }

    /// <summary>
    /// The lobby always types into _input; in game, the one-line layout has its own input field.
    /// </summary>
    public UIInput input
    {
        get
        {
            if (_isLobby == true)
                return _input;

			return _uiType == UIType.OneLine ? _inputOneLine : _input;
        }
    }

	/// <summary>
	/// In game, the table and scroll view belong to the default panel rather than to serialized
	/// fields here.
	/// </summary>
	UIChatTable table
    {
        get { return _isLobby == true ? _table : _ingameChatDefault.table; }
    }

    UIScrollView scrollView
    {
        get { return _isLobby == true ? _scrollView : _ingameChatDefault.scrollView; }
    }

    /// <summary>
    /// The next four fields hold state that SendWhisper reads to throttle fast or repeated
    /// messages.
    /// </summary>
    private String _beforeMessage;
    private bool _isSameMessage;
    private float _delayByChatTime;
    private float _delayBySameMessage;

    private bool isKeyboardChatEnabled
    {
        get { return (_isLobby == false); }
    }

	private bool isInitListen;

    /// <summary>
    /// Registers with both the client and game managers; OnDestroy removes the same registrations
    /// and clears the singleton.
    /// </summary>
    public void Awake () {
        _singleton = this;

        ClientManager.Get().AddListener(this);
        GameManager.Get().addListener(this);

		if (_input != null)
        {
			_input.defaultText = LocalizerUtility.Localized("Chatting_MaxText");
            // Keyboard-chat hooks are only attached outside the lobby.
            if (isKeyboardChatEnabled == true)
            {
                _input.onSelect.Add(new EventDelegate(OnSelectInput));
                _input.onDeselect.Add(new EventDelegate(OnDeselectInput));
            }
        }
		if (_inputOneLine != null)
        {
			_inputOneLine.defaultText = LocalizerUtility.Localized("Chatting_MaxText");
            if(isKeyboardChatEnabled == true)
            {
                _inputOneLine.onSelect.Add(new EventDelegate(OnSelectInput));
                _inputOneLine.onDeselect.Add(new EventDelegate(OnDeselectInput));
            }
        }
		if (_keyboardChatTable != null)
		{
			_keyboardChatTable.SetSize ((int)Type.Count);
		}

		// The lobby starts in the one-line layout; in game, the chat starts at the smallest
		// default layout, built through the coroutine.
		if (_isLobby == true) {
			_uiType = UIType.OneLine;
			InitializeLobby ();
			RefreshOneLineUI();
		}
		else
		{
			_uiType = UIType.Default0;
			StartCoroutine (RefreshDefaultUI ());
		}


		if (isInitListen == false) {
			InitListen ();
		}

        InitChatForWindow();
	}

	void OnDestroy()
	{
		ClientManager.Get().RemoveListener(this);
		GameManager.Get().removeListener(this);
		_singleton = null;
	}

	/// <summary>
	/// Turns every channel on without refreshing, because the layout refresh started in Awake
	/// rebuilds the view itself.
	/// </summary>
	void InitListen(){
		SetListen(Type.Room, true, false);
		SetListen(Type.Team, true, false);
		SetListen(Type.Clan, true, false);
		SetListen(Type.Megaphone, true, false);
		SetListen(Type.System, true, false);
        SetListen(Type.Whisper, true, false);

		isInitListen = true;
	}

	void InitializeLobby() {
		_modeSelector.SetAvailableMode (
			new ChattingManager.Type[]{
				Type.Clan, Type.Megaphone, Type.Whisper 
		});

		// Clan members start on mode button index 2, everyone else on index 0.
		if (GameManager.Get ().myPlayer != null && GameManager.Get ().myPlayer.hasClan == true) {
			_modeSelector.SelectModeButton (2);
		}
		else {
			_modeSelector.SelectModeButton (0);
		}		
    }

	/// <summary>
	/// Resizes the shared history when its limit differs from MAX_CHAT_COUNT, keeping only the
	/// newest entries. Example: 30 entries shrunk to 13 gives sIndex 17, so entries 17 through 29
	/// are copied.
	/// </summary>
	void InitializeSize()
	{
		if (GameManager.Get().chatObjects.limit != MAX_CHAT_COUNT)
        {
            FixedSizeList<ChatObject> newList = new FixedSizeList<ChatObject>(MAX_CHAT_COUNT);
            FixedSizeList<ChatObject> oldList = GameManager.Get().chatObjects;

            int sIndex = oldList.Count > MAX_CHAT_COUNT ? (oldList.Count - MAX_CHAT_COUNT) : 0;
            for (int i = sIndex; i < oldList.Count; i++)
            {
                ChatObject obj = oldList[i];
                newList.Add(obj);
            }

            oldList.Clear();
            GameManager.Get().chatObjects = newList;
        }

		table.SetSize(MAX_CHAT_COUNT);
	}

	/// <summary>
	/// halfAlpha only changes alpha to 0.5; RGB channels are given as 0–255 values divided by 255.
	/// </summary>
	public static Color GetChatColor( Type type, bool halfAlpha = false) {
		switch (type) {
		case Type.Room: return halfAlpha == true ? new Color(1.0f, 1.0f, 1.0f, 0.5f) : Color.white;
		case Type.Team: return new Color(153.0f / 255.0f, 217.0f / 255.0f, 234.0f / 255.0f, halfAlpha == true ? 0.5f : 1.0f);
		case Type.Clan: return new Color(244.0f / 255.0f, 116.0f / 255.0f, 209.0f / 255.0f, halfAlpha == true ? 0.5f : 1.0f);
		case Type.Megaphone: return new Color(245.0f / 255.0f, 132.0f / 255.0f, 0.0f / 255.0f, halfAlpha == true ? 0.5f : 1.0f);
		case Type.System: return new Color(255.0f / 255.0f, 254.0f / 255.0f, 0.0f / 255.0f, halfAlpha == true ? 0.5f : 1.0f);
        case Type.Whisper: return new Color(255.0f / 255.0f, 245.0f / 255.0f, 0.0f / 255.0f, halfAlpha == true ? 0.5f : 1.0f);
        }

		return Color.white;
	}

	/// <summary>
	/// Whitespace-only text is dropped. The text passes through the bad-word filter, and targetName
	/// is only set when it is non-empty.
	/// </summary>
	public void SendChat( string text, Type type, string targetName = "") {
        text = text.Trim();

        if (text.Length == 0) {
			return;
		}

        Packet packet = new Packet();
        packet.type = Packet.Type.SAY;
		Say say = new Say();
		say.text = BadWordFilter.filterString(text);
        say.type = (int)type;
        say.playerID = GameManager.Get().myPlayer.id;
		if(Utility.IsNullOrEmpty(targetName) == false){
			say.targetName = targetName;
		}

		Utility.AppendValue (packet, say);
        ClientManager.SendPacket(packet);

        // Sending on a muted channel unmutes it and rebuilds the current layout.
        if (IsListening(type) == false) {
            SetListen(type, true, false);

			if (_uiType == UIType.OneLine) {
				RefreshOneLineUI ();
			}
			else {
				StartCoroutine (RefreshDefaultUI ());               
			}
        }
	}

    /// <summary>
    /// Refuses to send during a 3-second penalty window after either throttle fires. Example:
    /// whispers at t=0, 0.5, 1.0 and 1.5 fill the four-slot time list with 1.5 − 0 &lt; 2, so a
    /// notice is posted and _delayByChatTime becomes 1.5; further whispers are refused until t=4.5.
    /// </summary>
    public void SendWhisper(string targetName, string text)
    {
        if (Time.time - _delayByChatTime < 3f)
        {
            AddChat(new ChatObject(LocalizerUtility.Localized("Chatting_Delay_By_Time"), GetChatColor(Type.System), Type.System, string.Empty));
            return;
        }
        if (Time.time - _delayBySameMessage < 3f)
        {
            AddChat(new ChatObject(LocalizerUtility.Localized("Chatting_Delay_By_Same_Message"), GetChatColor(Type.System), Type.System, string.Empty));
            return;
        }

        SendChat(text, Type.Whisper, targetName);

        _chatTimeList.Add(Time.time);
        if (_chatTimeList.Count == _chatTimeList.limit &&
           _chatTimeList[_chatTimeList.Count - 1] - _chatTimeList[0] < 2f)
        {
            AddChat(new ChatObject(LocalizerUtility.Localized("Chatting_Delay_By_Time"), GetChatColor(Type.System), Type.System, string.Empty));
            _delayByChatTime = Time.time;
        }

        // The first repeat of the previous text only sets the flag. A second consecutive repeat
        // checks whether the oldest three recorded times span under 2 seconds, starts the
        // same-message penalty if so, and clears the flag either way.
        if (_isSameMessage == false)
        {
            _isSameMessage = _beforeMessage == text;
        }
        else
        {
            if (_beforeMessage == text)
            {
                if (_chatTimeList[2] - _chatTimeList[0] < 2f)
                {
                    AddChat(new ChatObject(LocalizerUtility.Localized("Chatting_Delay_By_Same_Message"), GetChatColor(Type.System), Type.System, string.Empty));
                    _delayBySameMessage = Time.time;
                }

                _isSameMessage = false;
            }
        }

        _beforeMessage = text;
    }

	/// <summary>
	/// Holds the send times of up to four recent whispers.
	/// </summary>
	FixedSizeList<float> _chatTimeList = new FixedSizeList<float>(4);

    /// <summary>
    /// Whisper mode hides the normal input and shows the message and nickname fields. Megaphone
    /// mode disables the input collider when the player's cashMoney is below the megaphone price,
    /// so the field can't be focused.
    /// </summary>
    public void SetChattingMode(Type type) {
		_chattingMode = type;
		Utility.SetActive( input, type != Type.Whisper );
		Utility.SetActive( _inputWhisper, type == Type.Whisper );
		Utility.SetActive( _inputWhisperNick, type == Type.Whisper );

		input.GetComponent<BoxCollider>().enabled = true;

		if (type == Type.Megaphone) {
            if (GameManager.Get().myPlayer.tplayer.@private.cashMoney < GameData.Get().megaPhonePrice)
            {
                input.defaultText = LocalizerUtility.Localized("Chatting_Megaphone_NeedGas");
                input.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                input.defaultText = string.Format(LocalizerUtility.Localized("Chatting_Megaphone_Cost_New"), GameData.Get().megaPhonePrice);
            }
		}

		else if ( type == Type.Whisper ) {
            _inputWhisper.defaultText = LocalizerUtility.Localized("Chatting_MaxText");
            _inputWhisperNick.defaultText = LocalizerUtility.Localized("Chat_NickName");
        }
		else {
			input.defaultText = LocalizerUtility.Localized("Chatting_MaxText");
		}
    }

	/// <summary>
	/// Out-of-range types such as Count are never listened to. In the PLAZA room mode, System lines
	/// also need PlazaJoinMessageEnabled.
	/// </summary>
	public bool IsListening( Type type ) {
        int typeIndex=(int)type;
        if(typeIndex>=_isListening.Length)
        {
            return false;
        }

        if (type == Type.System) {
            if(Scene_Game.Get() != null &&
               Scene_Game.Get().room != null &&
               Scene_Game.Get().room.mode == sylefen.MODE.PLAZA) {
                return _isListening [typeIndex] && GameManager.Get ().PlazaJoinMessageEnabled;
            }
        }

        return _isListening [typeIndex];
	}

    /// <summary>
    /// Pass refresh false when the caller rebuilds the view itself, as InitListen and SendChat do.
    /// </summary>
    public void SetListen(Type type, bool set, bool refresh = true) {
        int typeIndex = (int)type;
        if (typeIndex >= _isListening.Length)
        {
            return;
        }

        _isListening[typeIndex] = set;

		if (refresh == true) {
            if (_uiType == UIType.OneLine) {
				RefreshOneLineText();
			}
			else {
				RefreshTable( true );
            }
        }
    }

    /// <summary>
    /// Both the message and the nickname must be non-empty. Newlines are stripped from the label
    /// and the text is cut through Utility.ZHSubstring with 60 before sending; the field is then
    /// cleared.
    /// </summary>
    public void OnSubmitWhisper()
    {
        if (Utility.IsNullOrEmpty(_inputWhisper.value) == true ||
            Utility.IsNullOrEmpty(_inputWhisperNick.value) == true)
        {
            return;
        }

        _inputWhisper.label.text = _inputWhisper.label.text.Replace("\n", string.Empty);
        SendWhisper(_inputWhisperNick.label.text, Utility.ZHSubstring(_inputWhisper.label.text, 60));
        _inputWhisper.value = null;
    }

    public void OnSubmitChatting() {
		if (input == null) {
			return;
		}

	    if (Utility.IsNullOrEmpty(input.value) == true) {
		    return;
	    }

		if (chattingMode == Type.Megaphone) {
			MegaphoneChat();
		}
		else {
            SendChatAndClear();
		}
	}

	/// <summary>
	/// Reads stored ticks from PlayerPrefs and adds one day. If that moment is already past and an
	/// alert panel exists, the alert is shown instead of sending. With no stored value, the default
	/// "0" gives 2 January of year 1, so the alert shows.
	/// </summary>
	void MegaphoneChat() {
		long cooltime;
		long.TryParse( PlayerPrefs.GetString("MEGAPHONE_ALERT_COOLTIME", "0"), out cooltime );
		DateTime prevDateTime = new DateTime(cooltime).AddDays(1);
		DateTime currentDateTime = DateTime.UtcNow;

		if(prevDateTime < currentDateTime && null != _megaphoneWarnAlert ) {
			_megaphoneWarnAlert.Show();
			return;
		}

        SendChatAndClear();
	}

    public void SendChatAndClear()
    {
		input.label.text = input.label.text.Replace("\n", string.Empty);
        SendChat(Utility.ZHSubstring(input.label.text, 60), chattingMode);
        input.value = null;
    }

	/// <summary>
	/// Rebuilds from the shared history through AddChatToTable with per-row scroll resets off, then
	/// resets the scroll once at the end.
	/// </summary>
	public void RefreshTable(bool removeAll) {
		if (removeAll == true) {
			RemoveTable ();
        }

	    for (int i=0; i<chatList.Count; i++) {
            AddChatToTable(chatList[i], false);
        }

        scrollView.ResetPosition();
    }

    void RemoveTable(){
		table.Clear ();
    }

    /// <summary>
    /// Muted channels are skipped here, so the table only ever holds listened lines.
    /// </summary>
    void AddChatToTable( ChatObject obj, bool resetView = true )
    {
		if (IsListening (obj.type) == false) {
            return;
        }

		table.Add (ChatObjectToString (obj), obj.Name, obj.type);

		if (resetView == true) {
            scrollView.ResetPosition();
        }
    }

	/// <summary>
	/// The largest layout is Default1 in the lobby and Default2 in game. An inactive object is
	/// skipped because Unity cannot start a coroutine on it.
	/// </summary>
	public void ToBiggerUI(){
		if (_isLobby == true && _uiType == UIType.Default1) {
			return;
		}

		if (_isLobby == false && _uiType == UIType.Default2) {
			return;
		}

		if (Utility.IsActive (gameObject) == false) {
			return;
		}

		_uiType++;
		StartCoroutine (RefreshDefaultUI ());
	}

	public void ToSmallerUI(){
		if (_uiType == UIType.OneLine) {
			return;
		}

		if (Utility.IsActive (gameObject) == false) {
			return;
		}

		_uiType--;

		if (_uiType == UIType.OneLine) {
			RefreshOneLineUI ();
		} else {
			StartCoroutine (RefreshDefaultUI ());
		}
	}

	public void SetOneLineUI(){
		if ( _uiType == UIType.OneLine ) {
			return;
		}

		_uiType = UIType.OneLine;
		RefreshOneLineUI ();
	}

	void RefreshOneLineUI(){
		_oneLineUI.SetActive (true);
		_defaultUI.SetActive (false);

		if (_ingameChatSmall !=  null) {
			_ingameChatSmall.RefreshUI();
		}
		RefreshOneLineText ();
	}

	/// <summary>
	/// Scans from newest to oldest and shows the most recent line on a listened channel, or an
	/// empty string when there is none.
	/// </summary>
	void RefreshOneLineText(){
		string str = string.Empty;
		if (chatList.Count > 0) {
			for (int i = chatList.Count - 1; i >= 0; i--) {
				ChatObject obj = chatList [i];
				if (IsListening (obj.type) == true) {
					str = ChatObjectToString (obj);
					break;
				}
			}
		}

		_lastChat.text = str;
	}

	/// <summary>
	/// Resizes the history, swaps to the default root and refreshes the panel, then waits until the
	/// end of the frame before rebuilding the table.
	/// </summary>
	IEnumerator RefreshDefaultUI () {
        InitializeSize();

		_oneLineUI.SetActive (false);
		_defaultUI.SetActive (true);

        if(_ingameChatDefault != null)
		{
			_ingameChatDefault.RefreshUI(_uiType);
		}

		yield return new WaitForEndOfFrame ();
		RefreshTable (true);
	}

	/// <summary>
	/// PLAYER_UPDATED replaces the local player's data and re-checks megaphone affordability
	/// exactly as SetChattingMode does. ROOM_STATE_CHANGED rebuilds the current layout.
	/// </summary>
	public void handleEvent(GameEvent e){
		if (e.type == GameEventType.SOCKET_GOT_PACKET) {
			Packet p = e.args [0] as Packet;
            if (p.type == Packet.Type.SAY)
            {

            }
            else if (p.type == Packet.Type.PLAYER_UPDATED)
            {
				PlayerUpdated msg = Utility.GetExtensible<PlayerUpdated>( p );
				GameManager.Get().myPlayer.tplayer = msg.player;

				if (input == null) {
					return;
				}
				input.GetComponent<BoxCollider>().enabled = true;
				if (_chattingMode == Type.Megaphone) {
                    if (GameManager.Get().myPlayer.tplayer.@private.cashMoney < GameData.Get().megaPhonePrice) {
						input.defaultText = LocalizerUtility.Localized("Chatting_Megaphone_NeedGas");
						input.GetComponent<BoxCollider>().enabled = false;
					}
					else {
                        input.defaultText = string.Format(LocalizerUtility.Localized("Chatting_Megaphone_Cost_New"), GameData.Get().megaPhonePrice);
					}
				}
			}
		}

		else if ( e.type == GameEventType.ROOM_STATE_CHANGED ){
			RefreshGameStarted();
        }
	}

	/// <summary>
	/// Appends to the shared history. In the default layouts the oldest entry is also dropped once
	/// the count exceeds MAX_CHAT_COUNT. Either way, the line is mirrored to the keyboard table
	/// while keyboard chat is active.
	/// </summary>
	public void AddChat( ChatObject obj ) {
		chatList.Add (obj);

		if (_uiType == UIType.OneLine) {
			if (_duringKeyboardChat == true)
			{
				AddChatToKeyboardTable(obj);
			}
			RefreshOneLineText();
		}
		else {
            if (chatList.Count > MAX_CHAT_COUNT) {
			    chatList.Remove(chatList[0]); 
			}
			if (_duringKeyboardChat == true)
			{
				AddChatToKeyboardTable(obj);
			}
			AddChatToTable( obj );
		}
	}

    /// <summary>
    /// System lines are never stored. The report list is capped at 30 by removing its first entry.
    /// </summary>
    public void AddReportChat(ReportChat obj)
    {
        if (obj.type != Type.System)
        {
            GameManager.Get().reportChatObjects.Add(obj);
        }

        if (GameManager.Get().reportChatObjects.Count > MAX_CHAT_COUNT_DEFAULT)
        {
            GameManager.Get().reportChatObjects.RemoveAt(0);
        }
    }

    public void AddChat( string text, Color color, Type type = Type.System) {
		ChatObject obj = new ChatObject ( text, color, type, string.Empty );
		AddChat (obj);
	}

	/// <summary>
	/// Prefixes the text with its color's hex in square brackets, the color markup NGUI labels
	/// read.
	/// </summary>
	string ChatObjectToString( ChatObject obj ) {
		return string.Format( "[{0}]{1}", Utility.ColorToHex(obj.Color), Utility.CloseNGUISymbols(obj.Text) );
	}

	/// <summary>
	/// Posts the player's remaining cashMoney, or the need-more message, as a System line.
	/// </summary>
	public void CheckLeftGas() {
        int leftGas = GameManager.Get().myPlayer.tplayer.@private.cashMoney;
		string text = string.Empty;
        if (leftGas < GameData.Get().megaPhonePrice) {
            text = LocalizerUtility.Localized("Chatting_Megaphone_NeedGas");
		}
		else {
			text = String.Format( LocalizerUtility.Localized("Chatting_Megaphone_LeftGas"), leftGas );
		}
		AddChat (text, GetChatColor (Type.System), Type.System);
	}

	/// <summary>
	/// Skipped while inactive, since the coroutine path cannot start on an inactive object.
	/// </summary>
	public void RefreshGameStarted() {
		if (gameObject.activeSelf == false) {
			return;
		}
		if (_uiType == UIType.OneLine) {
			RefreshOneLineUI ();
		}
		else {
			StartCoroutine (RefreshDefaultUI ());
		}
	}

	public void RefreshDisableRoom () {
		if (_ingameChatDefault != null) {
			_ingameChatDefault.RefreshUI(_uiType);
		} 
	}
    
	/// <summary>
	/// Only in game with KeyboardChat on: mirrors the listened history into the keyboard table and
	/// hides the screenshot button. If the red panel is closed, it opens it and records that in
	/// _isPlayerPanelOpened.
	/// </summary>
	private void OnSelectInput()
    {
        if (_isLobby == true)
        {
            return;
        }
        
        if (GameManager.Get().KeyboardChat == false)
        {
            return;
        }

		_duringKeyboardChat = true;   
		_keyboardChatGameObj.SetActive (true);
		ClearKeyboardChatting ();
		InitializeKeyboardChatting ();

        if(Scene_Game.Get().redPanelToggle == false)
        {
            _isPlayerPanelOpened = true;
            Scene_Game.Get().ToggleRedPanel(true);
        }
        Scene_Game.Get().ShowScreenshotButton(false);
    }

    bool _isPlayerPanelOpened = false;
	/// <summary>
	/// Undoes OnSelectInput only when keyboard chat is active, clearing and hiding the keyboard
	/// table. ToggleRedPanel is called only if OnSelectInput opened the panel.
	/// </summary>
	private void OnDeselectInput()
	{
        if (_isLobby == true)
        {
            return;
        }

	    if (GameManager.Get().KeyboardChat == false)
	    {
		    return;
	    }

		if (_duringKeyboardChat == false)
		{
			return;
		}

		_duringKeyboardChat = false;		
		ClearKeyboardChatting ();

		if (_keyboardChatGameObj != null) {
			_keyboardChatGameObj.SetActive (false);
		}

        if(_isPlayerPanelOpened == true)
        {
            _isPlayerPanelOpened = false;
            Scene_Game.Get().ToggleRedPanel(true);
        }
        Scene_Game.Get().ShowScreenshotButton(true);
    }

    /// <summary>
    /// Disabling the object ends any keyboard-chat session so the panel and screenshot button are
    /// restored.
    /// </summary>
    private void OnDisable()
    {
        OnDeselectInput();
    }

	private void AddChatToKeyboardTable(ChatObject obj)
	{
		if (IsListening (obj.type) == false)
		{
			return;
		}

		_keyboardChatTable.Add(ChatObjectToString(obj), obj.Name, obj.type);
	}

	private void ClearKeyboardChatting()
	{
		if (_keyboardChatTable != null) {
			_keyboardChatTable.Clear ();   
		}
	}

	private void InitializeKeyboardChatting()
	{
		for (int i=0; i<chatList.Count; i++) {
			ChatObject obj = chatList [i];
			AddChatToKeyboardTable (obj);
		}
	}

    /// <summary>
    /// The test chat object is hidden at startup; the three window handlers below do nothing beyond
    /// their null check.
    /// </summary>
    private void InitChatForWindow()
    {
        if (_chatObjectForTest == null)
        {
            return;
        }

        _chatObjectForTest.SetActive(false);
    }

    public void OnClickChatForWindow()
    {
        if (_chatObjectForTest == null)
        {
            return;
        }
    }

    public void OnChatChangedForWindow()
    {
        if (_chatObjectForTest == null)
        {
            return;
        }
    }

    public void OnChatEndEditForWindow()
    {
        if (_chatObjectForTest == null)
        {
            return;
        }
    }
}
