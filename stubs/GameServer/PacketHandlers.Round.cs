// Game server stand-in (the game's server is not rebuilt): the round: field, units, moves, skills, catches and results.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterRound()
    {
    }
}
