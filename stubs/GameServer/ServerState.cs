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
        // Rankings (ranking_v5.php): the personal ladder score and the event value.
        public int ladderScore;
        public int eventValue;
        // The round: what the player's rounds added up to (each round's exp and gold go to exp and
        // gameMoney): onis caught, humans caught, rounds survived as a human, rounds played.
        public int oniKill;
        public int humanKill;
        public int survival;
        public int roundsPlayed;
    }

    public class Channel
    {
        public int id;
        public string name;
        public int type;
        public int maxUserCount;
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
        public float seconds;                // the round's time (the map's Time, else the mode's PlayTime)
        public List<RoundObject> objects = new List<RoundObject>();
        public Dictionary<long, int> tiles = new Dictionary<long, int>();      // tile x * 65536 + tile y -> item tile id
        public Dictionary<long, RoundPlayer> players = new Dictionary<long, RoundPlayer>();
        public HashSet<long> welcomed = new HashSet<long>();                 // got WELCOME_FIELD (players and observers)
        public HashSet<long> inScene = new HashSet<long>();                  // seen in Scene_Game at a tick before
        public HashSet<long> reported = new HashSet<long>();                 // reporter * 1000000 + reported
        public Dictionary<long, bool> mapVotes = new Dictionary<long, bool>();
    }

    // Modes: a round's part of its mode's events (PacketHandlers.Modes.cs).
    public class ModeRound
    {
        public int state = -1;               // the round's state the mode's events were last sent for
        public int humans = -1;              // the humans left when they were last told
        public DateTime playedFrom;          // when the round's play (state 3) began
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
    // Rankings: the records above; the ranking menus the login opens (LoginResult.keyValues as
    // GameManager reads them), the ladder's state as Scene_Ranking reads it (LoginResult.openLadderState:
    // 0 closed, 1 open) and season; the clan area's clan by id (name and marks for the clan ladder).
    public readonly List<StoryRecord> storyRecords = new List<StoryRecord>();
    public readonly List<SingleStoryRecord> singleStoryRecords = new List<SingleStoryRecord>();
    public readonly Dictionary<string, bool> rankingFlags = new Dictionary<string, bool> { { "eventRankingEnabled", true } };
    public int openLadderState;
    public int ladderSeason = 1;
    public Func<long, TClan> clanOf = id => null;
    // The round: each room's round by room id, while it runs.
    public readonly Dictionary<long, Round> rounds = new Dictionary<long, Round>();
    // Modes: what each mode's events last told the round's field (by field id), and the Halloween raid's boss.
    public readonly Dictionary<int, ModeRound> modeRounds = new Dictionary<int, ModeRound>();
    public const int RAID_BOSS_MAX_HP = 10000;
    public int raidBossHP = RAID_BOSS_MAX_HP;

    // Rooms area: the game server's address on this machine and the game port it listens on (Program.Main).
    public string gameAddress = "127.0.0.1";
    public int gamePort;
    public long nextRoomID = 1;

    private long _nextPlayerID = 1000;
    private long _nextItemID = 1;
    private int _nextGuest = 1;

    public ServerState(int tcpPort, int httpPort)
    {
        this.tcpPort = tcpPort;
        this.httpPort = httpPort;

        // One channel on this server's port (the client picks a channel by address and port).
        Channel channel = new Channel();
        channel.id = 1;
        channel.name = "Channel 1";
        channel.type = 0;
        channel.maxUserCount = 500;
        channel.modes.Add((int)Constants.ModeID.INFECTION);
        channel.modes.Add((int)Constants.ModeID.BOMB);
        channel.modes.Add((int)Constants.ModeID.DEFENSE);
        channel.modes.Add((int)Constants.ModeID.ICE);
        channel.modes.Add((int)Constants.ModeID.ZOMBIE_RESCUE);
        channel.modes.Add((int)Constants.ModeID.SNOW_FIGHT);
        channel.modes.Add((int)Constants.ModeID.ESCAPE);
        // Modes: the Halloween raid, an event mode a room of which the lobby makes.
        channel.modes.Add((int)Constants.ModeID.HOLLOWIN_RAID);
        channels.Add(channel);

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
        player.lastConnectedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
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
        pub.ladder = new TLadder();     // rankings: the ladder score and its rank
        pub.ladder.currentLadderScore = player.ladderScore;
        pub.ladder.currentLadderRank = LadderRank(player);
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
            // Equipped avatar slots (wing, skin, aura, ...): nothing equipped.
            for (int i = 0; i < 4; ++i)
            {
                priv.avatarIDs.Add(-1);
            }
            tplayer.@private = priv;
        }
        return tplayer;
    }

    // Total exp at which a level starts: 100, 300, 600, ... more for each level.
    public static int ExpForLevel(int level)
    {
        return 50 * (level - 1) * level;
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
}
