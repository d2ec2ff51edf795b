// Game server stand-in (the game's server is not rebuilt): the round: field, units, moves, skills, catches and results.
// A room in Scene_Game stands on a field: the waiting field (Maps.xml's first map of 100 ~ 199) while it waits, the
// round's field while it plays. The plain round (the rules of mode 1, the first mode of GameModes.xml with no event of
// its own): START_GAME from the master → state 2 (Room.State.start) with the field of the room's map (WELCOME_FIELD),
// all WELCOME_FIELD_DONE → state 3 (game) with the roles (UNIT_UPDATED: the newest player is the oni on START0),
// moves and skills relayed to the others, the oni's catch turns a human into an oni (UNIT_ATTACKED, UNIT_UPDATED);
// all caught or the time up → state 5 (end), then 6 (result) with each player's game and gameResult, added to the
// player; all CLOSE_POPUP_RESULT (or the result's time up) → state 0 and the waiting field again. A mode's own events go
// beside these in PacketHandlers.Modes.cs; ModeRules below is where a mode's rules differ from the plain round.
using System;
using System.Collections.Generic;
using System.Xml;
using sylefen;

public partial class PacketHandlers
{
    public const int NOT_IN_ROUND = -30;
    public const int ALREADY_REPORTED = -31;

    private const int ONI_UNIT = 107;            // Units.xml: Ao Oni
    private const int HUMAN_UNIT = 200;          // Units.xml: Hiroshi
    private const int CATCH_SKILL = 200;         // MyPlayerUnit.SendAttack: the oni's touch
    private const int MAX_WEAPON_LEVEL = 3;
    private const int DEFAULT_ACTION = 7000;     // ResourceItem.LoadFrom: every skin's first action
    private static readonly TimeSpan READY_TIME = TimeSpan.FromSeconds(1);      // least time in state 2
    private static readonly TimeSpan READY_WAIT = TimeSpan.FromSeconds(10);     // most time waiting for WELCOME_FIELD_DONE
    private static readonly TimeSpan END_TIME = TimeSpan.FromSeconds(1);        // state 5 before the result
    private static readonly TimeSpan RESULT_TIME = TimeSpan.FromSeconds(35);    // Popup_GameResult continues by itself after 30 s
    private const int SONGPYUN_EVENT = 93;       // Scene_Game.HandleFireCustomEvent: Panel_Songpyun.Init(now, added, reward)
    // The songpyun counts Panel_Songpyun shows a reward at and each reward as it names it (an item, else gas) that comes by post.
    private static readonly int[,] SONGPYUN_REWARDS = { { 50, 1071, 0 }, { 100, 0, 5 }, { 150, 1071, 0 }, { 200, 0, 5 }, { 250, 1012, 0 },
        { 300, 1071, 0 }, { 400, 0, 10 }, { 500, 5019, 0 }, { 600, 0, 10 }, { 700, 1071, 0 }, { 800, 1072, 0 } };

    private System.Threading.Timer _roundTimer;
    // The game's tables and map files the round reads, read once when the server starts (the engine is not
    // asked from the server's threads while the game runs).
    private readonly Dictionary<string, XmlDocument> _tables = new Dictionary<string, XmlDocument>();
    private int _nextFieldID = 1;

    partial void RegisterRound()
    {
        Register<StartGame>(Packet.Type.START_GAME, HandleStartGame);
        Register<WelcomeFieldDone>(Packet.Type.WELCOME_FIELD_DONE, HandleWelcomeFieldDone);
        _handlers[Packet.Type.MOVE] = HandleMove;
        Register<ShotSkill>(Packet.Type.SHOT_SKILL, HandleShotSkill);
        Register<StopSkill>(Packet.Type.STOP_SKILL, (c, m) => RelayInRound(c, Packet.Type.STOP_SKILL, m));
        // A buff on the sender's own unit (MovableUnit.CancelBuff sends its BUFF_REMOVED): shown to the others.
        Register<BuffAdded>(Packet.Type.BUFF_ADDED, (c, m) => { m.unitID = c.player != null ? c.player.id : -1; RelayInRound(c, Packet.Type.BUFF_ADDED, m); });
        Register<BuffRemoved>(Packet.Type.BUFF_REMOVED, (c, m) => { m.unitID = c.player != null ? c.player.id : -1; RelayInRound(c, Packet.Type.BUFF_REMOVED, m); });
        Register<SkillAttacked>(Packet.Type.SKILL_ATTACKED, HandleSkillAttacked);
        Register<UnitAttacked>(Packet.Type.UNIT_ATTACKED, HandleUnitAttacked);
        Register<SelfAttacked>(Packet.Type.ON_SELF_ATTACKED, HandleSelfAttacked);
        Register<ClosePopupResult>(Packet.Type.CLOSE_POPUP_RESULT, HandleClosePopupResult);
        Register<VoteCustomMap>(Packet.Type.USER_MAP_VOTE, HandleUserMapVote);
        Register<ReportPlayer>(Packet.Type.REPORT_PLAYER, HandleReportPlayer);
        Register<SpecialActionRequest>(Packet.Type.SPECIAL_ACTION_REQUEST, HandleSpecialActionRequest);
        Register<EventTouched>(Packet.Type.EVENT_TOUCHED, HandleEventTouched);
        Register<RequestItemTileAction>(Packet.Type.REQUEST_ITEMTILE_ACTION, HandleRequestItemTileAction);
        Register<MoveItemtileRequest>(Packet.Type.MOVE_ITEMTILE_REQUEST, HandleMoveItemTile);
        Register<DialogAnswer>(Packet.Type.DialogAnswer, HandleDialogAnswer);
        Register<WeaponUpgrade>(Packet.Type.UPGRADE_REQUEST, HandleUpgradeRequest);
        Register<UseClosetEffect>(Packet.Type.USE_CLOSET_EFFECT, HandleUseClosetEffect);
        foreach (string table in new[] { "Data/Maps", "Data/GameModes", "Data/Skills", "Data/Units", "Data/Dialogs" })
        {
            GameTable(table);
        }
        foreach (XmlNode file in GameTable("Data/Maps").SelectNodes("//Map/File"))
        {
            GameTable(file.InnerText);
        }
        _roundTimer = new System.Threading.Timer(_ => TickRounds(), null, 100, 100);
    }

    #region Start and the field

    private void HandleStartGame(Connection connection, StartGame request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null)
        {
            return;
        }
        if (room.masterID != connection.player.id)
        {
            Refuse(connection, "Only the room master can start the game.");
            return;
        }
        if (room.state != 0)
        {
            Refuse(connection, "The game has started.");
            return;
        }
        if (room.players.Count < 2)
        {
            Refuse(connection, "At least two players are needed to start.");
            return;
        }
        int mapID = room.selectedMap;
        if (!room.modeMaps.Contains(mapID))
        {
            mapID = room.modeMaps[new Random().Next(room.modeMaps.Count)];
        }
        ServerState.Round round = NewRound(room, mapID);
        _state.rounds[room.id] = round;
        foreach (long id in room.players)
        {
            AddRoundPlayer(round, id, 1);
        }
        Console.WriteLine("START_GAME room " + room.id + " map " + mapID);
        SetRoundState(room, round, Room.State.start);
        foreach (long id in Members(room))
        {
            Welcome(room, round, id);
        }
    }

    // A human on the field's next START point (from START{first} on).
    private static void AddRoundPlayer(ServerState.Round round, long id, int first)
    {
        ServerState.RoundPlayer player = new ServerState.RoundPlayer();
        player.id = id;
        player.enemyTag = Constants.EnemyTag.HUMAN;
        player.dataID = HUMAN_UNIT;
        ServerState.RoundObject start = StartPoint(round, first + round.players.Count);
        player.x = start.x;
        player.y = start.y;
        round.players[id] = player;
    }

    // The room's waiting field (state 0): everyone in it a human on the waiting map.
    private ServerState.Round NewWaitingField(ServerState.Room room)
    {
        int mapID = -1;
        foreach (XmlElement map in GameTable("Data/Maps").SelectNodes("//Map"))
        {
            int id = int.Parse(map.GetAttribute("ID"));
            if (id >= 100 && id < 200 && (mapID == -1 || id < mapID))
            {
                mapID = id;
            }
        }
        ServerState.Round field = NewRound(room, mapID);
        foreach (long id in room.players)
        {
            AddRoundPlayer(field, id, 0);
        }
        return field;
    }

    // The round of the map: the map table's row (Maps.xml) and its file (START points, objects, item tiles).
    private ServerState.Round NewRound(ServerState.Room room, int mapID)
    {
        ServerState.Round round = new ServerState.Round();
        round.roomID = room.id;
        round.fieldID = _nextFieldID++;
        round.mapID = mapID;
        XmlElement map = (XmlElement)GameTable("Data/Maps").SelectSingleNode("//Map[@ID='" + mapID + "']");
        round.mapName = map.SelectSingleNode("Name").InnerText;
        XmlNode time = map.SelectSingleNode("Time");
        round.seconds = time != null ? float.Parse(time.InnerText) : ModePlayTime(room.mode);
        XmlElement file = (XmlElement)GameTable(map.SelectSingleNode("File").InnerText).SelectSingleNode("//Map");
        round.smallMap = int.Parse(file.GetAttribute("width")) * Constants.TILE_SIZE <= short.MaxValue
            && int.Parse(file.GetAttribute("height")) * Constants.TILE_SIZE <= short.MaxValue;
        foreach (XmlElement node in file.SelectNodes("Object"))
        {
            ServerState.RoundObject o = new ServerState.RoundObject();
            o.name = node.GetAttribute("name");
            o.x = int.Parse(node.GetAttribute("x"));
            o.y = int.Parse(node.GetAttribute("y"));
            round.objects.Add(o);
            int tileID;
            if (o.name.ToLower().StartsWith("obj_") && int.TryParse(o.name.Substring(4).Replace(".txt", string.Empty), out tileID))
            {
                round.tiles[TileKey(o.x / Constants.TILE_SIZE, o.y / Constants.TILE_SIZE)] = tileID;
            }
        }
        return round;
    }

    // GameModes.xml's PlayTime ("5 min") in seconds.
    private float ModePlayTime(int mode)
    {
        XmlNode playTime = GameTable("Data/GameModes").SelectSingleNode("//GameMode[@ID='" + mode + "']/PlayTime");
        int minutes;
        if (playTime != null && int.TryParse(playTime.InnerText.Split(' ')[0], out minutes))
        {
            return minutes * 60;
        }
        return 300;
    }

    private XmlDocument GameTable(string path)
    {
        XmlDocument doc;
        if (!_tables.TryGetValue(path, out doc))
        {
            doc = new XmlDocument();
            doc.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>(path).text);
            _tables[path] = doc;
        }
        return doc;
    }

    // A map's own file's root (its width and height in tiles), by Maps.xml's File.
    private XmlElement MapFileRoot(int mapID)
    {
        return (XmlElement)GameTable(GameTable("Data/Maps").SelectSingleNode("//Map[@ID='" + mapID + "']/File").InnerText).SelectSingleNode("//Map");
    }

    private static long TileKey(int x, int y)
    {
        return x * 65536L + y;
    }

    // The i-th START point of the field (START0 is the oni's), round and round when there are more players.
    private static ServerState.RoundObject StartPoint(ServerState.Round round, int i)
    {
        List<ServerState.RoundObject> starts = round.objects.FindAll(o => o.name.StartsWith("START"));
        starts.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return starts[i % starts.Count];
    }

    // WELCOME_FIELD: the field (Terrain2D.Load of the map), the player's unit and the others'; an observer watches.
    private void Welcome(ServerState.Room room, ServerState.Round round, long id)
    {
        Connection connection = FindGameConnection(id);
        if (connection == null || _state.players[id].scene != (int)Scene.GAME)
        {
            return;
        }
        round.welcomed.Add(id);
        WelcomeField welcome = new WelcomeField();
        welcome.field = new TField();
        welcome.field.id = round.fieldID;
        welcome.field.name = round.mapName;
        welcome.field.dataID = round.mapID;
        welcome.field.itemTileBytes = TileBytes(room.itemTiles.Values);     // a custom map's (the file's own: Terrain2D.InitMapObjects)
        welcome.level = -1;
        ServerState.RoundPlayer me;
        welcome.observation = !round.players.TryGetValue(id, out me);
        welcome.me = me != null ? RoundUnit(round, me) : ObserverUnit(round, id);
        foreach (ServerState.RoundPlayer other in round.players.Values)
        {
            if (other.id != id)
            {
                welcome.units.Add(RoundUnit(round, other));
            }
        }
        connection.Send(Packet.Type.WELCOME_FIELD, welcome);
    }

    private void HandleWelcomeFieldDone(Connection connection, WelcomeFieldDone request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        if (me != null && request.fieldID == round.fieldID)
        {
            me.fieldDone = true;
            TickRound(FindRoom(round.roomID), round);
        }
    }

    #endregion

    #region Units: moves and skills

    private void HandleMove(Connection connection, Packet packet)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        if (me == null || packet.move == null)
        {
            return;
        }
        TMove move = Utility.ParseMovePacket(round.smallMap, packet.move);
        if (move.id != me.id || (move.fieldID > 0 && move.fieldID != round.fieldID))
        {
            return;
        }
        me.x = move.positionX;
        me.y = move.positionY;
        me.dirX = move.directionX;
        me.dirY = move.directionY;
        me.state = move.state;
        MultiUnitMove moves = new MultiUnitMove();
        moves.moves.Add(packet.move);
        SendToRoom(FindRoom(round.roomID), Packet.Type.MULTI_UNIT_MOVE, moves, me.id);
    }

    // The shot goes to the others (the shooter shows it already); a hit comes as SKILL_ATTACKED.
    private void HandleShotSkill(Connection connection, ShotSkill request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        if (me != null && round.state == Room.State.Game)
        {
            request.unitID = me.id;
            SendToRoom(FindRoom(round.roomID), Packet.Type.SHOT_SKILL, request, me.id);
        }
    }

    private void RelayInRound(Connection connection, Packet.Type type, ProtoBuf.IExtensible message)
    {
        ServerState.Round round = RoundOf(connection);
        if (round != null && Me(round, connection) != null)
        {
            SendToRoom(FindRoom(round.roomID), type, message, connection.player.id);
        }
    }

    #endregion

    #region Catches

    // The sender's skill (or the oni's touch, skill 200) hit these units: the oni catches a human; any other hit
    // is shown to everyone (UNIT_ATTACKED) and catches nobody.
    private void HandleSkillAttacked(Connection connection, SkillAttacked request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer attacker = round == null ? null : Me(round, connection);
        if (attacker == null || round.state != Room.State.Game)
        {
            return;
        }
        foreach (long id in request.unitIDs)
        {
            ServerState.RoundPlayer attacked;
            if (!round.players.TryGetValue(id, out attacked) || attacked.enemyTag == attacker.enemyTag)
            {
                continue;
            }
            Attacked(round, attacker, attacked, request.skillID);
        }
    }

    // The sender was hurt by the field (attackerID -1): shown to the others.
    private void HandleUnitAttacked(Connection connection, UnitAttacked request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        if (me != null && round.state == Room.State.Game)
        {
            request.attackedID = me.id;
            request.attackerID = -1;
            SendToRoom(FindRoom(round.roomID), Packet.Type.UNIT_ATTACKED, request, me.id);
        }
    }

    // The sender says that unit touched it.
    private void HandleSelfAttacked(Connection connection, SelfAttacked request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        ServerState.RoundPlayer attacker;
        if (me != null && round.state == Room.State.Game && round.players.TryGetValue(request.AttackerID, out attacker)
            && attacker.enemyTag != me.enemyTag)
        {
            Attacked(round, attacker, me, request.skillID);
        }
    }

    private void Attacked(ServerState.Round round, ServerState.RoundPlayer attacker, ServerState.RoundPlayer attacked, int skillID)
    {
        ServerState.Room room = FindRoom(round.roomID);
        UnitAttacked hit = new UnitAttacked();
        hit.attackedID = attacked.id;
        hit.attackerID = attacker.id;
        hit.skillID = skillID;
        hit.damage = SkillDamage(skillID);
        SendToRoom(room, Packet.Type.UNIT_ATTACKED, hit, -1);
        if (ModeRules.Catches(room.mode, attacker, attacked))
        {
            Catch(room, round, attacker, attacked);
        }
    }

    private int SkillDamage(int skillID)
    {
        XmlNode damage = GameTable("Data/Skills").SelectSingleNode("//Skill[@ID='" + skillID + "']/Damage");
        return damage != null ? int.Parse(damage.InnerText) : 0;
    }

    // The caught human becomes an oni (infection); all caught ends the round.
    private void Catch(ServerState.Room room, ServerState.Round round, ServerState.RoundPlayer oni, ServerState.RoundPlayer human)
    {
        human.caught = true;
        human.enemyTag = Constants.EnemyTag.ENEMY;
        human.dataID = ONI_UNIT;
        oni.humanKill++;
        Console.WriteLine("Round " + room.id + ": " + oni.id + " caught " + human.id);
        SendUnitUpdated(room, round, human, false);
        if (Humans(round) == 0)
        {
            EndRound(room, round);
        }
    }

    private int Humans(ServerState.Round round)
    {
        int humans = 0;
        foreach (ServerState.RoundPlayer player in round.players.Values)
        {
            if (ModeRules.Prey(FindRoom(round.roomID)?.mode ?? 0, player))
            {
                humans++;
            }
        }
        return humans;
    }

    #endregion

    #region States, the timer and the results

    private void TickRounds()
    {
        lock (_state)
        {
            try
            {
                foreach (ServerState.Channel channel in _state.channels)
                {
                    foreach (ServerState.Room room in channel.rooms)
                    {
                        if (!_state.rounds.ContainsKey(room.id) && room.state == Room.STATE_BEFORE_START && !OnPlazaField(room))
                        {
                            _state.rounds[room.id] = NewWaitingField(room);
                        }
                    }
                }
                foreach (ServerState.Round round in new List<ServerState.Round>(_state.rounds.Values))
                {
                    TickRound(FindRoom(round.roomID), round);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Round timer: " + e);
            }
        }
    }

    private void TickRound(ServerState.Room room, ServerState.Round round)
    {
        if (room == null)
        {
            _state.rounds.Remove(round.roomID);
            return;
        }
        // Who left the room is off the field; who came gets the field (a player in the waiting room, an observer
        // of the round); who comes again gets it again.
        foreach (long id in new List<long>(round.players.Keys))
        {
            if (!room.players.Contains(id))
            {
                round.players.Remove(id);
            }
        }
        round.welcomed.RemoveWhere(id => !Members(room).Contains(id));
        round.inScene.RemoveWhere(id => !Members(room).Contains(id) || _state.players[id].scene != (int)Scene.GAME);
        foreach (long id in room.players)
        {
            if (round.state == Room.STATE_BEFORE_START && !round.players.ContainsKey(id))
            {
                AddRoundPlayer(round, id, 0);
                UnitSpawned spawned = new UnitSpawned();
                spawned.unit = RoundUnit(round, round.players[id]);
                SendToRoom(room, Packet.Type.UNIT_SPAWNED, spawned, id);
            }
        }
        foreach (long id in Members(room))
        {
            // The field comes a tick after the scene did (SCENE_CHANGE), when Scene_Game has begun.
            if (!round.welcomed.Contains(id) && round.state < Room.State.end && !round.inScene.Add(id))
            {
                Welcome(room, round, id);
            }
        }
        TimeSpan inState = DateTime.UtcNow - round.stateAt;
        if (round.state == Room.State.start)
        {
            bool allDone = new List<ServerState.RoundPlayer>(round.players.Values).TrueForAll(p => p.fieldDone);
            if ((allDone && inState >= READY_TIME) || inState >= READY_WAIT)
            {
                BeginPlay(room, round);
            }
        }
        else if (round.state == Room.State.Game)
        {
            if (inState.TotalSeconds >= round.seconds || Humans(round) == 0 || Humans(round) == round.players.Count)
            {
                EndRound(room, round);
            }
        }
        else if (round.state == Room.State.end && inState >= END_TIME)
        {
            // The result's Popup_AddFriend asks GameManager.IsMyFriendPlayer: each player's friend list (Scene_Base reads it)
            // before the result.
            foreach (long id in round.players.Keys)
            {
                Connection connection = FindGameConnection(id);
                if (connection != null)
                {
                    SendFriends(connection);
                }
            }
            SetRoundState(room, round, Room.State.shutdown);
            GiveSongpyun(round);
        }
        else if (round.state == Room.State.shutdown)
        {
            bool allClosed = new List<ServerState.RoundPlayer>(round.players.Values).TrueForAll(p => p.closedResult);
            if ((allClosed || inState >= RESULT_TIME) && room.mode == Constants.MODE_CUSTOM_HIDE)
            {
                BackToMapMaker(room);       // a played custom map (PacketHandlers.Plaza.cs)
            }
            else if (allClosed || inState >= RESULT_TIME)
            {
                _state.rounds[room.id] = NewWaitingField(room);
                room.state = Room.STATE_BEFORE_START;
                SendToRoom(room, Packet.Type.ROOM_UPDATED, RoundTRoom(room), -1);
                foreach (long id in Members(room))
                {
                    Welcome(room, _state.rounds[room.id], id);
                }
            }
        }
    }

    // State 3: the roles: the oni (ModeRules.Oni) is spawned on START0 (UNIT_SPAWNED), the others stay human.
    private void BeginPlay(ServerState.Room room, ServerState.Round round)
    {
        ServerState.RoundPlayer oni = ModeRules.Oni(room, round);
        oni.enemyTag = ModeRules.OniTag(room.mode);
        oni.dataID = ONI_UNIT;
        ServerState.RoundObject start = StartPoint(round, 0);
        oni.x = start.x;
        oni.y = start.y;
        SetRoundState(room, round, Room.State.Game);
        foreach (ServerState.RoundPlayer player in round.players.Values)
        {
            player.enemyTag = player == oni ? oni.enemyTag : ModeRules.PreyTag(room.mode);     // 38 FIND_PET: the pets
            SendUnitUpdated(room, round, player, false);
        }
        UnitSpawned spawned = new UnitSpawned();
        spawned.unit = RoundUnit(round, oni);
        SendToRoom(room, Packet.Type.UNIT_SPAWNED, spawned, -1);
    }

    // State 5, the results added to each player, then (by the timer) state 6.
    private void EndRound(ServerState.Room room, ServerState.Round round)
    {
        if (round.state != Room.State.Game)
        {
            return;
        }
        List<ServerState.RoundPlayer> ranked = new List<ServerState.RoundPlayer>(round.players.Values);
        foreach (ServerState.RoundPlayer player in ranked)
        {
            player.survival = ModeRules.Prey(room.mode, player) ? 1 : 0;
        }
        ranked.Sort((a, b) => a.survival != b.survival ? b.survival - a.survival : b.humanKill - a.humanKill);
        for (int i = 0; i < ranked.Count; i++)
        {
            ServerState.RoundPlayer player = ranked[i];
            player.result = new TPlayerGameResult();
            player.result.rank = i + 1;
            player.result.exp = (int)((10 + 30 * player.survival + 20 * player.humanKill + 10 * player.oniKill) * _state.HotTime(_state.hotTimeEXPRatio));
            player.result.gold = (int)((5 + 20 * player.survival + 10 * player.humanKill + 5 * player.oniKill) * _state.HotTime(_state.hotTimeGoldRatio));
            player.result.unit = RoundUnit(round, player);
            ServerState.PlayerData data = _state.players[player.id];
            data.exp += player.result.exp;
            while (data.exp >= ServerState.ExpForLevel(data.level + 1))
            {
                data.level++;
            }
            data.gameMoney += player.result.gold;
            data.oniKill += player.oniKill;
            data.humanKill += player.humanKill;
            data.survival += player.survival;
            data.roundsPlayed++;
        }
        CountChallenges(round);     // the challenges (PacketHandlers.Social.cs)
        Console.WriteLine("Round " + room.id + " ended: " + Humans(round) + " human(s) left");
        SetRoundState(room, round, Room.State.end);
    }

    // The Chuseok event, while it runs: each player's result brings songpyun (10, 10 more for surviving, 5 a catch); a
    // reward count reached sends its reward by post; custom event 93 tells the player (Panel_Songpyun).
    private void GiveSongpyun(ServerState.Round round)
    {
        if (!_state.songpyunEvent)
        {
            return;
        }
        foreach (ServerState.RoundPlayer player in round.players.Values)
        {
            ServerState.PlayerData data = _state.players[player.id];
            int added = 10 + 10 * player.survival + 5 * player.humanKill;
            int reward = 0;
            for (int i = 0; i < SONGPYUN_REWARDS.GetLength(0); i++)
            {
                if (data.songpyun < SONGPYUN_REWARDS[i, 0] && data.songpyun + added >= SONGPYUN_REWARDS[i, 0])
                {
                    int itemID = SONGPYUN_REWARDS[i, 1];
                    _state.AddPost(data, (int)PostBoxCellType.NORMAL, "Songpyun reward: " + SONGPYUN_REWARDS[i, 0] + " songpyun.", 0,
                        itemID, itemID > 0 ? 1 : 0).cash = SONGPYUN_REWARDS[i, 2];
                    reward++;
                }
            }
            data.songpyun += added;
            Connection connection = FindGameConnection(player.id);
            if (connection != null)
            {
                FireCustomEvent songpyun = new FireCustomEvent();
                songpyun.type = SONGPYUN_EVENT;
                songpyun.@params.Add(data.songpyun);
                songpyun.@params.Add(added);
                songpyun.@params.Add(reward);
                connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, songpyun);
            }
        }
    }

    private void SetRoundState(ServerState.Room room, ServerState.Round round, int state)
    {
        round.state = state;
        round.stateAt = DateTime.UtcNow;
        if (state == Room.State.Game)
        {
            round.playedFrom = round.stateAt;
        }
        room.state = state;
        SendToRoom(room, Packet.Type.ROOM_UPDATED, RoundTRoom(room), -1);
    }

    private void HandleClosePopupResult(Connection connection, ClosePopupResult request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        if (me != null && round.state == Room.State.shutdown)
        {
            me.closedResult = true;
            TickRound(FindRoom(round.roomID), round);
        }
    }

    // A user-made map's room: each player but its maker votes once on the map at the result.
    private void HandleUserMapVote(Connection connection, VoteCustomMap request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.Room room = RoundOf(connection) == null ? null : FindRoom(round.roomID);
        if (room == null || round.state != Room.State.shutdown || room.mode != Room.Mode.USER_MAP || room.creatorID == connection.player.id)
        {
            Refuse(connection, "There is no map to vote on.");
        }
        else if (round.mapVotes.ContainsKey(connection.player.id))
        {
            Refuse(connection, "You have already voted.");
        }
        else
        {
            round.mapVotes[connection.player.id] = request.value;
        }
    }

    #endregion

    #region Room actions during play

    private void HandleReportPlayer(Connection connection, ReportPlayer request)
    {
        ServerState.Room room = RoomOf(connection);
        ServerState.Round round = RoundOf(connection);
        ReportPlayerResult result = new ReportPlayerResult();
        long key = connection.player.id * 1000000L + request.playerID;
        if (room == null || request.playerID == connection.player.id || !room.players.Contains(request.playerID))
        {
            result.status = NOT_IN_ROUND;
            result.message = "That player is not in this room.";
        }
        else if (round != null && round.reported.Contains(key))
        {
            result.status = ALREADY_REPORTED;
            result.message = "You have already reported that player.";
        }
        else
        {
            if (round != null)
            {
                round.reported.Add(key);
            }
            _state.reports.Add(string.Format("player {0} reported player {1} in room {2}, reason {3}",
                connection.player.id, request.playerID, room.id, request.reason));
            result.status = SUCCESS;
        }
        connection.Send(Packet.Type.REPORT_PLAYER_RESULT, result);
    }

    // An emote of the player's own action item (or the default action every skin has), shown to everyone in the room.
    private void HandleSpecialActionRequest(Connection connection, SpecialActionRequest request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null)
        {
            return;
        }
        if (request.actionItemID != DEFAULT_ACTION && !connection.player.items.Exists(i => i.dataID == request.actionItemID && i.count > 0))
        {
            Refuse(connection, "You do not have that action.");
            return;
        }
        SpecialAction action = new SpecialAction();
        action.unitID = connection.player.id;
        action.actionItemID = request.actionItemID;
        SendToRoom(room, Packet.Type.SPECIAL_ACTION, action, -1);
    }

    // A touched map object of the field: an item tile (shown to the others), an NPC's dialog, the upgrade NPC.
    private void HandleEventTouched(Connection connection, EventTouched request)
    {
        ServerState.Round round = RoundOf(connection);
        if (round == null || Me(round, connection) == null || (request.fieldID > 0 && request.fieldID != round.fieldID))
        {
            return;
        }
        ServerState.Room room = FindRoom(round.roomID);
        string name = request.name ?? string.Empty;
        int x = request.position.Count >= 2 ? (int)request.position[0] : -1;
        int y = request.position.Count >= 2 ? (int)request.position[1] : -1;
        if (name.StartsWith("ITEMTILE_"))
        {
            int tileID;
            if (round.tiles.TryGetValue(TileKey(x / Constants.TILE_SIZE, y / Constants.TILE_SIZE), out tileID) && "ITEMTILE_" + tileID == name)
            {
                SendToRoom(room, Packet.Type.EVENT_TOUCHED, request, connection.player.id);
            }
            return;
        }
        ServerState.RoundObject touched = round.objects.Find(o => o.name == name && o.x == x && o.y == y);
        if (touched == null)
        {
            return;
        }
        Dialog dialog = new Dialog();
        if (name == "UPGRADE")
        {
            dialog.type = 3;
            dialog.content = "upgrade";
        }
        else if (name.StartsWith("DIALOG_"))
        {
            XmlNode row = GameTable("Data/Dialogs").SelectSingleNode("//Dialog[@ID='" + name.Substring("DIALOG_".Length) + "']");
            if (row == null)
            {
                return;
            }
            dialog.targetID = long.Parse(name.Substring("DIALOG_".Length));
            dialog.name = row.SelectSingleNode("Name").InnerText;
            dialog.image = row.SelectSingleNode("Image") != null ? row.SelectSingleNode("Image").InnerText : null;
            dialog.content = row.SelectSingleNode("Content").InnerText;
            foreach (XmlNode selection in row.SelectNodes("Selection"))
            {
                dialog.selections.Add(selection.InnerText);
            }
            dialog.type = dialog.selections.Count > 0 ? 2 : 1;
        }
        else
        {
            SendToRoom(room, Packet.Type.EVENT_TOUCHED, request, connection.player.id);
            return;
        }
        connection.Send(Packet.Type.DIALOG, dialog);
    }

    // The answer to an NPC's dialog: its selection's action (Dialogs.xml); the dialog closes.
    private void HandleDialogAnswer(Connection connection, DialogAnswer request)
    {
        ServerState.Round round = RoundOf(connection);
        XmlNodeList selections = GameTable("Data/Dialogs").SelectNodes("//Dialog[@ID='" + request.targetID + "']/Selection");
        if (round == null || Me(round, connection) == null || request.selection < 0 || request.selection >= selections.Count)
        {
            return;
        }
        string action = ((XmlElement)selections[request.selection]).GetAttribute("Action");
        Me(round, connection).dialogAction = action;
        Console.WriteLine("Dialog " + request.targetID + ": " + connection.player.name + " chose " + action);
        Packet hide = new Packet();
        hide.type = Packet.Type.HIDE_DIALOG;
        connection.Send(hide);
        if (action == "ExitGame")
        {
            LeaveRoom(connection.player);
        }
    }

    // An activated item tile of the field: its switch (EVENT_TRIGGER) for everyone.
    private void HandleRequestItemTileAction(Connection connection, RequestItemTileAction request)
    {
        ServerState.Round round = RoundOf(connection);
        int tileID;
        if (round == null || Me(round, connection) == null || request.position.Count < 2
            || !round.tiles.TryGetValue(TileKey((int)request.position[0] / Constants.TILE_SIZE, (int)request.position[1] / Constants.TILE_SIZE), out tileID)
            || "ITEMTILE_" + tileID != request.name)
        {
            return;
        }
        EventTrigger trigger = new EventTrigger();
        trigger.tileIDs.Add(tileID);
        SendToRoom(FindRoom(round.roomID), Packet.Type.EVENT_TRIGGER, trigger, -1);
    }

    // A pushed item tile moves one tile on; the others get the field's tiles again.
    private void HandleMoveItemTile(Connection connection, MoveItemtileRequest request)
    {
        ServerState.Round round = RoundOf(connection);
        if (round == null || Me(round, connection) == null || request.position.Count < 2 || request.direction.Count < 2)
        {
            return;
        }
        int x = (int)request.position[0] / Constants.TILE_SIZE;
        int y = (int)request.position[1] / Constants.TILE_SIZE;
        int toX = x + Math.Sign((int)Math.Round(request.direction[0]));
        int toY = y + Math.Sign((int)Math.Round(request.direction[1]));
        int tileID;
        if (!round.tiles.TryGetValue(TileKey(x, y), out tileID) || round.tiles.ContainsKey(TileKey(toX, toY)))
        {
            return;
        }
        round.tiles.Remove(TileKey(x, y));
        round.tiles[TileKey(toX, toY)] = tileID;
        ServerState.Room room = FindRoom(round.roomID);
        ClearItemTiles clear = new ClearItemTiles();
        SendToRoom(room, Packet.Type.CLEAR_ITEM_TILES, clear, connection.player.id);
        PutMultiItemTiles tiles = new PutMultiItemTiles();
        foreach (KeyValuePair<long, int> tile in round.tiles)
        {
            TItemTile t = new TItemTile();
            t.x = (int)(tile.Key / 65536);
            t.y = (int)(tile.Key % 65536);
            t.tileID = tile.Value;
            tiles.itemTiles.Add(t);
        }
        SendToRoom(room, Packet.Type.PUT_MULTI_ITEM_TILE, tiles, connection.player.id);
    }

    // The upgrade NPC: the weapon one level up for this round (WEAPON_UPGRADE_RESULT: the new level, -1 at the top).
    private void HandleUpgradeRequest(Connection connection, WeaponUpgrade request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        if (me == null)
        {
            return;
        }
        WeaponUpgradeResult result = new WeaponUpgradeResult();
        if (me.weaponLevel >= MAX_WEAPON_LEVEL)
        {
            result.result = -1;
        }
        else
        {
            result.result = ++me.weaponLevel;
        }
        connection.Send(Packet.Type.WEAPON_UPGRADE_RESULT, result);
    }

    // The closet effect on the player's unit (TUnit.duringCloset), shown to everyone.
    private void HandleUseClosetEffect(Connection connection, UseClosetEffect request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        if (me != null)
        {
            me.duringCloset = request.Set != 0;
            SendUnitUpdated(FindRoom(round.roomID), round, me, false);
        }
    }

    #endregion

    #region Helpers

    private ServerState.Round RoundOf(Connection connection)
    {
        ServerState.Room room = RoomOf(connection);
        ServerState.Round round;
        return room != null && _state.rounds.TryGetValue(room.id, out round) ? round : null;
    }

    private static ServerState.RoundPlayer Me(ServerState.Round round, Connection connection)
    {
        ServerState.RoundPlayer me;
        return round.players.TryGetValue(connection.player.id, out me) ? me : null;
    }

    private static List<long> Members(ServerState.Room room)
    {
        List<long> ids = new List<long>(room.players);
        ids.AddRange(room.observers);
        return ids;
    }

    private void SendUnitUpdated(ServerState.Room room, ServerState.Round round, ServerState.RoundPlayer player, bool fixPosition)
    {
        UnitUpdated updated = new UnitUpdated();
        updated.unit = RoundUnit(round, player);
        updated.fixPosition = fixPosition;
        SendToRoom(room, Packet.Type.UNIT_UPDATED, updated, -1);
    }

    // The player's unit in the round: the role's unit of Units.xml where the player is.
    private TUnit RoundUnit(ServerState.Round round, ServerState.RoundPlayer player)
    {
        ServerState.PlayerData data = _state.players[player.id];
        TUnit unit = new TUnit();
        unit.id = player.id;
        unit.playerID = player.id;
        unit.type = (int)UnitType.PLAYER;
        unit.name = data.name;
        unit.level = data.level;
        unit.enemyTag = player.enemyTag;
        unit.state = player.state;
        unit.fieldID = round.fieldID;
        unit.duringCloset = player.duringCloset ? 1 : 0;
        unit.position.Add(player.x);
        unit.position.Add(player.y);
        unit.direction.Add(player.dirX);
        unit.direction.Add(player.dirY);
        unit.@base = new TUnitBase();
        unit.@base.dataID = player.dataID;
        XmlNode row = GameTable("Data/Units").SelectSingleNode("//Unit[@ID='" + player.dataID + "']");
        unit.hp = unit.maxHP = int.Parse(row.SelectSingleNode("HP").InnerText);
        unit.moveSpeed = unit.maxSpeed = int.Parse(row.SelectSingleNode("MoveSpeed").InnerText);
        PetAndRide(unit, data, round.state == Room.STATE_BEFORE_START);
        return unit;
    }

    // The summoned pet follows the player; the loaded ride carries the player (out of a round's play).
    private static void PetAndRide(TUnit unit, ServerState.PlayerData data, bool onRide)
    {
        TPet pet = data.pets.Find(p => p.state == TPet.TState.SUMMONED);
        if (pet != null)
        {
            unit.pet = new TPet { unitID = pet.unitID, name = pet.name, nameColor = pet.nameColor, state = pet.state, master = data.id, closenessLevel = pet.closenessLevel };
        }
        TRide ride = data.rides.Find(r => r.state == TRide.TState.SUMMONED);
        if (ride != null && onRide)
        {
            unit.ride = new TRide { unitID = ride.unitID, masterID = data.id, state = ride.state };
        }
    }

    // The player's pet or ride changed (PacketHandlers.Shop.cs): the room (a round's field or the plaza's) sees the unit again.
    private void RoundUnitChanged(Connection connection)
    {
        ServerState.Room room = RoomOf(connection);
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        if (me != null)
        {
            SendUnitUpdated(room, round, me, false);
        }
        else if (room != null && OnPlazaField(room))
        {
            UnitUpdated updated = new UnitUpdated();
            updated.unit = PlacedUnit(connection.player, room);
            SendToRoom(room, Packet.Type.UNIT_UPDATED, updated, -1);
        }
    }

    // A unit that no player plays (a mode's switch, statue, pet or cheerleader) on a field at (x, y), facing down.
    private static TUnit FieldUnit(long id, UnitType type, int fieldID, int dataID, string name, int x, int y, int hp)
    {
        TUnit unit = new TUnit();
        unit.id = id;
        unit.playerID = -1;
        unit.type = (int)type;
        unit.name = name;
        unit.fieldID = fieldID;
        unit.hp = unit.maxHP = hp;
        unit.position.Add(x);
        unit.position.Add(y);
        unit.direction.Add(0);
        unit.direction.Add(1);
        unit.@base = new TUnitBase();
        unit.@base.dataID = dataID;
        return unit;
    }

    private TUnit ObserverUnit(ServerState.Round round, long id)
    {
        ServerState.RoundPlayer watcher = new ServerState.RoundPlayer();
        watcher.id = id;
        watcher.dataID = HUMAN_UNIT;
        watcher.enemyTag = Constants.EnemyTag.HUMAN;
        ServerState.RoundObject start = StartPoint(round, 1);
        watcher.x = start.x;
        watcher.y = start.y;
        return RoundUnit(round, watcher);
    }

    // The room (ToTRoom) with each player's part in the round: TPlayer.game and, at the result, gameResult.
    private TRoom RoundTRoom(ServerState.Room room)
    {
        TRoom troom = ToTRoom(room);
        ServerState.Round round;
        if (!_state.rounds.TryGetValue(room.id, out round) || round.state == Room.STATE_BEFORE_START)
        {
            return troom;
        }
        troom.selectedMap = round.mapID;
        foreach (TPlayer tplayer in troom.players)
        {
            ServerState.RoundPlayer player;
            if (tplayer.game == null || !round.players.TryGetValue(tplayer.id, out player))
            {
                continue;
            }
            tplayer.game.role = player.enemyTag;
            tplayer.game.dead = player.caught;
            tplayer.game.oniKill = player.oniKill;
            tplayer.game.humanKill = player.humanKill;
            tplayer.game.survival = player.survival;
            tplayer.gameResult = player.result;
        }
        ModeTRoom(room, round, troom);
        return troom;
    }

    // Where a mode's rules differ from the plain round (mode 1): the game-mode issue adds its modes here.
    private static class ModeRules
    {
        // The oni: the room's newest player in the round.
        public static ServerState.RoundPlayer Oni(ServerState.Room room, ServerState.Round round)
        {
            return round.players[room.players.FindLast(id => round.players.ContainsKey(id))];
        }

        // The oni's enemy tag: 38 FIND_PET's seeker is the pets' master (Mode38Manager_FIND_PET: enemyTag 0 the master,
        // 1 the pets).
        public static int OniTag(int mode)
        {
            return mode == (int)Constants.ModeID.FIND_PET ? 0 : Constants.EnemyTag.ENEMY;
        }

        // The others' tag, the oni's prey: the humans; 38 FIND_PET: the master's pets (1).
        public static int PreyTag(int mode)
        {
            return mode == (int)Constants.ModeID.FIND_PET ? 1 : Constants.EnemyTag.HUMAN;
        }

        // Not caught yet (a human caught becomes an oni; a pet found keeps its tag).
        public static bool Prey(int mode, ServerState.RoundPlayer player)
        {
            return player.enemyTag == PreyTag(mode) && !player.caught;
        }

        // The plain round: the oni's touch or skill catches a human; a human's skill on the oni catches nobody.
        // 34 CA_BOMBERMAN: only a human in a bomb's stun (Mode34Manager_CA_BOMBERMAN.IsTouchable) is caught; the hit on
        // one who is not stunned is the bomb (PacketHandlers.Modes.cs).
        public static bool Catches(int mode, ServerState.RoundPlayer attacker, ServerState.RoundPlayer attacked)
        {
            if (mode == (int)Constants.ModeID.CA_BOMBERMAN && (!Stunned(attacked) || Stunned(attacker)))
            {
                return false;
            }
            return attacker.enemyTag == OniTag(mode) && Prey(mode, attacked);
        }

        public static bool Stunned(ServerState.RoundPlayer player)
        {
            return (player.state & (int)UnitState.CA_STUN) != 0;
        }
    }

    #endregion
}
