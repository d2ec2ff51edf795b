// Game server stand-in (the game's server is not rebuilt): the answer to each packet the client sends,
// computed from ServerState and the request. This file: connecting, accounts, login and the lobby;
// each other area's handlers are in PacketHandlers.AREA.cs, registered by its Register* method.
// Result codes: 0 success (LMPacketResult.SUCCESS); the client shows the message of any other.
using System;
using System.Collections.Generic;
using System.Text;
using sylefen;

public partial class PacketHandlers
{
    public const int SUCCESS = 0;
    public const int NO_ACCOUNT = -1;
    public const int WRONG_PASSWORD = -2;
    public const int ID_TAKEN = -3;
    public const int NAME_TAKEN = -4;
    public const int INVALID_INPUT = -5;
    public const int NO_SESSION = -6;
    public const int CHANNEL_FULL = -7;

    private const int ACCOUNT_GUEST = 4;

    private readonly ServerState _state;
    private readonly ServerCrypto _crypto;
    private readonly Dictionary<Packet.Type, Action<Connection, Packet>> _handlers = new Dictionary<Packet.Type, Action<Connection, Packet>>();
    private readonly List<Connection> _connections = new List<Connection>();

    public PacketHandlers(ServerState state, ServerCrypto crypto)
    {
        _state = state;
        _crypto = crypto;
        RegisterMail();
        RegisterChat();
        RegisterSocial();
        RegisterShop();
        RegisterLab();
        RegisterRooms();
        RegisterRound();
        RegisterModes();
        RegisterStory();
        RegisterDefense();
        RegisterEventModes();
        RegisterPlaza();            // the plaza's rooms first, then the modes' handlers it wraps
        RegisterBooth();
    }

    // Each area's file registers its handlers here.
    partial void RegisterMail();
    partial void RegisterChat();
    partial void RegisterSocial();
    partial void RegisterShop();
    partial void RegisterLab();
    partial void RegisterRooms();
    partial void RegisterRound();
    partial void RegisterPlaza();
    partial void RegisterModes();
    partial void RegisterStory();
    partial void RegisterDefense();
    partial void RegisterEventModes();
    partial void RegisterBooth();

    // BUY_ITEM is the shop's (PacketHandlers.Shop.cs): its handler first offers the request to these,
    // the money area's minerals and gas (PacketHandlers.Lab.cs) and the clan's items (PacketHandlers.Social.cs).
    partial void BuyMoneyItem(Connection connection, BuyItem request, ref bool handled);
    partial void BuyClanItem(Connection connection, BuyItem request, ref bool handled);
    // GET_ROOMS: the default rooms an area lists (the single story's, PacketHandlers.Story.cs).
    partial void AddDefaultRooms(ServerState.Channel channel, GetRoomsResult result);

    private void Register<T>(Packet.Type type, Action<Connection, T> handler) where T : class, ProtoBuf.IExtensible
    {
        _handlers[type] = (connection, packet) => handler(connection, Utility.GetExtensible<T>(packet));
    }

    private void Register(Packet.Type type, Action<Connection> handler)
    {
        _handlers[type] = (connection, packet) => handler(connection);
    }

    // The connection of a logged-in player, or null when the player is not online.
    public Connection FindConnection(long playerID)
    {
        lock (_connections)
        {
            return _connections.Find(c => c.player != null && c.player.id == playerID);
        }
    }

    // A new connection gets its session key first; GameClient then sends what it was waiting to send.
    public void Connected(Connection connection)
    {
        lock (_connections)
        {
            _connections.Add(connection);
        }
        connection.sessionKey = _crypto.NewSessionKey();
        SessionKey message = new SessionKey();
        message.key = _crypto.EncryptPrivate(connection.sessionKey);
        connection.Send(Packet.Type.SESSION_KEY, message);
    }

    public void Disconnected(Connection connection)
    {
        lock (_connections)
        {
            _connections.Remove(connection);
        }
        lock (_state)
        {
            if (connection.player != null)
            {
                LeaveRoomOnClose(connection);
                if (!connection.game)
                {
                    _state.LeaveChannel(connection.player);
                }
                connection.player = null;
            }
        }
    }

    public void Handle(Connection connection, Packet packet)
    {
        lock (_state)
        {
            try
            {
                if (packet.timeStamp != null)
                {
                    ReadClientTime(connection, packet.timeStamp);
                }
                Dispatch(connection, packet);
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to handle " + packet.type + ": " + e);
            }
        }
    }

    private void Dispatch(Connection connection, Packet packet)
    {
        switch (packet.type)
        {
            case Packet.Type.PING:
                HandlePing(connection, Utility.GetExtensible<Ping>(packet));
                break;
            case Packet.Type.SYNC_PING:
                SendSyncPing(connection);
                break;
            case Packet.Type.SYNC_PONG:
                break;
            case Packet.Type.QUERY_PLAYER:
                HandleQueryPlayer(connection, Utility.GetExtensible<QueryPlayer>(packet));
                break;
            case Packet.Type.CREATE_ACCOUNT:
                HandleCreateAccount(connection, Utility.GetExtensible<CreateAccount>(packet));
                break;
            case Packet.Type.NAME_CHECK:
                HandleNameCheck(connection, Utility.GetExtensible<NameCheck>(packet));
                break;
            case Packet.Type.LOGIN:
                HandleLogin(connection, Utility.GetExtensible<Login>(packet));
                break;
            case Packet.Type.SCENE_CHANGE:
                if (connection.player != null)
                {
                    connection.player.scene = Utility.GetExtensible<SceneChange>(packet).scene;
                }
                break;
            case Packet.Type.TRACK_PAGE:
                if (connection.player != null)
                {
                    connection.player.page = Utility.GetExtensible<TrackPage>(packet).page;
                }
                break;
            case Packet.Type.GET_ROOMS:
                HandleGetRooms(connection, Utility.GetExtensible<GetRooms>(packet));
                break;
            case Packet.Type.JOIN_EVENT:
                HandleJoinEvent(connection, Utility.GetExtensible<JoinEvent>(packet));
                break;
            default:
                Action<Connection, Packet> handler;
                if (_handlers.TryGetValue(packet.type, out handler))
                {
                    handler(connection, packet);
                }
                else
                {
                    Console.WriteLine("Not handled by the stand-in: " + packet.type);
                }
                break;
        }
    }

    // The client's time (seconds), RSA-encrypted with the public key when timestamp checking is on.
    private void ReadClientTime(Connection connection, byte[] timeStamp)
    {
        try
        {
            long time;
            if (long.TryParse(Encoding.UTF8.GetString(_crypto.DecryptPrivate(timeStamp)), out time))
            {
                connection.lastClientTime = time;
            }
        }
        catch (Exception)
        {
            Console.WriteLine("Unreadable client timestamp.");
        }
    }

    #region Connection

    private void HandlePing(Connection connection, Ping ping)
    {
        Ping pong = new Ping();
        pong.time = ping.time;
        pong.timeInMillis = ping.timeInMillis;
        connection.Send(Packet.Type.PING, pong);
    }

    // The server's time in seconds, encrypted with the private key (GameClient.SaveServerTime).
    private void SendSyncPing(Connection connection)
    {
        Packet packet = new Packet();
        packet.type = Packet.Type.SYNC_PING;
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        packet.timeStamp = _crypto.EncryptPrivate(Encoding.UTF8.GetBytes(now.ToString()));
        connection.Send(packet);
    }

    #endregion

    #region Accounts

    private void HandleQueryPlayer(Connection connection, QueryPlayer query)
    {
        QueryPlayerResult result = new QueryPlayerResult();
        string userID = ServerCrypto.AESDecryptWithSession(query.value, connection.sessionKey);
        ServerState.Account account = userID == null ? null : _state.FindAccount(query.accountType, userID);
        if (account == null)
        {
            result.status = NO_ACCOUNT;
            result.message = "No account with this ID.";
        }
        else
        {
            result.status = SUCCESS;
            result.player = _state.ToTPlayer(account.player, false);
        }
        connection.Send(Packet.Type.QUERY_PLAYER_RESULT, result);
    }

    private void HandleCreateAccount(Connection connection, CreateAccount request)
    {
        CreateAccountResult result = new CreateAccountResult();
        string userID = ServerCrypto.AESDecryptWithSession(request.userID, connection.sessionKey);
        string password = ServerCrypto.AESDecryptWithSession(request.password, connection.sessionKey);
        string name = request.name == null ? string.Empty : request.name.Trim();
        bool guest = request.accountType == ACCOUNT_GUEST && string.IsNullOrEmpty(userID);

        if (userID == null || password == null)
        {
            result.status = NO_SESSION;
            result.message = "The session key does not match. Please try again.";
        }
        else if (guest)
        {
            userID = _state.NewGuestID();
            name = _state.NewGuestName();
            _state.CreateAccount(request.accountType, userID, string.Empty, name, request.email, request.deviceID);
            result.status = SUCCESS;
            result.message = "Guest account created.";
            result.guestID = userID;
        }
        else if (userID.Length == 0 || name.Length == 0 || (request.accountType == 0 && password.Length == 0))
        {
            result.status = INVALID_INPUT;
            result.message = "Please fill in the ID, password and nickname.";
        }
        else if (_state.FindAccount(request.accountType, userID) != null)
        {
            result.status = ID_TAKEN;
            result.message = "The ID " + userID + " is already taken.";
        }
        else if (_state.NameTaken(name))
        {
            result.status = NAME_TAKEN;
            result.message = "The nickname " + name + " is already taken.";
        }
        else
        {
            _state.CreateAccount(request.accountType, userID, password, name, request.email, request.deviceID);
            result.status = SUCCESS;
            result.message = "Account created.";
        }
        Console.WriteLine("CREATE_ACCOUNT " + userID + ": " + result.status);
        connection.Send(Packet.Type.CREATE_ACCOUNT_RESULT, result);
    }

    private void HandleNameCheck(Connection connection, NameCheck request)
    {
        NameCheckResult result = new NameCheckResult();
        string name = request.name == null ? string.Empty : request.name.Trim();
        if (name.Length == 0)
        {
            result.status = INVALID_INPUT;
            result.message = "Please enter a nickname.";
        }
        else if (_state.NameTaken(name))
        {
            result.status = NAME_TAKEN;
            result.message = "The nickname " + name + " is already taken.";
        }
        else
        {
            result.status = SUCCESS;
            result.message = "The nickname " + name + " can be used.";
        }
        connection.Send(Packet.Type.NAME_CHECK_RESULT, result);
    }

    private void HandleLogin(Connection connection, Login request)
    {
        LoginResult result = new LoginResult();
        string userID = ServerCrypto.AESDecryptWithSession(request.userID, connection.sessionKey);
        string password = ServerCrypto.AESDecryptWithSession(request.password, connection.sessionKey);
        ServerState.Account account = userID == null ? null : _state.FindAccount(request.accountType, userID);
        // The channel whose port the client connected to (the one it chose from the server list).
        ServerState.Channel channel = _state.channels.Find(c => c.port == connection.LocalPort) ?? _state.channels[0];

        if (userID == null || password == null)
        {
            result.status = NO_SESSION;
            result.message = "The session key does not match. Please try again.";
        }
        else if (account == null)
        {
            result.status = NO_ACCOUNT;
            result.message = "No account with this ID.";
        }
        else if (account.password != password)
        {
            result.status = WRONG_PASSWORD;
            result.message = "Wrong password.";
        }
        else if (channel.online.Count >= channel.maxUserCount && !channel.online.Contains(account.player.id))
        {
            result.status = CHANNEL_FULL;
            result.message = "The channel is full.";
        }
        else
        {
            if (connection.player != null && connection.player != account.player)
            {
                _state.LeaveChannel(connection.player);
            }
            // The player's earlier lobby connection (the channel left on a change) ends its session.
            lock (_connections)
            {
                foreach (Connection earlier in _connections)
                {
                    if (earlier != connection && !earlier.game && earlier.player == account.player)
                    {
                        earlier.player = null;
                    }
                }
            }
            connection.player = account.player;
            _state.EnterChannel(account.player, channel);
            GiveDefaultAction(account.player);

            result.status = SUCCESS;
            result.player = _state.ToTPlayer(account.player, true);
            TChannel tchannel = new TChannel();
            tchannel.serverID = channel.id;
            tchannel.type = channel.type;
            tchannel.name = channel.name;
            result.channel = tchannel;
            for (int i = 0; i < channel.modes.Count; ++i)
            {
                TMode mode = new TMode();
                mode.modeId = channel.modes[i];
                mode.sort = i;
                result.modes.Add(mode);
            }
            foreach (ServerState.Notice notice in _state.notices)
            {
                TNotice tnotice = new TNotice();
                tnotice.noticeType = notice.type;
                tnotice.text = notice.text;
                tnotice.imageSeq = notice.id;
                if (notice.imageFile != null)
                {
                    tnotice.imageUrl = _state.NoticeImageUrl(notice);
                }
                result.notices.Add(tnotice);
            }
            result.dayContinued = account.player.dayContinued;
            result.optionFlag = account.player.whisperOptionFlag;
            result.clan = _state.clanOf(account.player.clanID);
            AddMailLoginValues(account.player, result);
            _state.AddRankingSettings(result);
            AddLobbyInfo(result, account.player);
        }
        Console.WriteLine("LOGIN " + userID + " to " + channel.name + (request.changeChannel ? " (channel change)" : "") + ": " + result.status);
        connection.Send(Packet.Type.LOGIN_RESULT, result);

        if (result.status == SUCCESS)
        {
            SendSyncPing(connection);
        }
    }

    // What the lobby shows after login: the attendance event, the hot time, the
    // first cross-promotion the player has not joined (Scene_Notice's event panel) and the events joined.
    private void AddLobbyInfo(LoginResult result, ServerState.PlayerData player)
    {
        result.keyValues.Add(KeyValue("currentAttendance", _state.attendanceID.ToString()));
        result.keyValues.Add(KeyValue("Plaza_Enabled", _state.channels.Exists(c => c.type == Constants.ChannelType.PLAZA).ToString()));
        result.keyValues.Add(KeyValue("Clan_Room_Enabled", _state.channels.Exists(c => c.type == Constants.ChannelType.PLAZA).ToString()));   // the clan room is in the plaza channel
        // The rankings' story menus (Scene_Ranking): the game's story episodes (StoryModeConstants.Episode) while a channel
        // plays their mode (22 plays DEFENSE_2's and the Heroes'), and the single story's episodes whose maps Maps.xml holds.
        if (_state.channels.Exists(c => c.modes.Contains((int)Constants.ModeID.DEFENSE_2)))
        {
            foreach (StoryModeConstants.Episode episode in Enum.GetValues(typeof(StoryModeConstants.Episode)))
            {
                result.availableStoryModes.Add((int)episode);
            }
        }
        result.availableSingleStoryModes.AddRange(StoryMaps());
        result.keyValues.Add(KeyValue("Defense2_Enabled", result.availableStoryModes.Exists(StoryModeConstants.IsDF2).ToString()));
        result.keyValues.Add(KeyValue("Heroes_Enabled", result.availableStoryModes.Exists(StoryModeConstants.IsHeroes).ToString()));
        result.keyValues.Add(KeyValue("SingleStoryEnabled", (result.availableSingleStoryModes.Count > 0).ToString()));
        result.hottimeFrom = _state.hotTimeFrom;
        result.hottimeTo = _state.hotTimeTo;
        result.hottimeEXPRatio = _state.HotTime(_state.hotTimeEXPRatio);       // the results' bonus (Panel_ResultBase)
        result.hottimeGoldRatio = _state.HotTime(_state.hotTimeGoldRatio);
        result.hottimeComment = _state.hotTimeComment;
        result.joinedEvents.AddRange(player.joinedEvents);
        foreach (ServerState.CrossPromotion promotion in _state.crossPromotions)
        {
            result.crossRewardAppIDs.Add(promotion.packageID);
            if (result.noticeEvent == null && !player.joinedEvents.Contains(promotion.id))
            {
                TNoticeEvent noticeEvent = new TNoticeEvent();
                noticeEvent.id = promotion.id;
                noticeEvent.packageID = promotion.packageID;
                noticeEvent.imageURL = _state.NoticeFileUrl(promotion.imageFile);
                noticeEvent.linkURL = "market://details?id=" + promotion.packageID;     // the store page (opened, not fetched)
                noticeEvent.buttonLabel = promotion.buttonLabel;
                result.noticeEvent = noticeEvent;
            }
        }
    }

    // An item's name in the game's Items.xml.
    private static string ItemName(int itemID)
    {
        ShopTable.Item item = ShopTable.Get(itemID);
        return item == null ? "item " + itemID : item.name;
    }

    private static TKeyValue KeyValue(string key, string value)
    {
        TKeyValue keyValue = new TKeyValue();
        keyValue.key = key;
        keyValue.value = value;
        return keyValue;
    }

    #endregion

    #region Lobby

    // A cross-promotion's app was installed: its reward once, the player updated, and an alert saying so.
    private void HandleJoinEvent(Connection connection, JoinEvent request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        ServerState.CrossPromotion promotion = _state.crossPromotions.Find(p => p.id == request.name || p.packageID == request.name);
        Alert alert = new Alert();
        if (promotion == null)
        {
            alert.text = "There is no event " + request.name + ".";
        }
        else if (player.joinedEvents.Contains(promotion.id))
        {
            alert.text = "You already received the reward of this event.";
        }
        else
        {
            player.joinedEvents.Add(promotion.id);
            _state.AddItem(player, promotion.rewardItemID, promotion.rewardCount);
            PlayerUpdated updated = new PlayerUpdated();
            updated.player = _state.ToTPlayer(player, true);
            connection.Send(Packet.Type.PLAYER_UPDATED, updated);
            alert.text = string.Format("Thank you for installing {0}: {1} x {2} received.", promotion.buttonLabel.Replace("Install ", string.Empty), promotion.rewardCount, ItemName(promotion.rewardItemID));
        }
        Console.WriteLine("JOIN_EVENT " + request.name + ": " + alert.text);
        connection.Send(Packet.Type.ALERT, alert);
    }

    // The channel's rooms; a room the client already has (oldRooms) comes without the parts it keeps.
    private void HandleGetRooms(Connection connection, GetRooms request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.Channel channel = _state.GetChannel(connection.player.channelID);
        GetRoomsResult result = new GetRoomsResult();
        Dictionary<int, TPublicRoom> publicRooms = new Dictionary<int, TPublicRoom>();
        if (channel != null)
        {
            foreach (ServerState.Room room in channel.rooms)
            {
                if (request.speficMode > 0 && room.mode != request.speficMode)
                {
                    continue;
                }
                TRoomStub stub = new TRoomStub();
                stub.id = room.id;
                stub.hasSecret = !string.IsNullOrEmpty(room.password);
                stub.players = room.players.Count;
                stub.isDefault = room.isDefault;
                if (!request.oldRooms.Contains((int)room.id))
                {
                    stub.mode = room.mode;
                    stub.name = room.name;
                    stub.maxPlayers = room.maxPlayers;
                    stub.originMasterName = room.masterName;
                }
                result.rooms.Add(stub);

                TPublicRoom publicRoom;
                if (!publicRooms.TryGetValue(room.mode, out publicRoom))
                {
                    publicRoom = new TPublicRoom();
                    publicRoom.mode = room.mode;
                    publicRoom.fastJoinID = -1000 - room.mode;      // JOIN_ROOM id of a quick join (PacketHandlers.Rooms.cs)
                    publicRooms[room.mode] = publicRoom;
                    result.publicRooms.Add(publicRoom);
                }
                publicRoom.roomCount++;
            }
        }
        // The clan room's row (Scene_Lobby.onClickRoomCell finds the clan cell's room here; JOIN_ROOM CLAN_ROOM_ID).
        TRoomStub clanRoom = new TRoomStub();
        clanRoom.id = Constants.RoomJoinID.CLAN_ROOM_ID;
        clanRoom.mode = (int)Constants.ModeID.CLAN_ROOM;
        clanRoom.isDefault = true;
        clanRoom.name = _state.clans.TryGetValue(connection.player.clanID, out ServerState.Clan clan) ? clan.name : null;     // the clan room is named after the clan
        result.rooms.Add(clanRoom);
        if (channel != null)
        {
            AddDefaultRooms(channel, result);
        }
        connection.Send(Packet.Type.GET_ROOMS_RESULT, result);
    }

    #endregion
}
