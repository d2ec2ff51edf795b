// Game server stand-in (the game's server is not rebuilt): everything the server knows, in memory
// only (accounts, players with money and items, channels with their rooms, notices, client reports).
// Lock the ServerState object around any use; the connections' threads share it.
using System;
using System.Collections.Generic;
using sylefen;

public class ServerState
{
    public class Account
    {
        public int accountType;
        public string userID;
        public string password;
        public string email;
        public string deviceID;
        public PlayerData player;
    }

    public class PlayerData
    {
        public long id;
        public string userID;
        public string name;
        public int level = 1;
        public int exp;
        public int gameMoney;
        public int cashMoney;
        public List<TItem> items = new List<TItem>();
        public List<TPost> posts = new List<TPost>();
        public int labLevel = 1;
        public int labStatus = 1;       // Scene_Lab.State.DEFAULT
        public long lastConnectedAt;
        public DateTime lastLoginDay = DateTime.MinValue;
        public int dayContinued;
        public int channelID = -1;      // -1: not logged in
        public int scene;
        public string page;
        // Shared by the areas: the privacy options (set by settings, honoured by friends and rooms),
        // the player's clan (0: none) and room (-1: none).
        public bool refuseAddFriend;
        public bool refuseInviteRoom;
        public long clanID;
        public long roomID = -1;
        // Friends and emblems (PacketHandlers.Social.cs): the players this one asked to be friends
        // (friends once both asked), the comment friends see, the player who recommended this one
        // (0: none yet), the emblems earned, the challenges' progress by emblem ID (what a round
        // counts) and the emblem worn (-1: none).
        public List<long> friendIDs = new List<long>();
        public string friendComment = string.Empty;
        public long recommenderID;
        public List<TEmblem> emblems = new List<TEmblem>();
        public Dictionary<int, int> emblemProgress = new Dictionary<int, int>();
        public int emblemID = -1;
        // The skin lab (PacketHandlers.Lab.cs): the skin researched (0: none), when the research, the
        // upgrade or the time to buy the researched skin ends (unix seconds, the server's own clock),
        // the skin's discount (0.1: 10%); the money spent on gas this month (CASH_LIMIT) and its month.
        public int labItemID;
        public long labCompleteAt;
        public float labDiscount;
        public float cashSpent;
        public int cashSpentMonth;
        // Rankings (ranking_v5.php): the personal ladder score and the event value.
        public int ladderScore;
        public int eventValue;
        // The lobby's: the last ladder season's score and rank (0: none) and the cross-promotion events
        // whose reward the player got (LoginResult.joinedEvents).
        public int oldLadderScore;
        public int oldLadderRank;
        public List<string> joinedEvents = new List<string>();
        // Mail and lobby events: a name the server marks bad (the player must rename at login), the
        // couple (0: none), entries per lobby event (event type -> count per set), Valentine minerals
        // and the Valentine reward steps already given.
        public bool badName;
        public long coupleID;
        public Dictionary<int, int[]> lobbyEventEntries = new Dictionary<int, int[]>();
        public int valentineMinerals;
        public int valentineRewards;
        // The round: the songpyun of the Chuseok event (Panel_Songpyun, custom event 93) the player has gathered.
        public int songpyun;
        // Chat and settings (PacketHandlers.Chat.cs): the whisper options (WhisperBlockManager.Option
        // flags), the players whose whispers this one blocks, the rooms this one reported.
        public int whisperOptionFlag;
        public List<long> whisperBlocked = new List<long>();
        public List<long> reportedRooms = new List<long>();
        // The shop's: the equipped skins (unit IDs, the item table's free skins at first) and arrow, the
        // avatar slots by ResourceItem.AccType (-1: none), name color, pets, rides, closets (one at
        // first), upgrade levels, gacha mileages and the awesome cubes' offers not chosen yet.
        public int humanAvatarID = ShopTable.FreeSkin(ResourceItem.Type.HUMAN_SKIN);
        public int oniAvatarID = ShopTable.FreeSkin(ResourceItem.Type.ONI_SKIN);
        public int arrowAvatarID = Constants.ItemID.DEFAULT_ARROW_SKIN;
        public List<int> avatarIDs = new List<int> { -1, -1, -1, -1, -1 };
        public int nameColor;
        public List<TPet> pets = new List<TPet>();
        public List<TRide> rides = new List<TRide>();
        public List<TCloset> closets = new List<TCloset> { ShopTable.EmptyCloset(1) };
        public int expBonusLevel;
        public int mineralBonusLevel;
        public int criticalBonusLevel;
        public int chatMacroSlotLevel;
        public int closetSlotLevel;
        public int mileage;
        public int eventMileage;
        public int nameTagMileage;
        public List<TEventItem> eventItems = new List<TEventItem>();
        public List<List<int>> cubeOffers = new List<List<int>>();
        public TCubeSave cubeSave;          // the last cube, offered again at login until picked
        // The round: what the player's rounds added up to (each round's exp and gold go to exp and
        // gameMoney): onis caught, humans caught, rounds survived as a human, rounds played.
        public int oniKill;
        public int humanKill;
        public int survival;
        public int roundsPlayed;
        // The single story (PacketHandlers.Story.cs): each episode's save and best record (episode -> story).
        public Dictionary<int, StorySave> storySaves = new Dictionary<int, StorySave>();
    }

    // Mail: a coupon the server knows (its code, the item it gives once to each player, who used it).
    public class Coupon
    {
        public string code;
        public int itemID;
        public int count;
        public List<long> usedBy = new List<long>();
    }

    // Chat and room reports (PacketHandlers.Chat.cs), kept for the operators.
    public class ChatReportEntry
    {
        public long reporterID;
        public long reportedID;
        public int reason;
        public string comment;
        public List<TChatReport> chats = new List<TChatReport>();
    }

    public class RoomReportEntry
    {
        public long reporterID;
        public long roomID;
        public string roomName;
        public int reason;
        public string comment;
    }

    public class Channel
    {
        public int id;
        public string name;
        public int type;
        public int maxUserCount;
        // The TCP port the channel listens on (the client picks a channel by the server list's address
        // and port); 0 until its listener is started.
        public int port;
        public List<int> modes = new List<int>();
        public List<Room> rooms = new List<Room>();
        public List<long> online = new List<long>();
    }

    public class Room
    {
        public long id;
        public int mode;
        public string name;
        public string password;
        public string masterName;
        public int maxPlayers;
        public bool isDefault;
        public List<long> players = new List<long>();
        // Rooms area: the waiting room (master, observers, state, the master's settings) and the
        // LOGIN_GAME tokens handed out with CREATE_ROOM_RESULT / JOIN_ROOM_RESULT (player id -> token).
        public int channelID;
        public long masterID;
        public long creatorID;
        public long clanID;
        public List<long> observers = new List<long>();
        public int state;                   // 0: waiting (Room.STATE_BEFORE_START)
        public int selectedMap = -1;        // -1: a random map of the mode
        public List<int> modeMaps = new List<int>();
        public int maxRound;
        public bool allowObservation = true;
        public SetCustomSetting customSetting;
        public Dictionary<long, string> tokens = new Dictionary<long, string>();
        public long kickVoteTarget = -1;
        public Dictionary<long, bool> kickVotes = new Dictionary<long, bool>();
        public Dictionary<long, HashSet<long>> mutes = new Dictionary<long, HashSet<long>>();   // who blocks whose chat
        public List<long> invited = new List<long>();   // invited players enter without the password (C2S_SEND_INVITE_ROOM adds them)
        // Plaza area: a party tent's or booth's room inside the plaza room (parentID: that plaza room, -1: none);
        // the item tiles put in a map maker or drawing room ("x,y" -> tile), the map slot and size chosen,
        // whether others may decorate (drawing, custom event 73).
        public long parentID = -1;
        public Dictionary<string, TItemTile> itemTiles = new Dictionary<string, TItemTile>();
        public int customSlot;
        public int customSize = 1;
        public bool decoratable;
        // Booth area: a booth room's turn (one player at a time): whose it is (-1: nobody, WAITING), its number (a
        // timer of an ended turn does nothing), and whether its result is decided (BoothModeManagerBase.State 3 ~ 5).
        public long boothPlayerID = -1;
        public int boothTurn;
        public bool boothDecided;
        // The turn's play (PacketHandlers.Booth.cs): whether it is at START, the uses of the booth's skill counted, whether
        // the player's last move told a stun no use has followed yet (the food fight's choke), the fairy tale's puppet asked.
        public bool boothStarted;
        public int boothUses;
        public bool boothStunned;
        public int boothQuestion = -1;
    }

    // Plaza area: a map saved by the custom map maker (its owner's slot 0 ~ 2, the name given at the start)
    // and a drawing submitted from a drawing room.
    public class CustomMap
    {
        public long ownerID;
        public int slot;
        public string name;
        public int size;
        public List<TItemTile> tiles = new List<TItemTile>();
    }

    public class Drawing
    {
        public long playerID;
        public string desc;
        public List<TItemTile> tiles = new List<TItemTile>();
        public DateTime at;
    }

    // A clan (PacketHandlers.Social.cs): its master, admins and members with what each deposited, the
    // players invited who have not answered yet, the room for members, its money, mark and comment.
    public class Clan
    {
        public long id;
        public string name;
        public long ownerID;
        public List<long> subOwnerIDs = new List<long>();
        public List<long> members = new List<long>();
        public Dictionary<long, int> deposits = new Dictionary<long, int>();
        public List<long> invited = new List<long>();
        public int maxPlayers;
        public int gameMoney;
        public string comment = string.Empty;
        public int mark0ID = -1;
        public long mark0Color;
        public int mark1ID = -1;
        public long mark1Color;
    }

    public class Notice
    {
        public int id;
        public int type;
        public string text;
        public string imageFile;
    }

    // Rankings (ranking_v5.php): a Defense2/Heroes story record (idx: the story map, as Scene_Ranking
    // asks for it; the team, the round reached, the score) and a single story time (idx: 10000 +
    // episode), each with when it was made (the last month's winner is the best of the month before).
    public class StoryRecord
    {
        public int idx;
        public List<long> players = new List<long>();
        public int round;
        public int score;
        public DateTime at;
    }

    public class SingleStoryRecord
    {
        public int idx;
        public long playerID;
        public float time;
        public int modeType;
        public DateTime at;
    }

    // A cross-promotion (Scene_Notice's event panel): another app to install; the game sends JOIN_EVENT
    // with its id once that app is installed, and the player gets the reward once.
    public class CrossPromotion
    {
        public string id;
        public string packageID;
        public string imageFile;
        public string buttonLabel;
        public int rewardItemID;
        public int rewardCount;
    }

    // The round (PacketHandlers.Round.cs): a room's round from START_GAME to the result, its field (the
    // map's file: start points, map objects, item tiles by tile) and each player's part in it.
    public class Round
    {
        public long roomID;
        public int fieldID;
        public int mapID;
        public string mapName;
        public bool smallMap;                // MOVE positions as int16 (MapData.isSmallMap)
        public int state;                    // the room's state while the round runs (2, 3, 5, 6)
        public DateTime stateAt;             // when that state began
        public DateTime playedFrom;          // when its play (state 3) began
        public float seconds;                // the round's time (the map's Time, else the mode's PlayTime)
        public List<RoundObject> objects = new List<RoundObject>();
        public Dictionary<long, int> tiles = new Dictionary<long, int>();      // tile x * 65536 + tile y -> item tile id
        public Dictionary<long, RoundPlayer> players = new Dictionary<long, RoundPlayer>();
        public HashSet<long> welcomed = new HashSet<long>();                 // got WELCOME_FIELD (players and observers)
        public HashSet<long> inScene = new HashSet<long>();                  // seen in Scene_Game at a tick before
        public HashSet<long> reported = new HashSet<long>();                 // reporter * 1000000 + reported
        public Dictionary<long, bool> mapVotes = new Dictionary<long, bool>();
    }

    // The single story (PacketHandlers.Story.cs): a player's episode: the save (the map and its checkpoint level, the
    // time played, trophies and story items at the save; normalQuit: left from the menu, loaded free) and the best clear.
    public class StorySave
    {
        public bool hasSave;
        public int mapID;
        public int level = -1;
        public float playTime;
        public int trophy;
        public bool normalQuit;
        public Dictionary<int, int> items = new Dictionary<int, int>();
        public bool cleared;
        public float bestTime;
        public int bestTrophy;
    }

    // The single story: a story room's play (one player): the episode's field and level, when the play began (with the
    // time of a loaded save), trophies and items found, whether the player is dead.
    public class StoryRun
    {
        public int episode;
        public int level = -1;
        public Round round;
        public DateTime playedFrom;
        public float savedTime;
        public int trophy;
        public HashSet<string> found = new HashSet<string>();
        public Dictionary<int, int> items = new Dictionary<int, int>();
        public bool dead;
        public bool cleared;
    }

    // Modes: a round's part of its mode's events (PacketHandlers.Modes.cs).
    public class ModeRound
    {
        public int state = -1;               // the round's state the mode's events were last sent for
        public int humans = -1;              // the humans left when they were last told
        // Event modes (PacketHandlers.EventModes.cs): the round's state they last began, ESCAPE's key holders and escaped
        // humans, NOMNOMNOM's hunt as last told (the humans in order), RESCUE's picked roles, CAMP_MAZE's pets on the field.
        public int eventState = -1;
        public HashSet<long> keys = new HashSet<long>();
        public HashSet<long> escaped = new HashSet<long>();
        public string hunt = "";
        public Dictionary<long, int> roles = new Dictionary<long, int>();
        public Dictionary<long, RoundObject> pets = new Dictionary<long, RoundObject>();
        // Raids (41/57/58): the boss on the field (its unit id, 0 before the play), its hit points and each player's damage to it.
        public long bossID;
        public int bossHP;
        public Dictionary<long, int> bossDamage = new Dictionary<long, int>();
    }

    // Defense: a DEFENSE round's switches (Mode6Manager_DEFENSE reads the units tagged 1000 ~ 1004), unit id -> hit points.
    public class DefenseRound
    {
        public int state = -1;               // the round's state last seen
        public Dictionary<long, int> switches = new Dictionary<long, int>();
    }

    // Defense: a DEFENSE_2 room's roles (Panel_EP4RoleSelect, custom events 84 / 89) and the stage its round plays.
    public class DefenseRoles
    {
        public bool selecting;               // the room is choosing its roles (TRoom.State.READY_IN_ROOM)
        public DateTime selectFrom;
        public Dictionary<long, int> roles = new Dictionary<long, int>();     // player id -> role (1 ~ 14)
        public HashSet<long> ready = new HashSet<long>();
        public int stage;                    // the stage of the round (TRoom.round), 0 before the first
        public bool begun;                   // the round's stage begin (state 4) was sent
    }

    public class RoundObject
    {
        public string name;
        public int x;
        public int y;
    }

    public class RoundPlayer
    {
        public long id;
        public int enemyTag;
        public int dataID;
        public float x;
        public float y;
        public float dirX;
        public float dirY = 1;
        public int state;
        public bool fieldDone;               // WELCOME_FIELD_DONE came
        public bool caught;
        public int oniKill;
        public int humanKill;
        public int survival;
        public int weaponLevel;
        public bool duringCloset;
        public bool closedResult;            // CLOSE_POPUP_RESULT came
        public string dialogAction;          // the action of the last NPC dialog answer (Dialogs.xml)
        public TPlayerGameResult result;
    }

    public const int START_LEVEL = 1;
    public const int START_GAME_MONEY = 1000;
    public const int START_MINERALS = 10;

    public readonly int tcpPort;
    public readonly int httpPort;
    public readonly List<Account> accounts = new List<Account>();
    public readonly Dictionary<long, PlayerData> players = new Dictionary<long, PlayerData>();
    public readonly List<Channel> channels = new List<Channel>();
    public readonly List<Notice> notices = new List<Notice>();
    public readonly List<string> reports = new List<string>();
    // The clans by ID (PacketHandlers.Social.cs).
    public readonly Dictionary<long, Clan> clans = new Dictionary<long, Clan>();
    public long nextClanID = 1;
    // Billing receipts (transaction IDs) already credited (PacketHandlers.Lab.cs: gas bought or gifted).
    public readonly HashSet<string> usedReceipts = new HashSet<string>();
    // Rankings: the records above; the ranking menus the login opens (LoginResult.keyValues as
    // GameManager reads them), the ladder's state as Scene_Ranking reads it (LoginResult.openLadderState:
    // 0 closed, 1 open) and season; the clan area's clan by id (name and marks for the clan ladder).
    public readonly List<StoryRecord> storyRecords = new List<StoryRecord>();
    public readonly List<SingleStoryRecord> singleStoryRecords = new List<SingleStoryRecord>();
    public readonly Dictionary<string, bool> rankingFlags = new Dictionary<string, bool> { { "eventRankingEnabled", true } };
    public int openLadderState;
    public int ladderSeason = 1;
    public Func<long, TClan> clanOf = id => null;
    // The lobby's: the cross-promotions, the hot time (Unix seconds; exp and gold multiplied by the
    // ratios in between), and the attendance event shown after login.
    public readonly List<CrossPromotion> crossPromotions = new List<CrossPromotion>();
    public long hotTimeFrom;
    public long hotTimeTo;
    public float hotTimeEXPRatio = 1.5f;
    public float hotTimeGoldRatio = 2f;
    public string hotTimeComment = "Evening hot time: more exp and gold from every game.";
    public int attendanceID;

    // Plaza area: the custom maps saved and the drawings submitted; the booth stamps of each player
    // (booth mode -> games cleared), shown on the stamp card (custom event 81).
    public readonly List<CustomMap> customMaps = new List<CustomMap>();
    public readonly List<Drawing> drawings = new List<Drawing>();
    public readonly Dictionary<long, Dictionary<int, int>> boothStamps = new Dictionary<long, Dictionary<int, int>>();
    // The round: each room's round by room id, while it runs.
    public readonly Dictionary<long, Round> rounds = new Dictionary<long, Round>();
    // Modes: what each mode's events last told the round's field (by field id).
    public readonly Dictionary<int, ModeRound> modeRounds = new Dictionary<int, ModeRound>();
    // Defense: each DEFENSE round's switches (by field id) and each DEFENSE_2 room's role choice (by room id).
    public readonly Dictionary<int, DefenseRound> defenseRounds = new Dictionary<int, DefenseRound>();
    public readonly Dictionary<long, DefenseRoles> defenseRoles = new Dictionary<long, DefenseRoles>();
    // The single story: each story room's play by room id, while it runs.
    public readonly Dictionary<long, StoryRun> storyRuns = new Dictionary<long, StoryRun>();

    // Rooms area: the game server's address on this machine and the game port it listens on (Program.Main).
    public string gameAddress = "127.0.0.1";
    public int gamePort;
    public long nextRoomID = 1;
    // Chat and room reports (PacketHandlers.Chat.cs).
    public readonly List<ChatReportEntry> chatReports = new List<ChatReportEntry>();
    public readonly List<RoomReportEntry> roomReports = new List<RoomReportEntry>();

    private long _nextPlayerID = 1000;
    private long _nextItemID = 1;
    private int _nextGuest = 1;

    // Mail and lobby events: the coupons (and the anniversary password) the server knows, the Halloween
    // raid boss's hit points, the next post's ID.
    public readonly Dictionary<string, Coupon> coupons = new Dictionary<string, Coupon>(StringComparer.OrdinalIgnoreCase);
    public int halloweenBossMaxHP = 1000000;
    public int halloweenBossHP = 1000000;
    // The lobby's current event (Constants.EventKey: 4 the 4th anniversary; 0 none): the shop's Event menu sells its items.
    public int currentEvent;
    private int _nextPostID = 1;
    // The round: the Chuseok event runs (each round's result gives songpyun, custom event 93); off until it is turned on.
    public bool songpyunEvent;

    public ServerState(int tcpPort, int httpPort)
    {
        this.tcpPort = tcpPort;
        this.httpPort = httpPort;

        // The first channel on this server's port (the client picks a channel by address and port);
        // a second game channel and the plaza (type 2) each on a port of their own (Program.Main).
        Channel channel = new Channel();
        channel.id = 1;
        channel.name = "채널1";          // the game strips 채널 (Scene_Lobby.SetChannelLabel, ChannelCell): "1"
        channel.type = 0;
        channel.maxUserCount = 500;
        channel.port = tcpPort;
        channel.modes.Add((int)Constants.ModeID.INFECTION);
        channel.modes.Add((int)Constants.ModeID.BOMB);
        channel.modes.Add((int)Constants.ModeID.DEFENSE);
        channel.modes.Add((int)Constants.ModeID.ICE);
        channel.modes.Add((int)Constants.ModeID.ZOMBIE_RESCUE);
        channel.modes.Add((int)Constants.ModeID.SNOW_FIGHT);
        channel.modes.Add((int)Constants.ModeID.ESCAPE);
        // Modes: the Halloween raid, an event mode a room of which the lobby makes.
        channel.modes.Add((int)Constants.ModeID.HOLLOWIN_RAID);
        // Modes: the other game modes a room of which the lobby makes.
        foreach (Constants.ModeID mode in new[] { Constants.ModeID.INFECTION_HARDCORE, Constants.ModeID.ONE_VS_ONE_2,
            Constants.ModeID.DEFENSE_2, Constants.ModeID.PVP_CIVIL_WAR, Constants.ModeID.CAMP_RACE, Constants.ModeID.CA_BOMBERMAN,
            Constants.ModeID.BATTLE_GROUND, Constants.ModeID.CAMP_MAZE, Constants.ModeID.INFECTION_HORROR_2, Constants.ModeID.RESCUE })
        {
            channel.modes.Add((int)mode);
        }
        channels.Add(channel);

        Channel second = new Channel();
        second.id = 2;
        second.name = "채널2";
        second.type = 0;
        second.maxUserCount = 500;
        second.modes.AddRange(channel.modes);
        channels.Add(second);

        Channel plaza = new Channel();
        plaza.id = 3;
        plaza.name = "Plaza";
        plaza.type = Constants.ChannelType.PLAZA;
        plaza.maxUserCount = 200;
        plaza.modes.Add((int)Constants.ModeID.PLAZA);
        channels.Add(plaza);

        Notice text = new Notice();
        text.id = 1;
        text.type = (int)TNotice.Type.TEXT;
        text.text = "Welcome. This is the game server stand-in.";
        notices.Add(text);

        Notice image = new Notice();
        image.id = 2;
        image.type = (int)TNotice.Type.IMAGE;
        image.text = "Notice image";
        image.imageFile = "notice_1.png";
        notices.Add(image);

        CrossPromotion promotion = new CrossPromotion();
        promotion.id = "com.example.samplebox";
        promotion.packageID = "com.example.samplebox";
        promotion.imageFile = "notice_1.png";
        promotion.buttonLabel = "Install Sample Box";
        promotion.rewardItemID = Constants.ItemID.MINERAL;
        promotion.rewardCount = 30;
        crossPromotions.Add(promotion);

        // Hot time this evening (the day the server starts), 19:00 to 23:00 UTC.
        DateTime today = DateTime.UtcNow.Date;
        hotTimeFrom = new DateTimeOffset(today.AddHours(19)).ToUnixTimeSeconds();
        hotTimeTo = new DateTimeOffset(today.AddHours(23)).ToUnixTimeSeconds();

        // The last attendance event of the game's table.
        attendanceID = LastID("Global/us/Attendance", "//Attendance", "ID");

        AddCoupon("WELCOME2026", Constants.ItemID.MINERAL, 30);
        AddCoupon("HAPPY4TH", 5024, 3);
    }

    // The largest ID (attribute) of the nodes of a game table under Resources (0: none).
    private static int LastID(string table, string xpath, string attribute)
    {
        int last = 0;
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>(table).text);
        foreach (System.Xml.XmlNode node in doc.SelectNodes(xpath))
        {
            last = Math.Max(last, int.Parse(node.Attributes[attribute].Value));
        }
        return last;
    }

    // Mail: a coupon that gives count of the item once to each player.
    public void AddCoupon(string code, int itemID, int count)
    {
        Coupon coupon = new Coupon();
        coupon.code = code;
        coupon.itemID = itemID;
        coupon.count = count;
        coupons[code] = coupon;
    }

    public int NewPostID()
    {
        return _nextPostID++;
    }

    public Account FindAccount(int accountType, string userID)
    {
        foreach (Account account in accounts)
        {
            if (account.accountType == accountType && account.userID == userID)
            {
                return account;
            }
        }
        return null;
    }

    public bool NameTaken(string name)
    {
        foreach (PlayerData player in players.Values)
        {
            if (string.Equals(player.name, name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    public string NewGuestID()
    {
        string id;
        do
        {
            id = "guest" + _nextGuest++;
        }
        while (FindAccount(4, id) != null);
        return id;
    }

    public string NewGuestName()
    {
        string name;
        do
        {
            name = "Guest" + _nextGuest++;
        }
        while (NameTaken(name));
        return name;
    }

    public Account CreateAccount(int accountType, string userID, string password, string name, string email, string deviceID)
    {
        PlayerData player = new PlayerData();
        player.id = _nextPlayerID++;
        player.userID = userID;
        player.name = name;
        player.level = START_LEVEL;
        player.gameMoney = START_GAME_MONEY;
        AddItem(player, Constants.ItemID.MINERAL, START_MINERALS);
        AddWelcomePosts(player);
        players[player.id] = player;

        Account account = new Account();
        account.accountType = accountType;
        account.userID = userID;
        account.password = password ?? string.Empty;
        account.email = email;
        account.deviceID = deviceID;
        account.player = player;
        accounts.Add(account);
        return account;
    }

    // Adds count to the player's item of that kind, or a new item.
    public void AddItem(PlayerData player, int dataID, int count)
    {
        foreach (TItem item in player.items)
        {
            if (item.dataID == dataID)
            {
                item.count += count;
                return;
            }
        }
        TItem added = new TItem();
        added.id = _nextItemID++;
        added.dataID = dataID;
        added.count = count;
        player.items.Add(added);
    }

    public Channel GetChannel(int id)
    {
        foreach (Channel channel in channels)
        {
            if (channel.id == id)
            {
                return channel;
            }
        }
        return null;
    }

    // Puts the player in the channel and counts the days logged in one after another.
    public void EnterChannel(PlayerData player, Channel channel)
    {
        LeaveChannel(player);
        channel.online.Add(player.id);
        player.channelID = channel.id;

        DateTime today = DateTime.UtcNow.Date;
        if (player.lastLoginDay == today.AddDays(-1))
        {
            player.dayContinued++;
        }
        else if (player.lastLoginDay != today)
        {
            player.dayContinued = 1;
        }
        player.lastLoginDay = today;
        player.lastConnectedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();     // the game reads milliseconds
    }

    public void LeaveChannel(PlayerData player)
    {
        Channel channel = GetChannel(player.channelID);
        if (channel != null)
        {
            channel.online.Remove(player.id);
            foreach (Room room in channel.rooms)
            {
                room.players.Remove(player.id);
            }
        }
        player.channelID = -1;
    }

    public TPlayer ToTPlayer(PlayerData player, bool withPrivate)
    {
        TPlayer tplayer = new TPlayer();
        tplayer.id = player.id;

        TPlayerPublic pub = new TPlayerPublic();
        pub.name = player.name;
        pub.level = player.level;
        pub.userID = player.userID;
        pub.lastConnectedAt = player.lastConnectedAt;
        pub.nowAccess = player.channelID != -1;
        pub.ladderMarkID = -1;          // no ladder mark yet
        PlayerData couple;
        pub.coupleName = players.TryGetValue(player.coupleID, out couple) ? couple.name : string.Empty;
        pub.ladder = new TLadder();     // rankings: the ladder score and its rank
        pub.ladder.currentLadderScore = player.ladderScore;
        pub.ladder.currentLadderRank = LadderRank(player);
        pub.ladder.oldLadderScore = player.oldLadderScore;
        pub.ladder.oldLadderRank = player.oldLadderRank;
        pub.humanAvatarID = player.humanAvatarID;
        pub.oniAvatarID = player.oniAvatarID;
        pub.arrowAvatarID = player.arrowAvatarID;
        pub.chatBalloonAvatarID = player.avatarIDs[(int)ResourceItem.AccType.CHAT_BALLOON];
        pub.nameTagAvatarID = player.avatarIDs[(int)ResourceItem.AccType.NAME_TAG];
        pub.nameColor = player.nameColor;
        tplayer.@public = pub;

        if (withPrivate)
        {
            TPlayerPrivate priv = new TPlayerPrivate();
            priv.gameMoney = player.gameMoney;
            priv.cashMoney = player.cashMoney;
            priv.exp = player.exp;
            priv.baseEXP = ExpForLevel(player.level);
            priv.maxEXP = ExpForLevel(player.level + 1);
            priv.rank = Rank(player);
            priv.eventValue = player.eventValue;
            foreach (TItem item in player.items)
            {
                TItem copy = new TItem();
                copy.id = item.id;
                copy.dataID = item.dataID;
                copy.count = item.count;
                copy.untilAt = item.untilAt;
                priv.items.Add(copy);
            }
            // What the shop keeps: equipped avatar slots, pets, rides, closets, upgrades, mileages.
            priv.avatarIDs.AddRange(player.avatarIDs);
            priv.pets.AddRange(player.pets);
            priv.rides.AddRange(player.rides);
            priv.closets.AddRange(player.closets);
            priv.eventItems.AddRange(player.eventItems);
            priv.expBonusLevel = player.expBonusLevel;
            priv.mineralBonusLevel = player.mineralBonusLevel;
            priv.criticalBonusLevel = player.criticalBonusLevel;
            priv.chatMacroSlotLevel = player.chatMacroSlotLevel;
            priv.closetSlotLevel = player.closetSlotLevel;
            priv.mileage = player.mileage;
            priv.eventMileage = player.eventMileage;
            priv.nameTagMileage = player.nameTagMileage;
            tplayer.@private = priv;
        }
        AddClanAndEmblems(player, tplayer);
        return tplayer;
    }

    // The player's clan (name and mark) and worn emblem, and to the player the emblems earned and the
    // challenges under way (createdAt -1, progress out of the goal in Emblems.xml).
    private void AddClanAndEmblems(PlayerData player, TPlayer tplayer)
    {
        Clan clan;
        tplayer.@public.emblemID = player.emblemID;
        if (clans.TryGetValue(player.clanID, out clan))
        {
            tplayer.@public.clanID = clan.id;
            tplayer.@public.clanName = clan.name;
            tplayer.@public.clanMark0ID = clan.mark0ID;
            tplayer.@public.clanMark0Color = clan.mark0Color;
            tplayer.@public.clanMark1ID = clan.mark1ID;
            tplayer.@public.clanMark1Color = clan.mark1Color;
        }
        if (tplayer.@private == null)
        {
            return;
        }
        foreach (TEmblem emblem in player.emblems)
        {
            tplayer.@private.emblems.Add(emblem);
        }
        foreach (KeyValuePair<int, int> goal in EmblemGoals)
        {
            if (player.emblems.Exists(e => e.dataID == goal.Key))
            {
                continue;
            }
            TEmblem challenge = new TEmblem();
            challenge.dataID = goal.Key;
            challenge.createdAt = -1;
            player.emblemProgress.TryGetValue(goal.Key, out int progress);
            challenge.currValue = Math.Min(progress, goal.Value);
            challenge.condValue = goal.Value;
            tplayer.@private.emblems.Add(challenge);
        }
    }

    // The challenges of the game's Emblems.xml and the count each asks for (its Goal).
    public static readonly Dictionary<int, int> EmblemGoals = ReadEmblemGoals();

    private static Dictionary<int, int> ReadEmblemGoals()
    {
        Dictionary<int, int> goals = new Dictionary<int, int>();
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Data/Emblems").text);
        foreach (System.Xml.XmlNode node in doc.SelectNodes("//Emblem"))
        {
            if (node["Goal"] != null)
            {
                goals[int.Parse(node.Attributes["ID"].Value)] = int.Parse(node["Goal"].InnerText);
            }
        }
        return goals;
    }

    // Total exp at which a level starts: 100, 300, 600, ... more for each level.
    public static int ExpForLevel(int level)
    {
        return 50 * (level - 1) * level;
    }

    // A hot time ratio (hotTimeEXPRatio, hotTimeGoldRatio) as it is now: itself inside the hot time, else 1.
    public float HotTime(float ratio)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return now >= hotTimeFrom && now < hotTimeTo ? ratio : 1f;
    }

    // 1 + the number of players ahead by level, then exp.
    public int Rank(PlayerData player)
    {
        int rank = 1;
        foreach (PlayerData other in players.Values)
        {
            if (other.level > player.level || (other.level == player.level && other.exp > player.exp))
            {
                rank++;
            }
        }
        return rank;
    }

    // Rankings: 1 + the number of players ahead by ladder score.
    public int LadderRank(PlayerData player)
    {
        int rank = 1;
        foreach (PlayerData other in players.Values)
        {
            if (other.ladderScore > player.ladderScore)
            {
                rank++;
            }
        }
        return rank;
    }

    // Rankings: the ranking menus, the ladder's state and season the login tells the game.
    public void AddRankingSettings(LoginResult result)
    {
        foreach (KeyValuePair<string, bool> flag in rankingFlags)
        {
            TKeyValue keyValue = new TKeyValue();
            keyValue.key = flag.Key;
            keyValue.value = flag.Value ? "true" : "false";
            result.keyValues.Add(keyValue);
        }
        result.openLadderState = openLadderState;
        result.ladderSeason = ladderSeason;
    }

    public string NoticeImageUrl(Notice notice)
    {
        return string.Format("http://127.0.0.1:{0}/notice/{1}", httpPort, notice.imageFile);
    }

    // A file of the notices folder on this server's HTTP port.
    public string NoticeFileUrl(string file)
    {
        return string.Format("http://127.0.0.1:{0}/notice/{1}", httpPort, file);
    }

    // Mail: gives an item: a countable one by count, any other for count days (one more use of the
    // same kind adds to it).
    public void GiveItem(PlayerData player, int dataID, int count)
    {
        ShopTable.Item tableItem = ShopTable.Get(dataID);
        bool countable = tableItem == null || tableItem.countable;
        AddItem(player, dataID, countable ? count : 1);
        TItem item = player.items.Find(i => i.dataID == dataID);
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        long until = Math.Max(item.untilAt, now);
        item.untilAt = countable ? Math.Max(until, now + 365L * 24 * 3600) : until + count * 24L * 3600;
    }

    // Mail: the posts a new player finds in the post box, one of each type the post box cell
    // dispatches on (PostBoxCellType): gold, an item, an awesome pack (a skin for days), a name tag, a
    // cube of three skins to pick from and, when another single player exists, that one's confession.
    private void AddWelcomePosts(PlayerData player)
    {
        List<ShopTable.Item> skins = ShopTable.All().FindAll(item => ResourceItem.Type.IsSkin(item.type));
        ShopTable.Item nameTag = ShopTable.Pool("NameTagGacha").Find(item => true);
        AddPost(player, (int)PostBoxCellType.NORMAL, "Welcome! 500 gold for you.", 500, 0, 0);
        AddPost(player, (int)PostBoxCellType.NORMAL, "Welcome! Minerals for you.", 0, Constants.ItemID.MINERAL, 5);
        if (skins.Count > 0)
        {
            AddPost(player, (int)PostBoxCellType.AWESOME_PACK, "An awesome pack for you.", 0, skins[skins.Count - 1].id, 30);
        }
        if (nameTag != null)
        {
            AddPost(player, (int)PostBoxCellType.NAME_TAG, "A name tag for you.", 0, nameTag.id, 30);
        }
        if (skins.Count >= 3)
        {
            AddPost(player, (int)PostBoxCellType.AWESOME_CUBE, "An awesome cube: pick one of three skins.", 0, -1, 0);
        }
        PlayerData from = null;
        foreach (PlayerData other in players.Values)
        {
            if (other.coupleID == 0 && (from == null || other.id > from.id))
            {
                from = other;
            }
        }
        if (from != null)
        {
            TPost confession = AddPost(player, (int)PostBoxCellType.COUPLE_CONFESSION, from.name + " confesses to you.", 0, 0, 0);
            confession.fromPlayerID = from.id;
            confession.fromPlayerName = from.name;
        }
    }

    public TPost AddPost(PlayerData player, int type, string message, int gold, int itemID, int itemCount)
    {
        TPost post = new TPost();
        post.postID = NewPostID();
        post.type = type;
        post.message = message;
        post.gold = gold;
        post.itemID = itemID;
        post.itemCount = itemCount;
        post.untilAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 30L * 24 * 3600;
        player.posts.Add(post);
        return post;
    }
}
