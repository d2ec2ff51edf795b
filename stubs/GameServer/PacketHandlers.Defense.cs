// Game server stand-in (the game's server is not rebuilt): the defense modes' events beside the plain round.
// 6 DEFENSE: the five switches Mode6Manager_DEFENSE shows in recordLabel (units tagged 1000 ~ 1004, their hit points),
// put on the field when the play begins (MULTI_UNIT_JOINED) and hurt by the oni's touch (UNIT_ATTACKED); all broken ends
// the round. 22 DEFENSE_2: START_GAME first has the room choose its roles (state 1, READY_IN_ROOM: custom event 89 {0}
// opens Panel_EP4RoleSelect; ROLE_SELECT (84) {1, role, id} picks or drops a role, {3, role} is ready; each answered to
// the room with 89 {1, role, id} / {2, role} / {3, role}; the role statues of the waiting field show the choice), then
// the plain round is the stage (TRoom.round, the next one each start): once its field is loaded the stage begins (state
// 4, READY_IN_GAME_BEGIN) before the play; the intro's skip (SKIP_ANIM) ends the animation for the room (custom event
// 61); at its end the story result (Panel_StoryModeResult: the stage and the roles).
// The raid's easy and hard rooms (57, 58) are modes of the game channels that list the raid.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    private const int SWITCH_TAG = 1000;                // Mode6Manager_DEFENSE: scene.GetUnitByTag(1000 + i)
    private const int SWITCH_COUNT = 5;
    private const int SWITCH_TOUCH_DAMAGE = 20;         // the oni's touch (no damage of its own in Skills.xml) on a switch
    private const long SWITCH_ID_BASE = 2000000000L;    // switch unit ids: base + field id * 10 + i (player ids are far below)
    private const long STATUE_ID_BASE = 2100000000L;   // role statue unit ids: base + field id * 100 + i
    private const int EVENT_SKIP_ANIM = (int)CustomEventType_Room.SKIP_ANIM;
    private const int EVENT_END_ANIMATION = 61;         // Scene_Game.HandleFireCustomEvent: EndAnimation
    private const int EVENT_DF2_ROLE = 89;              // Mode22Manager_DEFENSE_2: {0 list, 1 selected, 2 deselected, 3 ready}
    private const int DF2_ROLES = Constants.DF2_Role_Select_DataID.NUM_ROLE;
    private static readonly TimeSpan ROLE_SELECT_TIME = TimeSpan.FromSeconds(21);   // Panel_EP4RoleSelect's counter

    private System.Threading.Timer _defenseTimer;

    partial void RegisterDefense()
    {
        foreach (ServerState.Channel channel in _state.channels)
        {
            if (channel.modes.Contains((int)Constants.ModeID.HOLLOWIN_RAID))
            {
                foreach (int mode in new[] { (int)Constants.ModeID.HOLLOWIN_RAID_EASY, (int)Constants.ModeID.HOLLOWIN_RAID_HARD })
                {
                    if (!channel.modes.Contains(mode))
                    {
                        channel.modes.Add(mode);
                    }
                }
            }
        }
        First(Packet.Type.START_GAME, (c, p) => Defense2Start(c));
        First(Packet.Type.FIRE_CUSTOM_EVENT, (c, p) => DefenseCustomEvent(c, Utility.GetExtensible<FireCustomEvent>(p)));
        First(Packet.Type.WELCOME_FIELD_DONE, (c, p) => Defense2FieldDone(c, Utility.GetExtensible<WelcomeFieldDone>(p)));
        First(Packet.Type.SKILL_ATTACKED, (c, p) => SwitchAttacked(c, Utility.GetExtensible<SkillAttacked>(p)));
        _defenseTimer = new System.Threading.Timer(_ => TickDefense(), null, 100, 100);
    }

    private void TickDefense()
    {
        lock (_state)
        {
            try
            {
                foreach (ServerState.Round round in new List<ServerState.Round>(_state.rounds.Values))
                {
                    ServerState.Room room = FindRoom(round.roomID);
                    if (room != null && room.mode == (int)Constants.ModeID.DEFENSE)
                    {
                        TickSwitches(room, round);
                    }
                }
                foreach (KeyValuePair<long, ServerState.DefenseRoles> pair in new List<KeyValuePair<long, ServerState.DefenseRoles>>(_state.defenseRoles))
                {
                    ServerState.Room room = FindRoom(pair.Key);
                    if (room == null)
                    {
                        _state.defenseRoles.Remove(pair.Key);
                    }
                    else if (pair.Value.selecting && (DateTime.UtcNow - pair.Value.selectFrom >= ROLE_SELECT_TIME || room.players.Count < 2))
                    {
                        BeginStage(room, pair.Value);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Defense timer: " + e);
            }
        }
    }

    #region 6 DEFENSE: the switches

    // The play begins: the switches on the humans' start points (START1 ~ START5); the field's switches are gone with it.
    private void TickSwitches(ServerState.Room room, ServerState.Round round)
    {
        ServerState.DefenseRound defense;
        if (!_state.defenseRounds.TryGetValue(round.fieldID, out defense))
        {
            defense = _state.defenseRounds[round.fieldID] = new ServerState.DefenseRound();
        }
        bool began = defense.state != round.state && round.state == Room.State.Game;
        defense.state = round.state;
        if (!began)
        {
            return;
        }
        // The switch: the defense's unit of the table (Units.xml, DF1).
        System.Xml.XmlNode row = GameTable("Data/Units").SelectSingleNode("//Unit[DF1='true']");
        MultiUnitJoined joined = new MultiUnitJoined();
        for (int i = 0; i < SWITCH_COUNT; i++)
        {
            long id = SWITCH_ID_BASE + round.fieldID * 10L + i;
            defense.switches[id] = int.Parse(row.SelectSingleNode("HP").InnerText);
            joined.units.Add(SwitchUnit(round, id, i, int.Parse(row.Attributes["ID"].Value), defense.switches[id]));
        }
        SendToRoom(room, Packet.Type.MULTI_UNIT_JOINED, joined, -1);
    }

    private static TUnit SwitchUnit(ServerState.Round round, long id, int i, int dataID, int hp)
    {
        ServerState.RoundObject start = StartPoint(round, i + 1);
        TUnit unit = FieldUnit(id, UnitType.NPC, round.fieldID, dataID, ((char)('A' + i)).ToString(), start.x, start.y, hp);
        unit.tag = SWITCH_TAG + i;
        unit.enemyTag = Constants.EnemyTag.HUMAN;
        return unit;
    }

    // The oni's hit on switches: their hit points down for everyone (UNIT_ATTACKED); the players hit go to the round.
    private bool SwitchAttacked(Connection connection, SkillAttacked request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.DefenseRound defense;
        if (round == null || !_state.defenseRounds.TryGetValue(round.fieldID, out defense)
            || !request.unitIDs.Exists(id => defense.switches.ContainsKey(id)))
        {
            return false;
        }
        ServerState.Room room = FindRoom(round.roomID);
        ServerState.RoundPlayer attacker = Me(round, connection);
        SkillAttacked players = new SkillAttacked();
        players.skillID = request.skillID;
        foreach (long id in request.unitIDs)
        {
            if (!defense.switches.ContainsKey(id))
            {
                players.unitIDs.Add(id);
            }
            else if (attacker != null && round.state == Room.State.Game && !Constants.EnemyTag.IsHuman(attacker.enemyTag) && defense.switches[id] > 0)
            {
                int damage = SkillDamage(request.skillID) > 0 ? SkillDamage(request.skillID) : SWITCH_TOUCH_DAMAGE;
                damage = Math.Min(damage, defense.switches[id]);
                defense.switches[id] -= damage;
                UnitAttacked hit = new UnitAttacked();
                hit.attackedID = id;
                hit.attackerID = attacker.id;
                hit.skillID = request.skillID;
                hit.damage = damage;
                SendToRoom(room, Packet.Type.UNIT_ATTACKED, hit, -1);
                Console.WriteLine("Defense " + room.id + ": switch " + (char)('A' + (int)(id % 10)) + " at " + defense.switches[id]);
            }
        }
        if (players.unitIDs.Count > 0)
        {
            HandleSkillAttacked(connection, players);
        }
        if (round.state == Room.State.Game && new List<int>(defense.switches.Values).TrueForAll(hp => hp <= 0))
        {
            EndRound(room, round);
        }
        return true;
    }

    #endregion

    #region 22 DEFENSE_2: roles, stages, the skip

    // The master's start: the room first chooses its roles (the plain start's own refusals are its own).
    private bool Defense2Start(Connection connection)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null || room.mode != (int)Constants.ModeID.DEFENSE_2 || room.masterID != connection.player.id
            || room.state != Room.STATE_BEFORE_START || room.players.Count < 2)
        {
            return false;
        }
        ServerState.DefenseRoles roles = Defense2Roles(room);
        roles.selecting = true;
        roles.selectFrom = DateTime.UtcNow;
        roles.ready.Clear();
        roles.roles.Clear();
        roles.begun = false;
        room.state = TRoom.State.READY_IN_ROOM;
        Console.WriteLine("Defense2 " + room.id + ": choosing the roles");
        RoleStatues(room);
        SendToRoom(room, Packet.Type.ROOM_UPDATED, Defense2TRoom(room), -1);
        SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_DF2_ROLE, Mode22Manager_DEFENSE_2.CustomEventType.ROLE_LIST), -1);
        return true;
    }

    // The role statues (Units.xml 2200 + role, type 5: Mode22Manager_DEFENSE_2 shows each role's choice on them) in a row
    // near the bottom of the waiting field.
    private void RoleStatues(ServerState.Room room)
    {
        ServerState.Round field;
        if (!_state.rounds.TryGetValue(room.id, out field))
        {
            return;
        }
        System.Xml.XmlElement map = MapFileRoot(field.mapID);
        int width = int.Parse(map.GetAttribute("width")) * Constants.TILE_SIZE;
        int y = (int.Parse(map.GetAttribute("height")) - 3) * Constants.TILE_SIZE;
        List<int> statues = new List<int>();
        foreach (System.Xml.XmlElement row in GameTable("Data/Units").SelectNodes("//Unit"))
        {
            int dataID = int.Parse(row.GetAttribute("ID"));
            if (Constants.DF2_Role_Select_DataID.IsDF2RoleUnit(dataID))
            {
                statues.Add(dataID);
            }
        }
        MultiUnitJoined joined = new MultiUnitJoined();
        for (int i = 0; i < statues.Count; i++)
        {
            joined.units.Add(FieldUnit(STATUE_ID_BASE + field.fieldID * 100L + i, UnitType.OBJECT, field.fieldID, statues[i], string.Empty,
                width * (i + 1) / (statues.Count + 1), y, 100));
        }
        SendToRoom(room, Packet.Type.MULTI_UNIT_JOINED, joined, -1);
    }

    private ServerState.DefenseRoles Defense2Roles(ServerState.Room room)
    {
        ServerState.DefenseRoles roles;
        if (!_state.defenseRoles.TryGetValue(room.id, out roles))
        {
            roles = _state.defenseRoles[room.id] = new ServerState.DefenseRoles();
        }
        return roles;
    }

    private bool DefenseCustomEvent(Connection connection, FireCustomEvent request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room == null || room.mode != (int)Constants.ModeID.DEFENSE_2)
        {
            return false;
        }
        if (request.type == sylefen.CustomEvent.Type.ROLE_SELECT)
        {
            SelectRole(room, connection.player.id, request.@params);
            return true;
        }
        if (request.type == EVENT_SKIP_ANIM && RoundOf(connection) != null && room.state != Room.STATE_BEFORE_START)
        {
            Console.WriteLine("Defense2 " + room.id + ": " + connection.player.name + " skipped the animation");
            SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_END_ANIMATION), -1);
            return true;
        }
        return false;
    }

    // ROLE_SELECT {1, role (0: none), id} or {3, role}: answered to the room (89) while the room chooses.
    private void SelectRole(ServerState.Room room, long playerID, List<int> values)
    {
        ServerState.DefenseRoles roles;
        if (!_state.defenseRoles.TryGetValue(room.id, out roles) || !roles.selecting || values.Count < 2 || !room.players.Contains(playerID))
        {
            return;
        }
        int role = values[1];
        int mine;
        bool has = roles.roles.TryGetValue(playerID, out mine);
        if (values[0] == Mode22Manager_DEFENSE_2.CustomEventType.SELECT_ROLE && !roles.ready.Contains(playerID))
        {
            if (role < 0 || role >= DF2_ROLES || (role > 0 && roles.roles.ContainsValue(role)))
            {
                return;                 // taken (Panel_EP4RoleSelect shows it taken) or no such role
            }
            if (has)
            {
                roles.roles.Remove(playerID);
                SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_DF2_ROLE, Mode22Manager_DEFENSE_2.CustomEventType.DESELECT_ROLE, mine), -1);
            }
            if (role > 0)
            {
                roles.roles[playerID] = role;
                SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_DF2_ROLE, Mode22Manager_DEFENSE_2.CustomEventType.SELECT_ROLE, role, (int)playerID), -1);
            }
        }
        else if (values[0] == Mode22Manager_DEFENSE_2.CustomEventType.READY && has && mine == role && roles.ready.Add(playerID))
        {
            SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_DF2_ROLE, Mode22Manager_DEFENSE_2.CustomEventType.READY, role), -1);
        }
        else
        {
            return;
        }
        SendToRoom(room, Packet.Type.ROOM_UPDATED, Defense2TRoom(room), -1);     // the role statues (TPlayer.game.role)
        if (room.players.TrueForAll(id => roles.ready.Contains(id)))
        {
            BeginStage(room, roles);
        }
    }

    // All ready (or the time up: the free roles to those without): the plain round is the next stage.
    private void BeginStage(ServerState.Room room, ServerState.DefenseRoles roles)
    {
        roles.selecting = false;
        foreach (long id in room.players)
        {
            for (int role = 1; !roles.roles.ContainsKey(id) && role < DF2_ROLES; role++)
            {
                if (!roles.roles.ContainsValue(role))
                {
                    roles.roles[id] = role;
                }
            }
        }
        roles.stage++;
        roles.begun = false;
        room.state = Room.STATE_BEFORE_START;
        Connection master = FindGameConnection(room.masterID);
        if (master != null)
        {
            HandleModeStartGame(master, new StartGame());
        }
        if (room.state == Room.STATE_BEFORE_START)
        {
            roles.stage--;
            SendToRoom(room, Packet.Type.ROOM_UPDATED, RoundTRoom(room), -1);
        }
        Console.WriteLine("Defense2 " + room.id + ": stage " + roles.stage + (room.state == Room.STATE_BEFORE_START ? " not started" : " starts"));
    }

    // Everyone's field of the stage loaded: the stage begins (4: its number shown), then the game is ready (2) as the
    // round goes on to the play.
    private bool Defense2FieldDone(Connection connection, WelcomeFieldDone request)
    {
        ServerState.Room room = RoomOf(connection);
        ServerState.DefenseRoles roles;
        if (room == null || room.mode != (int)Constants.ModeID.DEFENSE_2 || !_state.defenseRoles.TryGetValue(room.id, out roles))
        {
            return false;
        }
        HandleWelcomeFieldDone(connection, request);
        ServerState.Round round = RoundOf(connection);
        if (round != null && round.state == Room.State.start && !roles.begun
            && new List<ServerState.RoundPlayer>(round.players.Values).TrueForAll(p => p.fieldDone))
        {
            roles.begun = true;
            TRoom begin = RoundTRoom(room);
            begin.state = TRoom.State.READY_IN_GAME_BEGIN;
            SendToRoom(room, Packet.Type.ROOM_UPDATED, begin, -1);
            SendToRoom(room, Packet.Type.ROOM_UPDATED, RoundTRoom(room), -1);
        }
        return true;
    }

    // The room with its roles, while it chooses them (the round's ModeTRoom adds them while it plays).
    private TRoom Defense2TRoom(ServerState.Room room)
    {
        TRoom troom = RoundTRoom(room);
        Defense2Part(room, troom);
        return troom;
    }

    // Each player's role and the stage (TRoom.round).
    private void Defense2Part(ServerState.Room room, TRoom troom)
    {
        ServerState.DefenseRoles roles;
        if (!_state.defenseRoles.TryGetValue(room.id, out roles))
        {
            return;
        }
        troom.round = roles.stage;
        foreach (TPlayer tplayer in troom.players)
        {
            int role;
            if (tplayer.game != null && roles.roles.TryGetValue(tplayer.id, out role))
            {
                tplayer.game.role = role;
            }
        }
    }

    #endregion
}
