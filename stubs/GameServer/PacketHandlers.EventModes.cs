// Game server stand-in (the game's server is not rebuilt): the event modes' own events beside the plain round
// (PacketHandlers.Round.cs) and the modes' events (PacketHandlers.Modes.cs, ESCAPE's panel and states there). Each
// mode's rules stay the plain round's; here is what each manager's client code waits for, from the round's state, and
// the answers to what its client sends:
// - 36 NOMNOMNOM (a party tent's mode): the humans hunt each other in a ring (room order): each is told its predator and
//   prey (43) and its prey's scent (44); a human who touches or hits its prey eats it (the plain round's catch); the speed
//   stack (45) grows with the humans eaten.
// - 37 ESCAPE: the map's key tile (ItemTiles.xml "Key") gives the human the key (50 {0, EXIT_FLAG}); a human with the key
//   at the exit tile (Mode37Manager_ESCAPE.EXIT_TILE) escapes: out of reach (CLEARED), a survivor; when no human is left
//   on the field the round ends. The oni who walks over the map's smell item (ItemTiles.xml "Smell") picks it up: it smells
//   each human still on the field for a while (44 {human, seconds}, Mode37Manager_ESCAPE.AddSmellTarget).
// - 42 CAMP_MAZE: the maze's lost pets (Units.xml item units) on the free START points; a player who touches one takes it
//   as a tail pet (74 {player, pet}) and it leaves the field.
// - 55 RESCUE: the humans and the zombies are the round's two teams; each side's roles to pick (84 {0, roles...},
//   Panel_RescueSelect); a pick (84 {1, role} a human / {2, role, spawn} a zombie) is taken for the side's others
//   (84 {1, role}) and is the picker's TPlayer.game.role (0 until picked: RoomPlayerUpdated closes its panel,
//   Mode55Manager_RESCUE.HandleRoomPlayerUpdated); a zombie's spawn point (the map's PLG_N) moves its unit there.
using System;
using System.Collections.Generic;
using System.Xml;
using sylefen;

public partial class PacketHandlers
{
    private const int EVENT_NOM_HUNT = 43;              // {predator, prey} (Mode36Manager_NOMNOMNOM.SetPreyPredator)
    private const int EVENT_SMELL = 44;                 // {target, seconds} (Mode36.UseSmellItem, Mode37.AddSmellTarget)
    private const int EVENT_NOM_SPEED = 45;             // {stacks} (Scene_Game.NNNSpeedStack)
    private const int EVENT_MAZE_PET = 74;              // {player, pet unit} (Mode42Manager_CAMP_MAZE.CreateTailPet)
    private const int EVENT_RESCUE = 84;                // {0, roles...} / {1, role} / {2, role, spawn} (Mode55Manager_RESCUE)
    private const int SMELL_SECONDS = 10;
    private const int SMELL_ITEM_SECONDS = 10;          // how long ESCAPE's smell item shows the oni each human (Panel_Smell)
    private const int MAX_SPEED_STACK = 5;              // Scene_Game.HandleFireCustomEvent 45: five stack marks
    private const int MAZE_PET_UNIT = 1522;             // Units.xml: the maze's lost pet (an item unit a touch takes)
    private const long MAZE_PET_IDS = 1000000000L;      // the pets' unit ids: this + field id * 100 + n
    private static readonly int[] RESCUE_HUMAN_ROLES = { 1, 2, 3 };    // the roles the select panel offers (rescue_mode_N)
    private static readonly int[] RESCUE_ZOMBIE_ROLES = { 4, 5, 6 };

    private System.Threading.Timer _eventModesTimer;
    private int _escapeKeyTile = -1;
    private int _escapeSmellTile = -1;

    partial void RegisterEventModes()
    {
        foreach (XmlElement tile in GameTable("Data/ItemTiles").SelectNodes("//ItemTile"))
        {
            if (tile.SelectSingleNode("Name").InnerText == "Key")
            {
                _escapeKeyTile = int.Parse(tile.GetAttribute("ID"));
            }
            else if (tile.SelectSingleNode("Name").InnerText == "Smell")
            {
                _escapeSmellTile = int.Parse(tile.GetAttribute("ID"));
            }
        }
        First(Packet.Type.REQUEST_ITEMTILE_ACTION, (c, p) => HandleEscapeTile(c, Utility.GetExtensible<RequestItemTileAction>(p)));
        First(Packet.Type.EVENT_TOUCHED, (c, p) => HandleEscapeSmell(c, Utility.GetExtensible<EventTouched>(p)) || HandleEscapeKeyTouched(c, Utility.GetExtensible<EventTouched>(p)));
        First(Packet.Type.SKILL_ATTACKED, (c, p) => HandleEventModeAttacked(c, Utility.GetExtensible<SkillAttacked>(p)));
        First(Packet.Type.ON_SELF_ATTACKED, (c, p) => HandleEscapedSelfAttacked(c));
        First(Packet.Type.FIRE_CUSTOM_EVENT, (c, p) => HandleRescuePick(c, Utility.GetExtensible<FireCustomEvent>(p)));
        _eventModesTimer = new System.Threading.Timer(_ => TickEventModes(), null, 100, 100);
    }

    private static bool IsEventMode(int mode)
    {
        return mode == (int)Constants.ModeID.NOMNOMNOM || mode == (int)Constants.ModeID.ESCAPE
            || mode == (int)Constants.ModeID.CAMP_MAZE || mode == (int)Constants.ModeID.RESCUE;
    }

    // Each round of these modes at its state changes (and NOMNOMNOM's ring whenever it changed).
    private void TickEventModes()
    {
        lock (_state)
        {
            try
            {
                foreach (ServerState.Round round in new List<ServerState.Round>(_state.rounds.Values))
                {
                    ServerState.Room room = FindRoom(round.roomID);
                    if (room == null || !IsEventMode(room.mode))
                    {
                        continue;
                    }
                    ServerState.ModeRound mode = ModeRoundOf(round);
                    bool began = mode.eventState != round.state && round.state == Room.State.Game;
                    mode.eventState = round.state;
                    if (room.mode == (int)Constants.ModeID.NOMNOMNOM && round.state == Room.State.Game)
                    {
                        Hunt(room, round, mode);
                    }
                    else if (room.mode == (int)Constants.ModeID.CAMP_MAZE && began)
                    {
                        LosePets(room, round, mode);
                    }
                    else if (room.mode == (int)Constants.ModeID.RESCUE && began)
                    {
                        SendRescueRoles(round);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Event modes timer: " + e);
            }
        }
    }

    // A hit in these modes: an escaped human is out of reach; a NOMNOMNOM human eats its prey; a maze pet is taken.
    private bool HandleEventModeAttacked(Connection connection, SkillAttacked request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer attacker = round == null ? null : Me(round, connection);
        ServerState.Room room = attacker == null ? null : FindRoom(round.roomID);
        if (room == null || !IsEventMode(room.mode) || round.state != Room.State.Game)
        {
            return false;
        }
        ServerState.ModeRound mode = ModeRoundOf(round);
        if (room.mode == (int)Constants.ModeID.ESCAPE && (mode.escaped.Contains(attacker.id) || request.unitIDs.Exists(mode.escaped.Contains)))
        {
            SkillAttacked reachable = new SkillAttacked();
            reachable.skillID = request.skillID;
            reachable.unitIDs.AddRange(request.unitIDs.FindAll(id => !mode.escaped.Contains(id)));
            if (!mode.escaped.Contains(attacker.id))
            {
                HandleSkillAttacked(connection, reachable);
            }
            return true;
        }
        if (room.mode == (int)Constants.ModeID.NOMNOMNOM && Constants.EnemyTag.IsHuman(attacker.enemyTag))
        {
            long prey = PreyOf(room, round, attacker.id);
            if (prey != attacker.id && request.unitIDs.Contains(prey))
            {
                UnitAttacked hit = new UnitAttacked();
                hit.attackedID = prey;
                hit.attackerID = attacker.id;
                hit.skillID = request.skillID;
                SendToRoom(room, Packet.Type.UNIT_ATTACKED, hit, -1);
                Console.WriteLine("NOMNOMNOM " + room.id + ": " + attacker.id + " ate its prey " + prey);
                Catch(room, round, attacker, round.players[prey]);
                return true;
            }
        }
        if (room.mode == (int)Constants.ModeID.CAMP_MAZE)
        {
            long pet = request.unitIDs.Find(mode.pets.ContainsKey);
            if (pet != 0)
            {
                TakePet(room, round, mode, attacker, pet);
                return true;
            }
        }
        return false;
    }

    #region 37 ESCAPE: the key and the exit

    // The key tile gives the human the key; with it the exit lets the human out. Other tiles: the plain round's switch.
    private bool HandleEscapeTile(Connection connection, RequestItemTileAction request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        ServerState.Room room = me == null ? null : FindRoom(round.roomID);
        int tileID;
        if (room == null || room.mode != (int)Constants.ModeID.ESCAPE || request.position.Count < 2
            || !round.tiles.TryGetValue(TileKey((int)request.position[0] / Constants.TILE_SIZE, (int)request.position[1] / Constants.TILE_SIZE), out tileID)
            || "ITEMTILE_" + tileID != request.name || (tileID != _escapeKeyTile && tileID != Mode37Manager_ESCAPE.EXIT_TILE))
        {
            return false;
        }
        ServerState.ModeRound mode = ModeRoundOf(round);
        if (round.state != Room.State.Game || !Constants.EnemyTag.IsHuman(me.enemyTag) || mode.escaped.Contains(me.id))
        {
            return true;
        }
        if (tileID == _escapeKeyTile)
        {
            if (mode.keys.Add(me.id))
            {
                Console.WriteLine("ESCAPE " + room.id + ": " + me.id + " has the key");
                connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_ESCAPE_STATE, 0, Mode37Manager_ESCAPE.EXIT_FLAG));
            }
            return true;
        }
        if (!mode.keys.Contains(me.id))
        {
            Refuse(connection, "The exit is locked: find the key first.");
            return true;
        }
        // Out: no more within the onis' reach; a survivor at the end. When no human is left on the field, the end.
        mode.escaped.Add(me.id);
        me.state |= (int)UnitState.CLEARED;
        Console.WriteLine("ESCAPE " + room.id + ": " + me.id + " escaped");
        SendUnitUpdated(room, round, me, false);
        if (Humans(round) == mode.escaped.Count)
        {
            EndRound(room, round);
        }
        return true;
    }

    // The key is an activatable tile: the human walking over it touches it (MyPlayerUnit.CheckItemTiles: EVENT_TOUCHED).
    private bool HandleEscapeKeyTouched(Connection connection, EventTouched request)
    {
        return request.name == "ITEMTILE_" + _escapeKeyTile && request.position.Count >= 2 && HandleEscapeTile(connection,
            new RequestItemTileAction { name = request.name, position = { (int)request.position[0], (int)request.position[1] } });
    }

    // The oni walks over the smell item (MyPlayerUnit.CheckItemTiles: EVENT_TOUCHED): picked up, it leaves the field and
    // smells each human still on the field for the oni. A human walking over it: the plain round's touch.
    private bool HandleEscapeSmell(Connection connection, EventTouched request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        ServerState.Room room = me == null ? null : FindRoom(round.roomID);
        int x = request.position.Count < 2 ? -1 : (int)request.position[0] / Constants.TILE_SIZE;
        int y = request.position.Count < 2 ? -1 : (int)request.position[1] / Constants.TILE_SIZE;
        int tileID;
        if (room == null || room.mode != (int)Constants.ModeID.ESCAPE || round.state != Room.State.Game || Constants.EnemyTag.IsHuman(me.enemyTag)
            || request.name != "ITEMTILE_" + _escapeSmellTile || !round.tiles.TryGetValue(TileKey(x, y), out tileID) || tileID != _escapeSmellTile)
        {
            return false;
        }
        round.tiles.Remove(TileKey(x, y));
        SendToRoom(room, Packet.Type.PUT_ITEM_TILE, new PutItemTile { x = x, y = y, tileID = -1, scaleX = -1, scaleY = -1 }, -1);
        Console.WriteLine("ESCAPE " + room.id + ": " + me.id + " picked up the smell item");
        foreach (ServerState.RoundPlayer human in round.players.Values)
        {
            if (ModeRules.Prey(room.mode, human) && !ModeRoundOf(round).escaped.Contains(human.id))
            {
                connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_SMELL, (int)human.id, SMELL_ITEM_SECONDS));
            }
        }
        return true;
    }

    // The escaped human's own unit touched by an oni: out of reach.
    private bool HandleEscapedSelfAttacked(Connection connection)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.Room room = round == null ? null : FindRoom(round.roomID);
        return room != null && room.mode == (int)Constants.ModeID.ESCAPE && ModeRoundOf(round).escaped.Contains(connection.player.id);
    }

    #endregion

    #region 36 NOMNOMNOM: the ring of hunts

    // The humans in the room's order: each hunts the next and is hunted by the one before (the last two hunt each other).
    private static List<long> Ring(ServerState.Room room, ServerState.Round round)
    {
        return room.players.FindAll(id => round.players.ContainsKey(id) && Constants.EnemyTag.IsHuman(round.players[id].enemyTag));
    }

    private static long PreyOf(ServerState.Room room, ServerState.Round round, long hunter)
    {
        List<long> ring = Ring(room, round);
        int i = ring.IndexOf(hunter);
        return i < 0 ? hunter : ring[(i + 1) % ring.Count];
    }

    // Told again whenever the ring changed (a human eaten by another or caught by the oni).
    private void Hunt(ServerState.Room room, ServerState.Round round, ServerState.ModeRound mode)
    {
        List<long> ring = Ring(room, round);
        string hunt = string.Join(",", ring);
        if (hunt == mode.hunt)
        {
            return;
        }
        mode.hunt = hunt;
        for (int i = 0; i < ring.Count; i++)
        {
            Connection connection = FindGameConnection(ring[i]);
            if (connection == null)
            {
                continue;
            }
            long prey = ring[(i + 1) % ring.Count];
            long predator = ring[(i + ring.Count - 1) % ring.Count];
            connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_NOM_HUNT, (int)predator, (int)prey));
            connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_SMELL, (int)prey, SMELL_SECONDS));
        }
        int eaten = round.players.Count - ring.Count - 1;
        SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_NOM_SPEED, Math.Max(0, Math.Min(MAX_SPEED_STACK, eaten))), -1);
    }

    #endregion

    #region 42 CAMP_MAZE: the lost pets

    // A lost pet on each START point no player started on.
    private void LosePets(ServerState.Room room, ServerState.Round round, ServerState.ModeRound mode)
    {
        mode.pets.Clear();
        List<ServerState.RoundObject> starts = round.objects.FindAll(o => o.name.StartsWith("START") && o.name != "START0");
        starts.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        MultiUnitJoined joined = new MultiUnitJoined();
        for (int i = round.players.Count; i < starts.Count; i++)
        {
            long id = MAZE_PET_IDS + round.fieldID * 100L + i;
            mode.pets[id] = starts[i];
            joined.units.Add(PetUnit(round, id, starts[i]));
        }
        SendToRoom(room, Packet.Type.MULTI_UNIT_JOINED, joined, -1);
    }

    private TUnit PetUnit(ServerState.Round round, long id, ServerState.RoundObject at)
    {
        XmlNode row = GameTable("Data/Units").SelectSingleNode("//Unit[@ID='" + MAZE_PET_UNIT + "']");
        return FieldUnit(id, UnitType.NPC, round.fieldID, MAZE_PET_UNIT, row.SelectSingleNode("Name").InnerText, at.x, at.y,
            int.Parse(row.SelectSingleNode("HP").InnerText));
    }

    // The pet follows its finder (74 to everyone) and is off the field; the finder's pets count as its catches.
    private void TakePet(ServerState.Room room, ServerState.Round round, ServerState.ModeRound mode, ServerState.RoundPlayer finder, long pet)
    {
        ServerState.RoundObject at = mode.pets[pet];
        mode.pets.Remove(pet);
        finder.humanKill++;
        Console.WriteLine("CAMP_MAZE " + room.id + ": " + finder.id + " found pet " + pet);
        SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_MAZE_PET, (int)finder.id, (int)pet), -1);
        UnitLeft left = new UnitLeft();
        left.unit = PetUnit(round, pet, at);
        SendToRoom(room, Packet.Type.UNIT_LEFT, left, -1);
    }

    #endregion

    #region 55 RESCUE: the roles

    // The round's sides are teams (Panel_RescueSelect: the human team is (round + 1) % 2), the zombies the other; each
    // player's role is the one picked (0 before).
    private void RescueTRoom(ServerState.Round round, TRoom troom)
    {
        foreach (TPlayer tplayer in troom.players)
        {
            ServerState.RoundPlayer player;
            if (tplayer.game != null && round.players.TryGetValue(tplayer.id, out player))
            {
                int role;
                tplayer.game.team = (troom.round + (Constants.EnemyTag.IsHuman(player.enemyTag) ? 1 : 0)) % 2;
                tplayer.game.role = ModeRoundOf(round).roles.TryGetValue(player.id, out role) ? role : 0;
            }
        }
    }

    private static int[] RescueRolesOf(ServerState.RoundPlayer player)
    {
        return Constants.EnemyTag.IsHuman(player.enemyTag) ? RESCUE_HUMAN_ROLES : RESCUE_ZOMBIE_ROLES;
    }

    // Each side's roles to pick.
    private void SendRescueRoles(ServerState.Round round)
    {
        foreach (ServerState.RoundPlayer player in round.players.Values)
        {
            Connection connection = FindGameConnection(player.id);
            if (connection != null)
            {
                FireCustomEvent roles = CustomEvent(EVENT_RESCUE, 0);
                roles.@params.AddRange(RescueRolesOf(player));
                connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, roles);
            }
        }
    }

    // A pick: {1, role} (a human) or {2, role, spawn point} (a zombie); a role picked once is taken for the side's others.
    private bool HandleRescuePick(Connection connection, FireCustomEvent request)
    {
        ServerState.Round round = RoundOf(connection);
        ServerState.RoundPlayer me = round == null ? null : Me(round, connection);
        ServerState.Room room = me == null ? null : FindRoom(round.roomID);
        if (room == null || room.mode != (int)Constants.ModeID.RESCUE || request.type != EVENT_RESCUE)
        {
            return false;
        }
        int pick = request.@params.Count >= 2 ? request.@params[0] : -1;
        int role = pick > 0 ? request.@params[1] : -1;
        ServerState.ModeRound mode = ModeRoundOf(round);
        if (pick != (Constants.EnemyTag.IsHuman(me.enemyTag) ? 1 : 2) || Array.IndexOf(RescueRolesOf(me), role) < 0 || round.state != Room.State.Game)
        {
            Refuse(connection, "There is no such role to pick now.");
            return true;
        }
        foreach (KeyValuePair<long, int> other in mode.roles)
        {
            if (other.Key != me.id && other.Value == role)
            {
                Refuse(connection, "That role is taken.");
                return true;
            }
        }
        mode.roles[me.id] = role;
        Console.WriteLine("RESCUE " + room.id + ": " + me.id + " picked role " + role);
        RoomPlayerUpdated picked = new RoomPlayerUpdated();
        picked.player = RoundTRoom(room).players.Find(p => p.id == me.id);
        SendToRoom(room, Packet.Type.RoomPlayerUpdated, picked, -1);
        foreach (ServerState.RoundPlayer mate in round.players.Values)
        {
            Connection mateConnection = mate.id == me.id || mate.enemyTag != me.enemyTag ? null : FindGameConnection(mate.id);
            if (mateConnection != null)
            {
                mateConnection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(EVENT_RESCUE, 1, role));
            }
        }
        ServerState.RoundObject spawn = pick == 2 && request.@params.Count >= 3
            ? round.objects.Find(o => o.name == "PLG_" + request.@params[2]) : null;
        if (spawn != null)
        {
            me.x = spawn.x;
            me.y = spawn.y;
            SendUnitUpdated(room, round, me, true);
        }
        return true;
    }

    #endregion
}
