// Game server stand-in (the game's server is not rebuilt): the plaza's booth games (modes 45 ~ 54, BoothModeManagerBase).
// A booth room (PacketHandlers.Plaza.cs: CREATE_BOOTHROOM / C2S_JOIN_BOOTH_ROOM) plays one player at a time: entering a
// free booth (WELCOME_FIELD_DONE) or START_GAME takes the turn when nobody has it (READY, the 3-2-1 count and START with the
// turn's time: the Plaza's StartBoothTurn), else START_GAME is refused; after each turn the next player in join order has
// it. The booth's rules are not rebuilt: the turn ends by its timer (RESULT_FAIL_TIMEOUT), by what the mode's client
// reports (cheerleading's custom event 77 and its result codes) or by the booth's play (BOOTH_PLAYS: what the player does
// that wins); then the result's actions (SEND_SHOW_BOOTH_ACTION 1, 2), the result (RESULT_SUCCESS / RESULT_FAIL) and back
// to WAITING for the next player.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using sylefen;

public partial class PacketHandlers
{
    private const int BOOTH_TURN_SECONDS = 20;          // a turn's play time (BoothStateChanged.time: the manager's gameTimer)
    private const int BOOTH_ACTION_MS = 1000;           // the result's actions, a second apart
    private const int BOOTH_NOTICE_MS = 3000;           // the result's notice (Popup_BoothNoticeClear / Fail, 3 s), then WAITING
    private const int BOOTH_NEXT_TURN_MS = 3000;        // WAITING shown this long, then the next player's turn
    private const int CUSTOM_EVENT_CHEERLEADING = 77;   // Mode50Manager_BOOTH_MODE_CHEERLEADING: {result, action} / {END}
    private const int CHEER_CORRECT = 1;                // its ResultType.SAME_SKILL_CORRECT: the turn goes on
    private const int CHEER_END = 100;                  // its ResultType.END_CHEERLEADING: danced to the end
    private const int CUSTOM_EVENT_FAIRY_TALE = 82;     // Mode54Manager_BOOTH_MODE_FAIRY_TALE.SetQuestion {1 shown / 0, puppet}
    private const int FAIRY_TALE_PUPPETS = 5;           // one for each of its answer tiles
    private const int CUSTOM_EVENT_CONTROLLER = 78;     // Scene_Game.SetController(param 1)
    private static readonly int[] CHEERLEADERS = { 2709, 2710 };   // the cheerleading booth's cheerleaders (its units)
    private const int FAIRY_TALE_FIRST_TILE = 3116;     // Mode54Manager_BOOTH_MODE_FAIRY_TALE: the answer tiles 3116 ~ 3120 (puppet 0 ~ 4)
    private const int BOOTH_UNIT_TAG = 2;               // an NPC's enemy tag (Terrain2D's NPC objects): the players' skills hit it
    private const int BOOTH_SKILL_SLOT = 1;             // Scene_Game.equipOneshotSkill's slot
    private const int BOOTH_SPOT_X = 288;               // where the player of a booth with a unit to hit stands, facing down
    private const int BOOTH_SPOT_Y = 160;

    // A booth's play: the skill the turn equips at START (EQUIP_ONE_SHOT_SKILL) with its uses, and what wins the turn.
    private class BoothPlay
    {
        public int skill = -1;      // Skills.xml
        public int uses;
        public int firstSkill = -1; // a second skill, on the first button (the cheerleading's jump; its stand on the second)
        public int unit = -1;       // Units.xml: the booth's unit, below the player's spot; the skill's hit on it wins (SKILL_ATTACKED)
        public int distance;        // the unit's distance below the spot (pixels)
        public int usesToWin;       // else so many uses of the skill win (SHOT_SKILL)
        public string touch;        // else touching this (EVENT_TOUCHED: a map object's name, or "ITEMTILE_" the puppet's tile) wins
    }

    private static readonly Dictionary<int, BoothPlay> BOOTH_PLAYS = new Dictionary<int, BoothPlay>
    {
        { (int)Constants.ModeID.BOOTH_MODE_CHEERLEADING, new BoothPlay { firstSkill = 1115, skill = 1116, uses = BOOTH_TURN_SECONDS } }, // a move a second at most; won by its custom event 77
        { (int)Constants.ModeID.BOOTH_MODE_ARCHERY, new BoothPlay { skill = 1084, uses = 3, unit = 2691, distance = 96 } },  // an arrow on the target
        { (int)Constants.ModeID.BOOTH_MODE_BASEBALL, new BoothPlay { skill = 1108, uses = 3, unit = 2692, distance = 32 } }, // the bat on the pitch
        { (int)Constants.ModeID.BOOTH_MODE_SOCCER, new BoothPlay { skill = 1108, uses = 3, unit = 2693, distance = 32 } },   // the kick into the goal
        { (int)Constants.ModeID.BOOTH_MODE_CAMERA, new BoothPlay { skill = 1117, uses = 1, usesToWin = 1 } },                // a pose
        { (int)Constants.ModeID.BOOTH_MODE_FASHION, new BoothPlay { touch = "CHANGE_" } },                                   // a mannequin's outfit
        { (int)Constants.ModeID.BOOTH_MODE_KUMDO, new BoothPlay { skill = 1108, uses = 3, unit = 2694, distance = 32 } },    // the strike on the opponent
        { (int)Constants.ModeID.BOOTH_MODE_FOODFIGHT, new BoothPlay { skill = 1118, uses = 10, usesToWin = 5 } },            // five bites
        { (int)Constants.ModeID.BOOTH_MODE_UFO, new BoothPlay { skill = 1108, uses = 3, unit = 2695, distance = 32 } },      // the claw on a prize
        { (int)Constants.ModeID.BOOTH_MODE_FAIRY_TALE, new BoothPlay { touch = "ITEMTILE_" } },                              // the puppet's tile
    };

    private static readonly Random _boothRandom = new Random();

    partial void RegisterBooth()
    {
        First(Packet.Type.START_GAME, (c, p) => HandleBoothStart(c));
        // The game never sends START_GAME in a booth (Scene_Game hides the button): entering a free booth begins one's turn.
        First(Packet.Type.WELCOME_FIELD_DONE, (c, p) => { BoothTurnIfFree(RoomOf(c), c); return false; });
        First(Packet.Type.FIRE_CUSTOM_EVENT, (c, p) => HandleBoothCustomEvent(c, Utility.GetExtensible<FireCustomEvent>(p)));
        First(Packet.Type.SKILL_ATTACKED, (c, p) => HandleBoothHit(c, Utility.GetExtensible<SkillAttacked>(p)));
        First(Packet.Type.SHOT_SKILL, (c, p) => HandleBoothShot(c, Utility.GetExtensible<ShotSkill>(p)));
        First(Packet.Type.MOVE, (c, p) => { BoothMoved(c, p); return false; });     // then the plaza's relay
        First(Packet.Type.EVENT_TOUCHED, (c, p) => HandleBoothTouched(c, Utility.GetExtensible<EventTouched>(p)));
        // Out of a booth during one's turn: the booth is free at once (a closed connection's turn ends at its next timer).
        Action<Connection, Packet> leave = _handlers[Packet.Type.LEAVE_ROOM];
        _handlers[Packet.Type.LEAVE_ROOM] = (c, p) =>
        {
            ServerState.Room booth = RoomOf(c);
            long playerID = c.player == null ? -1 : c.player.id;
            leave(c, p);
            if (IsBooth(booth) && booth.boothPlayerID == playerID && playerID != -1 && FindRoom(booth.id) != null)
            {
                FreeBooth(booth);
            }
        };
    }

    private static bool IsBooth(ServerState.Room room)
    {
        return room != null && Constants.Mode.IsBoothMode(room.mode) && room.parentID != -1;
    }

    // START_GAME in a booth: the player's turn when the booth is free (its player gone counts as free).
    private bool HandleBoothStart(Connection connection)
    {
        ServerState.Room booth = RoomOf(connection);
        if (!IsBooth(booth))
        {
            return false;
        }
        if (booth.boothPlayerID != -1 && booth.players.Contains(booth.boothPlayerID))
        {
            string playing = _state.players[booth.boothPlayerID].name;
            Refuse(connection, booth.boothPlayerID == connection.player.id ? "It is already your turn." : playing + " is playing: please wait for your turn.");
            return true;
        }
        BeginBoothTurn(connection, booth);
        return true;
    }

    // The turn of a player who entered a free booth, or of the next one after a turn.
    private void BoothTurnIfFree(ServerState.Room booth, Connection connection)
    {
        if (IsBooth(booth) && connection != null && (booth.boothPlayerID == -1 || !booth.players.Contains(booth.boothPlayerID)))
        {
            BeginBoothTurn(connection, booth);
        }
    }

    // The player's turn: READY, the count and START (the Plaza's StartBoothTurn), then the turn's timers.
    private void BeginBoothTurn(Connection connection, ServerState.Room booth)
    {
        booth.boothPlayerID = connection.player.id;
        booth.boothTurn++;
        booth.boothDecided = false;
        booth.boothStarted = false;
        booth.boothUses = 0;
        booth.boothStunned = false;
        Console.WriteLine("BOOTH " + booth.id + " mode " + booth.mode + ": turn " + booth.boothTurn + " of " + connection.player.name);
        StartBoothTurn(connection, booth);
        BoothPlay play;
        BOOTH_PLAYS.TryGetValue(booth.mode, out play);
        if (play != null && play.unit != -1)
        {
            // The player steps up to the booth's spot, facing its unit.
            TUnit me = PlacedUnit(connection.player, booth);
            me.position[0] = BOOTH_SPOT_X;
            me.position[1] = BOOTH_SPOT_Y;
            SendToRoom(booth, Packet.Type.UNIT_UPDATED, new UnitUpdated { unit = me, fixPosition = true }, -1);
        }
        BoothLater(booth, (BOOTH_COUNT_FROM + BOOTH_TURN_SECONDS) * 1000, room => EndBoothTurn(room, BoothModeManagerBase.State.RESULT_FAIL_TIMEOUT));
    }

    // START of the player's turn (sent by the Plaza's StartBoothTurn): the booth's skills equipped; the fairy tale's puppet
    // asks its question and the player, held still at READY, may walk to its tile.
    private void BoothStarted(ServerState.Room booth, long playerID)
    {
        BoothPlay play;
        Connection connection = FindGameConnection(playerID);
        if (booth.boothPlayerID != playerID || booth.boothDecided || connection == null || !BOOTH_PLAYS.TryGetValue(booth.mode, out play))
        {
            return;
        }
        booth.boothStarted = true;
        if (play.skill != -1)
        {
            connection.Send(Packet.Type.EQUIP_ONE_SHOT_SKILL, new EquipOneShotSkill { slot = BOOTH_SKILL_SLOT, skillID = play.skill, count = play.uses });
        }
        if (play.firstSkill != -1)
        {
            connection.Send(Packet.Type.EQUIP_ONE_SHOT_SKILL, new EquipOneShotSkill { slot = 0, skillID = play.firstSkill, count = play.uses });
        }
        if (booth.mode == (int)Constants.ModeID.BOOTH_MODE_FAIRY_TALE)
        {
            booth.boothQuestion = _boothRandom.Next(FAIRY_TALE_PUPPETS);
            SendToRoom(booth, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(CUSTOM_EVENT_FAIRY_TALE, 1, booth.boothQuestion), -1);
            connection.Send(Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(CUSTOM_EVENT_CONTROLLER, 1));
        }
    }

    // Cheerleading's custom event 77 from the player whose turn it is: a correct move goes to the others in the booth
    // (they play it: HandleResult), a wrong one too and fails the turn; END (danced through) is the success.
    private bool HandleBoothCustomEvent(Connection connection, FireCustomEvent request)
    {
        ServerState.Room booth = RoomOf(connection);
        if (!IsBooth(booth) || request.type != CUSTOM_EVENT_CHEERLEADING)
        {
            return false;
        }
        if (booth.boothPlayerID != connection.player.id || booth.boothDecided || request.@params.Count == 0)
        {
            return true;                                // not the turn's: nothing to tell
        }
        int result = request.@params[0];
        if (result == CHEER_END)
        {
            EndBoothTurn(booth, BoothModeManagerBase.State.RESULT_SUCCESS_ACTION);
            return true;
        }
        if (request.@params.Count >= 2)
        {
            SendToRoom(booth, Packet.Type.FIRE_CUSTOM_EVENT, request, connection.player.id);
        }
        if (result != CHEER_CORRECT)
        {
            EndBoothTurn(booth, BoothModeManagerBase.State.RESULT_FAIL_ACTION);
        }
        return true;
    }

    // The booth's play of the player whose turn it is (not decided yet): the skill's hit on the booth's unit wins.
    private bool HandleBoothHit(Connection connection, SkillAttacked request)
    {
        ServerState.Room booth = RoomOf(connection);
        BoothPlay play;
        if (!IsBooth(booth) || !BOOTH_PLAYS.TryGetValue(booth.mode, out play))
        {
            return false;
        }
        if (BoothTurnOf(booth, connection) && play.unit != -1 && request.skillID == play.skill && request.unitIDs.Contains(BoothUnitID(booth, 0)))
        {
            EndBoothTurn(booth, BoothModeManagerBase.State.RESULT_SUCCESS_ACTION);
        }
        return true;
    }

    // A skill used in a booth: shown to the others; so many uses of the booth's skill win. The food fight's bite too soon
    // after the last chokes (Mode52Manager_BOOTH_MODE_FOODFIGHT.OnEat stuns the player, whose move tells it before the bite:
    // a stunned player cannot bite, so the bite after a stun's move is that one) and does not count.
    private bool HandleBoothShot(Connection connection, ShotSkill request)
    {
        ServerState.Room booth = RoomOf(connection);
        if (!IsBooth(booth))
        {
            return false;
        }
        request.unitID = connection.player.id;
        SendToRoom(booth, Packet.Type.SHOT_SKILL, request, connection.player.id);
        BoothPlay play;
        if (BoothTurnOf(booth, connection) && BOOTH_PLAYS.TryGetValue(booth.mode, out play) && play.usesToWin > 0 && request.skillID == play.skill)
        {
            bool choked = booth.boothStunned;
            booth.boothStunned = false;
            if (!choked && ++booth.boothUses >= play.usesToWin)
            {
                EndBoothTurn(booth, BoothModeManagerBase.State.RESULT_SUCCESS_ACTION);
            }
        }
        return true;
    }

    // The turn's player's move: whether it is stunned (a move of int16 positions, a small map's, is 24 bytes: Utility.MakeMovePacket).
    private void BoothMoved(Connection connection, Packet packet)
    {
        ServerState.Room booth = RoomOf(connection);
        if (IsBooth(booth) && packet.move != null && BoothTurnOf(booth, connection))
        {
            booth.boothStunned = (Utility.ParseMovePacket(packet.move.Length < 28, packet.move).state & (int)UnitState.STUN) != 0;
        }
    }

    // A touch in a booth: a mannequin's map object wins; the fairy tale's answer tile wins when it is the puppet asked, else fails.
    private bool HandleBoothTouched(Connection connection, EventTouched request)
    {
        ServerState.Room booth = RoomOf(connection);
        BoothPlay play;
        if (!IsBooth(booth) || !BOOTH_PLAYS.TryGetValue(booth.mode, out play) || play.touch == null || request.name == null
            || !request.name.StartsWith(play.touch) || !BoothTurnOf(booth, connection))
        {
            return IsBooth(booth);
        }
        int tile;
        if (booth.mode != (int)Constants.ModeID.BOOTH_MODE_FAIRY_TALE)
        {
            EndBoothTurn(booth, BoothModeManagerBase.State.RESULT_SUCCESS_ACTION);
        }
        else if (booth.boothQuestion != -1 && int.TryParse(request.name.Substring(play.touch.Length), out tile)
            && tile >= FAIRY_TALE_FIRST_TILE && tile < FAIRY_TALE_FIRST_TILE + FAIRY_TALE_PUPPETS)
        {
            EndBoothTurn(booth, tile - FAIRY_TALE_FIRST_TILE == booth.boothQuestion ? BoothModeManagerBase.State.RESULT_SUCCESS_ACTION : BoothModeManagerBase.State.RESULT_FAIL_ACTION);
        }
        return true;
    }

    private bool BoothTurnOf(ServerState.Room booth, Connection connection)
    {
        return booth.boothPlayerID == connection.player.id && booth.boothStarted && !booth.boothDecided;
    }

    // The turn's result: its action state (RESULT_FAIL_TIMEOUT / RESULT_FAIL_ACTION / RESULT_SUCCESS_ACTION) and the two
    // actions, the result with its notice, then WAITING: the booth is free.
    private void EndBoothTurn(ServerState.Room booth, int actionState)
    {
        if (booth.boothDecided)
        {
            return;
        }
        booth.boothDecided = true;
        bool success = actionState == BoothModeManagerBase.State.RESULT_SUCCESS_ACTION;
        Console.WriteLine("BOOTH " + booth.id + ": turn " + booth.boothTurn + " " + (success ? "succeeded" : "failed") + " (state " + actionState + ")");
        SendBoothState(booth, actionState);
        BoothPlay play;
        Connection player = FindGameConnection(booth.boothPlayerID);
        if (BOOTH_PLAYS.TryGetValue(booth.mode, out play) && play.skill != -1 && player != null)
        {
            player.Send(Packet.Type.EQUIP_ONE_SHOT_SKILL, new EquipOneShotSkill { slot = BOOTH_SKILL_SLOT });   // the turn's skills taken back
            if (play.firstSkill != -1)
            {
                player.Send(Packet.Type.EQUIP_ONE_SHOT_SKILL, new EquipOneShotSkill { slot = 0 });
            }
        }
        for (int action = 1; action <= 2; action++)
        {
            int count = action;
            BoothLater(booth, count * BOOTH_ACTION_MS, room => SendToRoom(room, Packet.Type.SEND_SHOW_BOOTH_ACTION, new ShowBoothAction { actionCount = count }, -1));
        }
        BoothLater(booth, 3 * BOOTH_ACTION_MS, room =>
        {
            if (room.mode == (int)Constants.ModeID.BOOTH_MODE_FAIRY_TALE)
            {
                room.boothQuestion = -1;
                SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(CUSTOM_EVENT_FAIRY_TALE, 0, -1), -1);
            }
            SendBoothState(room, success ? BoothModeManagerBase.State.RESULT_SUCCESS : BoothModeManagerBase.State.RESULT_FAIL);
        });
        BoothLater(booth, 3 * BOOTH_ACTION_MS + BOOTH_NOTICE_MS, FreeBooth);
    }

    private void SendBoothState(ServerState.Room booth, int state)
    {
        SendToRoom(booth, Packet.Type.BoothStateChanged, new BoothStateChanged { playerID = booth.boothPlayerID, state = state }, -1);
    }

    // Back to WAITING (the turn's player is named: the manager resets what it showed for that player); after a pause the
    // next player in the booth's join order after that one (wrapping around; the same one when alone) has the turn.
    private void FreeBooth(ServerState.Room booth)
    {
        SendBoothState(booth, BoothModeManagerBase.State.WAITING);
        long last = booth.boothPlayerID;
        booth.boothPlayerID = -1;
        booth.boothDecided = false;
        long roomID = booth.id;
        int turn = booth.boothTurn;
        Task.Delay(BOOTH_NEXT_TURN_MS).ContinueWith(_ =>
        {
            lock (_state)
            {
                ServerState.Room room = FindRoom(roomID);
                if (room != null && room.boothTurn == turn && room.players.Count > 0)
                {
                    BoothTurnIfFree(room, FindGameConnection(room.players[(room.players.IndexOf(last) + 1) % room.players.Count]));
                }
            }
        });
    }

    // Runs later under the state's lock while the booth is on this turn; a turn whose player left ends at once (WAITING).
    private void BoothLater(ServerState.Room booth, int ms, Action<ServerState.Room> then)
    {
        long roomID = booth.id;
        int turn = booth.boothTurn;
        Task.Delay(ms).ContinueWith(_ =>
        {
            lock (_state)
            {
                try
                {
                    ServerState.Room room = FindRoom(roomID);
                    if (room == null || room.boothTurn != turn || room.boothPlayerID == -1)
                    {
                        return;
                    }
                    if (!room.players.Contains(room.boothPlayerID))
                    {
                        FreeBooth(room);
                        return;
                    }
                    then(room);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Booth timer: " + e);
                }
            }
        });
    }

    // A booth's own units: the cheerleading booth's two cheerleaders (playerID -1), side by side below the players; a
    // booth's unit to hit (an NPC, not on the players' side), below the spot where its player stands.
    private void BoothFieldUnits(ServerState.Room room, WelcomeField welcome)
    {
        BoothPlay play;
        if (!IsBooth(room))
        {
            return;
        }
        if (BOOTH_PLAYS.TryGetValue(room.mode, out play) && play.unit != -1)
        {
            TUnit unit = FieldUnit(BoothUnitID(room, 0), UnitType.NPC, 0, play.unit, string.Empty, BOOTH_SPOT_X, BOOTH_SPOT_Y + play.distance, 100);
            unit.enemyTag = BOOTH_UNIT_TAG;
            welcome.units.Add(unit);
        }
        if (room.mode != (int)Constants.ModeID.BOOTH_MODE_CHEERLEADING)
        {
            return;
        }
        for (int i = 0; i < CHEERLEADERS.Length; i++)
        {
            // A player's looks without a player (as story mode's).
            welcome.units.Add(FieldUnit(BoothUnitID(room, i), UnitType.PLAYER, 0, CHEERLEADERS[i], string.Empty, 256 + i * 64, 320, 100));
        }
    }

    // A booth's field: its own map (Maps.xml 5100 + its mode) where it has one, else the tent's (as a tent's or maker's room).
    private int BoothField(ServerState.Room room)
    {
        int booth = PLAZA_FIELD + room.mode;
        return IsBooth(room) && GameTable("Data/Maps").SelectSingleNode("//Map[@ID='" + booth + "']") != null ? booth : TENT_FIELD;
    }

    // A booth's own unit's id: not a player's (theirs are positive; -1 is none).
    private static long BoothUnitID(ServerState.Room room, int i)
    {
        return -(room.id * CHEERLEADERS.Length + i + 2);
    }
}
