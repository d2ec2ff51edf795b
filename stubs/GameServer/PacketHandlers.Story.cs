// Game server stand-in (the game's server is not rebuilt): 39 SINGLE_STORY, the single story, one player in a room of
// its own. The lobby's single-story cell (JOIN_ROOM -3, the default room GET_ROOMS lists) makes the room; its waiting
// field is the plain round's. The server answers what Mode39Manager_SINGLE_STORY and its panels wait for, from the room
// and the player: the episode's state (SEND_SS_EVENT_TRIGGER_RESULT) and best records, the episode chosen
// (SET_GAME_SETTING), START_GAME{isSingleStart} (a new game, or the save left from the menu), the field of the episode's
// map (its level: the save's checkpoint), the map's intro (custom event 60), trophies (63) and saves at a CHECKPOINT_N
// (64), the death (66: the retry/quit panel), GIVE_ASK (0 retry, 1 quit, 2 after an ad) asked back (ASK_QUESTION) and
// done on ANSWER_QUESTION (charms or gas taken), back to waiting (65), the EXIT (the result and the best record). The
// rest of a story room's packets go to the handlers before.
using System;
using System.Collections.Generic;
using System.Xml;
using sylefen;

public partial class PacketHandlers
{
    // Custom events (Scene_Game.HandleFireCustomEvent)
    private const int EVENT_STORY_ANIMATION = 60;       // {animation}: play it (the meal battle's win, the map's intro)
    private const int EVENT_STORY_TROPHY = 63;
    private const int EVENT_STORY_SAVED = 64;
    private const int EVENT_STORY_TO_WAITING = 65;      // SinglePanelObject.OnClickGoToWaitingRoom
    private const int EVENT_STORY_PANEL = 66;           // {isLobby, Panel_SingleGamePanel.PanelType}
    private const int ASK_RETRY = 0;
    private const int ASK_QUIT = 1;
    private const int ASK_AD = 2;
    private const int SINGLE_STORY_RANKING = 10000;   // ranking_v5.php's single story idx: 10000 + episode

    private System.Threading.Timer _storyTimer;

    partial void RegisterStory()
    {
        GameTable("Data/Items");
        First(Packet.Type.JOIN_ROOM, (c, p) => HandleStoryJoin(c, Utility.GetExtensible<JoinRoom>(p)));
        First(Packet.Type.START_GAME, (c, p) => HandleStoryStart(c, Utility.GetExtensible<StartGame>(p)));
        First(Packet.Type.WELCOME_FIELD_DONE, (c, p) => HandleStoryFieldDone(c, Utility.GetExtensible<WelcomeFieldDone>(p)));
        First(Packet.Type.FIRE_CUSTOM_EVENT, (c, p) => HandleStoryCustomEvent(c, Utility.GetExtensible<FireCustomEvent>(p)));
        First(Packet.Type.EVENT_TOUCHED, (c, p) => HandleStoryTouched(c, Utility.GetExtensible<EventTouched>(p)));
        First(Packet.Type.ON_SELF_ATTACKED, (c, p) => HandleStoryDeath(c));
        First(Packet.Type.CLOSE_POPUP_RESULT, (c, p) => HandleStoryResultClosed(c));
        Register<GiveAsk>(Packet.Type.GIVE_ASK, HandleGiveAsk);
        Register<AnswerQuestion>(Packet.Type.ANSWER_QUESTION, HandleAnswerQuestion);
        // After the rooms' own answer: the story room's records and state to who enters it, the episode chosen.
        Action<Connection, Packet> loginGame = _handlers[Packet.Type.LOGIN_GAME];
        _handlers[Packet.Type.LOGIN_GAME] = (c, p) =>
        {
            loginGame(c, p);
            ServerState.Room room = RoomOf(c);
            if (room != null && c.game && c.roomID == room.id && room.mode == Room.Mode.SINGLE_STORY)
            {
                SendStoryRecords(c, room);
                SendStoryInfo(c, room);
            }
        };
        Action<Connection, Packet> setting = _handlers[Packet.Type.SET_GAME_SETTING];
        _handlers[Packet.Type.SET_GAME_SETTING] = (c, p) =>
        {
            setting(c, p);
            ServerState.Room room = RoomOf(c);
            if (room != null && room.mode == Room.Mode.SINGLE_STORY)
            {
                SendStoryInfo(c, room);
            }
        };
        _storyTimer = new System.Threading.Timer(_ => TickStories(), null, 100, 100);
    }

    // GET_ROOMS (PacketHandlers.cs): a game channel lists the single story's default room (the lobby's cell).
    partial void AddDefaultRooms(ServerState.Channel channel, GetRoomsResult result)
    {
        if (channel.type == 0 && StoryMaps().Count > 0)
        {
            TRoomStub stub = new TRoomStub();
            stub.id = Constants.RoomJoinID.SINGLE_STORY;
            stub.mode = Room.Mode.SINGLE_STORY;
            stub.isDefault = true;
            stub.maxPlayers = 1;
            result.rooms.Add(stub);
        }
    }

    #region The room and the episode

    // JOIN_ROOM -3: a story room of the player's own, on its first episode.
    private bool HandleStoryJoin(Connection connection, JoinRoom request)
    {
        ServerState.PlayerData player = connection.player;
        ServerState.Channel channel = player == null ? null : _state.GetChannel(player.channelID);
        if (request.roomID != Constants.RoomJoinID.SINGLE_STORY || channel == null)
        {
            return false;
        }
        JoinRoomResult result = new JoinRoomResult();
        if (channel.type != 0 || StoryMaps().Count == 0)
        {
            result.status = NO_ROOM;
            result.message = "The single story is not played in this channel.";
        }
        else
        {
            ServerState.Room room = NewRoom(channel, Room.Mode.SINGLE_STORY, player.name, null, 1, player);
            room.modeMaps.Clear();
            room.modeMaps.AddRange(StoryMaps());
            room.selectedMap = room.modeMaps[0];
            result.status = SUCCESS;
            result.roomID = room.id;
            result.address = _state.gameAddress;
            result.port = _state.gamePort;
            result.token = EnterRoom(room, player, false);
        }
        Console.WriteLine("JOIN_ROOM single story " + player.name + ": " + result.status);
        connection.Send(Packet.Type.JOIN_ROOM_RESULT, result);
        return true;
    }

    // The episodes' first maps (SingleStoryConstants) that the map table has.
    private List<int> StoryMaps()
    {
        List<int> maps = new List<int>();
        foreach (SingleStoryConstants.Episode episode in Enum.GetValues(typeof(SingleStoryConstants.Episode)))
        {
            int mapID = episode.GetMapID();
            if (GameTable("Data/Maps").SelectSingleNode("//Map[@ID='" + mapID + "']") != null)
            {
                maps.Add(mapID);
            }
        }
        return maps;
    }

    private static int EpisodeOf(ServerState.Room room)
    {
        return (int)SingleStoryConstants.GetEpisode(room.selectedMap);
    }

    private static ServerState.StorySave SaveOf(ServerState.PlayerData player, int episode)
    {
        ServerState.StorySave save;
        if (!player.storySaves.TryGetValue(episode, out save))
        {
            save = player.storySaves[episode] = new ServerState.StorySave();
        }
        return save;
    }

    private ServerState.StoryRun StoryRunOf(Connection connection)
    {
        ServerState.Room room = RoomOf(connection);
        ServerState.StoryRun run;
        return room != null && room.mode == Room.Mode.SINGLE_STORY && _state.storyRuns.TryGetValue(room.id, out run) ? run : null;
    }

    // The episode's charms (Items.xml's SaveDataItem Type="Revive" of that episode).
    private List<XmlElement> ReviveItems(int episode)
    {
        List<XmlElement> items = new List<XmlElement>();
        foreach (XmlElement item in GameTable("Data/Items").SelectNodes("//Item[SaveDataItem[@Mode='" + episode + "' and @Type='Revive']]"))
        {
            items.Add(item);
        }
        return items;
    }

    // Gas for a retry: the price (CashPrice) of each charm the player lacks (0: the charms do it).
    private int RetryGas(int episode, Dictionary<int, int> items)
    {
        int gas = 0;
        foreach (XmlElement item in ReviveItems(episode))
        {
            int id = int.Parse(item.GetAttribute("ID"));
            int count;
            if (!items.TryGetValue(id, out count) || count < 1)
            {
                XmlNode price = item.SelectSingleNode("CashPrice");
                gas += price == null ? 0 : int.Parse(price.InnerText);
            }
        }
        return gas;
    }

    private int MapTrophies(int mapID)
    {
        XmlNode file = GameTable("Data/Maps").SelectSingleNode("//Map[@ID='" + mapID + "']/File");
        return file == null ? 0 : GameTable(file.InnerText).SelectNodes("//Object[starts-with(@name, 'TROPHY_')]").Count;
    }

    private int MapCheckpoints(int mapID)
    {
        XmlNode file = GameTable("Data/Maps").SelectSingleNode("//Map[@ID='" + mapID + "']/File");
        return file == null ? 0 : GameTable(file.InnerText).SelectNodes("//Object[starts-with(@name, 'CHECKPOINT_')]").Count;
    }

    // The episode's state as the player has it: the game under way, else the save.
    private TSingleModeInfo StoryInfo(ServerState.Room room, ServerState.PlayerData player)
    {
        ServerState.StoryRun run;
        _state.storyRuns.TryGetValue(room.id, out run);
        int episode = run != null ? run.episode : EpisodeOf(room);
        ServerState.StorySave save = SaveOf(player, episode);
        int mapID = ((SingleStoryConstants.Episode)episode).GetMapID();
        Dictionary<int, int> items = run != null ? run.items : save.items;
        TSingleModeInfo info = new TSingleModeInfo();
        info.episode = episode;
        info.startMap = save.hasSave ? save.mapID : mapID;
        info.waitingField = WaitingFieldMap();
        info.hasCleared = save.cleared;
        info.hasSaveData = save.hasSave;
        info.normalQuit = save.normalQuit;
        info.playTime = run != null ? StoryTime(run) : save.playTime;
        info.progressPercent = save.hasSave ? 100 * Math.Max(save.level, 0) / (MapCheckpoints(save.mapID) + 1) : 0;
        info.trophy = run != null ? run.trophy : save.trophy;
        info.savedTrophy = save.trophy;
        info.maxTrophy = MapTrophies(mapID);
        info.needGasAmount = RetryGas(episode, items);
        foreach (KeyValuePair<int, int> item in items)
        {
            TSingleItem titem = new TSingleItem();
            titem.itemID = item.Key;
            titem.amount = item.Value;
            info.inventory.Add(titem);
        }
        return info;
    }

    private int WaitingFieldMap()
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
        return mapID;
    }

    // The time played: the saved time, and while the play goes on (not yet cleared) the time since it began.
    private static float StoryTime(ServerState.StoryRun run)
    {
        return run.savedTime + (!run.cleared && (run.round.state == Room.State.Game || run.round.state == Room.State.start)
            ? (float)(DateTime.UtcNow - run.playedFrom).TotalSeconds : 0f);
    }

    private void SendStoryInfo(Connection connection, ServerState.Room room)
    {
        SendSingleModeInfo message = new SendSingleModeInfo();
        message.singleModeInfo = StoryInfo(room, connection.player);
        connection.Send(Packet.Type.SEND_SS_EVENT_TRIGGER_RESULT, message);
    }

    // Each episode's best (cleared, the best time and trophies) for the waiting panels.
    private void SendStoryRecords(Connection connection, ServerState.Room room)
    {
        SendBestSingleRecords records = new SendBestSingleRecords();
        foreach (int mapID in room.modeMaps)
        {
            int episode = (int)SingleStoryConstants.GetEpisode(mapID);
            ServerState.StorySave save = SaveOf(connection.player, episode);
            TSingleModeInfo best = new TSingleModeInfo();
            best.episode = episode;
            best.hasCleared = save.cleared;
            best.playTime = save.bestTime;
            best.trophy = save.bestTrophy;
            best.maxTrophy = MapTrophies(mapID);
            records.infos.Add(best);
        }
        connection.Send(Packet.Type.SEND_SINGLEMODE_BEST_RECORDS, records);
    }

    #endregion

    #region The play

    // START_GAME in a story room: a new game (isSingleStart) or the save left from the menu (a save left dead is loaded
    // with GIVE_ASK 0).
    private bool HandleStoryStart(Connection connection, StartGame request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null || room.mode != Room.Mode.SINGLE_STORY)
        {
            return false;
        }
        ServerState.StorySave save = SaveOf(connection.player, EpisodeOf(room));
        if (room.state != Room.STATE_BEFORE_START || _state.storyRuns.ContainsKey(room.id))
        {
            Refuse(connection, "The game has started.");
        }
        else if (!request.isSingleStart && !save.hasSave)
        {
            Refuse(connection, "There is no saved game.");
        }
        else if (!request.isSingleStart && !save.normalQuit)
        {
            Refuse(connection, "This save was left in a fall: retry it from the load panel.");
        }
        else
        {
            if (request.isSingleStart)
            {
                save.hasSave = false;
                save.normalQuit = false;
            }
            StartStory(room, connection.player, save);
        }
        return true;
    }

    // The episode's field (from the save when there is one) and state 2; WELCOME_FIELD_DONE begins the play.
    private void StartStory(ServerState.Room room, ServerState.PlayerData player, ServerState.StorySave save)
    {
        ServerState.StoryRun run = new ServerState.StoryRun();
        run.episode = EpisodeOf(room);
        int mapID = save.hasSave ? save.mapID : room.selectedMap;
        if (save.hasSave)
        {
            run.level = save.level;
            run.savedTime = save.playTime;
            run.trophy = save.trophy;
            run.items = new Dictionary<int, int>(save.items);
        }
        run.round = NewRound(room, mapID);
        AddRoundPlayer(run.round, player.id, 0);
        _state.rounds.Remove(room.id);             // off the waiting field
        _state.storyRuns[room.id] = run;
        Console.WriteLine("Story room " + room.id + ": " + player.name + " starts episode " + run.episode + " on " + mapID + " level " + run.level);
        StoryState(room, run, Room.State.start);
        StoryWelcome(room, run);
    }

    // WELCOME_FIELD of the story's field at the run's level, the player at the level's CHECKPOINT (else START0).
    private void StoryWelcome(ServerState.Room room, ServerState.StoryRun run)
    {
        long id = room.players[0];
        Connection connection = FindGameConnection(id);
        ServerState.RoundPlayer me = run.round.players[id];
        ServerState.RoundObject at = run.round.objects.Find(o => o.name == "CHECKPOINT_" + run.level) ?? StartPoint(run.round, 0);
        me.x = at.x;
        me.y = at.y;
        me.fieldDone = false;
        if (connection == null)
        {
            return;
        }
        WelcomeField welcome = new WelcomeField();
        welcome.field = new TField();
        welcome.field.id = run.round.fieldID;
        welcome.field.name = run.round.mapName;
        welcome.field.dataID = run.round.mapID;
        welcome.field.itemTileBytes = new byte[0];
        welcome.level = run.level;
        welcome.me = RoundUnit(run.round, me);
        connection.Send(Packet.Type.WELCOME_FIELD, welcome);
    }

    private bool HandleStoryFieldDone(Connection connection, WelcomeFieldDone request)
    {
        ServerState.StoryRun run = StoryRunOf(connection);
        if (run == null)
        {
            return false;
        }
        ServerState.Room room = RoomOf(connection);
        if (request.fieldID == run.round.fieldID && !run.round.players[connection.player.id].fieldDone)
        {
            run.round.players[connection.player.id].fieldDone = true;
            if (run.round.state == Room.State.start)
            {
                run.playedFrom = DateTime.UtcNow;
                StoryState(room, run, Room.State.Game);
            }
            SendStoryInfo(connection, room);
            // A new game of a map with an intro (Maps.xml IntroEffectID): the intro plays (the meal battle waits for its end).
            XmlNode intro = GameTable("Data/Maps").SelectSingleNode("//Map[@ID='" + run.round.mapID + "']/IntroEffectID");
            if (intro != null && run.level < 0)
            {
                connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_STORY_ANIMATION, int.Parse(intro.InnerText)));
            }
        }
        return true;
    }

    private bool HandleStoryCustomEvent(Connection connection, FireCustomEvent request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null || room.mode != Room.Mode.SINGLE_STORY)
        {
            return false;
        }
        ServerState.StoryRun run = StoryRunOf(connection);
        if (run != null && request.type == EVENT_STORY_ANIMATION && request.@params.Count > 0)
        {
            // The meal battle won (MiniGame_MealBattle.EndGame): its animation, whose end goes on with the story.
            connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_STORY_ANIMATION, request.@params[0]));
        }
        else if (run != null && request.type == EVENT_STORY_TO_WAITING && !run.dead)
        {
            ServerState.StorySave save = SaveOf(connection.player, run.episode);
            save.normalQuit = save.hasSave;
            Console.WriteLine("Story room " + room.id + ": back to waiting" + (save.hasSave ? ", the save kept" : ""));
            EndStory(room);
        }
        else
        {
            return false;                               // relayed as any room's (nobody else is in a story room)
        }
        return true;
    }

    // A touched map object of the story's field: a trophy (63), a checkpoint (the save, 64), the exit (the result).
    private bool HandleStoryTouched(Connection connection, EventTouched request)
    {
        ServerState.StoryRun run = StoryRunOf(connection);
        if (run == null)
        {
            return false;
        }
        string name = request.name ?? string.Empty;
        int x = request.position.Count >= 2 ? (int)request.position[0] : -1;
        int y = request.position.Count >= 2 ? (int)request.position[1] : -1;
        ServerState.RoundObject touched = run.round.objects.Find(o => o.name == name && o.x == x && o.y == y);
        ServerState.Room room = RoomOf(connection);
        if (touched == null || run.dead || run.round.state != Room.State.Game || request.fieldID != run.round.fieldID)
        {
            return true;
        }
        if (name.StartsWith("TROPHY_") && run.found.Add(name))
        {
            run.trophy++;
            connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_STORY_TROPHY));
            SendStoryInfo(connection, room);
        }
        else if (name.StartsWith("CHECKPOINT_"))
        {
            int level = int.Parse(name.Substring("CHECKPOINT_".Length));
            ServerState.StorySave save = SaveOf(connection.player, run.episode);
            if (save.hasSave && save.mapID == run.round.mapID && save.level >= level)
            {
                return true;
            }
            run.level = level;
            save.hasSave = true;
            save.normalQuit = false;
            save.mapID = run.round.mapID;
            save.level = level;
            save.playTime = StoryTime(run);
            save.trophy = run.trophy;
            save.items = new Dictionary<int, int>(run.items);
            Console.WriteLine("Story room " + room.id + ": saved at " + name);
            connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_STORY_SAVED));
            SendStoryInfo(connection, room);
        }
        else if (name == "EXIT")
        {
            ClearStory(room, run, connection.player);
        }
        return true;
    }

    // The player fell (ON_SELF_ATTACKED): the retry / quit panel of the play (custom event 66).
    private bool HandleStoryDeath(Connection connection)
    {
        ServerState.StoryRun run = StoryRunOf(connection);
        if (run == null)
        {
            return false;
        }
        if (!run.dead && run.round.state == Room.State.Game)
        {
            run.dead = true;
            ServerState.RoundPlayer me = run.round.players[connection.player.id];
            me.caught = true;
            UnitAttacked hit = new UnitAttacked();
            hit.attackedID = me.id;
            hit.attackerID = me.id;
            hit.skillID = CATCH_SKILL;
            connection.Send(Packet.Type.UNIT_ATTACKED, hit);
            SendStoryInfo(connection, RoomOf(connection));
            connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_STORY_PANEL, 0, Panel_SingleGamePanel.PanelType.COST_NEED_LOAD));
        }
        return true;
    }

    #endregion

    #region Retry and quit

    // GIVE_ASK: 0 retry (a fall in the play, or a save left in a fall from the waiting room), 1 quit the fallen game,
    // 2 retry after an ad (no cost). 0 and 1 are asked back (ASK_QUESTION; askID: the ask type).
    private void HandleGiveAsk(Connection connection, GiveAsk request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null || room.mode != Room.Mode.SINGLE_STORY)
        {
            return;
        }
        ServerState.StoryRun run = StoryRunOf(connection);
        int episode = run != null ? run.episode : EpisodeOf(room);
        ServerState.StorySave save = SaveOf(connection.player, episode);
        bool canRetry = run != null ? run.dead : room.state == Room.STATE_BEFORE_START && save.hasSave;
        int gas = RetryGas(episode, run != null ? run.items : save.items);
        if (request.askType == ASK_QUIT ? run == null || !run.dead : !canRetry)
        {
            Refuse(connection, request.askType == ASK_QUIT ? "There is no game to quit." : "There is nothing to retry.");
        }
        else if (request.askType == ASK_AD)
        {
            Retry(connection, room, run, save);
        }
        else if (request.askType == ASK_RETRY && connection.player.cashMoney < gas)
        {
            Refuse(connection, string.Format("Not enough gas: {0} needed, {1} owned.", gas, connection.player.cashMoney));
        }
        else
        {
            AskQuestion ask = new AskQuestion();
            ask.askID = request.askType;
            ask.answerType = AnswerType.OKAY;
            ask.message = request.askType == ASK_QUIT ? "Quit the game? It stays saved; loading it again takes charms or gas."
                : gas > 0 ? string.Format("Retry from the save for {0} gas?", gas) : "Retry from the save with your charms?";
            connection.Send(Packet.Type.ASK_QUESTION, ask);
        }
    }

    // The answer (answerButton 1: yes): the retry paid for and done, or the fallen game quit to the waiting room.
    private void HandleAnswerQuestion(Connection connection, AnswerQuestion request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null || room.mode != Room.Mode.SINGLE_STORY || request.answerButton != 1)
        {
            return;
        }
        ServerState.StoryRun run = StoryRunOf(connection);
        int episode = run != null ? run.episode : EpisodeOf(room);
        ServerState.StorySave save = SaveOf(connection.player, episode);
        if (request.askID == ASK_QUIT && run != null && run.dead)
        {
            save.normalQuit = false;
            Console.WriteLine("Story room " + room.id + ": quit after a fall");
            EndStory(room);
            return;
        }
        if (request.askID != ASK_RETRY || (run != null ? !run.dead : !save.hasSave || room.state != Room.STATE_BEFORE_START))
        {
            return;
        }
        Dictionary<int, int> items = run != null ? run.items : save.items;
        int gas = RetryGas(episode, items);
        if (connection.player.cashMoney < gas)
        {
            Refuse(connection, string.Format("Not enough gas: {0} needed, {1} owned.", gas, connection.player.cashMoney));
            return;
        }
        if (gas > 0)
        {
            connection.player.cashMoney -= gas;
            PlayerUpdated updated = new PlayerUpdated();
            updated.player = _state.ToTPlayer(connection.player, true);
            connection.Send(Packet.Type.PLAYER_UPDATED, updated);
        }
        else
        {
            foreach (XmlElement item in ReviveItems(episode))
            {
                items[int.Parse(item.GetAttribute("ID"))]--;
            }
        }
        Console.WriteLine("Story room " + room.id + ": retry for " + gas + " gas");
        Retry(connection, room, run, save);
    }

    // The fallen play goes on from the save (or the map's start), or the save left in a fall is loaded.
    private void Retry(Connection connection, ServerState.Room room, ServerState.StoryRun run, ServerState.StorySave save)
    {
        if (run == null)
        {
            StartStory(room, connection.player, save);
            return;
        }
        run.dead = false;
        ServerState.RoundPlayer me = run.round.players[connection.player.id];
        me.caught = false;
        if (save.hasSave && save.mapID == run.round.mapID)
        {
            run.level = save.level;
        }
        SendStoryInfo(connection, room);
        StoryWelcome(room, run);
    }

    #endregion

    #region The end

    // The exit: the episode cleared, its best kept (and the ranking's record), the save spent; the result.
    private void ClearStory(ServerState.Room room, ServerState.StoryRun run, ServerState.PlayerData player)
    {
        ServerState.StorySave save = SaveOf(player, run.episode);
        float time = StoryTime(run);
        run.savedTime = time;
        run.cleared = true;
        if (!save.cleared || time < save.bestTime)
        {
            save.bestTime = time;
        }
        save.cleared = true;
        save.bestTrophy = Math.Max(save.bestTrophy, run.trophy);
        save.hasSave = false;
        save.normalQuit = false;
        ServerState.SingleStoryRecord record = new ServerState.SingleStoryRecord();
        record.idx = SINGLE_STORY_RANKING + run.episode;
        record.playerID = player.id;
        record.time = time;
        record.modeType = run.episode;
        record.at = DateTime.UtcNow;
        _state.singleStoryRecords.Add(record);

        ServerState.RoundPlayer me = run.round.players[player.id];
        me.survival = 1;
        me.result = new TPlayerGameResult();
        me.result.rank = 1;
        me.result.exp = (int)((50 + 20 * run.trophy) * _state.HotTime(_state.hotTimeEXPRatio));
        me.result.gold = (int)((30 + 10 * run.trophy) * _state.HotTime(_state.hotTimeGoldRatio));
        me.result.unit = RoundUnit(run.round, me);
        player.exp += me.result.exp;
        while (player.exp >= ServerState.ExpForLevel(player.level + 1))
        {
            player.level++;
        }
        player.gameMoney += me.result.gold;
        Console.WriteLine("Story room " + room.id + ": episode " + run.episode + " cleared in " + time + " s");
        Connection connection = FindGameConnection(player.id);
        if (connection != null)
        {
            SendStoryInfo(connection, room);
            SendStoryRecords(connection, room);
        }
        StoryState(room, run, Room.State.end);
    }

    private bool HandleStoryResultClosed(Connection connection)
    {
        ServerState.StoryRun run = StoryRunOf(connection);
        if (run != null && run.round.state == Room.State.shutdown)
        {
            run.round.players[connection.player.id].closedResult = true;
            EndStory(RoomOf(connection));
        }
        return run != null;
    }

    // Back to the waiting room (the plain round's waiting field comes with the next tick).
    private void EndStory(ServerState.Room room)
    {
        _state.storyRuns.Remove(room.id);
        room.state = Room.STATE_BEFORE_START;
        SendToRoom(room, Packet.Type.ROOM_UPDATED, ToTRoom(room), -1);
        foreach (long id in room.players)
        {
            Connection connection = FindGameConnection(id);
            if (connection != null)
            {
                SendStoryInfo(connection, room);
            }
        }
    }

    private void StoryState(ServerState.Room room, ServerState.StoryRun run, int state)
    {
        run.round.state = state;
        run.round.stateAt = DateTime.UtcNow;
        room.state = state;
        TRoom troom = ToTRoom(room);
        troom.selectedMap = run.round.mapID;
        foreach (TPlayer tplayer in troom.players)
        {
            ServerState.RoundPlayer player;
            if (tplayer.game != null && run.round.players.TryGetValue(tplayer.id, out player))
            {
                tplayer.game.role = player.enemyTag;
                tplayer.game.dead = player.caught;
                tplayer.game.survival = player.survival;
                tplayer.gameResult = player.result;
            }
        }
        SendToRoom(room, Packet.Type.ROOM_UPDATED, troom, -1);
    }

    // The cleared story's end (5) → the result (6) → the waiting room (CLOSE_POPUP_RESULT or the result's time); a room
    // left is gone with its play.
    private void TickStories()
    {
        lock (_state)
        {
            try
            {
                foreach (KeyValuePair<long, ServerState.StoryRun> entry in new List<KeyValuePair<long, ServerState.StoryRun>>(_state.storyRuns))
                {
                    ServerState.Room room = FindRoom(entry.Key);
                    ServerState.StoryRun run = entry.Value;
                    TimeSpan inState = DateTime.UtcNow - run.round.stateAt;
                    if (room == null || room.players.Count == 0)
                    {
                        _state.storyRuns.Remove(entry.Key);
                    }
                    else if (run.round.state == Room.State.end && inState >= END_TIME)
                    {
                        StoryState(room, run, Room.State.shutdown);
                    }
                    else if (run.round.state == Room.State.shutdown && (inState >= RESULT_TIME))
                    {
                        EndStory(room);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Story timer: " + e);
            }
        }
    }

    #endregion
}
