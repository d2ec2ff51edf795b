// Game server stand-in (the game's server is not rebuilt): friends, clans, emblems and challenges.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterSocial()
    {
    }
}
