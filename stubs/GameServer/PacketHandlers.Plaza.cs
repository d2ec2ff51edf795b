// Game server stand-in (the game's server is not rebuilt): the plaza, party tents, booths, the custom map maker and drawing.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterPlaza()
    {
    }
}
