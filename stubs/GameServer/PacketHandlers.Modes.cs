// Game server stand-in (the game's server is not rebuilt): each game mode's own events.
// The plain round (PacketHandlers.Round.cs) serves every mode; here is what a mode's client code waits for beside it,
// computed from the room and its round: the tickets a mode's start takes, the teams and their scores (TRoom.scores,
// winnerTeam), the mode's custom events at its states (a timer looks at each round's state) and the answers to the
// custom events a mode's client sends (the rest is relayed to the room as the rooms area does). The Halloween raid's boss
// is the lobby event's (PacketHandlers.Mail.cs, ServerState.halloweenBossHP); a raid round fights its boss unit on the field.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    // Custom events (Scene_Game.HandleFireCustomEvent)
    private const int EVENT_ESCAPE_STATE = 50;          // human {0, 3 key / 2 exit}, oni {1, humans left, humans}
    private const int EVENT_ESCAPE_UI = 51;             // {1 oni / 0 human}
    private const int EVENT_RAID_SKIP = 69;             // Mode41Manager.OnClickSkipBtn: the boss intro skipped
    private const int EVENT_RAID_INFO = 70;             // the raid boss {hp, maxHP}
    private const int RAID_BOSS_UNIT = 2801;            // Units.xml: the raid's boss (MovableUnit.HandleUnitAttacked scores hits on it)
    private const long RAID_BOSS_ID_BASE = 2200000000L; // the boss's unit id: base + field id

    private System.Threading.Timer _modesTimer;

    partial void RegisterModes()
    {
        Register<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, HandleModeCustomEvent);
        Register<StartGame>(Packet.Type.START_GAME, HandleModeStartGame);
        _modesTimer = new System.Threading.Timer(_ => TickModes(), null, 100, 100);
        RegisterBomberman();
        First(Packet.Type.SKILL_ATTACKED, (c, p) => IceAttacked(c, Utility.GetExtensible<SkillAttacked>(p))
            || RaidBossAttacked(c, Utility.GetExtensible<SkillAttacked>(p)));
    }

    // START_GAME: a ticket mode takes each player's tickets (Constants.Ticket), or is refused; then the plain round.
    private void HandleModeStartGame(Connection connection, StartGame request)
    {
        ServerState.Room room = RoomOf(connection);
        int need = room == null ? 0 : Constants.Ticket.GetNeedTicketCount(room.mode);
        if (need > 0 && room.masterID == connection.player.id && room.state == 0 && room.players.Count >= 2)
        {
            int ticket = Constants.Ticket.GetModeTicketID(room.mode);
            foreach (long id in room.players)
            {
                TItem owned = _state.players[id].items.Find(i => i.dataID == ticket);
                if (owned == null || owned.count < need)
                {
                    Refuse(connection, _state.players[id].name + " has no ticket for this mode.");
                    return;
                }
            }
            foreach (long id in room.players)
            {
                _state.players[id].items.Find(i => i.dataID == ticket).count -= need;
            }
        }
        HandleStartGame(connection, request);
    }

    // A mode's own custom events are answered here; the others go to the room (the rooms area's handler).
    private void HandleModeCustomEvent(Connection connection, FireCustomEvent request)
    {
        ServerState.Room room = RoomOf(connection);
        if (room != null && IsRaid(room.mode) && request.type == EVENT_RAID_INFO)
        {
            connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, RaidInfo());
            return;
        }
        if (room != null && IsRaid(room.mode) && request.type == EVENT_RAID_SKIP)
        {
            Console.WriteLine("Raid " + room.id + ": " + connection.player.name + " skipped the boss intro");
            return;
        }
        HandleFireCustomEvent(connection, request);
    }

    partial void ModeTRoom(ServerState.Room room, ServerState.Round round, TRoom troom);

    // The room as the round sends it (RoundTRoom), with the mode's part.
    partial void ModeTRoom(ServerState.Room room, ServerState.Round round, TRoom troom)
    {
        if (Constants.Mode.IsTeamMode(room.mode))
        {
            TeamTRoom(room, round, troom);
        }
        if (room.mode == (int)Constants.ModeID.ESCAPE)
        {
            EscapeTRoom(troom);
        }
        if (room.mode == (int)Constants.ModeID.RESCUE)
        {
            RescueTRoom(round, troom);             // PacketHandlers.EventModes.cs
        }
        if (room.mode == (int)Constants.ModeID.DEFENSE_2)
        {
            Defense2Part(room, troom);          // the roles and the stage (PacketHandlers.Defense.cs)
        }
        bool defense = room.mode == (int)Constants.ModeID.DEFENSE || room.mode == (int)Constants.ModeID.DEFENSE_2;
        if ((IsRaid(room.mode) || defense) && round.state >= Room.State.end)
        {
            // The defense's record (Panel_DefenseResult: the stage reached, the time held) and the raid's (the round's
            // damage to the boss, Panel_HalloweenRaidResult's team score): the plain round is one stage (DEFENSE_2: its stage).
            TDefenseRecord record = new TDefenseRecord();
            record.round = Math.Max(1, troom.round);
            record.time = (float)(round.stateAt - round.playedFrom).TotalSeconds;
            record.score = IsRaid(room.mode) ? RaidDamage(ModeRoundOf(round), -1) : Humans(round);
            record.mine = true;
            troom.defenseRecords.Add(record);
        }
        if (IsRaid(room.mode))
        {
            foreach (TPlayer tplayer in troom.players)
            {
                if (tplayer.game != null)
                {
                    tplayer.game.score = RaidDamage(ModeRoundOf(round), tplayer.id);     // Panel_HalloweenRaidResult: my score
                }
            }
        }
    }

    // Each round's mode events at its state changes and catches.
    private void TickModes()
    {
        lock (_state)
        {
            try
            {
                HashSet<int> fields = new HashSet<int>();
                foreach (ServerState.Round round in _state.rounds.Values)
                {
                    fields.Add(round.fieldID);
                }
                foreach (int gone in new List<int>(_state.modeRounds.Keys))
                {
                    if (!fields.Contains(gone))
                    {
                        _state.modeRounds.Remove(gone);
                    }
                }
                foreach (ServerState.Round round in new List<ServerState.Round>(_state.rounds.Values))
                {
                    ServerState.Room room = FindRoom(round.roomID);
                    if (room != null)
                    {
                        TickMode(room, round);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Modes timer: " + e);
            }
        }
    }

    private void TickMode(ServerState.Room room, ServerState.Round round)
    {
        ServerState.ModeRound mode = ModeRoundOf(round);
        bool playing = mode.state == Room.State.Game;
        bool began = mode.state != round.state;
        mode.state = round.state;
        int humans = Humans(round);
        bool caught = mode.humans != humans;
        mode.humans = humans;
        if (room.mode == (int)Constants.ModeID.ESCAPE && ((began && round.state == Room.State.Game) || (caught && playing)))
        {
            EscapeEvents(room, round, began && round.state == Room.State.Game);
        }
        if (IsRaid(room.mode) && began && round.state == Room.State.Game)
        {
            SpawnRaidBoss(room, round, mode);
        }
        if (IsRaid(room.mode) && began && round.state == Room.State.end)
        {
            _state.halloweenBossHP = Math.Max(0, _state.halloweenBossHP - RaidDamage(mode, -1));
            SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, RaidInfo(), -1);
        }
    }

    private ServerState.ModeRound ModeRoundOf(ServerState.Round round)
    {
        ServerState.ModeRound mode;
        if (!_state.modeRounds.TryGetValue(round.fieldID, out mode))
        {
            mode = _state.modeRounds[round.fieldID] = new ServerState.ModeRound();
        }
        return mode;
    }

    #region Team modes (23 SNOW_FIGHT, 25 PVP_CIVIL_WAR, 56 SOCCER)

    // Each player's team by the order they came in (0 red, 1 blue); a team's score is its players' catches; at the
    // end the team with more wins (-1: a draw).
    private static void TeamTRoom(ServerState.Room room, ServerState.Round round, TRoom troom)
    {
        int[] scores = new int[2];
        foreach (TPlayer tplayer in troom.players)
        {
            int team = room.players.IndexOf(tplayer.id) % 2;
            ServerState.RoundPlayer player;
            if (tplayer.game == null || team < 0)
            {
                continue;
            }
            tplayer.game.team = team;
            if (round.players.TryGetValue(tplayer.id, out player))
            {
                scores[team] += player.humanKill;
            }
        }
        troom.scores.Clear();
        troom.scores.AddRange(scores);
        troom.winnerTeam = round.state < Room.State.end ? -1 : scores[0] == scores[1] ? -1 : scores[0] > scores[1] ? 0 : 1;
    }

    #endregion

    #region 19 ICE

    // The oni's touch or skill on a human freezes it (UnitState.ICE: Mode19Manager_ICE.IsTouchable) instead of catching it; a
    // human's touch (MyPlayerUnit.SendAttack, skill 200) on a frozen ally thaws it. A frozen human counts as caught, so the round
    // ends when every human is frozen.
    private bool IceAttacked(Connection connection, SkillAttacked request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.Room room = round == null ? null : FindRoom(round.roomID);
        ServerState.RoundPlayer attacker = room == null || room.mode != (int)Constants.ModeID.ICE ? null : Me(round, connection);
        if (attacker == null || round.state != Room.State.Game)
        {
            return false;
        }
        foreach (long id in request.unitIDs)
        {
            ServerState.RoundPlayer attacked;
            if (!round.players.TryGetValue(id, out attacked) || attacked == attacker || !Constants.EnemyTag.IsHuman(attacked.enemyTag))
            {
                continue;
            }
            if (attacker.enemyTag == Constants.EnemyTag.ENEMY && !attacked.caught)
            {
                UnitAttacked hit = new UnitAttacked();
                hit.attackedID = attacked.id;
                hit.attackerID = attacker.id;
                hit.skillID = request.skillID;
                SendToRoom(room, Packet.Type.UNIT_ATTACKED, hit, -1);
                attacked.caught = true;
                attacked.state |= (int)UnitState.ICE;
                attacker.humanKill++;
            }
            else if (Constants.EnemyTag.IsHuman(attacker.enemyTag) && !attacker.caught && attacked.caught && request.skillID == CATCH_SKILL)
            {
                attacked.caught = false;
                attacked.state &= ~(int)UnitState.ICE;
            }
            else
            {
                continue;
            }
            Console.WriteLine("Ice " + room.id + ": " + attacker.id + (attacked.caught ? " froze " : " thawed ") + attacked.id);
            SendUnitUpdated(room, round, attacked, false);
        }
        if (Humans(round) == 0)
        {
            EndRound(room, round);
        }
        return true;
    }

    #endregion

    #region 37 ESCAPE

    // At the start each player's escape panel (51) and state (50); after a catch the onis' count of humans left.
    private void EscapeEvents(ServerState.Room room, ServerState.Round round, bool began)
    {
        foreach (ServerState.RoundPlayer player in round.players.Values)
        {
            Connection connection = FindGameConnection(player.id);
            if (connection == null)
            {
                continue;
            }
            bool oni = !Constants.EnemyTag.IsHuman(player.enemyTag);
            if (began)
            {
                connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_ESCAPE_UI, oni ? 1 : 0));
            }
            if (oni)
            {
                connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_ESCAPE_STATE, 1, Humans(round), round.players.Count - 1));
            }
            else if (began)
            {
                connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_ESCAPE_STATE, 0, Mode37Manager_ESCAPE.KEY_FLAG));
            }
        }
    }

    // The field's item tiles are live in the round: the key (the map's "Key" tile) and the exit (Mode37Manager_ESCAPE.EXIT_TILE)
    // that only a human with the key walks in (Terrain2D.IsCollideWith); PacketHandlers.EventModes.cs answers their actions.
    private static void EscapeTRoom(TRoom troom)
    {
        troom.enableItemTile = true;
    }

    #endregion

    #region 41/57/58 HALLOWEEN_RAID

    private static bool IsRaid(int mode)
    {
        return mode == (int)Constants.ModeID.HOLLOWIN_RAID || mode == (int)Constants.ModeID.HOLLOWIN_RAID_EASY
            || mode == (int)Constants.ModeID.HOLLOWIN_RAID_HARD;
    }

    private FireCustomEvent RaidInfo()
    {
        return CustomEvent(EVENT_RAID_INFO, _state.halloweenBossHP, _state.halloweenBossMaxHP);
    }

    // The play begins: the boss (Units.xml, IsBoss: Scene_Game shows its hit points) in the middle of the field, the humans' enemy.
    private void SpawnRaidBoss(ServerState.Room room, ServerState.Round round, ServerState.ModeRound mode)
    {
        System.Xml.XmlNode row = GameTable("Data/Units").SelectSingleNode("//Unit[@ID='" + RAID_BOSS_UNIT + "']");
        System.Xml.XmlElement map = MapFileRoot(round.mapID);
        mode.bossID = RAID_BOSS_ID_BASE + round.fieldID;
        mode.bossHP = int.Parse(row.SelectSingleNode("HP").InnerText);
        TUnit boss = FieldUnit(mode.bossID, UnitType.MONSTER, round.fieldID, RAID_BOSS_UNIT, row.SelectSingleNode("Name").InnerText,
            int.Parse(map.GetAttribute("width")) * Constants.TILE_SIZE / 2, int.Parse(map.GetAttribute("height")) * Constants.TILE_SIZE / 2, mode.bossHP);
        boss.enemyTag = Constants.EnemyTag.ENEMY;
        MultiUnitJoined joined = new MultiUnitJoined();
        joined.units.Add(boss);
        SendToRoom(room, Packet.Type.MULTI_UNIT_JOINED, joined, -1);
    }

    // A hit on the boss: its hit points down for everyone (UNIT_ATTACKED) by the skill's damage, counted for the human who hit
    // it; the boss down ends the round. Hits on players go on to the round.
    private bool RaidBossAttacked(Connection connection, SkillAttacked request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.Room room = round == null ? null : FindRoom(round.roomID);
        ServerState.ModeRound mode = room == null || !IsRaid(room.mode) ? null : ModeRoundOf(round);
        if (mode == null || mode.bossID == 0 || !request.unitIDs.Contains(mode.bossID))
        {
            return false;
        }
        ServerState.RoundPlayer attacker = Me(round, connection);
        int damage = Math.Min(SkillDamage(request.skillID), mode.bossHP);
        if (attacker != null && round.state == Room.State.Game && Constants.EnemyTag.IsHuman(attacker.enemyTag) && damage > 0)
        {
            mode.bossHP -= damage;
            mode.bossDamage[attacker.id] = RaidDamage(mode, attacker.id) + damage;
            UnitAttacked hit = new UnitAttacked();
            hit.attackedID = mode.bossID;
            hit.attackerID = attacker.id;
            hit.skillID = request.skillID;
            hit.damage = damage;
            SendToRoom(room, Packet.Type.UNIT_ATTACKED, hit, -1);
            Console.WriteLine("Raid " + room.id + ": the boss at " + mode.bossHP);
        }
        request.unitIDs.Remove(mode.bossID);
        if (request.unitIDs.Count > 0)
        {
            HandleSkillAttacked(connection, request);
        }
        if (mode.bossHP <= 0)
        {
            EndRound(room, round);
        }
        return true;
    }

    // The player's damage to the boss this round (-1: everyone's).
    private static int RaidDamage(ServerState.ModeRound mode, long playerID)
    {
        int damage = 0;
        foreach (KeyValuePair<long, int> done in mode.bossDamage)
        {
            damage += playerID == -1 || done.Key == playerID ? done.Value : 0;
        }
        return damage;
    }

    #endregion

    #region 34 CA_BOMBERMAN

    private const int EVENT_BOMB = 20;                  // the bomb's indicator on the unit {unit id} (MovableUnit.ReadyToBomb)

    // The oni's hit (its touch or skill, or a human running into it: ON_SELF_ATTACKED) on a human is a bomb: the bomb's
    // indicator on that human (custom event 20) and its stun (CA_STUN); the next hit on the stunned human catches it
    // (ModeRules.Catches).
    private void RegisterBomberman()
    {
        First(Packet.Type.SKILL_ATTACKED, (c, p) =>
        {
            SkillAttacked request = Utility.GetExtensible<SkillAttacked>(p);
            ServerState.Round round = BombermanRound(c);
            ServerState.RoundPlayer attacker = round == null ? null : Me(round, c);
            if (attacker == null)
            {
                return false;
            }
            foreach (long id in request.unitIDs)
            {
                ServerState.RoundPlayer attacked;
                if (round.players.TryGetValue(id, out attacked))
                {
                    BombermanHit(round, attacker, attacked, request.skillID);
                }
            }
            return true;
        });
        First(Packet.Type.ON_SELF_ATTACKED, (c, p) =>
        {
            SelfAttacked request = Utility.GetExtensible<SelfAttacked>(p);
            ServerState.Round round = BombermanRound(c);
            ServerState.RoundPlayer me = round == null ? null : Me(round, c);
            ServerState.RoundPlayer attacker;
            if (me == null || !round.players.TryGetValue(request.AttackerID, out attacker))
            {
                return false;
            }
            BombermanHit(round, attacker, me, request.skillID);
            return true;
        });
    }

    // The sender's round while a CA_BOMBERMAN round plays, or null.
    private ServerState.Round BombermanRound(Connection connection)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.Room room = round == null ? null : FindRoom(round.roomID);
        return room != null && room.mode == (int)Constants.ModeID.CA_BOMBERMAN && round.state == Room.State.Game ? round : null;
    }

    private void BombermanHit(ServerState.Round round, ServerState.RoundPlayer attacker, ServerState.RoundPlayer attacked, int skillID)
    {
        if (attacker.enemyTag == attacked.enemyTag || attacked.caught)
        {
            return;
        }
        bool bomb = attacker.enemyTag == Constants.EnemyTag.ENEMY && Constants.EnemyTag.IsHuman(attacked.enemyTag)
            && !ModeRules.Stunned(attacked) && !ModeRules.Stunned(attacker);
        Attacked(round, attacker, attacked, skillID);
        if (bomb)
        {
            ServerState.Room room = FindRoom(round.roomID);
            attacked.state |= (int)UnitState.CA_STUN;
            Console.WriteLine("Bomberman " + room.id + ": " + attacker.id + " bombed " + attacked.id);
            SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_BOMB, (int)attacked.id), -1);
            SendUnitUpdated(room, round, attacked, false);
        }
    }

    #endregion

    private static FireCustomEvent CustomEvent(int type, params int[] values)
    {
        FireCustomEvent e = new FireCustomEvent();
        e.type = type;
        e.@params.AddRange(values);
        return e;
    }
}
