// Game server stand-in (the game's server is not rebuilt): rooms: create, join, the game port and the waiting room.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterRooms()
    {
    }
}
