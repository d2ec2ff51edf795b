// Game server stand-in (the game's server is not rebuilt): chat, whisper block, reports and settings.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterChat()
    {
    }
}
