// Game server stand-in (the game's server is not rebuilt): post box, forced rename, coupons and the lobby events.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    partial void RegisterMail()
    {
        Register(Packet.Type.REQUEST_POSTBOX, HandleRequestPostbox);
    }

    private void HandleRequestPostbox(Connection connection)
    {
        RequestPostboxResult result = new RequestPostboxResult();
        if (connection.player == null)
        {
            result.status = NO_ACCOUNT;
            result.message = "Not logged in.";
        }
        else
        {
            result.status = SUCCESS;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (TPost post in connection.player.posts)
            {
                if (post.untilAt == 0 || post.untilAt > now)
                {
                    result.posts.Add(post);
                }
            }
        }
        connection.Send(Packet.Type.REQUEST_POSTBOX_RESULT, result);
    }
}
