// Game server stand-in (the game's server is not rebuilt): each game mode's own events.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterModes()
    {
    }
}
