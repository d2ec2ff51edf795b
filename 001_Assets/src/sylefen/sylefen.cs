/*
 * Defines one protobuf-net message type, Packet, whose fields 1 to 4 carry a message kind, a
 * 64-bit time value and two opaque byte payloads. The nested Type enum maps each message kind to
 * the integer that is actually encoded in field 1, and the receiver maps that integer back to a
 * member. Any field still equal to its declared default is left out of the encoded bytes. When
 * such a field is missing on read, the field initializer supplies the same value. Fields the class
 * has no member for are kept in an extension object, so they survive being decoded and encoded
 * again.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace sylefen
{
	/// <summary>
	/// The two attributes are independent. Serializable opts the class into .NET runtime
	/// serialization. ProtoContract makes protobuf-net treat Packet as a message named Packet and
	/// encode only the members marked with ProtoMember.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="Packet")]
	public class Packet : IExtensible
	{
		/// <summary>
		/// Numbers, not member names or source order, decide compatibility, because an encoded Type
		/// is only its integer. Renaming a member or its ProtoEnum Name leaves the bytes unchanged.
		/// Changing a Value makes old and new peers read different kinds from the same packet.
		/// Every entry keeps the attribute Value equal to the member's own value. Each number is
		/// used once, so a new kind needs an unused number in both places.
		/// </summary>
		[ProtoContract(Name="Type")]
		public enum Type
		{
			/// <summary>
			/// LOGIN (100) is also the default of Packet.type, so a login packet is encoded with no
			/// field 1 at all; see the _type field below.
			/// </summary>
			[ProtoEnum(Name="Login", Value=100)]
			LOGIN = 100,
			[ProtoEnum(Name="LoginResult", Value=101)]
			LOGIN_RESULT = 101,
			[ProtoEnum(Name="UnitMove", Value=102)]
			UNIT_MOVE = 102,
			[ProtoEnum(Name="UnitJoined", Value=103)]
			UNIT_JOINED = 103,
			[ProtoEnum(Name="UnitLeft", Value=104)]
			UNIT_LEFT = 104,
			[ProtoEnum(Name="WelcomeField", Value=105)]
			WELCOME_FIELD = 105,
			[ProtoEnum(Name="Ping", Value=106)]
			PING = 106,
			[ProtoEnum(Name="ShotSkill", Value=107)]
			SHOT_SKILL = 107,
			[ProtoEnum(Name="UnitUpdated", Value=108)]
			UNIT_UPDATED = 108,
			[ProtoEnum(Name="UnitAttacked", Value=109)]
			UNIT_ATTACKED = 109,
			[ProtoEnum(Name="UnitSpawned", Value=110)]
			UNIT_SPAWNED = 110,
			[ProtoEnum(Name="Say", Value=111)]
			SAY = 111,
			[ProtoEnum(Name="EventTouched", Value=112)]
			EVENT_TOUCHED = 112,
			/// <summary>
			/// The member name MOVE and the schema name UnitMoveShort2 differ, but only 113 reaches
			/// the wire. It is a separate kind from UNIT_MOVE_SHORT (288) further down, and the two
			/// must not be confused when dispatching.
			/// </summary>
			[ProtoEnum(Name="UnitMoveShort2", Value=113)]
			MOVE = 113,
			[ProtoEnum(Name="SkillAttacked", Value=114)]
			SKILL_ATTACKED = 114,
			/// <summary>
			/// Numbering jumps from 114 to 120 here, and 115 to 119 have no member. Further gaps
			/// appear at 129–130, 132–133, 299 and 357–365, so the next free number cannot be found
			/// just by reading the last entry.
			/// </summary>
			[ProtoEnum(Name="HitByUnit", Value=120)]
			HitByUnit = 120,
			[ProtoEnum(Name="UseItem", Value=121)]
			USE_ITEM_REQ = 121,
			[ProtoEnum(Name="UseItemResult", Value=122)]
			USE_ITEM_RESULT = 122,
			[ProtoEnum(Name="UnequipItem", Value=123)]
			UNUSE_ITEM_REQ = 123,
			[ProtoEnum(Name="UnequipItemResult", Value=124)]
			UNEQUIP_ITEM_RESULT = 124,
			[ProtoEnum(Name="BuyItem", Value=125)]
			BUY_ITEM = 125,
			[ProtoEnum(Name="BuyItemResult", Value=126)]
			BUY_ITEM_RESULT = 126,
			[ProtoEnum(Name="SellItem", Value=127)]
			SellItem = 127,
			[ProtoEnum(Name="SellItemResult", Value=128)]
			SellItemResult = 128,
			[ProtoEnum(Name="UpdateQuickSlot", Value=131)]
			UpdateQuickSlot = 131,
			[ProtoEnum(Name="ShowCenterLabel", Value=134)]
			SHOW_CENTER_LABEL = 134,
			[ProtoEnum(Name="FieldUpdated", Value=135)]
			FIELD_UPDATED = 135,
			[ProtoEnum(Name="CreateAccount", Value=136)]
			CREATE_ACCOUNT = 136,
			[ProtoEnum(Name="CreateAccountResult", Value=137)]
			CREATE_ACCOUNT_RESULT = 137,
			[ProtoEnum(Name="UpdatePushToken", Value=138)]
			UPDATE_PUSHTOKEN = 138,
			[ProtoEnum(Name="WelcomeRoom", Value=139)]
			WelcomeRoom = 139,
			[ProtoEnum(Name="PlayerJoinedRoom", Value=140)]
			PlayerJoinedRoom = 140,
			[ProtoEnum(Name="PlayerLeftRoom", Value=141)]
			PlayerLeftRoom = 141,
			[ProtoEnum(Name="RoomStateChanged", Value=142)]
			ROOM_UPDATED = 142,
			[ProtoEnum(Name="GetRooms", Value=143)]
			GET_ROOMS = 143,
			[ProtoEnum(Name="GetRoomsResult", Value=144)]
			GET_ROOMS_RESULT = 144,
			[ProtoEnum(Name="JoinRoom", Value=145)]
			JOIN_ROOM = 145,
			[ProtoEnum(Name="JoinRoomResult", Value=146)]
			JOIN_ROOM_RESULT = 146,
			[ProtoEnum(Name="LeaveRoom", Value=147)]
			LEAVE_ROOM = 147,
			[ProtoEnum(Name="StartGame", Value=148)]
			START_GAME = 148,
			[ProtoEnum(Name="CreateRoom", Value=149)]
			CREATE_ROOM = 149,
			[ProtoEnum(Name="CreateRoomResult", Value=150)]
			CREATE_ROOM_RESULT = 150,
			[ProtoEnum(Name="PlayerUpdated", Value=151)]
			PLAYER_UPDATED = 151,
			[ProtoEnum(Name="JoinEvent", Value=152)]
			JOIN_EVENT = 152,
			[ProtoEnum(Name="JoinEventResult", Value=153)]
			JoinEventResult = 153,
			[ProtoEnum(Name="Rename", Value=154)]
			RENAME = 154,
			[ProtoEnum(Name="RenameResult", Value=155)]
			RENAME_RESULT = 155,
			[ProtoEnum(Name="MakePublic", Value=156)]
			MAKE_PUBLIC = 156,
			[ProtoEnum(Name="MakePublicResult", Value=157)]
			MakePublicResult = 157,
			[ProtoEnum(Name="UnregisterClan", Value=158)]
			UNREGISTER_CLAN = 158,
			[ProtoEnum(Name="UnregisterClanResult", Value=159)]
			UNREGISTER_CLAN_RESULT = 159,
			[ProtoEnum(Name="Alert", Value=160)]
			ALERT = 160,
			[ProtoEnum(Name="InviteClan", Value=161)]
			INVITE_CLAN = 161,
			[ProtoEnum(Name="InviteClanResult", Value=162)]
			INVITE_CLAN_RESULT = 162,
			[ProtoEnum(Name="AcceptClanInvite", Value=163)]
			ACCEPT_CLAN_INVITE = 163,
			[ProtoEnum(Name="AcceptClanInviteResult", Value=164)]
			ACCEPT_CLAN_INVITE_RESULT = 164,
			[ProtoEnum(Name="GetClan", Value=165)]
			GET_CLAN = 165,
			[ProtoEnum(Name="GetClanResult", Value=166)]
			GET_CLAN_RESULT = 166,
			[ProtoEnum(Name="BanClanMember", Value=167)]
			BAN_CLAN_MEMBER = 167,
			[ProtoEnum(Name="BanClanMemberResult", Value=168)]
			BAN_CLAN_MEMBER_RESULT = 168,
			[ProtoEnum(Name="CreateClan", Value=169)]
			CREATE_CLAN = 169,
			[ProtoEnum(Name="CreateClanResult", Value=170)]
			CREATE_CLAN_RESULT = 170,
			[ProtoEnum(Name="DestroyClan", Value=171)]
			DESTROY_CLAN = 171,
			[ProtoEnum(Name="DestroyClanResult", Value=172)]
			DESTROY_CLAN_RESULT = 172,
			[ProtoEnum(Name="TrackPage", Value=173)]
			TRACK_PAGE = 173,
			[ProtoEnum(Name="UpdateInfo", Value=174)]
			UPDATE_INFO = 174,
			[ProtoEnum(Name="AdminCommand", Value=175)]
			AdminCommand = 175,
			[ProtoEnum(Name="AdminCommandResult", Value=176)]
			AdminCommandResult = 176,
			[ProtoEnum(Name="SyncPing", Value=177)]
			SYNC_PING_REQUEST = 177,
			[ProtoEnum(Name="SyncPong", Value=178)]
			SYNC_PONG = 178,
			[ProtoEnum(Name="PlayerPingUpdated", Value=179)]
			SEND_PING_INFO = 179,
			[ProtoEnum(Name="IncreaseClanMaxPlayers", Value=180)]
			IncreaseClanMaxPlayers = 180,
			[ProtoEnum(Name="IncreaseClanMaxPlayersResult", Value=181)]
			IncreaseClanMaxPlayersResult = 181,
			[ProtoEnum(Name="SetClanMemberAs", Value=182)]
			CHANGE_CLAN_MEMBER = 182,
			[ProtoEnum(Name="SetClanMemberAsResult", Value=183)]
			CHANGE_CLAN_MEMBER_RESULT = 183,
			[ProtoEnum(Name="FireCustomEvent", Value=184)]
			FIRE_CUSTOM_EVENT = 184,
			[ProtoEnum(Name="QueryBuyItem", Value=185)]
			QueryBuyItem = 185,
			[ProtoEnum(Name="QueryBuyItemResult", Value=186)]
			QUERY_BUY_ITEM_RESULT = 186,
			[ProtoEnum(Name="KickedByRoom", Value=187)]
			KICK_PLAYER = 187,
			[ProtoEnum(Name="GetFriends", Value=188)]
			GET_FRIENDS = 188,
			[ProtoEnum(Name="GetFriendsResult", Value=189)]
			GET_FRIENDS_RESULT = 189,
			[ProtoEnum(Name="AddFriend", Value=190)]
			ADD_FRIEND = 190,
			[ProtoEnum(Name="AddFriendResult", Value=191)]
			ADD_FRIEND_RESULT = 191,
			[ProtoEnum(Name="RemoveFriend", Value=192)]
			REMOVE_FRIEND = 192,
			[ProtoEnum(Name="RemoveFriendResult", Value=193)]
			REMOVE_FRIEND_RESULT = 193,
			[ProtoEnum(Name="SetRecommendFriend", Value=194)]
			SET_RECOMMEND_FRIEND = 194,
			[ProtoEnum(Name="SetRecommendFriendResult", Value=195)]
			SET_RECOMMEND_FRIEND_RESULT = 195,
			[ProtoEnum(Name="SetFriendComment", Value=196)]
			SET_FRIEND_COMMENT = 196,
			[ProtoEnum(Name="SetFriendCommentResult", Value=197)]
			SET_FRIEND_COMMENT_RESULT = 197,
			[ProtoEnum(Name="BuffAdded", Value=198)]
			BUFF_ADDED = 198,
			[ProtoEnum(Name="BuffRemoved", Value=199)]
			BUFF_REMOVED = 199,
			[ProtoEnum(Name="SetClanComment", Value=200)]
			SET_CLAN_COMMENT = 200,
			[ProtoEnum(Name="SetClanCommentResult", Value=201)]
			SET_CLAN_COMMENT_RESULT = 201,
			[ProtoEnum(Name="FollowFriend", Value=202)]
			FOLLOW_FRIEND = 202,
			[ProtoEnum(Name="FollowFriendResult", Value=203)]
			FOLLOW_FRIEND_RESULT = 203,
			[ProtoEnum(Name="ReportPlayer", Value=204)]
			REPORT_PLAYER = 204,
			[ProtoEnum(Name="ReportPlayerResult", Value=205)]
			REPORT_PLAYER_RESULT = 205,
			[ProtoEnum(Name="RoomSummaryChanged", Value=206)]
			ROOM_SUMMARY_CHANGED = 206,
			[ProtoEnum(Name="EquipOneShotSkill", Value=207)]
			EQUIP_ONE_SHOT_SKILL = 207,
			[ProtoEnum(Name="UpdatedGameOptions", Value=208)]
			UPDATED_GAME_OPTIONS = 208,
			[ProtoEnum(Name="SendInviteRoom", Value=209)]
			C2S_SEND_INVITE_ROOM = 209,
			[ProtoEnum(Name="SendInviteRoomResult", Value=210)]
			SEND_INVITE_ROOM_RESULT = 210,
			[ProtoEnum(Name="ToggleInviteRoomOption", Value=211)]
			TOGGLE_INVITE_ROOM_OPTION = 211,
			/// <summary>
			/// 216 is declared between 211 and 212. Source order has no effect on encoding, so this
			/// placement changes nothing on the wire.
			/// </summary>
			[ProtoEnum(Name="ToggleAddFriendOption", Value=216)]
			TOGGLE_ADD_FRIEND_OPTION = 216,
			[ProtoEnum(Name="DepositClanGameMoney", Value=212)]
			DEPOSIT_CLAN_GAME_MONEY = 212,
			[ProtoEnum(Name="DepositClanGameMoneyResult", Value=213)]
			DEPOSIT_CLAN_GAME_MONEY_RESULT = 213,
			[ProtoEnum(Name="ChangeClanMark", Value=214)]
			CHANGE_CLAN_MARK = 214,
			[ProtoEnum(Name="ChangeClanMarkResult", Value=215)]
			CHANGE_CLAN_MARK_RESULT = 215,
			[ProtoEnum(Name="ChangeClanMaster", Value=217)]
			ChangeClanMaster = 217,
			[ProtoEnum(Name="ChangeClanMasterResult", Value=218)]
			CHANGE_CLAN_MASTER_RESULT = 218,
			[ProtoEnum(Name="PutItemTile", Value=219)]
			PUT_ITEM_TILE = 219,
			[ProtoEnum(Name="ClearItemTiles", Value=220)]
			CLEAR_ITEM_TILES = 220,
			[ProtoEnum(Name="VoteCustomMap", Value=221)]
			USER_MAP_VOTE = 221,
			[ProtoEnum(Name="VoteCustomMapResult", Value=222)]
			VoteCustomMapResult = 222,
			[ProtoEnum(Name="IncreaseCustomMapSize", Value=223)]
			CM_INCREASE_CUSTOM_MAP_SIZE = 223,
			[ProtoEnum(Name="IncreaseCustomMapSizeResult", Value=224)]
			IncreaseCustomMapSizeResult = 224,
			[ProtoEnum(Name="ChangeCustomMapName", Value=225)]
			ChangeCustomMapName = 225,
			[ProtoEnum(Name="ChangeCustomMapNameResult", Value=226)]
			ChangeCustomMapNameResult = 226,
			[ProtoEnum(Name="SelectCustomMap", Value=227)]
			CM_SELECT_CUSTOM_MAP = 227,
			[ProtoEnum(Name="SelectCustomMapResult", Value=228)]
			SelectCustomMapResult = 228,
			[ProtoEnum(Name="Dialog", Value=229)]
			DIALOG = 229,
			[ProtoEnum(Name="DialogAnswer", Value=230)]
			DialogAnswer = 230,
			[ProtoEnum(Name="DialogEnd", Value=231)]
			HIDE_DIALOG = 231,
			[ProtoEnum(Name="ShowDamage", Value=232)]
			ShowDamage = 232,
			[ProtoEnum(Name="WeaponUpgrade", Value=233)]
			UPGRADE_REQUEST = 233,
			[ProtoEnum(Name="WeaponUpgradeResult", Value=234)]
			WEAPON_UPGRADE_RESULT = 234,
			[ProtoEnum(Name="RoomPlayerUpdated", Value=235)]
			RoomPlayerUpdated = 235,
			[ProtoEnum(Name="SetCustomSetting", Value=236)]
			SET_CUSTOM_SETTING = 236,
			[ProtoEnum(Name="EquipEmblem", Value=237)]
			EQAUL_EMBLEM = 237,
			[ProtoEnum(Name="EquipEmblemResult", Value=238)]
			EQUIP_EMBLEM_RESULT = 238,
			[ProtoEnum(Name="GetEmblemAlert", Value=239)]
			GET_EMBLEM_ALERT = 239,
			[ProtoEnum(Name="RequestKickPlayer", Value=240)]
			REQUEST_KICK_PLAYER = 240,
			[ProtoEnum(Name="KickPlayerVoteStart", Value=241)]
			KICK_PLAYER_VOTE_START = 241,
			[ProtoEnum(Name="NameCheck", Value=242)]
			NAME_CHECK = 242,
			[ProtoEnum(Name="NameCheckResult", Value=243)]
			NAME_CHECK_RESULT = 243,
			[ProtoEnum(Name="RequestPostbox", Value=244)]
			REQUEST_POSTBOX = 244,
			[ProtoEnum(Name="RequestPostboxResult", Value=245)]
			REQUEST_POSTBOX_RESULT = 245,
			[ProtoEnum(Name="RequestGetPost", Value=246)]
			REQUEST_GET_POST = 246,
			[ProtoEnum(Name="RequestGetPostResult", Value=247)]
			REQUEST_GET_POST_RESULT = 247,
			[ProtoEnum(Name="SetGameSetting", Value=248)]
			SET_GAME_SETTING = 248,
			[ProtoEnum(Name="SetGameSettingResult", Value=249)]
			SET_GAME_SETTING_RESULT = 249,
			[ProtoEnum(Name="MultiUnitJoined", Value=250)]
			MULTI_UNIT_JOINED = 250,
			[ProtoEnum(Name="StopSkill", Value=251)]
			STOP_SKILL = 251,
			[ProtoEnum(Name="ChangePlayerMode", Value=252)]
			CHANGE_PLAYER_MODE = 252,
			[ProtoEnum(Name="GiftItem", Value=253)]
			GIFT_ITEM = 253,
			[ProtoEnum(Name="GiftItemResult", Value=254)]
			GIFT_ITEM_RESULT = 254,
			[ProtoEnum(Name="LabQueryInfo", Value=255)]
			LAB_QUERY_INFO = 255,
			[ProtoEnum(Name="LabQueryInfoResult", Value=256)]
			LAB_QUERY_INFO_RESULT = 256,
			[ProtoEnum(Name="LabRequest", Value=257)]
			LabRequest = 257,
			[ProtoEnum(Name="LabResult", Value=258)]
			LabResult = 258,
			[ProtoEnum(Name="QueryPlayer", Value=259)]
			QUERY_PLAYER = 259,
			[ProtoEnum(Name="QueryPlayerResult", Value=260)]
			QUERY_PLAYER_RESULT = 260,
			[ProtoEnum(Name="ChangeClanName", Value=261)]
			CHANGE_CLAN_NAME = 261,
			[ProtoEnum(Name="ChangeClanNameResult", Value=262)]
			CHANGE_CLAN_NAME_RESULT = 262,
			[ProtoEnum(Name="ChangeAllowObservation", Value=263)]
			CHANGE_ALLOW_OBSERVATION = 263,
			[ProtoEnum(Name="RequestValidateApk", Value=264)]
			RequestValidateApk = 264,
			[ProtoEnum(Name="RequestValidateApkResult", Value=265)]
			REQUEST_VALIDATE_APK_RESULT = 265,
			[ProtoEnum(Name="SendConfession", Value=266)]
			SendConfession = 266,
			[ProtoEnum(Name="SendConfessionResult", Value=267)]
			SEND_CONFESSION_RESULT = 267,
			[ProtoEnum(Name="AnswerConfession", Value=268)]
			ANSWER_CONFESSION = 268,
			[ProtoEnum(Name="AnswerConfessionResult", Value=269)]
			ANSWER_CONFESSION_RESULT = 269,
			[ProtoEnum(Name="InputCoupon", Value=270)]
			INPUT_COUPON = 270,
			[ProtoEnum(Name="InputCouponResult", Value=271)]
			INPUT_COUPON_RESULT = 271,
			[ProtoEnum(Name="CreateSubRoom", Value=272)]
			CREATE_SUBROOM = 272,
			[ProtoEnum(Name="JoinSecretSubRoom", Value=273)]
			JOIN_SECRET_SUB_ROOM = 273,
			[ProtoEnum(Name="ShowEffect", Value=274)]
			SHOW_EFFECT = 274,
			[ProtoEnum(Name="SendSelectBestFriend", Value=275)]
			SendSelectBestFriend = 275,
			[ProtoEnum(Name="SendSelectBestFriendResult", Value=276)]
			SendSelectBestFriendResult = 276,
			[ProtoEnum(Name="AnswerBestFriend", Value=277)]
			AnswerBestFriend = 277,
			[ProtoEnum(Name="AnswerBestFriendResult", Value=278)]
			ANSWER_BEST_FRIEND_RESULT = 278,
			[ProtoEnum(Name="PetRequest", Value=279)]
			PET_REQUEST = 279,
			[ProtoEnum(Name="PetResult", Value=280)]
			PET_RESULT = 280,
			[ProtoEnum(Name="PetUpdated", Value=281)]
			PET_UPDATED = 281,
			[ProtoEnum(Name="PetRename", Value=282)]
			PET_RENAME = 282,
			[ProtoEnum(Name="PetRenameResult", Value=283)]
			PET_RENAME_RESULT = 283,
			[ProtoEnum(Name="OccupationState", Value=284)]
			OCCUPATION_STATE = 284,
			[ProtoEnum(Name="SceneChange", Value=285)]
			SCENE_CHANGE = 285,
			[ProtoEnum(Name="PetNameColor", Value=286)]
			PET_NAME_COLOR = 286,
			[ProtoEnum(Name="PetNameColorResult", Value=287)]
			PET_NAME_COLOR_RESULT = 287,
			[ProtoEnum(Name="UnitMoveShort", Value=288)]
			UNIT_MOVE_SHORT = 288,
			[ProtoEnum(Name="ChatReport", Value=289)]
			REPORT_CHAT_REQ = 289,
			[ProtoEnum(Name="ChatReportResult", Value=290)]
			CHAT_REPORT_RESULT = 290,
			[ProtoEnum(Name="SelfAttacked", Value=291)]
			ON_SELF_ATTACKED = 291,
			[ProtoEnum(Name="SpecialActionRequest", Value=292)]
			SPECIAL_ACTION_REQUEST = 292,
			[ProtoEnum(Name="SpecialAction", Value=293)]
			SPECIAL_ACTION = 293,
			[ProtoEnum(Name="CashLimit", Value=294)]
			CASH_LIMIT = 294,
			[ProtoEnum(Name="CashLimitResult", Value=295)]
			CASH_LIMIT_RESULT = 295,
			[ProtoEnum(Name="LoginGame", Value=296)]
			LOGIN_GAME = 296,
			[ProtoEnum(Name="LoginGameResult", Value=297)]
			LoginGameResult = 297,
			[ProtoEnum(Name="FireMultiCustomEvent", Value=298)]
			FIRE_MULTI_CUSTOM_EVENT = 298,
			[ProtoEnum(Name="CustomLobbyEvent", Value=300)]
			CUSTOM_LOBBY_EVENT = 300,
			[ProtoEnum(Name="CatchSwitchInfo", Value=301)]
			CATCH_SWITCH_INFO = 301,
			[ProtoEnum(Name="ClosetRequest", Value=302)]
			CLOSET_UPDATE_REQUEST = 302,
			[ProtoEnum(Name="ClosetResult", Value=303)]
			CLOSET_RESULT = 303,
			[ProtoEnum(Name="RideRequest", Value=304)]
			RIDE_REQUEST = 304,
			[ProtoEnum(Name="RideResult", Value=305)]
			RIDE_RESULT = 305,
			[ProtoEnum(Name="ToggleOption", Value=306)]
			ToggleOption = 306,
			[ProtoEnum(Name="LineAccount", Value=307)]
			LineAccount = 307,
			[ProtoEnum(Name="QueryInvitedLineFriends", Value=308)]
			QueryInvitedLineFriends = 308,
			[ProtoEnum(Name="QueryInvitedLineFriendsResult", Value=309)]
			QueryInvitedLineFriendsResult = 309,
			[ProtoEnum(Name="ResponseLineInvite", Value=310)]
			ResponseLineInvite = 310,
			[ProtoEnum(Name="ResponseLineInviteResult", Value=311)]
			ResponseLineInviteResult = 311,
			[ProtoEnum(Name="InviteLineFriend", Value=312)]
			InviteLineFriend = 312,
			[ProtoEnum(Name="InviteLineFriendResult", Value=313)]
			InviteLineFriendResult = 313,
			[ProtoEnum(Name="LoginedOtherDevice", Value=314)]
			DUPLICATE_LOGIN = 314,
			[ProtoEnum(Name="SessionKey", Value=315)]
			SESSION_KEY = 315,
			[ProtoEnum(Name="PutMultiItemTiles", Value=316)]
			PUT_MULTI_ITEM_TILE = 316,
			[ProtoEnum(Name="UseClosetEffect", Value=317)]
			USE_CLOSET_EFFECT = 317,
			[ProtoEnum(Name="MoveItemtileRequest", Value=318)]
			MOVE_ITEMTILE_REQUEST = 318,
			[ProtoEnum(Name="MoveItemtileResult", Value=319)]
			MoveItemtileResult = 319,
			[ProtoEnum(Name="AskQuestion", Value=320)]
			ASK_QUESTION = 320,
			[ProtoEnum(Name="AnswerQuestion", Value=321)]
			ANSWER_QUESTION = 321,
			[ProtoEnum(Name="SendSingleModeInfo", Value=322)]
			SEND_SS_EVENT_TRIGGER_RESULT = 322,
			[ProtoEnum(Name="GiveAsk", Value=323)]
			GIVE_ASK = 323,
			[ProtoEnum(Name="RoomReport", Value=324)]
			REPORT_ROOM_REQ = 324,
			[ProtoEnum(Name="FixedDirection", Value=325)]
			SEND_FIXDIRECTION = 325,
			[ProtoEnum(Name="ShotMultiSkill", Value=326)]
			MULTI_SHOT_SKILL = 326,
			[ProtoEnum(Name="RemoveSkillAndAllEffect", Value=327)]
			REMOVE_SKILL_AND_ALL_EFFECT = 327,
			[ProtoEnum(Name="MultiUnitMove", Value=328)]
			MULTI_UNIT_MOVE = 328,
			[ProtoEnum(Name="SendStopDash", Value=329)]
			SEND_STOP_DASH = 329,
			[ProtoEnum(Name="RequestXigncodeSeed", Value=330)]
			RequestXigncodeSeed = 330,
			[ProtoEnum(Name="ResultXigncodeSeed", Value=331)]
			RESULT_XIGNCODE_SEED = 331,
			[ProtoEnum(Name="RequestSelectCubeSkin", Value=332)]
			REQ_CUBESKIN_SELECT = 332,
			[ProtoEnum(Name="ResultSelectCubeSkin", Value=333)]
			RESULT_SELECT_CUBE_SKIN = 333,
			[ProtoEnum(Name="EndGame", Value=334)]
			END_GAME = 334,
			[ProtoEnum(Name="DrawingModeRequest", Value=335)]
			DRAWING_MODE_REQUEST = 335,
			[ProtoEnum(Name="ClosePopupResult", Value=336)]
			CLOSE_POPUP_RESULT = 336,
			[ProtoEnum(Name="ShowMissionMessage", Value=337)]
			SEND_MISSION_MESSAGE = 337,
			[ProtoEnum(Name="EventTrigger", Value=338)]
			EVENT_TRIGGER = 338,
			[ProtoEnum(Name="BoothLobbyOpen", Value=339)]
			BOOTH_LOBBY_OPEN = 339,
			[ProtoEnum(Name="CreateBoothRoom", Value=340)]
			CREATE_BOOTHROOM = 340,
			[ProtoEnum(Name="JoinBoothRoom", Value=341)]
			C2S_JOIN_BOOTH_ROOM = 341,
			[ProtoEnum(Name="BoothStateChanged", Value=342)]
			BoothStateChanged = 342,
			[ProtoEnum(Name="SendShowBoothNoticeCount", Value=343)]
			SEND_SHOW_BOOTH_NOTICE_COUNT = 343,
			[ProtoEnum(Name="ShowBoothAction", Value=344)]
			SEND_SHOW_BOOTH_ACTION = 344,
			[ProtoEnum(Name="SetTimeoutUnlimit", Value=345)]
			SET_TIMEOUT_UNLIMIT = 345,
			[ProtoEnum(Name="WelcomeFieldDone", Value=346)]
			WELCOME_FIELD_DONE = 346,
			[ProtoEnum(Name="WhisperBlockRequest", Value=347)]
			PROC_WHISPER_BLOCK = 347,
			[ProtoEnum(Name="WhisperBlockResult", Value=348)]
			WHISPER_BLOCK_RESULT = 348,
			[ProtoEnum(Name="GetAllWhisperBlock", Value=349)]
			REQUEST_BLOCK_NICS_REQ = 349,
			[ProtoEnum(Name="GetAllWhisperBlockResult", Value=350)]
			GET_ALL_WHISPER_BLOCK_RESULT = 350,
			[ProtoEnum(Name="SetOptionFlag", Value=351)]
			SET_OPTION_FLAG_REQ = 351,
			[ProtoEnum(Name="RequestItemTileAction", Value=352)]
			REQUEST_ITEMTILE_ACTION = 352,
			[ProtoEnum(Name="ResetItemTiles", Value=353)]
			SEND_ITEM_RESET = 353,
			[ProtoEnum(Name="SendBestSingleRecords", Value=354)]
			SEND_SINGLEMODE_BEST_RECORDS = 354,
			[ProtoEnum(Name="SendStop", Value=355)]
			SEND_STOP = 355,
			[ProtoEnum(Name="SendSkillOnOff", Value=356)]
			SEND_SKILL_ON_OFF = 356,
			/// <summary>
			/// From here the numbers are sparse (366, 373, 379, 383), and the schema names match
			/// the member names exactly.
			/// </summary>
			[ProtoEnum(Name="GET_EMBLEM_INFO", Value=366)]
			GET_EMBLEM_INFO = 366,
			[ProtoEnum(Name="PLOT_Q_LIST", Value=373)]
			PLOT_Q_LIST = 373,
			[ProtoEnum(Name="SYNC_PING", Value=379)]
			SYNC_PING = 379,
			/// <summary>
			/// 383 is the largest value. As a varint it takes two bytes, 0xFF 0x02: the low seven
			/// bits 127 are written with the continuation bit set, then 383 &gt;&gt; 7 = 2. Every
			/// kind from 128 upward costs two bytes, while 100 to 127 fit in one.
			/// </summary>
			[ProtoEnum(Name="UPDATE_COUPLE_LIST", Value=383)]
			UPDATE_COUPLE_LIST = 383
		}
		
		/// <summary>
		/// protobuf-net creates a Packet through this parameterless constructor before it fills in
		/// fields. The initializers below therefore run first, and they supply the value of any
		/// field absent from the input.
		/// </summary>
		public Packet()
		{
		}
		/// <summary>
		/// This initializer must stay equal to the DefaultValue on the property. A value equal to
		/// DefaultValue is not written, and on read the missing field leaves this initializer in
		/// place. If the two ever differed, a packet sent with the DefaultValue kind would decode
		/// as the initializer's kind instead.
		/// </summary>
		private Type _type = Type.LOGIN;
		/// <summary>
		/// Field 1 is a varint with tag byte 0x08 (field 1 shifted left by three, wire type 0). For
		/// example, type = PING is written as 0x08 0x6A (106), while type = LOGIN writes nothing.
		/// TwosComplement means a negative value would take ten bytes, though no member here is
		/// negative.
		/// </summary>
		[ProtoMember(1, IsRequired=false, Name="type", DataFormat=DataFormat.TwosComplement)]
		[DefaultValue(Type.LOGIN)]
		public Type type
		{
			get
			{
				return this._type;
			}
			set
			{
				this._type = value;
			}
		}

		/// <summary>
		/// Follows the same default rule as _type: time = 0 is left out of the output and reads
		/// back as 0 from this initializer.
		/// </summary>
		private long _time = 0L;
		/// <summary>
		/// Field 2 (tag 0x10) is a plain two's-complement varint, so small positive values stay
		/// short and any negative time costs ten bytes. For example, 300 encodes as 0x10 0xAC 0x02:
		/// the low seven bits are 44 plus the continuation bit, then 300 &gt;&gt; 7 = 2.
		/// </summary>
		[ProtoMember(2, IsRequired=false, Name="time", DataFormat=DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		public long time
		{
			get
			{
				return this._time;
			}
			set
			{
				this._time = value;
			}
		}

		/// <summary>
		/// Opaque payload that Packet never inspects, so its byte layout is set entirely by the
		/// code that fills and reads it. A null array matches the declared default and is not
		/// written; a packet without field 3 reads back with move still null.
		/// </summary>
		private byte[] _move = null;
		/// <summary>
		/// Field 3 is length-delimited (tag 0x1A): the tag, a varint byte count, then the raw
		/// bytes. For example, a 5-byte array adds 0x1A 0x05 followed by those five bytes.
		/// </summary>
		[ProtoMember(3, IsRequired=false, Name="move", DataFormat=DataFormat.Default)]
		[DefaultValue(null)]
		public byte[] move
		{
			get
			{
				return this._move;
			}
			set
			{
				this._move = value;
			}
		}

		/// <summary>
		/// A second opaque payload with the same null-means-absent rule as _move. Despite the name,
		/// it holds raw bytes rather than a number and is separate from the time field.
		/// </summary>
		private byte[] _timeStamp = null;
		/// <summary>
		/// Field 4 (tag 0x22) is also length-delimited. Fields 3 and 4 are independent, so one
		/// packet may carry either, both or neither.
		/// </summary>
		[ProtoMember(4, IsRequired=false, Name="timeStamp", DataFormat=DataFormat.Default)]
		[DefaultValue(null)]
		public byte[] timeStamp
		{
			get
			{
				return this._timeStamp;
			}
			set
			{
				this._timeStamp = value;
			}
		}
		
		#region IExtensible Members
		/// <summary>
		/// Holds fields that protobuf-net reads but cannot match to members 1 to 4, and those
		/// fields are written back out when this Packet is serialized again. It stays null until
		/// the serializer asks for it to be created.
		/// </summary>
		private IExtension extensionObject;

		/// <summary>
		/// Implemented explicitly, so the method sits on the IExtensible interface and is not part
		/// of Packet's public members. When createIfMissing is true, Extensible.GetExtensionObject
		/// creates the object if needed and stores it through the ref argument. Otherwise it
		/// returns whatever is already stored, which may be null.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
		
		#endregion
	}
	
}
