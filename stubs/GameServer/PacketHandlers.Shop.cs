// Game server stand-in (the game's server is not rebuilt): the shop and money: buy, use, equip, gachas, closet, pets and rides.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterShop()
    {
    }
}
