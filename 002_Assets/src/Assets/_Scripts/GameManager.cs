/*
 * Holds one process-wide GameManager that keeps client settings, server-sent feature flags, login
 * state, popup bookkeeping and several locally saved queues in one place. Local settings are read
 * from PlayerPrefs once, in the private constructor, and each setter writes its value back. Server
 * flags start at fixed defaults and are overwritten from the login key-value list in
 * handleLogined, which also builds the player and channel objects that later queries such as
 * IsEventJoined and IsPlayableMode read. Emblem, purchase-gift and Onestore cash queues are kept
 * as '/'-joined strings in PlayerPrefs and are rebuilt into lists before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using sylefen;
using TapjoyUnity;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager : EventDispatcher
{
	/// <summary>
	/// Converts the currently pressed direction key into a unit vector for movement input.
	/// </summary>
	public class Controller
	{
		/// <summary>
		/// -1 means no key is held; 0 to 3 pick left, down, right and up, as GetDirection maps
		/// them.
		/// </summary>
		public int clickingKey = -1;
		
		public Controller()
		{
			
		}
		
		/// <summary>
		/// Any value outside 0 to 3, including -1, yields Vector2.zero, so an unknown key never
		/// moves the player.
		/// </summary>
		public UnityEngine.Vector2 GetDirection()
		{
			switch (clickingKey)
			{
			case -1:
				return UnityEngine.Vector2.zero;
			case 0: //left
				return UnityEngine.Vector2.left;
			case 1: //down
				return UnityEngine.Vector2.down;
			case 2: //right
				return UnityEngine.Vector2.right;
			case 3: //up
				return UnityEngine.Vector2.up;
			default:
				return UnityEngine.Vector2.zero;
			}
		}
	}

	/// <summary>
	/// Client-wide session fields, assigned from outside this class.
	/// </summary>
	public bool useGameServer = false;
	public string gameToken = string.Empty;
	public long roomID = -1;
	public Controller controller = new Controller();
	public PublicJoinPanel.CategoryInfo RecentMode = null;
	public Room room = null;
	
	/// <summary>
	/// Created during type initialization, so the constructor's PlayerPrefs reads run the first
	/// time the GameManager type is used.
	/// </summary>
	private static readonly GameManager _singleton = new GameManager();
	
	
	public sylefen.TGameOptions gameOptions = new sylefen.TGameOptions();
	
	/// <summary>
	/// Read through BJModeLevel1 to BJModeLevel3 as cumulative thresholds and set only by
	/// SetBJMode.
	/// </summary>
	private int _bjModeLevel = 0;
	

	/// <summary>
	/// Field initializers run before this body, so the defaults declared further down are
	/// overwritten here by the saved values.
	/// </summary>
	private GameManager() {
		// A one-shot cutscene value takes priority over the normal BGM key. -1 means none is
		// pending; any other value is used once and then reset to -1, so on the next launch the
		// regular "BGM" key applies again.
		int singleBgm = UnityEngine.PlayerPrefs.GetInt("BGM_ONOFF_SAVE_FOR_CUTSCENE", -1);
		if(singleBgm == -1) {
			_bgmEnabled = UnityEngine.PlayerPrefs.GetInt ("BGM", 1) == 1;
		} else {
			_bgmEnabled = singleBgm == -1 ? false : singleBgm == 1;
			UnityEngine.PlayerPrefs.SetInt("BGM_ONOFF_SAVE_FOR_CUTSCENE", -1);
			UnityEngine.PlayerPrefs.Save();
		}

		// Same one-shot pattern as BGM on/off: a pending cutscene volume other than -1 replaces
		// the saved volume for this launch and is then reset.
		float singleBgmVolume = UnityEngine.PlayerPrefs.GetFloat("BGM_VOLUME_SAVE_FOR_CUTSCENE", -1.0f);
		if(singleBgmVolume == -1.0f) {
			_bgmVolume = UnityEngine.PlayerPrefs.GetFloat("BGM_VOLUME", 1.0f);
		} else {
			_bgmVolume = singleBgmVolume;
			UnityEngine.PlayerPrefs.SetFloat("BGM_VOLUME_SAVE_FOR_CUTSCENE", -1.0f);
			UnityEngine.PlayerPrefs.Save();
		}

		// Rebuilds RecentMode from RECENT_MODE and RECENT_MAP before any caller can read it.
		MakeRecentMode();

		_fxEnabled = UnityEngine.PlayerPrefs.GetInt ("FX", 1) == 1;
		_fxVolume = UnityEngine.PlayerPrefs.GetFloat ("FX_VOLUME", 1.0f);
		
		_inviteRoomEnabled = UnityEngine.PlayerPrefs.GetInt ("INVITE_ROOM", 1) == 1;
		_friendRequestEnabled = UnityEngine.PlayerPrefs.GetInt ("FRIEND_REQUEST", 1) == 1;

		_hidePlayerListEnabled = UnityEngine.PlayerPrefs.GetInt ("HIDE_PLAYER_LIST", 1) == 1;
		_hidePlayerListAnimationEnabled = UnityEngine.PlayerPrefs.GetInt ("HIDE_PLAYER_LIST_ANIMATION", 1) == 1;
		
		_plazaEmblemShowEnabled = UnityEngine.PlayerPrefs.GetInt ("PLAZA_EMBLEM_SHOW", 1) == 1;
		_plazaJoinMessageEnabled = UnityEngine.PlayerPrefs.GetInt ("PLAZA_JOIN_MESSAGE", 1) == 1;

		// Unlike most options here, the center circle and the shadow option below default to off
		// when no key is saved.
		_controllerCenterCircleEnabled = UnityEngine.PlayerPrefs.GetInt ("CONTROLLER_CENTER_CIRCLE", 0) == 1;
		_chatWindowHistoryMinimum = UnityEngine.PlayerPrefs.GetInt("CHAT_WINDOW_HISTORY_MINIMUM", 1) == 1;

		_hideShadow = UnityEngine.PlayerPrefs.GetInt("HIDE_SHADOW", 0) == 1;

		// On first run, device memory decides the flag. Going through the HighEnd property saves
		// it, so later launches read HIGH_END instead. For example, 3072 MB gives true and 1024 MB
		// gives false; if the query throws, false is used.
		if(!UnityEngine.PlayerPrefs.HasKey("HIGH_END")) {
			try {
				int totalMemory = UnityEngine.SystemInfo.systemMemorySize;
				Utility.Log("Memory Size : " + totalMemory);
				HighEnd = totalMemory >= 2048;
			} catch(Exception e) {
				Utility.Log ("Cannot Load Device Memory Info, Log : " + e);
				HighEnd = false;
			}
		} else {
			_highEnd = UnityEngine.PlayerPrefs.GetInt("HIGH_END", 1) == 1;
		}

		// Stored as a string because the value is a long. The "-1" default parses to -1; a saved
		// string that is not numeric would make Int64.Parse throw inside the constructor.
		_lastVideoWatchedTime = Int64.Parse(UnityEngine.PlayerPrefs.GetString ("LAST_VIDEO_ADV_WATCH", "-1"));
		
		_snowEffect = UnityEngine.PlayerPrefs.GetInt ("SNOW_SNOW_NEW", 1) == 1;
		_useHitEffect = UnityEngine.PlayerPrefs.GetInt ("USE_HIT_EFFECT", 1) == 1;
		_singleModeChatOn = UnityEngine.PlayerPrefs.GetInt ("singleModeChatOn", 1) == 1;
		_keyboardChat = UnityEngine.PlayerPrefs.GetInt ("USE_KEYBOARD_CHAT", 0) == 1;
		
		// The chat buffer capacity is fixed here from the saved option: 13 entries when the
		// minimum-history option is on, 30 otherwise. Changing ChatWindowHistoryMinimum later does
		// not resize it.
		chatObjects = new FixedSizeList<ChatObject>(_chatWindowHistoryMinimum ? 13 : 30);
		reportChatObjects = new FixedSizeList<ReportChat>(30);
	}
	
	/// <summary>
	/// Returns the one instance; the private constructor means no other instance can be made.
	/// </summary>
	public static GameManager Get()
	{
		return _singleton;
	}

	public MyPlayer myPlayer{ get; set; }
	public MyPlayerUnit myPlayerUnit{ get; set; }
	public string pushToken = null;
	/// <summary>
	/// True while at least one lockScreen call has no matching unlockScreen.
	/// </summary>
	public bool isLocked
	{
		get { return !(lockCount == 0); }
	}
	/// <summary>
	/// True while at least one lockRequest call has no matching unlockRequest.
	/// </summary>
	public bool isRequestLocked
	{
		get { return !(requestLockCount == 0); }
	}

	/// <summary>
	/// Levels are cumulative: with _bjModeLevel = 2, BJModeLevel1 and BJModeLevel2 are true and
	/// BJModeLevel3 is false.
	/// </summary>
	public bool BJModeLevel1
	{
		get { return _bjModeLevel >= 1; }
	}

	public bool BJModeLevel2
	{
		get { return _bjModeLevel >= 2; }
	}

	public bool BJModeLevel3
	{
		get { return _bjModeLevel >= 3; }
	}

	public UnityEngine.Texture2D adExitTexture;

	/// <summary>
	/// The setter writes the value to PlayerPrefs as a string without calling Save, so it reaches
	/// disk with the next PlayerPrefs.Save from any other setter.
	/// </summary>
	public ObscuredLong lastVideoAdvWatchedTime {
		get {
			return _lastVideoWatchedTime;
		} set {
			_lastVideoWatchedTime = value;
			UnityEngine.PlayerPrefs.SetString("LAST_VIDEO_ADV_WATCH", _lastVideoWatchedTime.ToString());
		}
	}
	
	/// <summary>
	/// Snow is shown only when both this saved option and GameData's particle-effect switch are on.
	/// The setter stores only the local option.
	/// </summary>
	public bool showSnow {
		get {
			return _snowEffect && GameData.Get().showParticleEffect;
		}
		set {
			_snowEffect = value;
			UnityEngine.PlayerPrefs.SetInt ("SNOW_SNOW_NEW", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}
		
	/// <summary>
	/// Besides saving the flag, the setter pushes the BGM category volume: the stored volume when
	/// enabled, 0 when disabled. The volume itself is kept, so switching back on restores it.
	/// </summary>
	public bool bgmEnabled{
		get {
			return _bgmEnabled;
		} set {
			_bgmEnabled = value;
			UnityEngine.PlayerPrefs.SetInt ("BGM", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
			
			AudioController.SetCategoryVolume("BGM", value ? bgmVolume : 0.0f);
		}
	}
	
	/// <summary>
	/// Changes are ignored while BGM is disabled, so the saved volume cannot change while audio is
	/// muted.
	/// </summary>
	public float bgmVolume {
		get {
			return _bgmVolume;
		} set {
			if(!_bgmEnabled)
				return;
			
			_bgmVolume = value;
			UnityEngine.PlayerPrefs.SetFloat ("BGM_VOLUME", _bgmVolume);
			UnityEngine.PlayerPrefs.Save ();
			
			AudioController.SetCategoryVolume("BGM", value);
		}
	}
	
	/// <summary>
	/// Same pattern as bgmEnabled, applied to the FX audio category.
	/// </summary>
	public bool fxEnabled{
		get {
			return _fxEnabled;
		} set {
			_fxEnabled = value;
			UnityEngine.PlayerPrefs.SetInt ("FX", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
			
			AudioController.SetCategoryVolume("FX", value ? fxVolume : 0.0f);
		}
	}
	
	/// <summary>
	/// Same pattern as bgmVolume: ignored while FX is disabled.
	/// </summary>
	public float fxVolume {
		get {
			return _fxVolume;
		} set {
			if(!_fxEnabled)
				return;
			
			_fxVolume = value;
			UnityEngine.PlayerPrefs.SetFloat ("FX_VOLUME", _fxVolume);
			UnityEngine.PlayerPrefs.Save ();
			
			AudioController.SetCategoryVolume("FX", value);
		}
	}
	
	public bool inviteRoomEnabled{ 
		get { return _inviteRoomEnabled; }
		set 
		{ 
			_inviteRoomEnabled = value;
			UnityEngine.PlayerPrefs.SetInt ("INVITE_ROOM", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}
	
	public bool friendRequestEnabled{ 
		get { return _friendRequestEnabled; }
		set 
		{ 
			_friendRequestEnabled = value;
			UnityEngine.PlayerPrefs.SetInt ("FRIEND_REQUEST", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	private bool _controllerCenterCircleEnabled;
	public bool ControllerCenterCircleEnabled
	{
		get { return _controllerCenterCircleEnabled; }
		set 
		{ 
			_controllerCenterCircleEnabled = value;
			UnityEngine.PlayerPrefs.SetInt ("CONTROLLER_CENTER_CIRCLE", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	private bool _hidePlayerListEnabled = true;
	public bool HidePlayerListEnabled
	{
		get { return _hidePlayerListEnabled; }
		set
		{
			_hidePlayerListEnabled = value;
			UnityEngine.PlayerPrefs.SetInt ("HIDE_PLAYER_LIST", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	private bool _hidePlayerListAnimationEnabled = true;
	public bool HidePlayerListAnimationEnabled
	{
		get { return _hidePlayerListAnimationEnabled; }
		set
		{
			_hidePlayerListAnimationEnabled = value;
			UnityEngine.PlayerPrefs.SetInt ("HIDE_PLAYER_LIST_ANIMATION", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	private bool _plazaEmblemShowEnabled = true;
	public bool PlazaEmblemShowEnabled
	{
		get { return _plazaEmblemShowEnabled; }
		set
		{
			_plazaEmblemShowEnabled = value;
			UnityEngine.PlayerPrefs.SetInt ("PLAZA_EMBLEM_SHOW", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}
	
	private bool _plazaJoinMessageEnabled = true;
	public bool PlazaJoinMessageEnabled
	{
		get { return _plazaJoinMessageEnabled; }
		set
		{
			_plazaJoinMessageEnabled = value;
			UnityEngine.PlayerPrefs.SetInt ("PLAZA_JOIN_MESSAGE", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Setters from here on return early when the value does not change, which skips a redundant
	/// PlayerPrefs write.
	/// </summary>
	private bool _chatWindowHistoryMinimum = true;
	public bool ChatWindowHistoryMinimum
	{
		get { return _chatWindowHistoryMinimum; }
		set
		{
			if(_chatWindowHistoryMinimum == value)
				return;
			_chatWindowHistoryMinimum = value;
			UnityEngine.PlayerPrefs.SetInt ("CHAT_WINDOW_HISTORY_MINIMUM", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	private bool _hideShadow;
	public bool HideShadow {
		get {
			return _hideShadow;
		}
		set {
			if(_hideShadow == value)
				return;
			_hideShadow = value;
			UnityEngine.PlayerPrefs.SetInt ("HIDE_SHADOW", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	private bool _highEnd;
	/// <summary>
	/// Used by the constructor on first run to save the memory-based result under HIGH_END.
	/// </summary>
	public bool HighEnd {
		get {
			return _highEnd;
		}
		set {
			if(_highEnd == value)
				return;
			_highEnd = value;
			UnityEngine.PlayerPrefs.SetInt ("HIGH_END", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// False when no player is logged in; otherwise asks the player whether item 9003 is valid.
	/// </summary>
	public bool hasRemoveADItem {
		get {
			return myPlayer != null && myPlayer.hasValidItem(9003);
		}
	}

	private bool _useHitEffect;
	public bool UseHitEffect {
		get {
			return _useHitEffect;
		}
		set {
			if(_useHitEffect == value) return;
			
			_useHitEffect = value;
			UnityEngine.PlayerPrefs.SetInt("USE_HIT_EFFECT", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	private bool _singleModeChatOn = true;
	public bool SingleModeChatOn {
		get {
			return _singleModeChatOn;
		}
		set {
			if(_singleModeChatOn == value) return;
			_singleModeChatOn = value;
			
			UnityEngine.PlayerPrefs.SetInt("singleModeChatOn", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}

	private bool _keyboardChat;
	public bool KeyboardChat
	{
		get {
			return _keyboardChat;
		}
		set {
			if(_keyboardChat == value) return;
			_keyboardChat = value;
			UnityEngine.PlayerPrefs.SetInt("USE_KEYBOARD_CHAT", value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save ();
		}
	}
	
	/// <summary>
	/// Held only in memory and never saved to PlayerPrefs.
	/// </summary>
	private int _chatReportCount = 0;
	public int ChatReportCount
	{
		get {
			return _chatReportCount;
		}
		set {
			_chatReportCount = value;
		}
	}

	/// <summary>
	/// Server-driven flags. Each keeps the default shown here until handleLogined finds its key in
	/// the login key-values.
	/// </summary>
	private bool _iosGiftEnabled = false;
	public bool IOSGiftEnabled
	{
		get { return _iosGiftEnabled; }
	}

	private bool _personalLadderEnabled = false;
	public bool PersonalLadderEnabled
	{
		get { return _personalLadderEnabled; }
	}

	private bool _clanLadderEnabled = false;
	public bool ClanLadderEnabled
	{
		get { return _clanLadderEnabled; }
	}

	private bool _defense2Enabled = false;
	public bool Defense2Enabled
	{
		get { return _defense2Enabled; }
	}

	private bool _heroesEnabled = false;
	public bool HeroesEnabled
	{
		get { return _heroesEnabled; }
	}

	private bool _canGiftCash = false;
	public bool CanGiftCash
	{
		get { return _canGiftCash; }
	}

	/// <summary>
	/// -1 is the initial value; handleLogined overwrites it only when "currentEvent" is sent.
	/// </summary>
	private int _currentEvent = -1;
	public int CurrentEvent
	{
		get { return _currentEvent; }
	}
	
	private int _currentAttendance = 0;
	public int CurrentAttendance
	{
		get { return _currentAttendance;  }
	}

	private int _gasEvent = -1;
	public int GasEvent
	{
		get { return _gasEvent; }
	}

	/// <summary>
	/// Not read or written anywhere else in this class.
	/// </summary>
	private int _halloweenBossLife = -1;

	private bool _coupleEnabled = true;
	public bool CoupleEnabled
	{
		get { return _coupleEnabled; }
	}
	
	private bool _clanRoomEnabled = true;
	public bool ClanRoomEnabled
	{
		get { return _clanRoomEnabled; }
	}

	private bool _petEnabled = true;
	public bool PetEnabled
	{
		get { return _petEnabled; }
	}

	private bool _plazaEnabled = true;
	public bool PlazaEnabled
	{
		get { return _plazaEnabled; }
	}

	private bool _actionEnabled = true;
	public bool ActionEnabled
	{
		get { return _actionEnabled; }
	}

	private bool _decorateShopEnabled = true;
	public bool DecorateShopEnabled
	{
		get { return _decorateShopEnabled; }
	}

	private bool _fashionShowEnabled = true;
	public bool FashionShowEnabled
	{
		get { return _fashionShowEnabled; }
	}

	private bool _rideEnabled = true;
	public bool RideEnabled
	{
		get { return _rideEnabled; }
	}

	public string ridePrefabName = "Ride_000";
	public int ridePrefabID = 1700;
	
	/// <summary>
	/// Session fields that other code sets and reads; this class does not use them itself.
	/// </summary>
	public FollowRoom savedFollowRoom = null;
	public int[] savedShopPos = null;
	public bool playerKicked = false;
	public bool ladderInvalidated = false;

	public string shopAction = null;
	public bool tooManyLoginQueue = false;
	int _currentLadderSeason = 0;

	private bool _singleStoryEnabled = false;

	private bool _faqLinkEnabled = false;
	private bool _eventRankingEnabled = false;

	/// <summary>
	/// Created in the constructor with a capacity of 13 or 30 for chat and 30 for reports.
	/// </summary>
	public FixedSizeList<ChatObject> chatObjects;
	public FixedSizeList<ReportChat> reportChatObjects;

	public List<long> reportedRoom = new List<long>();
	/// <summary>
	/// popups holds plain GameObject alerts that get panel depth; popupPanels holds PopupPanel
	/// objects. hidePopup checks them separately.
	/// </summary>
	private List<UnityEngine.GameObject> popups = new List<UnityEngine.GameObject>();
	private List<UnityEngine.GameObject> popupPanels = new List<UnityEngine.GameObject>();

	/// <summary>
	/// In-memory mirrors of the '/'-joined PlayerPrefs strings "EmblemQ", "PURCHASE_GIFT_STACK" and
	/// "PURCASE_CASH_STACK_ONESTORE".
	/// </summary>
	private Queue<int> _emblemQueue = new Queue<int>();
	private List<string> _purchaseGifts = new List<string> ();
	private List<string> _onestoreCashPurchaseStack = new List<string> ();
		
	/// <summary>
	/// Filled by handleLogined with one entry per GAS_ITEMS id, keyed by item id and valued by the
	/// server's "gasEvent_&lt;id&gt;" number, or -1 when that key is absent.
	/// </summary>
	public Dictionary<int, int> GasEventDic = new Dictionary<int, int>();
	/// <summary>
	/// Returns -1 both for ids that are not in the map and for entries that were cleared.
	/// </summary>
	public int GetGasEventValue(int resourceID)
	{
		if(GasEventDic.ContainsKey(resourceID))
			return GasEventDic[resourceID];
		return -1;
	}

	/// <summary>
	/// Sets the entry to -1 but keeps the key; ids not in the map are left untouched.
	/// </summary>
	public void ClearGasEventValue(int resourceID)
	{
		if(GasEventDic.ContainsKey(resourceID))
			GasEventDic[resourceID] = -1;
	}

	public int accountType;
	public ServerManager.Server curPLAZAServer = null;

	/// <summary>
	/// Both speed-hack values stay 0 unless the login key-values provide them.
	/// </summary>
	private int _speedHackCheckGap;
	public int SpeedHackCheckGap
	{
		get { return _speedHackCheckGap; }
	}

	private int _speedHackCheckCount;
	public int SpeedHackCheckCount
	{
		get { return _speedHackCheckCount; }
	}

	private bool _useNewMovePacket3 = false;
	public bool UseNewMovePacket3
	{
		get { return _useNewMovePacket3; }
	}

	/// <summary>
	/// The only server flag here with a public setter, so other code can switch move queueing off
	/// after login.
	/// </summary>
	private bool _useMoveQueue = false;
	public bool UseMoveQueue
	{
		get { return _useMoveQueue; }
		set { _useMoveQueue = value; }
	}

	private bool _notSendAILeft = false;
	public bool NotSendAILeft 
	{
		get { return _notSendAILeft; }
	}

	/// <summary>
	/// Reset to false on every login before the key-values are read, so a value from an earlier
	/// login does not carry over.
	/// </summary>
	private bool _badNameChangeNeeded = false;
	public bool BadNameChangeNeeded
	{
		get {
			return _badNameChangeNeeded;
		}
		set { 
			_badNameChangeNeeded = value;
		}
	}

	/// <summary>
	/// Set only by other code; the counters and flags below are not managed by this class.
	/// </summary>
	public bool hasLogined = false;
	public int moveQueueOverCount = 0;
	
	public sylefen.LoginResult loginResult = null;
	public sylefen.TChannel channel = null;
	
	public bool isSceneInitLoaded = false;
		
	/// <summary>
	/// Nesting counters for lockScreen and lockRequest. The unlock calls clamp at 0 so they never
	/// go negative.
	/// </summary>
	private int lockCount = 0;
	private int requestLockCount = 0;
	private float _bgmVolume = 1.0f;
	private float _fxVolume = 1.0f;
	private bool _snowEffect = false;
	private bool _inviteRoomEnabled = true;
	private bool _friendRequestEnabled = true;
	private bool _bgmEnabled = true;
	private bool _fxEnabled = true;
	
	/// <summary>
	/// Parent for every alert and emblem panel created here. While it is null, showAlert,
	/// showCustomAlert and ShowGetEmblemAnimation return without creating anything.
	/// </summary>
	public UIPanel root;
	public Scene_Base currentScene = null;

	private ObscuredLong _lastVideoWatchedTime;

	public int CurrentLadderSeason
	{
		get { return _currentLadderSeason; }
	}

	public bool SingleStoryEnabled
	{
		get { return _singleStoryEnabled; }
	}

	public bool FAQLinkEnabled
	{
		get { return _faqLinkEnabled; }
	}

	public bool EventRankingEnabled
	{
		get { return _eventRankingEnabled; }
	}

	public bool FlipSpriteDirection
	{
		get { return _flipSpriteDirection; }
	}

	private bool _flipSpriteDirection = false;
	private bool _timeStampChecking = false;

	public bool TimeStampChecking
	{
		get { return _timeStampChecking; }
	}
	
	public int patchsetVersion = 0;
	public bool skipNotice = false;

	private bool _logCallbackRegistered = false;
	public bool LogCallbackRegistered
	{
		get { return _logCallbackRegistered; }
	}

	/// <summary>
	/// RecentMode stays null unless a positive mode was saved. The CategoryInfo is built with -1
	/// for its other three arguments, and only mode 22 reads RECENT_MAP; a saved map of 0 or less
	/// adds no map.
	/// </summary>
	private void MakeRecentMode()
	{
		int lastMode = UnityEngine.PlayerPrefs.GetInt ("RECENT_MODE", 0);
		if(lastMode > 0) {
			PublicJoinPanel.CategoryInfo recentMode = new PublicJoinPanel.CategoryInfo(lastMode, -1, -1, -1);
			if(lastMode == 22) {
				int lastMap = UnityEngine.PlayerPrefs.GetInt("RECENT_MAP", 0);
				if(lastMap > 0)
					recentMode.maps.Add(lastMap);
			}
			RecentMode = recentMode;
		}
	}

	/// <summary>
	/// Assigning each flag to itself runs the setters, which push the saved volumes into
	/// AudioController. This has to be called once audio is available, because the constructor sets
	/// only the fields.
	/// </summary>
	public void InitAudio()
	{
		bgmEnabled = _bgmEnabled;
		fxEnabled = _fxEnabled;
	}
	
	/// <summary>
	/// Calls nest: two locks followed by one unlock leave isLocked true.
	/// </summary>
	public void lockScreen()
	{
		lockCount ++;
	}
	
	/// <summary>
	/// Extra unlocks are absorbed: with lockCount 0, the result stays 0 rather than -1.
	/// </summary>
	public void unlockScreen()
	{
		lockCount = Math.Max(0, lockCount - 1);
	}
	
	public void lockRequest()
	{
		requestLockCount ++;
	}
	
	public void unlockRequest()
	{
		requestLockCount = Math.Max(0, requestLockCount - 1);
	}

	/// <summary>
	/// Ignores a panel that is already registered, so adding the same panel twice does not
	/// duplicate it.
	/// </summary>
	public void addPopup(PopupPanel panel) {
		if(popupPanels.Contains(panel.gameObject))
			return;
		
		popupPanels.Add(panel.gameObject);
	}
	
	/// <summary>
	/// Duplicates are ignored. Each new popup gets a panel depth above the previous one: the first
	/// gets 130 (120 + 10 * 1), the second 140. Removing a popup does not renumber the ones left.
	/// </summary>
	public void addPopup(UnityEngine.GameObject obj)
	{
		if(popups.Contains(obj))
			return;
		
		popups.Add(obj);
		
		UIPanel panel = obj.GetComponent<UIPanel>();
		if(panel != null)
			panel.depth = (120 + 10 * popups.Count);
	}
	
	/// <summary>
	/// Only the GameObject list is touched; the depth already given to the removed object stays as
	/// it was.
	/// </summary>
	public void removePopup(UnityEngine.GameObject obj)
	{
		popups.Remove(obj);
	}

	public void removePopup(PopupPanel panel) {
		popupPanels.Remove(panel.gameObject);
	}

	/// <summary>
	/// Counts only GameObject popups, not popupPanels or the PopupManager stack.
	/// </summary>
	public bool hasPopup()
	{
		return popups.Count == 0 ? false : true;
	}
	
	/**
	 * --------------------------------------------------------
	 * Native Callback Handler
	 * --------------------------------------------------------
	 */
	public void handleLogined(sylefen.LoginResult loginResult)
	{
		// Called once the native login result arrives; it replaces the player, channel and flags
		// from any earlier login.
		this.loginResult = loginResult;
		
		// A missing channel becomes a new TChannel of type 0, so later reads such as IsTestServer
		// do not find it null.
		channel = loginResult.channel;
		if(channel == null) {
			channel = new TChannel();
			channel.type = 0;
		}
		
		// myPlayer must exist before the pushToken resend below, because handlePushToken sends the
		// packet only when myPlayer is set.
		myPlayer = new MyPlayer();
		myPlayer.HandleLoginResult(loginResult);
		WhisperBlockManager.@get().LoadOptions();

		if(pushToken != null)
			handlePushToken(pushToken);

		Packet packet = new Packet();
		packet.type = Packet.Type.GET_EMBLEM_INFO;
		ClientManager.SendPacket(packet);

		// Attendance is reset to 0 before parsing, so a login that omits "currentAttendance"
		// reports 0. Other int flags keep their previous values when their key is missing.
		_currentAttendance = 0;
		_currentLadderSeason = loginResult.ladderSeason;

		_badNameChangeNeeded = false;
		
		// Each TryGetValue call overwrites its field only when the key is present. Absent keys
		// leave the field at its default or at the value from an earlier login.
		Dictionary<string, sylefen.TKeyValue> keyValues = Utility.ToMap (loginResult.keyValues);
		TryGetValueBool(keyValues, "iOS_Present_Enabled", ref _iosGiftEnabled);
		
		TryGetValueBool(keyValues, "Couple_Enabled", ref _coupleEnabled);
		TryGetValueBool(keyValues, "Clan_Room_Enabled", ref _clanRoomEnabled);
		TryGetValueBool(keyValues, "Pet_Enabled", ref _petEnabled);
		TryGetValueBool(keyValues, "Plaza_Enabled", ref _plazaEnabled);
		TryGetValueBool(keyValues, "Action_Enabled", ref _actionEnabled);
		TryGetValueBool(keyValues, "DecorateShop_Enabled", ref _decorateShopEnabled);
		TryGetValueBool(keyValues, "FashionShow_Enabled", ref _fashionShowEnabled);
		TryGetValueBool(keyValues, "Ride_Enabled", ref _rideEnabled);
		TryGetValueBool(keyValues, "Personal_Ladder_Enabled", ref _personalLadderEnabled);
		TryGetValueBool(keyValues, "Clan_Ladder_Enabled", ref _clanLadderEnabled);
		TryGetValueBool(keyValues, "Defense2_Enabled", ref _defense2Enabled);
		TryGetValueBool(keyValues, "Heroes_Enabled", ref _heroesEnabled);
		TryGetValueBool(keyValues, "SingleStoryEnabled", ref _singleStoryEnabled);
		TryGetValueBool(keyValues, "faqLinkEnabled", ref _faqLinkEnabled);
		TryGetValueBool(keyValues, "eventRankingEnabled", ref _eventRankingEnabled);
		TryGetValueBool(keyValues, "canGiftCash", ref _canGiftCash);
		
		TryGetValueInt(keyValues, "currentEvent", ref _currentEvent);
		
		TryGetValueInt(keyValues, "currentAttendance", ref _currentAttendance);
		
		TryGetValueInt(keyValues, "gasEvent", ref _gasEvent);

		TryGetValueBool(keyValues, "flipSpriteDirection", ref _flipSpriteDirection);

		TryGetValueBool(keyValues, "timeStampChecking", ref _timeStampChecking);
		TryGetValueInt (keyValues, "speedHackCheckGap", ref _speedHackCheckGap);
		TryGetValueInt (keyValues, "speedHackCheckCount", ref _speedHackCheckCount);

		TryGetValueBool (keyValues, "badNameChangeNeeded", ref _badNameChangeNeeded);

		TryGetValueBool (keyValues, "useNewMovePacket3", ref _useNewMovePacket3);
		TryGetValueBool (keyValues, "useMoveQueue", ref _useMoveQueue);

		TryGetValueBool (keyValues, "notSendAILeft", ref _notSendAILeft);
		
		// Rebuilt on every login. An id that appears twice in GAS_ITEMS keeps its first value,
		// because ContainsKey prevents a second Add.
		GasEventDic.Clear();
		for(int i = 0; i < Constants.ItemID.GAS_ITEMS.Count; i++)
		{
			int value = -1;
			TryGetValueInt(keyValues, "gasEvent_" + Constants.ItemID.GAS_ITEMS[i], ref value);
			if(!GasEventDic.ContainsKey(Constants.ItemID.GAS_ITEMS[i]))
				GasEventDic.Add(Constants.ItemID.GAS_ITEMS[i], value);
		}
	}

	/// <summary>
	/// Leaves v unchanged when the key is missing. For example, with _petEnabled true and no
	/// "Pet_Enabled" key, the flag stays true.
	/// </summary>
	private void TryGetValueBool(Dictionary<string, sylefen.TKeyValue> kv, string key, ref bool v)
	{
		v = kv.ContainsKey(key) ? Utility.BoolValue(kv[key]) : v;
	}

	/// <summary>
	/// Same as TryGetValueBool, converting with Utility.IntValue.
	/// </summary>
	private void TryGetValueInt(Dictionary<string, sylefen.TKeyValue> kv, string key, ref int v)
	{
		v = kv.ContainsKey(key) ? Utility.IntValue(kv[key]) : v;
	}
	
	/// <summary>
	/// Clears only the login result and channel. myPlayer, room and the server flags keep their
	/// values.
	/// </summary>
	public void clear()
	{
		channel = null;
		loginResult = null;
		
	}
	
	
	/// <summary>
	/// Each join replaces the previous Room object.
	/// </summary>
	public void handleJoinRoom(sylefen.TRoom troom)
	{
		room = new Room(troom);
	}
	
	
	/// <summary>
	/// The INPUT button type loads the "Panel_Input_Alert" prefab; every other type loads
	/// "Panel_Alert". Both are created as children of root.
	/// </summary>
	public Panel_Alert showAlert(string message, Panel_Alert.ButtonType buttonType = Panel_Alert.ButtonType.OKAY, Panel_Alert.Callback callback = null)
	{
		if(root == null) return null;

		UnityEngine.GameObject prefab;
		if(buttonType == Panel_Alert.ButtonType.INPUT)
			prefab = UnityEngine.Resources.Load("Panel_Input_Alert") as UnityEngine.GameObject;
		else
			prefab = UnityEngine.Resources.Load("Panel_Alert") as UnityEngine.GameObject;
		UnityEngine.GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
		Panel_Alert panel = obj.GetComponent<Panel_Alert>();
		panel.initialize(message, buttonType, callback: callback);
		
		return panel;
	}
	
	/// <summary>
	/// Loads the prefab named by the caller. With buySkinAlert, initialization goes through the
	/// Panel_BuySkin_Alert component, but the returned value is still the object's Panel_Alert
	/// component.
	/// </summary>
	public Panel_Alert showCustomAlert(string name, string message, Panel_Alert.Callback callback = null, Panel_Alert.ButtonType buttonType = Panel_Alert.ButtonType.NONE,
	                                   string optionLabel0 = null, string optionLabel1 = null, bool buySkinAlert = false) 
	{
		if(root == null) return null;
		
		UnityEngine.GameObject prefab = UnityEngine.Resources.Load(name) as UnityEngine.GameObject;
		UnityEngine.GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
		Panel_Alert panel = obj.GetComponent<Panel_Alert>();
		if(buySkinAlert)
			obj.GetComponent<Panel_BuySkin_Alert>().initializeInner(message, buttonType, callback, optionLabel0, optionLabel1);
		else 	
			panel.initialize(message, buttonType, callback, optionLabel0, optionLabel1);
		
		return panel;
	}

	/// <summary>
	/// Handles one back action. The PopupManager stack is checked first, then GameObject alerts,
	/// then popupPanels, and the topmost entry of the first non-empty source is used. It returns
	/// true when the back action was consumed.
	/// </summary>
	public bool hidePopup() {
		if(!Singleton<PopupManager>.Get().isEmpty){
			PopupBase popup = Singleton<PopupManager>.Get().Peak();
			if(popup != null) {
				// One-button popups are closed by pressing their button; two-button popups press
				// the right button.
				if(popup is Popup_OneBtn) {
					Popup_OneBtn btn = popup as Popup_OneBtn;
					btn.OnClickButton();
					return true;
				} else if (popup is Popup_TwoBtn) {
					Popup_TwoBtn btn = popup as Popup_TwoBtn;
					btn.OnClickRightButton();
					return true;
				} else {
					// Other popups may handle back themselves. Only when OnBack returns false is
					// the popup closed through the manager.
					if(popup.OnBack()) {
						return true;
					} else {
						return Singleton<PopupManager>.Get().Close(popup);
					}
				}
			} else {
				return Singleton<PopupManager>.Get().Close();
			}
		} else if(popups.Count != 0) {
			// An alert that is still loading is not hidden, yet true is returned so the back
			// action is treated as handled.
			UnityEngine.GameObject obj = popups[popups.Count - 1];
			Panel_Alert _panel = obj.GetComponent<Panel_Alert>();
			if(_panel != null)
			{
				if(!_panel.IsLoading)
					_panel.hide();
				return true;
			}
		} else if(popupPanels.Count != 0) {
			UnityEngine.GameObject obj = popupPanels[popupPanels.Count - 1];
			PopupPanel _panel = obj.GetComponent<PopupPanel>();
			if(_panel != null) {
				return _panel.OnBack();
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Saved right away so a queued emblem survives a restart until it is shown.
	/// </summary>
	public void AddEmblemQueue(int emblemId) {
		_emblemQueue.Enqueue (emblemId);
		SaveEmblemQueue();
	}
	
	/// <summary>
	/// Replaces the in-memory queue with the stored one. Empty entries are skipped, and a stored
	/// entry that is not a number would make int.Parse throw.
	/// </summary>
	private void LoadEmblemQueue() {
		_emblemQueue.Clear();
		
		string strEmblemQueue = UnityEngine.PlayerPrefs.GetString ("EmblemQ", string.Empty);
		string[] emblemQueue = strEmblemQueue.Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < emblemQueue.Length; i++) {
			_emblemQueue.Enqueue(int.Parse(emblemQueue[i]));
		}
	}
	
	/// <summary>
	/// Walks the queue by dequeuing and re-enqueuing each item exactly Count times, so the order is
	/// the same afterwards. For example, the queue 5, 7 is written as "5/7".
	/// </summary>
	private void SaveEmblemQueue() {
		StringBuilder sb = new StringBuilder ();
		for(int i = 0, end = _emblemQueue.Count; i < end; i++)
		{
			int emblemId = _emblemQueue.Dequeue();
			sb.Append(emblemId);
			if(i != end - 1)
				sb.Append("/");
			_emblemQueue.Enqueue(emblemId);
		}
		
		UnityEngine.PlayerPrefs.SetString ("EmblemQ", sb.ToString());
		UnityEngine.PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Shows at most one emblem per call and returns whether a panel was created. Passing false
	/// reuses the in-memory queue instead of reloading it from PlayerPrefs.
	/// </summary>
	public bool ShowGetEmblemAnimation(bool loadEmblem = true) {
		if(loadEmblem)
			LoadEmblemQueue();
		
		if(root == null || _emblemQueue.Count <= 0)
			return false;
		
		// The id is dequeued before the lookup. When no emblem matches, false is returned before
		// SaveEmblemQueue, so the stored string still contains the id until the next save.
		ResourceEmblem e = ResourceManager.Get().GetEmblemByID(_emblemQueue.Dequeue());
		if(e == null)
			return false;
		
		SaveEmblemQueue();
		
		UnityEngine.GameObject prefab = UnityEngine.Resources.Load("Panel_GetEmblemAnimation") as UnityEngine.GameObject;
		UnityEngine.GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
		obj.SetActive (true);
		
		Panel_GetEmblemAnimation panel = obj.GetComponent<Panel_GetEmblemAnimation>();
		panel.emblemName.text = e.name;
		panel.emblemSprite.atlas = DataManager.get().newEmblemAtlas;
		panel.emblemSprite.spriteName = e.imageName;
		
		return true;
	}
	
	/// <summary>
	/// The token is always stored. It is sent to the server only when a player exists; otherwise
	/// handleLogined sends it after login.
	/// </summary>
	public void handlePushToken(string pushToken) {
		this.pushToken = pushToken;
		Utility.Log("nativeHandlePushToken = " + pushToken);
		if(myPlayer != null) {
			Packet packet = new Packet ();
			packet.type = Packet.Type.UPDATE_PUSHTOKEN;
			UpdatePushToken obj = new UpdatePushToken ();
			obj.pushToken = pushToken;
			Utility.AppendValue(packet, obj);
			ClientManager.SendPacket(packet);
		}
	}
	
	/// <summary>
	/// Serialized with JsonUtility into the Onestore cash stack and read back from it. The private
	/// setters limit changes to the constructor and deserialization.
	/// </summary>
	public class OnestoreCashItem {
		public long playerID {get; private set;}
		public string onstoreItemID {get; private set;}
		public string signedData {get; private set;}
		public string signature {get; private set; }
		public long targetPlayerId {get; private set;}

		public OnestoreCashItem(long playerID, string onstoreItemID, string signedData, string signature, long targetPlayerId) {
			this.playerID = playerID;
			this.onstoreItemID = onstoreItemID;
			this.signedData = signedData;
			this.signature = signature;
			this.targetPlayerId = targetPlayerId;
		}
	}

	/// <summary>
	/// Requires Scene_Game to be available. It resets the player sprites' alpha to fully opaque,
	/// then refreshes the scene and unit layouts so the new level takes effect.
	/// </summary>
	public void SetBJMode(int level)
	{
		_bjModeLevel = level;
		Scene_Game.Get().player.sprite.alpha = 1.0f;
		Scene_Game.Get().player.transparentSprite.alpha = 1.0f;
		
		Scene_Game.Get().Refresh();
		Scene_Game.Get().UpdateUnitLayouts();
	}

	private Panel_Alert _loadingAlert;
	/// <summary>
	/// Keeps at most one loading alert. A second call only changes its text. A null text falls back
	/// to the localized "Loading" string.
	/// </summary>
	public void ShowLoadingAlert(string text = null) {
		text = text ?? LocalizerUtility.Localized("Loading");
		if(_loadingAlert != null) {
			_loadingAlert.messageLabel.text = text;
		} else {
			_loadingAlert = showAlert(text, buttonType: Panel_Alert.ButtonType.NONE);
		}
	}

	/// <summary>
	/// Safe to call when no loading alert is shown. The field is cleared so the next
	/// ShowLoadingAlert creates a new alert.
	/// </summary>
	public void HideLoadingAlert() {
		if(_loadingAlert == null)
			return;

		_loadingAlert.hide();
		_loadingAlert = null;
	}

	/// <summary>
	/// Looks up item.id in the times array and reports the amount at the same index in prices to
	/// Tapjoy in KRW. For example, id 3002 reports 10000. Ids not in the table send nothing.
	/// </summary>
	public void TapjoyTrackPurchase(ResourceItem item) {
		int[] times = new int[]{3000, 3001, 3002, 3003, 3200, 3201};
		int[] prices = new int[]{1000, 5000, 10000, 30000, 5000, 10000};
		for(int i = 0; i < times.Length; i++) {
			if(item.id == times[i]) {
				Tapjoy.TrackPurchase(item.name, "KRW", prices[i]);
				break;
			}
		}
	}

	#region PRESENT_GIFTS
	/// <summary>
	/// Replaces the in-memory list with the stored entries. Each entry has the form
	/// "itemID@targetPlayerId".
	/// </summary>
	public void LoadPurchaseGiftStack() {
		string gifts = UnityEngine.PlayerPrefs.GetString("PURCHASE_GIFT_STACK", string.Empty);
		string[] t = gifts.Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
		_purchaseGifts.Clear();
		for(int i = 0; i < t.Length; i++) {
			_purchaseGifts.Add(t[i]);
		}
	}
	
	/// <summary>
	/// Joins the entries with '/' and no trailing separator, so the list a@1, b@2 is stored as
	/// "a@1/b@2". Only SetString is called here.
	/// </summary>
	public void SavePurchaseGiftStack() {
		string curStack = string.Empty;
		for(int i = 0; i < _purchaseGifts.Count; i++) {
			curStack = string.Format("{0}{1}{2}", curStack, _purchaseGifts[i], i == (_purchaseGifts.Count - 1) ? string.Empty : "/");
		}
		UnityEngine.PlayerPrefs.SetString("PURCHASE_GIFT_STACK", curStack);
	}

	/// <summary>
	/// The target player id is appended after '@' so that ConsumePurchaseGiftStack can recover it.
	/// </summary>
	public void AddPurchaseGiftStack(string googleItemID, long targetPlayerId) {
		_purchaseGifts.Add(string.Format("{0}@{1}", googleItemID, targetPlayerId));
		SavePurchaseGiftStack();
	}

	/// <summary>
	/// Takes the first entry whose text starts with the given item id, removes it, and returns its
	/// target player id. A prefix match means "gem" also matches "gem2@5". Returns -1 when nothing
	/// matches.
	/// </summary>
	public long ConsumePurchaseGiftStack(string googleItemID) {
		for(int i = 0; i < _purchaseGifts.Count; i++) {
			if(_purchaseGifts[i].StartsWith(googleItemID)) {
				string[] t = _purchaseGifts[i].Split(new char[]{'@'}, StringSplitOptions.RemoveEmptyEntries);
				if(t.Length >= 2) {
					_purchaseGifts.RemoveAt(i);
					SavePurchaseGiftStack();
					return long.Parse(t[1]);
				}
			}
		}

		return -1;
	}
	#endregion

	#region ONESTORE_RESTORE
	/// <summary>
	/// Keeps only the entries whose playerID equals the current player's id, so myPlayer must be
	/// set before this is called. It is not gated by ONESTORE_RESTORE.
	/// </summary>
	public void LoadOnestoreCashPurchaseStack() {
		string cash = UnityEngine.PlayerPrefs.GetString("PURCASE_CASH_STACK_ONESTORE", string.Empty);
		string[] t = cash.Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
		_onestoreCashPurchaseStack.Clear();
		for(int i = 0; i < t.Length; i++) {
			OnestoreCashItem item = UnityEngine.JsonUtility.FromJson<OnestoreCashItem>(t[i]);
			if(item.playerID == myPlayer.id) {
				_onestoreCashPurchaseStack.Add(t[i]);
			}
		}
	}
	
	/// <summary>
	/// Same '/'-joined format as the gift stack, with each entry a JSON object.
	/// </summary>
	private void SaveOnestoreCashPurchaseStack() {
		string curStack = string.Empty;
		for(int i = 0; i < _onestoreCashPurchaseStack.Count; i++) {
			curStack = string.Format("{0}{1}{2}", curStack, _onestoreCashPurchaseStack[i], i == (_onestoreCashPurchaseStack.Count - 1) ? string.Empty : "/");
		}
		UnityEngine.PlayerPrefs.SetString("PURCASE_CASH_STACK_ONESTORE", curStack);
	}
	
	/// <summary>
	/// Does nothing when ONESTORE_RESTORE is off. Entries are recorded under the current player's
	/// id, so myPlayer must be set.
	/// </summary>
	public void AddOnestoreCashPurchaseStack(string onstoreItemID, string signedData, string signature, long targetPlayerId = -1L) {
		if(!Constants.ONESTORE_RESTORE)
			return;

		OnestoreCashItem item = new OnestoreCashItem(myPlayer.id, onstoreItemID, signedData, signature, targetPlayerId);
		_onestoreCashPurchaseStack.Add(UnityEngine.JsonUtility.ToJson(item));
		SaveOnestoreCashPurchaseStack();
	}

	/// <summary>
	/// Returns the oldest entry without removing it. Together with ConsumeOnestoreCashPurchaseStack
	/// this processes the stack first in, first out.
	/// </summary>
	public OnestoreCashItem GetCurOnestoreRestoreItem() {
		if(!Constants.ONESTORE_RESTORE)
			return null;

		if(_onestoreCashPurchaseStack == null || _onestoreCashPurchaseStack.Count == 0)
			return null;

		OnestoreCashItem item = UnityEngine.JsonUtility.FromJson<OnestoreCashItem>(_onestoreCashPurchaseStack[0]);

		return item;
	}

	/// <summary>
	/// Removes the entry that GetCurOnestoreRestoreItem returned and saves the rest.
	/// </summary>
	public void ConsumeOnestoreCashPurchaseStack() {
		if(!Constants.ONESTORE_RESTORE)
			return;

		if(_onestoreCashPurchaseStack == null || _onestoreCashPurchaseStack.Count == 0)
			return;
		
		_onestoreCashPurchaseStack.RemoveAt(0);
		SaveOnestoreCashPurchaseStack();
	}
	#endregion

	/// <summary>
	/// Requires a login result. Matching is an exact, case-sensitive string comparison.
	/// </summary>
	public bool IsEventJoined(string eventName) {
		for(int i = 0; i < loginResult.joinedEvents.Count; i++) {
			if(eventName.Equals(loginResult.joinedEvents[i]))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Both bounds are exclusive and compared against local time. Any exception during conversion,
	/// including a missing login result, gives false.
	/// </summary>
	public bool DuringHotTime() {
		try {
			DateTime from = Utility.FromUnixTime(loginResult.hottimeFrom);
			DateTime to = Utility.FromUnixTime(loginResult.hottimeTo);
			DateTime current = DateTime.Now;
			
			return from.CompareTo(current) < 0 && to.CompareTo(current) > 0;
		} catch(Exception e) {
			return false;
		}
	}
	
	/// <summary>
	/// A negative server id marks a test server. This needs a channel, which handleLogined always
	/// provides.
	/// </summary>
	public bool IsTestServer() {
		return channel.serverID < 0;
	}
	
	/// <summary>
	/// Requires a login result. A mode is playable only when its id appears in loginResult.modes.
	/// </summary>
	public bool IsPlayableMode(int modeId) {
		for(int i = 0; i < loginResult.modes.Count; i++) {
			if(loginResult.modes[i].modeId == modeId) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Compares by player id against the logged-in player's friend list, which must exist.
	/// </summary>
	public bool IsMyFriendPlayer(sylefen.TPlayer player) {
		List<sylefen.TPlayer>  templist = myPlayer.tfriends;
		for(int i = 0; i < templist.Count; i++) {
			if(templist[i].id == player.id)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Builds a mailto link whose body holds the player name, the saved user id, the bundle and
	/// patchset versions, and device details, then hands it to the OS mail handler.
	/// </summary>
	public void OnFAQMail()
	{
		sylefen.TPlayer player = Get ().myPlayer.tplayer;

		string subject = LocalizerUtility.Localized("EmailSubject");
		string body = string.Format(LocalizerUtility.Localized("NewEmailBody"), player.@public.name, UnityEngine.PlayerPrefs.GetString("USER_ID"), CurrentBundleVersion.version, Get().patchsetVersion, UnityEngine.SystemInfo.deviceModel, UnityEngine.SystemInfo.operatingSystem, UnityEngine.SystemInfo.systemMemorySize);
		UnityEngine.Application.OpenURL("mailto:" + LocalizerUtility.Localized("QuestionEmailAddress") + "?subject=" + escapeURL(subject) + "&body=" + escapeURL(body));
	}
	
	private string escapeURL(string url) {
		return UnityEngine.WWW.EscapeURL(url).Replace("+","%20");
	}
}
