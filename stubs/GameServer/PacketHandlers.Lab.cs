// Game server stand-in (the game's server is not rebuilt): the skin lab and the collection book.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterLab()
    {
        Register(Packet.Type.LAB_QUERY_INFO, HandleLabQueryInfo);
    }

    private void HandleLabQueryInfo(Connection connection)
    {
        if (connection.player == null)
        {
            return;
        }
        LabQueryInfoResult result = new LabQueryInfoResult();
        TLab lab = new TLab();
        lab.level = connection.player.labLevel;
        lab.status = connection.player.labStatus;
        result.lab = lab;
        connection.Send(Packet.Type.LAB_QUERY_INFO_RESULT, result);
    }
}
