using System;
using System.ComponentModel;
using ProtoBuf;

namespace sylefen
{
	[Serializable]
	[ProtoContract(Name="Packet")]
	public class Packet : IExtensible
	{
		[ProtoContract(Name="Type")]
		public enum Type
		{
			[ProtoEnum(Name="Login", Value=100)]
			Login = 100,
			[ProtoEnum(Name="LoginResult", Value=101)]
			LoginResult = 101,
			[ProtoEnum(Name="UnitMove", Value=102)]
			UnitMove = 102,
			[ProtoEnum(Name="UnitJoined", Value=103)]
			UnitJoined = 103,
			[ProtoEnum(Name="UnitLeft", Value=104)]
			UnitLeft = 104,
			[ProtoEnum(Name="WelcomeField", Value=105)]
			WelcomeField = 105,
			[ProtoEnum(Name="Ping", Value=106)]
			Ping = 106,
			[ProtoEnum(Name="ShotSkill", Value=107)]
			ShotSkill = 107,
			[ProtoEnum(Name="UnitUpdated", Value=108)]
			UnitUpdated = 108,
			[ProtoEnum(Name="UnitAttacked", Value=109)]
			UnitAttacked = 109,
			[ProtoEnum(Name="UnitSpawned", Value=110)]
			UnitSpawned = 110,
			[ProtoEnum(Name="Say", Value=111)]
			Say = 111,
			[ProtoEnum(Name="EventTouched", Value=112)]
			EventTouched = 112,
			[ProtoEnum(Name="UnitMoveShort2", Value=113)]
			UnitMoveShort2 = 113,
			[ProtoEnum(Name="SkillAttacked", Value=114)]
			SkillAttacked = 114,
			[ProtoEnum(Name="HitByUnit", Value=120)]
			HitByUnit = 120,
			[ProtoEnum(Name="UseItem", Value=121)]
			UseItem = 121,
			[ProtoEnum(Name="UseItemResult", Value=122)]
			UseItemResult = 122,
			[ProtoEnum(Name="UnequipItem", Value=123)]
			UnequipItem = 123,
			[ProtoEnum(Name="UnequipItemResult", Value=124)]
			UnequipItemResult = 124,
			[ProtoEnum(Name="BuyItem", Value=125)]
			BuyItem = 125,
			[ProtoEnum(Name="BuyItemResult", Value=126)]
			BuyItemResult = 126,
			[ProtoEnum(Name="SellItem", Value=127)]
			SellItem = 127,
			[ProtoEnum(Name="SellItemResult", Value=128)]
			SellItemResult = 128,
			[ProtoEnum(Name="UpdateQuickSlot", Value=131)]
			UpdateQuickSlot = 131,
			[ProtoEnum(Name="ShowCenterLabel", Value=134)]
			ShowCenterLabel = 134,
			[ProtoEnum(Name="FieldUpdated", Value=135)]
			FieldUpdated = 135,
			[ProtoEnum(Name="CreateAccount", Value=136)]
			CreateAccount = 136,
			[ProtoEnum(Name="CreateAccountResult", Value=137)]
			CreateAccountResult = 137,
			[ProtoEnum(Name="UpdatePushToken", Value=138)]
			UpdatePushToken = 138,
			[ProtoEnum(Name="WelcomeRoom", Value=139)]
			WelcomeRoom = 139,
			[ProtoEnum(Name="PlayerJoinedRoom", Value=140)]
			PlayerJoinedRoom = 140,
			[ProtoEnum(Name="PlayerLeftRoom", Value=141)]
			PlayerLeftRoom = 141,
			[ProtoEnum(Name="RoomStateChanged", Value=142)]
			RoomStateChanged = 142,
			[ProtoEnum(Name="GetRooms", Value=143)]
			GetRooms = 143,
			[ProtoEnum(Name="GetRoomsResult", Value=144)]
			GetRoomsResult = 144,
			[ProtoEnum(Name="JoinRoom", Value=145)]
			JoinRoom = 145,
			[ProtoEnum(Name="JoinRoomResult", Value=146)]
			JoinRoomResult = 146,
			[ProtoEnum(Name="LeaveRoom", Value=147)]
			LeaveRoom = 147,
			[ProtoEnum(Name="StartGame", Value=148)]
			StartGame = 148,
			[ProtoEnum(Name="CreateRoom", Value=149)]
			CreateRoom = 149,
			[ProtoEnum(Name="CreateRoomResult", Value=150)]
			CreateRoomResult = 150,
			[ProtoEnum(Name="PlayerUpdated", Value=151)]
			PlayerUpdated = 151,
			[ProtoEnum(Name="JoinEvent", Value=152)]
			JoinEvent = 152,
			[ProtoEnum(Name="JoinEventResult", Value=153)]
			JoinEventResult = 153,
			[ProtoEnum(Name="Rename", Value=154)]
			Rename = 154,
			[ProtoEnum(Name="RenameResult", Value=155)]
			RenameResult = 155,
			[ProtoEnum(Name="MakePublic", Value=156)]
			MakePublic = 156,
			[ProtoEnum(Name="MakePublicResult", Value=157)]
			MakePublicResult = 157,
			[ProtoEnum(Name="UnregisterClan", Value=158)]
			UnregisterClan = 158,
			[ProtoEnum(Name="UnregisterClanResult", Value=159)]
			UnregisterClanResult = 159,
			[ProtoEnum(Name="Alert", Value=160)]
			Alert = 160,
			[ProtoEnum(Name="InviteClan", Value=161)]
			InviteClan = 161,
			[ProtoEnum(Name="InviteClanResult", Value=162)]
			InviteClanResult = 162,
			[ProtoEnum(Name="AcceptClanInvite", Value=163)]
			AcceptClanInvite = 163,
			[ProtoEnum(Name="AcceptClanInviteResult", Value=164)]
			AcceptClanInviteResult = 164,
			[ProtoEnum(Name="GetClan", Value=165)]
			GetClan = 165,
			[ProtoEnum(Name="GetClanResult", Value=166)]
			GetClanResult = 166,
			[ProtoEnum(Name="BanClanMember", Value=167)]
			BanClanMember = 167,
			[ProtoEnum(Name="BanClanMemberResult", Value=168)]
			BanClanMemberResult = 168,
			[ProtoEnum(Name="CreateClan", Value=169)]
			CreateClan = 169,
			[ProtoEnum(Name="CreateClanResult", Value=170)]
			CreateClanResult = 170,
			[ProtoEnum(Name="DestroyClan", Value=171)]
			DestroyClan = 171,
			[ProtoEnum(Name="DestroyClanResult", Value=172)]
			DestroyClanResult = 172,
			[ProtoEnum(Name="TrackPage", Value=173)]
			TrackPage = 173,
			[ProtoEnum(Name="UpdateInfo", Value=174)]
			UpdateInfo = 174,
			[ProtoEnum(Name="AdminCommand", Value=175)]
			AdminCommand = 175,
			[ProtoEnum(Name="AdminCommandResult", Value=176)]
			AdminCommandResult = 176,
			[ProtoEnum(Name="SyncPing", Value=177)]
			SyncPing = 177,
			[ProtoEnum(Name="SyncPong", Value=178)]
			SyncPong = 178,
			[ProtoEnum(Name="PlayerPingUpdated", Value=179)]
			PlayerPingUpdated = 179,
			[ProtoEnum(Name="IncreaseClanMaxPlayers", Value=180)]
			IncreaseClanMaxPlayers = 180,
			[ProtoEnum(Name="IncreaseClanMaxPlayersResult", Value=181)]
			IncreaseClanMaxPlayersResult = 181,
			[ProtoEnum(Name="SetClanMemberAs", Value=182)]
			SetClanMemberAs = 182,
			[ProtoEnum(Name="SetClanMemberAsResult", Value=183)]
			SetClanMemberAsResult = 183,
			[ProtoEnum(Name="FireCustomEvent", Value=184)]
			FireCustomEvent = 184,
			[ProtoEnum(Name="QueryBuyItem", Value=185)]
			QueryBuyItem = 185,
			[ProtoEnum(Name="QueryBuyItemResult", Value=186)]
			QueryBuyItemResult = 186,
			[ProtoEnum(Name="KickedByRoom", Value=187)]
			KickedByRoom = 187,
			[ProtoEnum(Name="GetFriends", Value=188)]
			GetFriends = 188,
			[ProtoEnum(Name="GetFriendsResult", Value=189)]
			GetFriendsResult = 189,
			[ProtoEnum(Name="AddFriend", Value=190)]
			AddFriend = 190,
			[ProtoEnum(Name="AddFriendResult", Value=191)]
			AddFriendResult = 191,
			[ProtoEnum(Name="RemoveFriend", Value=192)]
			RemoveFriend = 192,
			[ProtoEnum(Name="RemoveFriendResult", Value=193)]
			RemoveFriendResult = 193,
			[ProtoEnum(Name="SetRecommendFriend", Value=194)]
			SetRecommendFriend = 194,
			[ProtoEnum(Name="SetRecommendFriendResult", Value=195)]
			SetRecommendFriendResult = 195,
			[ProtoEnum(Name="SetFriendComment", Value=196)]
			SetFriendComment = 196,
			[ProtoEnum(Name="SetFriendCommentResult", Value=197)]
			SetFriendCommentResult = 197,
			[ProtoEnum(Name="BuffAdded", Value=198)]
			BuffAdded = 198,
			[ProtoEnum(Name="BuffRemoved", Value=199)]
			BuffRemoved = 199,
			[ProtoEnum(Name="SetClanComment", Value=200)]
			SetClanComment = 200,
			[ProtoEnum(Name="SetClanCommentResult", Value=201)]
			SetClanCommentResult = 201,
			[ProtoEnum(Name="FollowFriend", Value=202)]
			FollowFriend = 202,
			[ProtoEnum(Name="FollowFriendResult", Value=203)]
			FollowFriendResult = 203,
			[ProtoEnum(Name="ReportPlayer", Value=204)]
			ReportPlayer = 204,
			[ProtoEnum(Name="ReportPlayerResult", Value=205)]
			ReportPlayerResult = 205,
			[ProtoEnum(Name="RoomSummaryChanged", Value=206)]
			RoomSummaryChanged = 206,
			[ProtoEnum(Name="EquipOneShotSkill", Value=207)]
			EquipOneShotSkill = 207,
			[ProtoEnum(Name="UpdatedGameOptions", Value=208)]
			UpdatedGameOptions = 208,
			[ProtoEnum(Name="SendInviteRoom", Value=209)]
			SendInviteRoom = 209,
			[ProtoEnum(Name="SendInviteRoomResult", Value=210)]
			SendInviteRoomResult = 210,
			[ProtoEnum(Name="ToggleInviteRoomOption", Value=211)]
			ToggleInviteRoomOption = 211,
			[ProtoEnum(Name="ToggleAddFriendOption", Value=216)]
			ToggleAddFriendOption = 216,
			[ProtoEnum(Name="DepositClanGameMoney", Value=212)]
			DepositClanGameMoney = 212,
			[ProtoEnum(Name="DepositClanGameMoneyResult", Value=213)]
			DepositClanGameMoneyResult = 213,
			[ProtoEnum(Name="ChangeClanMark", Value=214)]
			ChangeClanMark = 214,
			[ProtoEnum(Name="ChangeClanMarkResult", Value=215)]
			ChangeClanMarkResult = 215,
			[ProtoEnum(Name="ChangeClanMaster", Value=217)]
			ChangeClanMaster = 217,
			[ProtoEnum(Name="ChangeClanMasterResult", Value=218)]
			ChangeClanMasterResult = 218,
			[ProtoEnum(Name="PutItemTile", Value=219)]
			PutItemTile = 219,
			[ProtoEnum(Name="ClearItemTiles", Value=220)]
			ClearItemTiles = 220,
			[ProtoEnum(Name="VoteCustomMap", Value=221)]
			VoteCustomMap = 221,
			[ProtoEnum(Name="VoteCustomMapResult", Value=222)]
			VoteCustomMapResult = 222,
			[ProtoEnum(Name="IncreaseCustomMapSize", Value=223)]
			IncreaseCustomMapSize = 223,
			[ProtoEnum(Name="IncreaseCustomMapSizeResult", Value=224)]
			IncreaseCustomMapSizeResult = 224,
			[ProtoEnum(Name="ChangeCustomMapName", Value=225)]
			ChangeCustomMapName = 225,
			[ProtoEnum(Name="ChangeCustomMapNameResult", Value=226)]
			ChangeCustomMapNameResult = 226,
			[ProtoEnum(Name="SelectCustomMap", Value=227)]
			SelectCustomMap = 227,
			[ProtoEnum(Name="SelectCustomMapResult", Value=228)]
			SelectCustomMapResult = 228,
			[ProtoEnum(Name="Dialog", Value=229)]
			Dialog = 229,
			[ProtoEnum(Name="DialogAnswer", Value=230)]
			DialogAnswer = 230,
			[ProtoEnum(Name="DialogEnd", Value=231)]
			DialogEnd = 231,
			[ProtoEnum(Name="ShowDamage", Value=232)]
			ShowDamage = 232,
			[ProtoEnum(Name="WeaponUpgrade", Value=233)]
			WeaponUpgrade = 233,
			[ProtoEnum(Name="WeaponUpgradeResult", Value=234)]
			WeaponUpgradeResult = 234,
			[ProtoEnum(Name="RoomPlayerUpdated", Value=235)]
			RoomPlayerUpdated = 235,
			[ProtoEnum(Name="SetCustomSetting", Value=236)]
			SetCustomSetting = 236,
			[ProtoEnum(Name="EquipEmblem", Value=237)]
			EquipEmblem = 237,
			[ProtoEnum(Name="EquipEmblemResult", Value=238)]
			EquipEmblemResult = 238,
			[ProtoEnum(Name="GetEmblemAlert", Value=239)]
			GetEmblemAlert = 239,
			[ProtoEnum(Name="RequestKickPlayer", Value=240)]
			RequestKickPlayer = 240,
			[ProtoEnum(Name="KickPlayerVoteStart", Value=241)]
			KickPlayerVoteStart = 241,
			[ProtoEnum(Name="NameCheck", Value=242)]
			NameCheck = 242,
			[ProtoEnum(Name="NameCheckResult", Value=243)]
			NameCheckResult = 243,
			[ProtoEnum(Name="RequestPostbox", Value=244)]
			RequestPostbox = 244,
			[ProtoEnum(Name="RequestPostboxResult", Value=245)]
			RequestPostboxResult = 245,
			[ProtoEnum(Name="RequestGetPost", Value=246)]
			RequestGetPost = 246,
			[ProtoEnum(Name="RequestGetPostResult", Value=247)]
			RequestGetPostResult = 247,
			[ProtoEnum(Name="SetGameSetting", Value=248)]
			SetGameSetting = 248,
			[ProtoEnum(Name="SetGameSettingResult", Value=249)]
			SetGameSettingResult = 249,
			[ProtoEnum(Name="MultiUnitJoined", Value=250)]
			MultiUnitJoined = 250,
			[ProtoEnum(Name="StopSkill", Value=251)]
			StopSkill = 251,
			[ProtoEnum(Name="ChangePlayerMode", Value=252)]
			ChangePlayerMode = 252,
			[ProtoEnum(Name="GiftItem", Value=253)]
			GiftItem = 253,
			[ProtoEnum(Name="GiftItemResult", Value=254)]
			GiftItemResult = 254,
			[ProtoEnum(Name="LabQueryInfo", Value=255)]
			LabQueryInfo = 255,
			[ProtoEnum(Name="LabQueryInfoResult", Value=256)]
			LabQueryInfoResult = 256,
			[ProtoEnum(Name="LabRequest", Value=257)]
			LabRequest = 257,
			[ProtoEnum(Name="LabResult", Value=258)]
			LabResult = 258,
			[ProtoEnum(Name="QueryPlayer", Value=259)]
			QueryPlayer = 259,
			[ProtoEnum(Name="QueryPlayerResult", Value=260)]
			QueryPlayerResult = 260,
			[ProtoEnum(Name="ChangeClanName", Value=261)]
			ChangeClanName = 261,
			[ProtoEnum(Name="ChangeClanNameResult", Value=262)]
			ChangeClanNameResult = 262,
			[ProtoEnum(Name="ChangeAllowObservation", Value=263)]
			ChangeAllowObservation = 263,
			[ProtoEnum(Name="RequestValidateApk", Value=264)]
			RequestValidateApk = 264,
			[ProtoEnum(Name="RequestValidateApkResult", Value=265)]
			RequestValidateApkResult = 265,
			[ProtoEnum(Name="SendConfession", Value=266)]
			SendConfession = 266,
			[ProtoEnum(Name="SendConfessionResult", Value=267)]
			SendConfessionResult = 267,
			[ProtoEnum(Name="AnswerConfession", Value=268)]
			AnswerConfession = 268,
			[ProtoEnum(Name="AnswerConfessionResult", Value=269)]
			AnswerConfessionResult = 269,
			[ProtoEnum(Name="InputCoupon", Value=270)]
			InputCoupon = 270,
			[ProtoEnum(Name="InputCouponResult", Value=271)]
			InputCouponResult = 271,
			[ProtoEnum(Name="CreateSubRoom", Value=272)]
			CreateSubRoom = 272,
			[ProtoEnum(Name="JoinSecretSubRoom", Value=273)]
			JoinSecretSubRoom = 273,
			[ProtoEnum(Name="ShowEffect", Value=274)]
			ShowEffect = 274,
			[ProtoEnum(Name="SendSelectBestFriend", Value=275)]
			SendSelectBestFriend = 275,
			[ProtoEnum(Name="SendSelectBestFriendResult", Value=276)]
			SendSelectBestFriendResult = 276,
			[ProtoEnum(Name="AnswerBestFriend", Value=277)]
			AnswerBestFriend = 277,
			[ProtoEnum(Name="AnswerBestFriendResult", Value=278)]
			AnswerBestFriendResult = 278,
			[ProtoEnum(Name="PetRequest", Value=279)]
			PetRequest = 279,
			[ProtoEnum(Name="PetResult", Value=280)]
			PetResult = 280,
			[ProtoEnum(Name="PetUpdated", Value=281)]
			PetUpdated = 281,
			[ProtoEnum(Name="PetRename", Value=282)]
			PetRename = 282,
			[ProtoEnum(Name="PetRenameResult", Value=283)]
			PetRenameResult = 283,
			[ProtoEnum(Name="OccupationState", Value=284)]
			OccupationState = 284,
			[ProtoEnum(Name="SceneChange", Value=285)]
			SceneChange = 285,
			[ProtoEnum(Name="PetNameColor", Value=286)]
			PetNameColor = 286,
			[ProtoEnum(Name="PetNameColorResult", Value=287)]
			PetNameColorResult = 287,
			[ProtoEnum(Name="UnitMoveShort", Value=288)]
			UnitMoveShort = 288,
			[ProtoEnum(Name="ChatReport", Value=289)]
			ChatReport = 289,
			[ProtoEnum(Name="ChatReportResult", Value=290)]
			ChatReportResult = 290,
			[ProtoEnum(Name="SelfAttacked", Value=291)]
			SelfAttacked = 291,
			[ProtoEnum(Name="SpecialActionRequest", Value=292)]
			SpecialActionRequest = 292,
			[ProtoEnum(Name="SpecialAction", Value=293)]
			SpecialAction = 293,
			[ProtoEnum(Name="CashLimit", Value=294)]
			CashLimit = 294,
			[ProtoEnum(Name="CashLimitResult", Value=295)]
			CashLimitResult = 295,
			[ProtoEnum(Name="LoginGame", Value=296)]
			LoginGame = 296,
			[ProtoEnum(Name="LoginGameResult", Value=297)]
			LoginGameResult = 297,
			[ProtoEnum(Name="FireMultiCustomEvent", Value=298)]
			FireMultiCustomEvent = 298,
			[ProtoEnum(Name="CustomLobbyEvent", Value=300)]
			CustomLobbyEvent = 300,
			[ProtoEnum(Name="CatchSwitchInfo", Value=301)]
			CatchSwitchInfo = 301,
			[ProtoEnum(Name="ClosetRequest", Value=302)]
			ClosetRequest = 302,
			[ProtoEnum(Name="ClosetResult", Value=303)]
			ClosetResult = 303,
			[ProtoEnum(Name="RideRequest", Value=304)]
			RideRequest = 304,
			[ProtoEnum(Name="RideResult", Value=305)]
			RideResult = 305,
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
			LoginedOtherDevice = 314,
			[ProtoEnum(Name="SessionKey", Value=315)]
			SessionKey = 315,
			[ProtoEnum(Name="PutMultiItemTiles", Value=316)]
			PutMultiItemTiles = 316,
			[ProtoEnum(Name="UseClosetEffect", Value=317)]
			UseClosetEffect = 317,
			[ProtoEnum(Name="MoveItemtileRequest", Value=318)]
			MoveItemtileRequest = 318,
			[ProtoEnum(Name="MoveItemtileResult", Value=319)]
			MoveItemtileResult = 319,
			[ProtoEnum(Name="AskQuestion", Value=320)]
			AskQuestion = 320,
			[ProtoEnum(Name="AnswerQuestion", Value=321)]
			AnswerQuestion = 321,
			[ProtoEnum(Name="SendSingleModeInfo", Value=322)]
			SendSingleModeInfo = 322,
			[ProtoEnum(Name="GiveAsk", Value=323)]
			GiveAsk = 323,
			[ProtoEnum(Name="RoomReport", Value=324)]
			RoomReport = 324,
			[ProtoEnum(Name="FixedDirection", Value=325)]
			FixedDirection = 325,
			[ProtoEnum(Name="ShotMultiSkill", Value=326)]
			ShotMultiSkill = 326,
			[ProtoEnum(Name="RemoveSkillAndAllEffect", Value=327)]
			RemoveSkillAndAllEffect = 327,
			[ProtoEnum(Name="MultiUnitMove", Value=328)]
			MultiUnitMove = 328,
			[ProtoEnum(Name="SendStopDash", Value=329)]
			SendStopDash = 329,
			[ProtoEnum(Name="RequestXigncodeSeed", Value=330)]
			RequestXigncodeSeed = 330,
			[ProtoEnum(Name="ResultXigncodeSeed", Value=331)]
			ResultXigncodeSeed = 331,
			[ProtoEnum(Name="RequestSelectCubeSkin", Value=332)]
			RequestSelectCubeSkin = 332,
			[ProtoEnum(Name="ResultSelectCubeSkin", Value=333)]
			ResultSelectCubeSkin = 333,
			[ProtoEnum(Name="EndGame", Value=334)]
			EndGame = 334,
			[ProtoEnum(Name="DrawingModeRequest", Value=335)]
			DrawingModeRequest = 335,
			[ProtoEnum(Name="ClosePopupResult", Value=336)]
			ClosePopupResult = 336,
			[ProtoEnum(Name="ShowMissionMessage", Value=337)]
			ShowMissionMessage = 337,
			[ProtoEnum(Name="EventTrigger", Value=338)]
			EventTrigger = 338,
			[ProtoEnum(Name="BoothLobbyOpen", Value=339)]
			BoothLobbyOpen = 339,
			[ProtoEnum(Name="CreateBoothRoom", Value=340)]
			CreateBoothRoom = 340,
			[ProtoEnum(Name="JoinBoothRoom", Value=341)]
			JoinBoothRoom = 341,
			[ProtoEnum(Name="BoothStateChanged", Value=342)]
			BoothStateChanged = 342,
			[ProtoEnum(Name="SendShowBoothNoticeCount", Value=343)]
			SendShowBoothNoticeCount = 343,
			[ProtoEnum(Name="ShowBoothAction", Value=344)]
			ShowBoothAction = 344,
			[ProtoEnum(Name="SetTimeoutUnlimit", Value=345)]
			SetTimeoutUnlimit = 345,
			[ProtoEnum(Name="WelcomeFieldDone", Value=346)]
			WelcomeFieldDone = 346,
			[ProtoEnum(Name="WhisperBlockRequest", Value=347)]
			WhisperBlockRequest = 347,
			[ProtoEnum(Name="WhisperBlockResult", Value=348)]
			WhisperBlockResult = 348,
			[ProtoEnum(Name="GetAllWhisperBlock", Value=349)]
			GetAllWhisperBlock = 349,
			[ProtoEnum(Name="GetAllWhisperBlockResult", Value=350)]
			GetAllWhisperBlockResult = 350,
			[ProtoEnum(Name="SetOptionFlag", Value=351)]
			SetOptionFlag = 351,
			[ProtoEnum(Name="RequestItemTileAction", Value=352)]
			RequestItemTileAction = 352,
			[ProtoEnum(Name="ResetItemTiles", Value=353)]
			ResetItemTiles = 353,
			[ProtoEnum(Name="SendBestSingleRecords", Value=354)]
			SendBestSingleRecords = 354,
			[ProtoEnum(Name="SendStop", Value=355)]
			SendStop = 355,
			[ProtoEnum(Name="SendSkillOnOff", Value=356)]
			SendSkillOnOff = 356
		}
		
		public Packet()
		{
		}
		private Type _type = Type.Login;
		[ProtoMember(1, IsRequired=false, Name="type", DataFormat=DataFormat.TwosComplement)]
		[DefaultValue(Type.Login)]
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

		private long _time = 0L;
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

		private byte[] _move = null;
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

		private byte[] _timeStamp = null;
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
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
		
		#endregion
	}
	
}
