// Game server stand-in (the game's server is not rebuilt): the plaza's booth games (modes 45 ~ 54, BoothModeManagerBase).
// A booth room (PacketHandlers.Plaza.cs: CREATE_BOOTHROOM / C2S_JOIN_BOOTH_ROOM) plays one player at a time: entering a
// free booth (WELCOME_FIELD_DONE) or START_GAME takes the turn when nobody has it (READY, the 3-2-1 count and START with the
// turn's time: the Plaza's StartBoothTurn), else START_GAME is refused; after each turn the next player in join order has
// it. The booth's rules are not rebuilt: the turn ends by its timer (RESULT_FAIL_TIMEOUT) or by what the mode's client
// reports (cheerleading's custom event 77 and its result codes); then the result's actions (SEND_SHOW_BOOTH_ACTION 1, 2),
// the result (RESULT_SUCCESS / RESULT_FAIL) and back to WAITING for the next player.
using System;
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
    private const int FAIRY_TALE_PUPPETS = 4;           // its calls: [!], [메에에에], [크에에엑], [이히히히히]
    private static readonly int[] CHEERLEADERS = { 2709, 2710 };   // the cheerleading booth's cheerleaders (its units)

    private static readonly Random _boothRandom = new Random();

    partial void RegisterBooth()
    {
        First(Packet.Type.START_GAME, (c, p) => HandleBoothStart(c));
        // The game never sends START_GAME in a booth (Scene_Game hides the button): entering a free booth begins one's turn.
        First(Packet.Type.WELCOME_FIELD_DONE, (c, p) => { BoothTurnIfFree(RoomOf(c), c); return false; });
        First(Packet.Type.FIRE_CUSTOM_EVENT, (c, p) => HandleBoothCustomEvent(c, Utility.GetExtensible<FireCustomEvent>(p)));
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
        Console.WriteLine("BOOTH " + booth.id + " mode " + booth.mode + ": turn " + booth.boothTurn + " of " + connection.player.name);
        StartBoothTurn(connection, booth);
        BoothLater(booth, BOOTH_COUNT_FROM * 1000, room =>
        {
            if (room.mode == (int)Constants.ModeID.BOOTH_MODE_FAIRY_TALE)
            {
                SendToRoom(room, Packet.Type.FIRE_CUSTOM_EVENT, CustomEvent(CUSTOM_EVENT_FAIRY_TALE, 1, _boothRandom.Next(FAIRY_TALE_PUPPETS)), -1);
            }
        });
        BoothLater(booth, (BOOTH_COUNT_FROM + BOOTH_TURN_SECONDS) * 1000, room => EndBoothTurn(room, BoothModeManagerBase.State.RESULT_FAIL_TIMEOUT));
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
        for (int action = 1; action <= 2; action++)
        {
            int count = action;
            BoothLater(booth, count * BOOTH_ACTION_MS, room => SendToRoom(room, Packet.Type.SEND_SHOW_BOOTH_ACTION, new ShowBoothAction { actionCount = count }, -1));
        }
        BoothLater(booth, 3 * BOOTH_ACTION_MS, room =>
        {
            if (room.mode == (int)Constants.ModeID.BOOTH_MODE_FAIRY_TALE)
            {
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

    // The cheerleading booth's own units: its two cheerleaders (playerID -1), side by side below the players.
    private void BoothFieldUnits(ServerState.Room room, WelcomeField welcome)
    {
        if (room.mode != (int)Constants.ModeID.BOOTH_MODE_CHEERLEADING || !IsBooth(room))
        {
            return;
        }
        for (int i = 0; i < CHEERLEADERS.Length; i++)
        {
            // Not a player's id (theirs are positive; -1 is none); a player's looks without a player (as story mode's).
            welcome.units.Add(FieldUnit(-(room.id * CHEERLEADERS.Length + i + 2), UnitType.PLAYER, 0, CHEERLEADERS[i], string.Empty, 256 + i * 64, 320, 100));
        }
    }
}
