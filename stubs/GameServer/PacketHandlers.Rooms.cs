// Game server stand-in (the game's server is not rebuilt): rooms: create, join, the game port and the waiting room.
// CREATE_ROOM / JOIN_ROOM on the lobby connection answer with this machine's address, the game port and a token;
// the client connects to the game port and sends LOGIN_GAME{token}, answered with JOIN_ROOM_RESULT (no port) and
// the room. From then on the room's events go to its players' game connections.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml;
using sylefen;

public partial class PacketHandlers
{
    public const int NO_ROOM = -20;
    public const int WRONG_ROOM_PASSWORD = -21;
    public const int ROOM_FULL = -22;
    public const int NOT_MASTER = -23;
    public const int WRONG_TOKEN = -24;
    public const int ROOM_STARTED = -25;
    public const int NO_CLAN = -26;

    // JOIN_ROOM -1000-mode (quick join, mode info): a public waiting room of that mode, made when there is none.
    private const int FAST_JOIN_BASE = -1000;
    private const int CUSTOM_EVENT_KICK_VOTE = 15;
    private const int CUSTOM_EVENT_MUTE = 17;
    private const int DEFAULT_MAX_PLAYERS = 8;
    private static readonly int[] ROUNDS = { 1, 3, 5 };

    // The maps a room can play (Maps.xml; ids 100 ~ 199 are waiting fields).
    private List<int> _fieldMaps;

    partial void RegisterRooms()
    {
        Register<CreateRoom>(Packet.Type.CREATE_ROOM, HandleCreateRoom);
        Register<JoinRoom>(Packet.Type.JOIN_ROOM, HandleJoinRoom);
        Register<LoginGame>(Packet.Type.LOGIN_GAME, HandleLoginGame);
        Register(Packet.Type.LEAVE_ROOM, HandleLeaveRoom);
        Register<RequestKickPlayer>(Packet.Type.REQUEST_KICK_PLAYER, HandleRequestKickPlayer);
        Register<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, HandleFireCustomEvent);
        Register(Packet.Type.MAKE_PUBLIC, HandleMakePublic);
        Register<SetGameSetting>(Packet.Type.SET_GAME_SETTING, HandleSetGameSetting);
        Register<SetCustomSetting>(Packet.Type.SET_CUSTOM_SETTING, HandleSetCustomSetting);
        Register<ChangePlayerMode>(Packet.Type.CHANGE_PLAYER_MODE, HandleChangePlayerMode);
        Register<ChangeAllowObservation>(Packet.Type.CHANGE_ALLOW_OBSERVATION, HandleChangeAllowObservation);
    }

    #region Create and join (lobby connection)

    private void HandleCreateRoom(Connection connection, CreateRoom request)
    {
        ServerState.Channel channel = connection.player == null ? null : _state.GetChannel(connection.player.channelID);
        if (channel == null)
        {
            return;
        }
        CreateRoomResult result = new CreateRoomResult();
        string name = request.name == null ? string.Empty : request.name.Trim();
        if (name.Length == 0)
        {
            result.status = INVALID_INPUT;
            result.message = "Please enter a room name.";
        }
        else if (channel.type == Constants.ChannelType.PLAZA)
        {
            result.status = INVALID_INPUT;
            result.message = "Rooms cannot be made in the plaza channel.";
        }
        else if (!channel.modes.Contains(request.mode))
        {
            result.status = INVALID_INPUT;
            result.message = "This channel has no such mode.";
        }
        else
        {
            ServerState.Room room = NewRoom(channel, request.mode, name, request.secret, request.playerLimit, connection.player);
            result.status = SUCCESS;
            result.roomID = room.id;
            result.address = _state.gameAddress;
            result.port = _state.gamePort;
            result.token = EnterRoom(room, connection.player, false);
        }
        Console.WriteLine("CREATE_ROOM " + name + ": " + result.status);
        connection.Send(Packet.Type.CREATE_ROOM_RESULT, result);
    }

    private void HandleJoinRoom(Connection connection, JoinRoom request)
    {
        ServerState.PlayerData player = connection.player;
        ServerState.Channel channel = player == null ? null : _state.GetChannel(player.channelID);
        if (channel == null)
        {
            return;
        }
        JoinRoomResult result = new JoinRoomResult();
        ServerState.Room room = null;
        if (request.roomID == Constants.RoomJoinID.CLAN_ROOM_ID)
        {
            if (player.clanID == 0)
            {
                result.status = NO_CLAN;
                result.message = "Join a clan first.";
            }
            else
            {
                room = channel.rooms.Find(r => r.mode == (int)Constants.ModeID.CLAN_ROOM && r.clanID == player.clanID)
                    ?? NewRoom(channel, (int)Constants.ModeID.CLAN_ROOM, _state.clans[player.clanID].name, null, 0, player);
                room.clanID = player.clanID;
            }
        }
        else if (request.roomID <= FAST_JOIN_BASE)
        {
            int mode = (int)(FAST_JOIN_BASE - request.roomID);
            if (!channel.modes.Contains(mode))
            {
                result.status = NO_ROOM;
                result.message = "This channel has no such mode.";
            }
            else
            {
                room = channel.rooms.Find(r => r.mode == mode && string.IsNullOrEmpty(r.password) && r.state == 0
                        && r.players.Count < r.maxPlayers && (request.map.Count == 0 || request.map.Contains(r.selectedMap)))
                    ?? NewRoom(channel, mode, player.name, null, 0, player);
            }
        }
        else
        {
            room = channel.rooms.Find(r => r.id == request.roomID);
            bool invited = request.joinByInvite && room != null && room.invited.Contains(player.id);
            if (room == null)
            {
                result.status = NO_ROOM;
                result.message = "The room is gone.";
            }
            else if (!string.IsNullOrEmpty(room.password) && room.password != request.secret && !invited)
            {
                result.status = WRONG_ROOM_PASSWORD;
                result.message = "Wrong room password.";
            }
            else if (room.players.Count >= room.maxPlayers && !room.players.Contains(player.id))
            {
                result.status = ROOM_FULL;
                result.message = "The room is full.";
            }
            else if (room.state != 0 && !room.allowObservation)
            {
                result.status = ROOM_STARTED;
                result.message = "The game has started.";
            }
            if (result.status != SUCCESS)
            {
                room = null;
            }
        }
        if (room != null)
        {
            result.status = SUCCESS;
            result.roomID = room.id;
            result.address = _state.gameAddress;
            result.port = _state.gamePort;
            result.token = EnterRoom(room, player, room.state != 0);
        }
        Console.WriteLine("JOIN_ROOM " + request.roomID + " " + (player.name) + ": " + result.status);
        connection.Send(Packet.Type.JOIN_ROOM_RESULT, result);
    }

    private ServerState.Room NewRoom(ServerState.Channel channel, int mode, string name, string password, int playerLimit, ServerState.PlayerData creator)
    {
        ServerState.Room room = new ServerState.Room();
        room.id = _state.nextRoomID++;
        room.channelID = channel.id;
        room.mode = mode;
        room.name = name;
        room.password = string.IsNullOrEmpty(password) ? null : password.Trim();
        room.maxPlayers = playerLimit > 0 && playerLimit <= DEFAULT_MAX_PLAYERS ? playerLimit : DEFAULT_MAX_PLAYERS;
        room.masterID = creator.id;
        room.masterName = creator.name;
        room.creatorID = creator.id;
        room.modeMaps.AddRange(FieldMaps());
        room.maxRound = ROUNDS[1];
        channel.rooms.Add(room);
        return room;
    }

    // Puts the player in the room (leaving any other first) and hands out the token for LOGIN_GAME.
    private string EnterRoom(ServerState.Room room, ServerState.PlayerData player, bool observer)
    {
        if (player.roomID != room.id)
        {
            LeaveRoom(player);
        }
        if (!room.players.Contains(player.id) && !room.observers.Contains(player.id))
        {
            (observer ? room.observers : room.players).Add(player.id);
        }
        player.roomID = room.id;
        string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        room.tokens[player.id] = token;
        return token;
    }

    private List<int> FieldMaps()
    {
        if (_fieldMaps == null)
        {
            _fieldMaps = new List<int>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Data/Maps").text);
            foreach (XmlElement map in doc.SelectNodes("//Map"))
            {
                int id = int.Parse(map.GetAttribute("ID"));
                if (id < 100)
                {
                    _fieldMaps.Add(id);
                }
            }
        }
        return _fieldMaps;
    }

    #endregion

    #region The game port

    // LOGIN_GAME on the game port: the token from CREATE/JOIN_ROOM_RESULT binds this connection to the player
    // in the room; a wrong one is refused (JOIN_ROOM_RESULT with the message the lobby shows) and closed.
    private void HandleLoginGame(Connection connection, LoginGame request)
    {
        ServerState.PlayerData player;
        _state.players.TryGetValue(request.playerID, out player);
        ServerState.Room room = player == null ? null : FindRoom(request.roomID);
        string token;
        if (!connection.game || room == null || player.roomID != room.id || !room.tokens.TryGetValue(player.id, out token) || token != request.token)
        {
            JoinRoomResult refused = new JoinRoomResult();
            refused.status = WRONG_TOKEN;
            refused.message = "The room could not be entered. Please try again.";
            Console.WriteLine("LOGIN_GAME " + request.playerID + ": refused");
            connection.Send(Packet.Type.JOIN_ROOM_RESULT, refused);
            connection.Close();
            return;
        }
        room.tokens.Remove(player.id);
        connection.player = player;
        connection.roomID = room.id;

        JoinRoomResult result = new JoinRoomResult();
        result.status = SUCCESS;
        result.roomID = room.id;
        result.room = ToTRoom(room);
        connection.Send(Packet.Type.JOIN_ROOM_RESULT, result);

        UnitJoined joined = new UnitJoined();
        joined.unit = ToTUnit(player);
        SendToRoom(room, Packet.Type.UNIT_JOINED, joined, player.id);
        SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), player.id);
    }

    private void HandleLeaveRoom(Connection connection)
    {
        if (connection.player != null)
        {
            LeaveRoom(connection.player);
        }
    }

    // The game connection closed: its player is out of its room (unless already in another). The lobby
    // connection closed: out of any room too.
    private void LeaveRoomOnClose(Connection connection)
    {
        if (!connection.game || connection.player.roomID == connection.roomID)
        {
            LeaveRoom(connection.player);
        }
    }

    // Out of the room; the master passes to the next player, an empty room is gone; the others see UNIT_LEFT
    // and the room update.
    private void LeaveRoom(ServerState.PlayerData player)
    {
        ServerState.Room room = FindRoom(player.roomID);
        player.roomID = -1;
        if (room == null)
        {
            return;
        }
        room.players.Remove(player.id);
        room.observers.Remove(player.id);
        room.tokens.Remove(player.id);
        room.kickVotes.Remove(player.id);
        if (room.players.Count == 0 && room.observers.Count == 0 && !room.isDefault)     // the plaza's room stays
        {
            _state.GetChannel(room.channelID).rooms.Remove(room);
            return;
        }
        if (room.masterID == player.id)
        {
            long next = room.players.Count > 0 ? room.players[0] : room.observers[0];
            room.masterID = next;
            room.masterName = _state.players[next].name;
        }
        if (room.kickVoteTarget == player.id)
        {
            EndKickVote(room);
        }
        UnitLeft left = new UnitLeft();
        left.unit = ToTUnit(player);
        SendToRoom(room, Packet.Type.UNIT_LEFT, left, player.id);
        SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), player.id);
    }

    #endregion

    #region The waiting room (game connection)

    // The master of a locked room kicks at once; anyone else (or in a public room) starts a kick vote that the
    // others answer with custom event 15 (0: yes, 1: no); more yes than half of the voters kicks.
    private void HandleRequestKickPlayer(Connection connection, RequestKickPlayer request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null)
        {
            return;
        }
        bool inRoom = room.players.Contains(request.playerID) || room.observers.Contains(request.playerID);
        if (!inRoom || request.playerID == connection.player.id)
        {
            Refuse(connection, "That player cannot be kicked.");
        }
        else if (room.masterID == connection.player.id && (!string.IsNullOrEmpty(room.password) || room.observers.Contains(request.playerID)))
        {
            Kick(room, request.playerID);
        }
        else if (room.observers.Contains(request.playerID))
        {
            Refuse(connection, "Only the room master can do that.");
        }
        else if (room.kickVoteTarget != -1)
        {
            Refuse(connection, "A kick vote is already going on.");
        }
        else
        {
            room.kickVoteTarget = request.playerID;
            room.kickVotes.Clear();
            room.kickVotes[connection.player.id] = true;
            KickPlayerVoteStart start = new KickPlayerVoteStart();
            start.playerID = request.playerID;
            start.message = string.Format("{0} wants to kick {1}. Kick?", connection.player.name, _state.players[request.playerID].name);
            SendToRoom(room, Packet.Type.KICK_PLAYER_VOTE_START, start, -1);
            CountKickVotes(room);
        }
    }

    private void HandleFireCustomEvent(Connection connection, FireCustomEvent request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null)
        {
            return;
        }
        if (request.type == CUSTOM_EVENT_KICK_VOTE)
        {
            if (room.kickVoteTarget != -1 && room.kickVoteTarget != connection.player.id && request.@params.Count > 0)
            {
                room.kickVotes[connection.player.id] = request.@params[0] == 0;
                CountKickVotes(room);
            }
        }
        else if (request.type == CUSTOM_EVENT_MUTE)
        {
            // The player's own chat block of another player of the room (params: player id, 1 on / 0 off).
            if (request.@params.Count >= 2)
            {
                HashSet<long> muted;
                if (!room.mutes.TryGetValue(connection.player.id, out muted))
                {
                    muted = room.mutes[connection.player.id] = new HashSet<long>();
                }
                if (request.@params[1] == 1)
                {
                    muted.Add(request.@params[0]);
                }
                else
                {
                    muted.Remove(request.@params[0]);
                }
            }
        }
        else
        {
            SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, request, connection.player.id);
        }
    }

    private void CountKickVotes(ServerState.Room room)
    {
        int voters = room.players.Count - 1 - (room.players.Contains(room.masterID) ? 1 : 0);   // but the one voted on and the master
        int yes = 0;
        int no = 0;
        foreach (bool vote in room.kickVotes.Values)
        {
            if (vote)
            {
                yes++;
            }
            else
            {
                no++;
            }
        }
        if (yes * 2 > voters)
        {
            long target = room.kickVoteTarget;
            EndKickVote(room);
            Kick(room, target);
        }
        else if (no * 2 >= voters)
        {
            EndKickVote(room);
        }
    }

    private void EndKickVote(ServerState.Room room)
    {
        room.kickVoteTarget = -1;
        room.kickVotes.Clear();
    }

    // KICK_PLAYER to the kicked player (the client leaves to the lobby and shows KickedByRoom); out of the room.
    private void Kick(ServerState.Room room, long playerID)
    {
        Connection target = FindGameConnection(playerID);
        if (target != null)
        {
            Packet packet = new Packet();
            packet.type = Packet.Type.KICK_PLAYER;
            target.Send(packet);
        }
        LeaveRoom(_state.players[playerID]);
    }

    // A locked room loses its password: it is listed as a public room.
    private void HandleMakePublic(Connection connection)
    {
        ServerState.Room room = MasterRoom(connection);
        if (room != null)
        {
            room.password = null;
            SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), -1);
        }
    }

    private void HandleSetGameSetting(Connection connection, SetGameSetting request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null)
        {
            return;
        }
        SetGameSettingResult result = new SetGameSettingResult();
        if (room.masterID != connection.player.id)
        {
            result.status = NOT_MASTER;
            result.message = "Only the room master can do that.";
        }
        else if (room.state != 0)
        {
            result.status = ROOM_STARTED;
            result.message = "The game has started.";
        }
        else if ((request.map != -1 && !room.modeMaps.Contains(request.map)) || (request.round != 0 && Array.IndexOf(ROUNDS, request.round) < 0))
        {
            result.status = INVALID_INPUT;
            result.message = "This map or number of rounds cannot be chosen.";
        }
        else
        {
            result.status = SUCCESS;
            room.selectedMap = request.map;
            if (request.round != 0)
            {
                room.maxRound = request.round;
            }
        }
        connection.Send(Packet.Type.SET_GAME_SETTING_RESULT, result);
        if (result.status == SUCCESS)
        {
            SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), -1);
        }
    }

    // The custom room's settings: kept and passed to everyone in the room (Room.HandleEvent reads them).
    private void HandleSetCustomSetting(Connection connection, SetCustomSetting request)
    {
        ServerState.Room room = MasterRoom(connection);
        if (room == null)
        {
            return;
        }
        if (request.maxPlayers < Math.Max(2, room.players.Count) || request.maxPlayers > DEFAULT_MAX_PLAYERS)
        {
            Refuse(connection, "That many players cannot be set.");
            return;
        }
        room.customSetting = request;
        room.maxPlayers = request.maxPlayers;
        SendToRoom(room, Packet.Type.SET_CUSTOM_SETTING, request, -1);
        SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), -1);
    }

    // mode 1: play, 2: observe.
    private void HandleChangePlayerMode(Connection connection, ChangePlayerMode request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null)
        {
            return;
        }
        long id = connection.player.id;
        if (request.mode == 2 && room.players.Contains(id))
        {
            if (!room.allowObservation)
            {
                Refuse(connection, "Observation is not allowed in this room.");
                return;
            }
            room.players.Remove(id);
            room.observers.Add(id);
        }
        else if (request.mode == 1 && room.observers.Contains(id))
        {
            if (room.players.Count >= room.maxPlayers)
            {
                Refuse(connection, "The room is full.");
                return;
            }
            room.observers.Remove(id);
            room.players.Add(id);
        }
        SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), -1);
    }

    private void HandleChangeAllowObservation(Connection connection, ChangeAllowObservation request)
    {
        ServerState.Room room = MasterRoom(connection);
        if (room != null)
        {
            room.allowObservation = request.allow;
            SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), -1);
        }
    }

    #endregion

    #region Helpers

    private ServerState.Room FindRoom(long roomID)
    {
        foreach (ServerState.Channel channel in _state.channels)
        {
            ServerState.Room room = channel.rooms.Find(r => r.id == roomID);
            if (room != null)
            {
                return room;
            }
        }
        return null;
    }

    private ServerState.Room RoomOf(Connection connection)
    {
        return connection.player == null ? null : FindRoom(connection.player.roomID);
    }

    // The connection's room when its player is the master; otherwise refused (null).
    private ServerState.Room MasterRoom(Connection connection)
    {
        ServerState.Room room = RoomOf(connection);
        if (room != null && room.masterID != connection.player.id)
        {
            Refuse(connection, "Only the room master can do that.");
            return null;
        }
        return room;
    }

    // A refusal without a result packet of its own: the client's ALERT popup shows the message.
    private void Refuse(Connection connection, string message)
    {
        Alert alert = new Alert();
        alert.text = message;
        connection.Send(Packet.Type.ALERT, alert);
    }

    private Connection FindGameConnection(long playerID)
    {
        lock (_connections)
        {
            return _connections.Find(c => c.game && c.player != null && c.player.id == playerID);
        }
    }

    // To everyone in the room on the game port but one (-1: to all).
    private void SendToRoom(ServerState.Room room, Packet.Type type, ProtoBuf.IExtensible message, long except)
    {
        List<long> ids = new List<long>(room.players);
        ids.AddRange(room.observers);
        foreach (long id in ids)
        {
            Connection connection = id == except ? null : FindGameConnection(id);
            if (connection != null)
            {
                connection.Send(type, message);
            }
        }
    }

    private TRoom ToTRoom(ServerState.Room room)
    {
        TRoom troom = new TRoom();
        troom.mode = room.mode;
        troom.state = room.state;
        troom.masterPlayerID = room.masterID;
        troom.creatorID = room.creatorID;
        troom.selectedMap = room.selectedMap;
        troom.modeMaps.AddRange(room.modeMaps);
        troom.modeRounds.AddRange(ROUNDS);
        troom.maxRound = room.maxRound;
        troom.maxPlayers = room.maxPlayers;
        troom.curPlayersCount = room.players.Count;
        troom.secret = room.password;
        troom.allowObservation = room.allowObservation;
        troom.isSubRoom = room.parentID != -1;     // a party tent or booth in the plaza (PacketHandlers.Plaza.cs)
        troom.enableItemTile = IsBooth(room);      // a booth's tiles are live: the fairy tale's answers (PacketHandlers.Booth.cs)
        foreach (long id in room.players)
        {
            TPlayer tplayer = _state.ToTPlayer(_state.players[id], false);
            tplayer.game = new TPlayerGame();
            troom.players.Add(tplayer);
        }
        foreach (long id in room.observers)
        {
            troom.players.Add(_state.ToTPlayer(_state.players[id], false));
        }
        return troom;
    }

    // The player's unit in the waiting room: the human of Units.xml (200).
    private TUnit ToTUnit(ServerState.PlayerData player)
    {
        TUnit unit = new TUnit();
        unit.id = player.id;
        unit.playerID = player.id;
        unit.type = (int)UnitType.PLAYER;
        unit.name = player.name;
        unit.level = player.level;
        unit.hp = unit.maxHP = 100;
        unit.enemyTag = Constants.EnemyTag.HUMAN;
        unit.@base = new TUnitBase();
        unit.@base.dataID = 200;
        return unit;
    }

    #endregion
}
