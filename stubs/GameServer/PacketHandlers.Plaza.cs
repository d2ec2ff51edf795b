// Game server stand-in (the game's server is not rebuilt): the plaza, party tents, booths, the custom map maker and drawing.
// Each plaza channel (type 2) has its plaza room (mode 18, always there); a party tent (CREATE_SUBROOM) or a booth
// room (CREATE_BOOTHROOM) is a room inside it (Room.parentID). A player moves between them on the same game
// connection: ROOM_UPDATED with the room it is now in, then WELCOME_FIELD with that room's field. Touching the
// plaza's map objects (EVENT_TOUCHED) opens them: "BOOTH_<mode>" the booth's lobby (BOOTH_LOBBY_OPEN),
// "TENT_<room id>" the tent (a locked one asks for the password: custom event 34 -> JOIN_SECRET_SUB_ROOM).
// In the custom map maker (a room of mode 12 in the game channels) the master picks a map slot and its size and puts
// item tiles (a tile below 0 clears one); START_GAME with a map name saves the map and plays it as a custom room (mode 13,
// the plain round to its result, then the maker again). In a drawing room
// (mode 43) the master lets the others decorate too, drawings are submitted, and the drawing game starts and ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using sylefen;

public partial class PacketHandlers
{
    private const int PLAZA_FIELD = 5100;               // Maps.xml: the plaza
    private const int TENT_FIELD = 5101;                // Maps.xml: a tent's, booth's or map maker's field
    private const int MAP_MAKER_MODE = 12;              // Scene_Game's map maker panels (customMapPanel, selectMapPanel)
    private const int CUSTOM_EVENT_SECRET_SUB_ROOM = 34;
    private const int CUSTOM_EVENT_DECORATABLE = 73;
    private const int CUSTOM_EVENT_BOOTH_STAMPS = 81;
    private const int CUSTOM_MAP_SLOTS = 3;
    private const int MAX_CUSTOM_MAP_SIZE = 3;
    private const int MAX_DRAWING_DESC = 200;
    private const int BOOTH_COUNT_FROM = 3;

    private HashSet<int> _itemTileIDs;

    partial void RegisterPlaza()
    {
        foreach (ServerState.Channel channel in _state.channels)
        {
            if (channel.type == Constants.ChannelType.PLAZA)
            {
                OpenPlaza(channel);
            }
            else if (!channel.modes.Contains(MAP_MAKER_MODE))
            {
                channel.modes.Add(MAP_MAKER_MODE);      // the custom map maker's rooms in the game channels
            }
        }
        Register<CreateSubRoom>(Packet.Type.CREATE_SUBROOM, HandleCreateSubRoom);
        Register<JoinSecretSubRoom>(Packet.Type.JOIN_SECRET_SUB_ROOM, HandleJoinSecretSubRoom);
        Register<CreateBoothRoom>(Packet.Type.CREATE_BOOTHROOM, HandleCreateBoothRoom);
        Register<JoinBoothRoom>(Packet.Type.C2S_JOIN_BOOTH_ROOM, HandleJoinBoothRoom);
        Register<SelectCustomMap>(Packet.Type.CM_SELECT_CUSTOM_MAP, HandleSelectCustomMap);
        Register<IncreaseCustomMapSize>(Packet.Type.CM_INCREASE_CUSTOM_MAP_SIZE, HandleIncreaseCustomMapSize);
        Register<PutItemTile>(Packet.Type.PUT_ITEM_TILE, HandlePutItemTile);
        Register<DrawingModeRequest>(Packet.Type.DRAWING_MODE_REQUEST, HandleDrawingModeRequest);
        // Packets other areas answer too: the plaza's rooms first, the rest handed on.
        First(Packet.Type.EVENT_TOUCHED, (c, p) => HandleTouched(c, Utility.GetExtensible<EventTouched>(p)));
        First(Packet.Type.START_GAME, (c, p) => HandlePlazaStartGame(c, Utility.GetExtensible<StartGame>(p)));
        First(Packet.Type.END_GAME, (c, p) => HandlePlazaEndGame(c));
        First(Packet.Type.LEAVE_ROOM, (c, p) => HandleLeaveSubRoom(c));
        First(Packet.Type.MOVE, RelayPlazaMove);
        Action<Connection, Packet> loginGame = _handlers[Packet.Type.LOGIN_GAME];
        _handlers[Packet.Type.LOGIN_GAME] = (c, p) =>
        {
            loginGame(c, p);
            ServerState.Room room = RoomOf(c);
            if (room != null && c.game && c.roomID == room.id && (Constants.Mode.IsPartyMode(room.mode) || IsMakerRoom(room)))
            {
                SendField(c, room);
                SendBoothStamps(c);
            }
        };
    }

    // Handles the packet in the plaza's rooms (mine returns true), else hands it to the handler before.
    private void First(Packet.Type type, Func<Connection, Packet, bool> mine)
    {
        Action<Connection, Packet> before;
        _handlers.TryGetValue(type, out before);
        _handlers[type] = (c, p) =>
        {
            if (!mine(c, p) && before != null)
            {
                before(c, p);
            }
        };
    }

    // The plaza channel's modes: the plaza and the party modes (tents and booths), and its plaza room.
    private void OpenPlaza(ServerState.Channel channel)
    {
        foreach (Constants.ModeID mode in Enum.GetValues(typeof(Constants.ModeID)))
        {
            if (Constants.Mode.IsPartyMode((int)mode) && !channel.modes.Contains((int)mode))
            {
                channel.modes.Add((int)mode);
            }
        }
        ServerState.Room plaza = new ServerState.Room();
        plaza.id = _state.nextRoomID++;
        plaza.channelID = channel.id;
        plaza.mode = (int)Constants.ModeID.PLAZA;
        plaza.name = channel.name;
        plaza.isDefault = true;
        plaza.masterID = -1;
        plaza.maxPlayers = channel.maxUserCount;
        plaza.selectedMap = PLAZA_FIELD;
        channel.rooms.Add(plaza);
    }

    #region Party tents and booths

    private void HandleCreateSubRoom(Connection connection, CreateSubRoom request)
    {
        ServerState.Room plaza = PlazaOf(connection);
        if (plaza == null)
        {
            return;
        }
        if (!Constants.Mode.IsPartyMode(request.mode) || Constants.Mode.IsBoothMode(request.mode) || request.mode == plaza.mode
            || !_state.GetChannel(plaza.channelID).modes.Contains(request.mode))
        {
            Refuse(connection, "A party tent cannot be made for that mode.");
            return;
        }
        string name = string.IsNullOrEmpty(request.name) ? connection.player.name : request.name;
        ServerState.Room tent = NewPlazaRoom(plaza, request.mode, name, request.secret, request.playerLimit, connection.player);
        Console.WriteLine("CREATE_SUBROOM " + tent.id + " mode " + tent.mode + " by " + connection.player.name);
        MoveToRoom(connection, tent);
    }

    private void HandleJoinSecretSubRoom(Connection connection, JoinSecretSubRoom request)
    {
        ServerState.Room plaza = PlazaOf(connection);
        ServerState.Room tent = plaza == null ? null : SubRoom(plaza, request.id);
        if (plaza != null)
        {
            JoinPlazaRoom(connection, tent, request.secret);
        }
    }

    private void HandleCreateBoothRoom(Connection connection, CreateBoothRoom request)
    {
        ServerState.Room plaza = PlazaOf(connection);
        if (plaza == null)
        {
            return;
        }
        if (!Constants.Mode.IsBoothMode(request.mode))
        {
            Refuse(connection, "There is no such booth.");
            return;
        }
        ServerState.Room booth = NewPlazaRoom(plaza, request.mode, connection.player.name, request.secret, request.playerLimit, connection.player);
        Console.WriteLine("CREATE_BOOTHROOM " + booth.id + " mode " + booth.mode + " by " + connection.player.name);
        MoveToRoom(connection, booth);
    }

    private void HandleJoinBoothRoom(Connection connection, JoinBoothRoom request)
    {
        ServerState.Room plaza = PlazaOf(connection);
        if (plaza != null)
        {
            JoinPlazaRoom(connection, SubRoom(plaza, request.roomID), request.secret);
        }
    }

    // EVENT_TOUCHED in the plaza: a booth opens its lobby, an open tent takes the player in, a locked one asks for the password.
    private bool HandleTouched(Connection connection, EventTouched request)
    {
        ServerState.Room plaza = RoomOf(connection);
        if (plaza == null || plaza.mode != (int)Constants.ModeID.PLAZA || request.name == null)
        {
            return false;
        }
        int mode;
        long id;
        if (request.name.StartsWith("BOOTH_") && int.TryParse(request.name.Substring(6), out mode) && Constants.Mode.IsBoothMode(mode))
        {
            connection.Send(Packet.Type.BOOTH_LOBBY_OPEN, new BoothLobbyOpen { mode = mode });
            return true;
        }
        if (request.name.StartsWith("TENT_") && long.TryParse(request.name.Substring(5), out id))
        {
            ServerState.Room tent = SubRoom(plaza, id);
            if (tent != null && !string.IsNullOrEmpty(tent.password))
            {
                FireCustomEvent ask = new FireCustomEvent();
                ask.type = CUSTOM_EVENT_SECRET_SUB_ROOM;
                ask.@params.Add((int)tent.id);
                connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, ask);
            }
            else
            {
                JoinPlazaRoom(connection, tent, null);
            }
            return true;
        }
        return false;
    }

    // Out of a tent or booth: back to its plaza (the others there see the player come).
    private bool HandleLeaveSubRoom(Connection connection)
    {
        ServerState.Room room = RoomOf(connection);
        ServerState.Room plaza = room == null ? null : FindRoom(room.parentID);
        if (plaza == null || !connection.game)
        {
            return false;
        }
        MoveToRoom(connection, plaza);
        return true;
    }

    private void JoinPlazaRoom(Connection connection, ServerState.Room room, string secret)
    {
        if (room == null)
        {
            Refuse(connection, "The room is gone.");
        }
        else if (!string.IsNullOrEmpty(room.password) && room.password != (secret ?? string.Empty).Trim())
        {
            Refuse(connection, "Wrong room password.");
        }
        else if (room.players.Count >= room.maxPlayers)
        {
            Refuse(connection, "The room is full.");
        }
        else
        {
            MoveToRoom(connection, room);
        }
    }

    private ServerState.Room NewPlazaRoom(ServerState.Room plaza, int mode, string name, string password, int playerLimit, ServerState.PlayerData creator)
    {
        int[] limits = Constants.Mode.GetPlayerLimits(mode);
        ServerState.Room room = NewRoom(_state.GetChannel(plaza.channelID), mode, name, password, 0, creator);
        room.parentID = plaza.id;
        room.maxPlayers = Array.IndexOf(limits, playerLimit) >= 0 ? playerLimit : limits[limits.Length - 1];
        room.selectedMap = TENT_FIELD;
        return room;
    }

    // The player's plaza room (its game connection in the plaza), else null.
    private ServerState.Room PlazaOf(Connection connection)
    {
        ServerState.Room room = RoomOf(connection);
        return room != null && connection.game && room.mode == (int)Constants.ModeID.PLAZA ? room : null;
    }

    private ServerState.Room SubRoom(ServerState.Room plaza, long id)
    {
        ServerState.Room room = FindRoom(id);
        return room != null && room.parentID == plaza.id ? room : null;
    }

    // The player leaves its room for this one on the same game connection.
    private void MoveToRoom(Connection connection, ServerState.Room room)
    {
        ServerState.PlayerData player = connection.player;
        EnterRoom(room, player, false);
        room.tokens.Remove(player.id);
        connection.roomID = room.id;
        connection.Send(Packet.Type.ROOM_UPDATED, ToTRoom(room));
        SendField(connection, room);
        if (room.mode == (int)Constants.ModeID.PLAZA)
        {
            SendBoothStamps(connection);
        }
        UnitJoined joined = new UnitJoined();
        joined.unit = PlacedUnit(player, room);
        SendToRoom(room, Packet.Type.UNIT_JOINED, joined, player.id);
        SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), player.id);
    }

    #endregion

    #region Booth games and the stamp card

    // START_GAME in a booth: the player's turn (BoothStateChanged READY), counted down 3-2-1 (SEND_SHOW_BOOTH_NOTICE_COUNT)
    // to everyone in the booth, then START; the turn stamps the player's card (custom event 81).
    private void StartBoothTurn(Connection connection, ServerState.Room booth)
    {
        long roomID = booth.id;
        long playerID = connection.player.id;
        SendToRoom(booth, Packet.Type.BoothStateChanged, new BoothStateChanged { playerID = playerID, state = BoothModeManagerBase.State.READY }, -1);
        for (int time = BOOTH_COUNT_FROM; time >= 0; time--)
        {
            int count = time;
            Task.Delay((BOOTH_COUNT_FROM - time) * 1000).ContinueWith(_ =>
            {
                lock (_state)
                {
                    ServerState.Room room = FindRoom(roomID);
                    if (room == null || !room.players.Contains(playerID))
                    {
                        return;
                    }
                    if (count > 0)
                    {
                        SendToRoom(room, Packet.Type.SEND_SHOW_BOOTH_NOTICE_COUNT, new SendShowBoothNoticeCount { time = count }, -1);
                    }
                    else
                    {
                        SendToRoom(room, Packet.Type.BoothStateChanged, new BoothStateChanged { playerID = playerID, state = BoothModeManagerBase.State.START, time = BOOTH_TURN_SECONDS }, -1);
                        BoothStarted(room, playerID);     // the booth's play (PacketHandlers.Booth.cs)
                    }
                }
            });
        }
        Dictionary<int, int> stamps;
        if (!_state.boothStamps.TryGetValue(connection.player.id, out stamps))
        {
            stamps = _state.boothStamps[connection.player.id] = new Dictionary<int, int>();
        }
        stamps.TryGetValue(booth.mode, out int played);
        stamps[booth.mode] = played + 1;
        SendBoothStamps(connection);
    }

    // The stamp card: one entry per booth (games played), then whether the first reward was taken.
    private void SendBoothStamps(Connection connection)
    {
        Dictionary<int, int> stamps;
        _state.boothStamps.TryGetValue(connection.player.id, out stamps);
        FireCustomEvent card = new FireCustomEvent();
        card.type = CUSTOM_EVENT_BOOTH_STAMPS;
        int stamped = 0;
        for (int mode = (int)Constants.ModeID.BOOTH_MODE_ARCHERY; mode <= (int)Constants.ModeID.BOOTH_MODE_FAIRY_TALE; mode++)
        {
            int played = 0;
            if (stamps != null)
            {
                stamps.TryGetValue(mode, out played);
            }
            card.@params.Add(played);
            stamped += played > 0 ? 1 : 0;
        }
        card.@params.Add(stamped >= 3 ? 1 : 0);
        connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, card);
    }

    #endregion

    #region The custom map maker (mode 12) and drawing (mode 43)

    private bool IsMakerRoom(ServerState.Room room)
    {
        return room != null && room.mode == MAP_MAKER_MODE;
    }

    private bool IsDrawingRoom(ServerState.Room room)
    {
        return room != null && room.mode == (int)Constants.ModeID.DRAWING_ITEMTILE;
    }

    // The master picks a map slot: the map saved there (or an empty one) is drawn again for everyone.
    private void HandleSelectCustomMap(Connection connection, SelectCustomMap request)
    {
        ServerState.Room room = MasterRoom(connection);
        if (!IsMakerRoom(room))
        {
            return;
        }
        if (request.idx < 0 || request.idx >= CUSTOM_MAP_SLOTS)
        {
            Refuse(connection, "There is no such map slot.");
            return;
        }
        room.customSlot = request.idx;
        room.itemTiles.Clear();
        room.customSize = 1;
        ServerState.CustomMap saved = _state.customMaps.Find(m => m.ownerID == connection.player.id && m.slot == request.idx);
        if (saved != null)
        {
            room.customSize = saved.size;
            foreach (TItemTile tile in saved.tiles)
            {
                room.itemTiles[tile.x + "," + tile.y] = tile;
            }
        }
        SendFieldToRoom(room);
    }

    private void HandleIncreaseCustomMapSize(Connection connection, IncreaseCustomMapSize request)
    {
        ServerState.Room room = MasterRoom(connection);
        if (!IsMakerRoom(room))
        {
            return;
        }
        int size = room.customSize + (request.increase ? 1 : -1);
        if (size < 1 || size > MAX_CUSTOM_MAP_SIZE)
        {
            Refuse(connection, "The map cannot be made any " + (request.increase ? "larger." : "smaller."));
            return;
        }
        room.customSize = size;
        SendFieldToRoom(room);
    }

    // A tile of ItemTiles.xml put by the master, or by anyone once the master lets them decorate; everyone in the room gets it.
    // A tile below 0 is none (Terrain2D.PutItemTile): the tile at that place is cleared.
    private void HandlePutItemTile(Connection connection, PutItemTile request)
    {
        ServerState.Room room = RoomOf(connection);
        if (!IsMakerRoom(room) && !IsDrawingRoom(room))
        {
            return;
        }
        if (room.masterID != connection.player.id && !room.decoratable)
        {
            Refuse(connection, "The room master has not let others decorate.");
        }
        else if ((request.tileID >= 0 && !ItemTileIDs().Contains(request.tileID)) || request.x < 0 || request.y < 0)
        {
            Refuse(connection, "That tile cannot be put there.");
        }
        else
        {
            TItemTile tile = new TItemTile();
            tile.tileID = request.tileID;
            tile.x = request.x;
            tile.y = request.y;
            if (tile.tileID < 0)
            {
                room.itemTiles.Remove(tile.x + "," + tile.y);
            }
            else
            {
                room.itemTiles[tile.x + "," + tile.y] = tile;
            }
            PutItemTile put = new PutItemTile();
            put.tileID = request.tileID;
            put.x = request.x;
            put.y = request.y;
            put.scaleX = put.scaleY = -1;
            SendToRoom(room, Packet.Type.PUT_ITEM_TILE, put, -1);
        }
    }

    // DRAWING_MODE_REQUEST type 1 (Panel_Drawing's toggle and Constants.Drawing.SUBMIT_DRAWING share it): without a
    // text the master lets the others decorate or not (custom event 73 to everyone); with one the drawing is submitted.
    private void HandleDrawingModeRequest(Connection connection, DrawingModeRequest request)
    {
        ServerState.Room room = RoomOf(connection);
        if (!IsDrawingRoom(room) || request.type != (int)Constants.Drawing.SUBMIT_DRAWING)
        {
            return;
        }
        if (string.IsNullOrEmpty(request.value))
        {
            if (room.masterID != connection.player.id)
            {
                Refuse(connection, "Only the room master can do that.");
                return;
            }
            room.decoratable = !room.decoratable;
            FireCustomEvent decoratable = new FireCustomEvent();
            decoratable.type = CUSTOM_EVENT_DECORATABLE;
            decoratable.@params.Add(room.decoratable ? 1 : 0);
            SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, decoratable, -1);
        }
        else if (request.value.Trim().Length == 0 || request.value.Length > MAX_DRAWING_DESC)
        {
            Refuse(connection, "A drawing needs a description of up to " + MAX_DRAWING_DESC + " characters.");
        }
        else
        {
            ServerState.Drawing drawing = new ServerState.Drawing();
            drawing.playerID = connection.player.id;
            drawing.desc = request.value;
            drawing.tiles.AddRange(room.itemTiles.Values);
            drawing.at = DateTime.UtcNow;
            _state.drawings.Add(drawing);
            Console.WriteLine("DRAWING submitted by " + connection.player.name + ": " + drawing.tiles.Count + " tiles");
        }
    }

    // START_GAME by the master: in the map maker the map is saved with its name in the master's slot and played as a
    // custom room (mode 13); in a drawing room the drawing game starts. In a booth it is the player's turn.
    private bool HandlePlazaStartGame(Connection connection, StartGame request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room != null && Constants.Mode.IsBoothMode(room.mode))
        {
            StartBoothTurn(connection, room);
            return true;
        }
        if (!IsMakerRoom(room) && !IsDrawingRoom(room))
        {
            return false;
        }
        room = MasterRoom(connection);
        if (room == null || room.state != 0)
        {
            return true;
        }
        if (IsMakerRoom(room))
        {
            string name = (request.fieldName ?? string.Empty).Trim();
            if (name.Length == 0)
            {
                Refuse(connection, "Please enter a map name.");
                return true;
            }
            ServerState.CustomMap map = new ServerState.CustomMap();
            map.ownerID = connection.player.id;
            map.slot = room.customSlot;
            map.name = name;
            map.size = room.customSize;
            map.tiles.AddRange(room.itemTiles.Values);
            _state.customMaps.RemoveAll(m => m.ownerID == map.ownerID && m.slot == map.slot);
            _state.customMaps.Add(map);
            Console.WriteLine("CUSTOM MAP " + name + " saved by " + connection.player.name + ": " + map.tiles.Count + " tiles");
            room.mode = Constants.MODE_CUSTOM_HIDE;
            room.name = name;
            PlayCustomMap(room);
            return true;
        }
        room.state = Room.State.Game;
        SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), -1);
        SendFieldToRoom(room);          // the game's field: the drawing as it is
        // The couples of the started game (TRoom.couplePairs, none here): the game redraws its panels with it.
        foreach (long id in room.players)
        {
            Connection player = FindGameConnection(id);
            if (player != null)
            {
                player.Send(new Packet { type = Packet.Type.UPDATE_COUPLE_LIST });
            }
        }
        return true;
    }

    // The saved map is played as the plain round (PacketHandlers.Round.cs) on the tent's field with the map's tiles: state 2
    // with the field, the roles, the catches or the time up, the result; then back to the map maker (BackToMapMaker).
    private void PlayCustomMap(ServerState.Room room)
    {
        ServerState.Round round = NewRound(room, TENT_FIELD);
        round.mapName = room.name;
        foreach (TItemTile tile in room.itemTiles.Values)
        {
            round.tiles[TileKey(tile.x, tile.y)] = tile.tileID;
        }
        _state.rounds[room.id] = round;
        foreach (long id in room.players)
        {
            AddRoundPlayer(round, id, 1);
        }
        SetRoundState(room, round, Room.State.start);
        foreach (long id in Members(room))
        {
            Welcome(room, round, id);
        }
    }

    // The custom map's result closed: the room is the map maker again, on its field with the map as it was made.
    private void BackToMapMaker(ServerState.Room room)
    {
        _state.rounds.Remove(room.id);
        room.mode = MAP_MAKER_MODE;
        room.state = Room.STATE_BEFORE_START;
        SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), -1);
        SendFieldToRoom(room);
    }

    // END_GAME by the master of a drawing game: back to waiting.
    private bool HandlePlazaEndGame(Connection connection)
    {
        ServerState.Room room = RoomOf(connection);
        if (!IsDrawingRoom(room))
        {
            return false;
        }
        room = MasterRoom(connection);
        if (room != null && room.state != 0)
        {
            room.state = 0;
            SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), -1);
        }
        return true;
    }

    private HashSet<int> ItemTileIDs()
    {
        if (_itemTileIDs == null)
        {
            _itemTileIDs = new HashSet<int>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Data/ItemTiles").text);
            foreach (XmlElement tile in doc.SelectNodes("//ItemTile"))
            {
                _itemTileIDs.Add(int.Parse(tile.GetAttribute("ID")));
            }
        }
        return _itemTileIDs;
    }

    #endregion

    #region Fields

    // The plaza's rooms (the plaza, its tents and booths) and the map maker's stand on the fields sent here, not the round's.
    private bool OnPlazaField(ServerState.Room room)
    {
        return room.mode == (int)Constants.ModeID.PLAZA || room.parentID != -1 || IsMakerRoom(room) || room.mode == Constants.MODE_CUSTOM_HIDE;
    }

    // A move on a field of the plaza's rooms (no round there): shown to the others in the room.
    private bool RelayPlazaMove(Connection connection, Packet packet)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null || !OnPlazaField(room) || _state.rounds.ContainsKey(room.id) || packet.move == null)
        {
            return false;
        }
        if (Utility.ParseMovePacket(true, packet.move).id == connection.player.id)      // the unit id leads either form
        {
            MultiUnitMove moves = new MultiUnitMove();
            moves.moves.Add(packet.move);
            SendToRoom(room, Packet.Type.MULTI_UNIT_MOVE, moves, connection.player.id);
        }
        return true;
    }

    private void SendFieldToRoom(ServerState.Room room)
    {
        List<long> ids = new List<long>(room.players);
        ids.AddRange(room.observers);
        foreach (long id in ids)
        {
            Connection connection = FindGameConnection(id);
            if (connection != null && connection.roomID == room.id)
            {
                SendField(connection, room);
            }
        }
    }

    // The room's field (the plaza's or the tent's map of Maps.xml) with its item tiles, the player and the others.
    private void SendField(Connection connection, ServerState.Room room)
    {
        int dataID = room.mode == (int)Constants.ModeID.PLAZA ? PLAZA_FIELD : BoothField(room);
        WelcomeField welcome = new WelcomeField();
        welcome.field = new TField();
        welcome.field.id = (int)room.id;
        welcome.field.dataID = dataID;
        welcome.field.name = room.mode == Constants.MODE_CUSTOM_HIDE ? room.name : MapName(dataID);
        welcome.field.itemTileBytes = TileBytes(room.itemTiles.Values);
        welcome.level = IsMakerRoom(room) ? room.customSize : -1;
        welcome.me = PlacedUnit(connection.player, room);
        foreach (long id in room.players)
        {
            if (id != connection.player.id)
            {
                welcome.units.Add(PlacedUnit(_state.players[id], room));
            }
        }
        BoothFieldUnits(room, welcome);     // a booth's own units (PacketHandlers.Booth.cs)
        connection.Send(Packet.Type.WELCOME_FIELD, welcome);
    }

    // The player's unit, placed by its turn of entry along the top of the field, walking at its unit's speed (Units.xml).
    private TUnit PlacedUnit(ServerState.PlayerData player, ServerState.Room room)
    {
        TUnit unit = ToTUnit(player);
        XmlNode row = GameTable("Data/Units").SelectSingleNode("//Unit[@ID='" + unit.@base.dataID + "']");
        unit.moveSpeed = unit.maxSpeed = int.Parse(row.SelectSingleNode("MoveSpeed").InnerText);
        int index = Math.Max(0, room.players.IndexOf(player.id));
        unit.position.Add(64 + (index % 8) * 48);
        unit.position.Add(64 + (index / 8) * 48);
        unit.direction.Add(0);
        unit.direction.Add(1);
        PetAndRide(unit, player, true);     // the round's (PacketHandlers.Round.cs): the summoned pet and the loaded ride
        return unit;
    }

    // Item tiles as the game reads TField.itemTileBytes: x, y (int16) and the tile id (int32), big-endian.
    private static byte[] TileBytes(IEnumerable<TItemTile> tiles)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        foreach (TItemTile tile in tiles)
        {
            writer.Write(IPAddress.HostToNetworkOrder((short)tile.x));
            writer.Write(IPAddress.HostToNetworkOrder((short)tile.y));
            writer.Write(IPAddress.HostToNetworkOrder(tile.tileID));
        }
        return stream.ToArray();
    }

    private static string MapName(int dataID)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Data/Maps").text);
        XmlNode name = doc.SelectSingleNode("//Map[@ID='" + dataID + "']/Name");
        return name == null ? string.Empty : name.InnerText;
    }

    #endregion
}
