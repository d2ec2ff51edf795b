// Game server stand-in (the game's server is not rebuilt): each game mode's own events.
// The plain round (PacketHandlers.Round.cs) serves every mode; here is what a mode's client code waits for beside it,
// computed from the room and its round: the teams and their scores of the team modes (TRoom.scores, winnerTeam).
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterModes()
    {
    }

    partial void ModeTRoom(ServerState.Room room, ServerState.Round round, TRoom troom);

    // The room as the round sends it (RoundTRoom), with the mode's part.
    partial void ModeTRoom(ServerState.Room room, ServerState.Round round, TRoom troom)
    {
        if (Constants.Mode.IsTeamMode(room.mode))
        {
            TeamTRoom(room, round, troom);
        }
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
}
