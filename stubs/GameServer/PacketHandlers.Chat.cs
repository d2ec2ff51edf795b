// Game server stand-in (the game's server is not rebuilt): chat, whisper block, reports and settings.
// SAY goes back to every player it reaches: a room line to the players of the sender's room but those who
// muted the sender (in the lobby, to the lobby channel's players outside rooms), a team line to the
// sender's room, a clan line to the clan, a megaphone line (paid with gas, GameData's MegaPhonePrice) to
// the whole channel, a whisper to the named player unless that player blocks it. A refusal comes back as
// a system line (SAY of type System).
using System;
using System.Collections.Generic;
using System.Xml;
using sylefen;

public partial class PacketHandlers
{
    // ChattingManager.Type, as SAY carries it.
    private const int SAY_ROOM = 0;
    private const int SAY_TEAM = 1;
    private const int SAY_CLAN = 2;
    private const int SAY_MEGAPHONE = 3;
    private const int SAY_SYSTEM = 4;
    private const int SAY_WHISPER = 5;

    // WhisperBlockManager.Option flags.
    private const int WHISPER_BLOCK_ANY = 1;
    private const int WHISPER_BLOCK_CLAN = 2;
    private const int WHISPER_BLOCK_FRIEND = 4;

    private const int CHAT_NOT_FOUND = -9;
    private const int CHAT_ALREADY_DONE = -10;

    private int _megaphonePrice;

    partial void RegisterChat()
    {
        Register<Say>(Packet.Type.SAY, HandleSay);
        Register<ChatReport>(Packet.Type.REPORT_CHAT_REQ, HandleReportChat);
        Register<RoomReport>(Packet.Type.REPORT_ROOM_REQ, HandleReportRoom);
        Register(Packet.Type.REQUEST_BLOCK_NICS_REQ, HandleRequestBlockNics);
        Register<SetOptionFlag>(Packet.Type.SET_OPTION_FLAG_REQ, HandleSetOptionFlag);
        Register<WhisperBlockRequest>(Packet.Type.PROC_WHISPER_BLOCK, HandleProcWhisperBlock);
        Register<ToggleInviteRoomOption>(Packet.Type.TOGGLE_INVITE_ROOM_OPTION, HandleToggleInviteRoom);
        Register<ToggleAddFriendOption>(Packet.Type.TOGGLE_ADD_FRIEND_OPTION, HandleToggleAddFriend);

        // The table is read here, before any connection's thread could read tables beside the engine.
        _megaphonePrice = ChatMegaphonePrice();
    }

    #region Chat

    private void HandleSay(Connection connection, Say request)
    {
        ServerState.PlayerData sender = connection.player;
        string text = request.text == null ? string.Empty : request.text.Trim();
        if (sender == null || text.Length == 0)
        {
            return;
        }

        Say say = new Say();
        say.type = request.type;
        say.playerID = sender.id;
        say.unitID = -1;
        say.unitName = sender.name;
        say.text = text;
        say.color = ChatColor(request.type);
        say.emoticonName = request.emoticonName;

        List<Connection> receivers;
        switch (request.type)
        {
            case SAY_ROOM:
            case SAY_TEAM:
                if (sender.roomID != -1)
                {
                    // In a room the line also shows over the sender's unit (units have the player's id).
                    say.unitID = sender.id;
                    receivers = ChatReceivers(p => p.roomID == sender.roomID && !ChatMuted(p, sender));
                }
                else if (request.type == SAY_ROOM)
                {
                    receivers = ChatReceivers(p => p.roomID == -1 && p.channelID == sender.channelID);
                }
                else
                {
                    ChatSystemLine(connection, "You are not in a room.");
                    return;
                }
                break;
            case SAY_CLAN:
                if (sender.clanID == 0)
                {
                    ChatSystemLine(connection, "You are not in a clan.");
                    return;
                }
                receivers = ChatReceivers(p => p.clanID == sender.clanID);
                break;
            case SAY_MEGAPHONE:
                int price = _megaphonePrice;
                if (sender.cashMoney < price)
                {
                    ChatSendPlayerUpdated(connection);
                    ChatSystemLine(connection, string.Format("Not enough gas: a megaphone costs {0} gas, you have {1}.", price, sender.cashMoney));
                    return;
                }
                sender.cashMoney -= price;
                ChatSendPlayerUpdated(connection);
                receivers = ChatReceivers(p => p.channelID == sender.channelID);
                break;
            case SAY_WHISPER:
                HandleWhisper(connection, say, request.targetName);
                return;
            default:
                ChatSystemLine(connection, "This kind of chat cannot be sent.");
                return;
        }

        Console.WriteLine("SAY " + request.type + " " + sender.name + ": " + receivers.Count + " receivers");
        foreach (Connection receiver in receivers)
        {
            receiver.Send(Packet.Type.SAY, say);
        }
    }

    // A whisper reaches the named online player unless that player blocks it; the sender sees it too.
    private void HandleWhisper(Connection connection, Say say, string targetName)
    {
        ServerState.PlayerData sender = connection.player;
        string name = targetName == null ? string.Empty : targetName.Trim();
        ServerState.PlayerData target = ChatFindPlayer(name);
        List<Connection> targetConnections = ChatReceivers(p => p == target);
        Connection targetConnection = targetConnections.Count > 0 ? targetConnections[0] : null;

        if (targetConnection == null)
        {
            ChatSystemLine(connection, string.Format("No player named {0} is online.", name));
            return;
        }
        if (target == sender)
        {
            ChatSystemLine(connection, "You cannot whisper to yourself.");
            return;
        }
        if (ChatBlocksWhisper(target, sender))
        {
            ChatSystemLine(connection, string.Format("{0} does not accept your whispers.", target.name));
            return;
        }

        string text = say.text;
        say.text = string.Format("From {0}: {1}", sender.name, text);
        targetConnection.Send(Packet.Type.SAY, say);
        say.text = string.Format("To {0}: {1}", target.name, text);
        connection.Send(Packet.Type.SAY, say);
        Console.WriteLine("SAY whisper " + sender.name + " -> " + target.name);
    }

    // The target's own block list, or the target's options: every whisper, a mutual friend's, a clan member's
    // (the couple option waits for couples in the stand-in's state).
    private static bool ChatBlocksWhisper(ServerState.PlayerData target, ServerState.PlayerData sender)
    {
        if (target.whisperBlocked.Contains(sender.id))
        {
            return true;
        }
        if ((target.whisperOptionFlag & WHISPER_BLOCK_ANY) != 0)
        {
            return true;
        }
        if ((target.whisperOptionFlag & WHISPER_BLOCK_FRIEND) != 0 && target.friendIDs.Contains(sender.id) && sender.friendIDs.Contains(target.id))
        {
            return true;
        }
        return (target.whisperOptionFlag & WHISPER_BLOCK_CLAN) != 0 && target.clanID != 0 && target.clanID == sender.clanID;
    }

    // The colour the client gives each kind of line (ChattingManager.GetChatColor), as 0xRRGGBB.
    private static int ChatColor(int type)
    {
        switch (type)
        {
            case SAY_TEAM: return 0x99D9EA;
            case SAY_CLAN: return 0xF474D1;
            case SAY_MEGAPHONE: return 0xF58400;
            case SAY_SYSTEM: return 0xFFFE00;
            case SAY_WHISPER: return 0xFFF500;
            default: return 0xFFFFFF;
        }
    }

    private static void ChatSystemLine(Connection connection, string text)
    {
        Say say = new Say();
        say.type = SAY_SYSTEM;
        say.unitID = -1;
        say.text = text;
        say.color = ChatColor(SAY_SYSTEM);
        connection.Send(Packet.Type.SAY, say);
    }

    private void ChatSendPlayerUpdated(Connection connection)
    {
        PlayerUpdated updated = new PlayerUpdated();
        updated.player = _state.ToTPlayer(connection.player, true);
        connection.Send(Packet.Type.PLAYER_UPDATED, updated);
    }

    // One connection for each online player that matches: the game connection of the player's room while
    // in one (both connections hand their packets to the same scene), else the lobby connection.
    private List<Connection> ChatReceivers(Func<ServerState.PlayerData, bool> match)
    {
        List<Connection> receivers = new List<Connection>();
        lock (_connections)
        {
            foreach (Connection c in _connections)
            {
                if (c.player == null || c.player.channelID == -1 || !match(c.player))
                {
                    continue;
                }
                bool roomGame = c.game && c.roomID == c.player.roomID;
                int i = receivers.FindIndex(r => r.player == c.player);
                if (i < 0 && (!c.game || roomGame))
                {
                    receivers.Add(c);
                }
                else if (i >= 0 && roomGame)
                {
                    receivers[i] = c;
                }
            }
        }
        return receivers;
    }

    // Whether the player muted the sender in their room (the room's chat block, CUSTOM_EVENT_MUTE).
    private bool ChatMuted(ServerState.PlayerData receiver, ServerState.PlayerData sender)
    {
        ServerState.Channel channel = _state.GetChannel(receiver.channelID);
        ServerState.Room room = channel == null ? null : channel.rooms.Find(r => r.id == receiver.roomID);
        HashSet<long> muted;
        return room != null && room.mutes.TryGetValue(receiver.id, out muted) && muted.Contains(sender.id);
    }

    private ServerState.PlayerData ChatFindPlayer(string name)
    {
        foreach (ServerState.PlayerData player in _state.players.Values)
        {
            if (string.Equals(player.name, name, StringComparison.OrdinalIgnoreCase))
            {
                return player;
            }
        }
        return null;
    }

    // GameData's MegaPhonePrice from the game's table (Resources/Global/us/GameData.xml).
    private static int ChatMegaphonePrice()
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Global/us/GameData").text);
        GameData data = new GameData();
        data.Load(doc.SelectSingleNode("//GameData"));
        return data.megaPhonePrice;
    }

    #endregion

    #region Reports

    // A chat report names a player who said one of the reported lines; the report is kept.
    private void HandleReportChat(Connection connection, ChatReport request)
    {
        if (connection.player == null)
        {
            return;
        }
        ChatReportResult result = new ChatReportResult();
        ServerState.PlayerData reported;
        _state.players.TryGetValue(request.reportUserID, out reported);
        if (reported == null || request.chats.Find(c => c.userID == reported.id) == null)
        {
            result.status = CHAT_NOT_FOUND;
            result.message = "Choose a player whose chat is in the report.";
        }
        else if (reported == connection.player)
        {
            result.status = INVALID_INPUT;
            result.message = "You cannot report yourself.";
        }
        else
        {
            ServerState.ChatReportEntry entry = new ServerState.ChatReportEntry();
            entry.reporterID = connection.player.id;
            entry.reportedID = reported.id;
            entry.reason = request.type;
            entry.comment = request.message;
            entry.chats.AddRange(request.chats);
            _state.chatReports.Add(entry);
            result.status = SUCCESS;
            result.message = "Reported.";
        }
        Console.WriteLine("REPORT_CHAT_REQ " + request.reportUserID + ": " + result.status);
        connection.Send(Packet.Type.CHAT_REPORT_RESULT, result);
    }

    // A room of the channel, once per player.
    private void HandleReportRoom(Connection connection, RoomReport request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        ChatReportResult result = new ChatReportResult();
        ServerState.Channel channel = _state.GetChannel(player.channelID);
        ServerState.Room room = channel == null ? null : channel.rooms.Find(r => r.id == request.roomID);
        if (room == null)
        {
            result.status = CHAT_NOT_FOUND;
            result.message = "This room is gone.";
        }
        else if (player.reportedRooms.Contains(room.id))
        {
            result.status = CHAT_ALREADY_DONE;
            result.message = "You have already reported this room.";
        }
        else
        {
            player.reportedRooms.Add(room.id);
            ServerState.RoomReportEntry entry = new ServerState.RoomReportEntry();
            entry.reporterID = player.id;
            entry.roomID = room.id;
            entry.roomName = room.name;
            entry.reason = request.type;
            entry.comment = request.comment;
            _state.roomReports.Add(entry);
            result.status = SUCCESS;
            result.message = "Reported.";
        }
        Console.WriteLine("REPORT_ROOM_REQ " + request.roomID + ": " + result.status);
        connection.Send(Packet.Type.CHAT_REPORT_RESULT, result);
    }

    #endregion

    #region Whisper block and privacy

    private void HandleRequestBlockNics(Connection connection)
    {
        if (connection.player == null)
        {
            return;
        }
        GetAllWhisperBlockResult result = new GetAllWhisperBlockResult();
        foreach (long id in connection.player.whisperBlocked)
        {
            ServerState.PlayerData blocked;
            if (_state.players.TryGetValue(id, out blocked))
            {
                result.names.Add(blocked.name);
                result.levels.Add(blocked.level);
            }
        }
        connection.Send(Packet.Type.GET_ALL_WHISPER_BLOCK_RESULT, result);
    }

    private void HandleSetOptionFlag(Connection connection, SetOptionFlag request)
    {
        if (connection.player != null)
        {
            connection.player.whisperOptionFlag = request.flag;
        }
    }

    // Blocks (by user ID or nickname) or unblocks (by nickname) a player's whispers.
    private void HandleProcWhisperBlock(Connection connection, WhisperBlockRequest request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        WhisperBlockResult result = new WhisperBlockResult();
        result.blockType = request.blockType == WhisperBlockRequest.BlockType.UNBLOCK
            ? WhisperBlockResult.BlockType.UNBLOCK : WhisperBlockResult.BlockType.BLOCK;

        ServerState.PlayerData target = null;
        if (!string.IsNullOrEmpty(request.playerName))
        {
            target = ChatFindPlayer(request.playerName.Trim());
        }
        else if (!string.IsNullOrEmpty(request.playerID))
        {
            foreach (ServerState.Account account in _state.accounts)
            {
                if (account.userID == request.playerID.Trim())
                {
                    target = account.player;
                }
            }
        }

        if (target == null)
        {
            result.status = CHAT_NOT_FOUND;
            result.message = "No such player.";
        }
        else if (target == player)
        {
            result.status = INVALID_INPUT;
            result.message = "You cannot block yourself.";
        }
        else if (result.blockType == WhisperBlockResult.BlockType.BLOCK && player.whisperBlocked.Contains(target.id))
        {
            result.status = CHAT_ALREADY_DONE;
            result.message = target.name + " is already blocked.";
        }
        else if (result.blockType == WhisperBlockResult.BlockType.UNBLOCK && !player.whisperBlocked.Contains(target.id))
        {
            result.status = CHAT_NOT_FOUND;
            result.message = target.name + " is not blocked.";
        }
        else
        {
            if (result.blockType == WhisperBlockResult.BlockType.BLOCK)
            {
                player.whisperBlocked.Add(target.id);
            }
            else
            {
                player.whisperBlocked.Remove(target.id);
            }
            result.status = SUCCESS;
            result.name = target.name;
            result.level = target.level;
        }
        Console.WriteLine("PROC_WHISPER_BLOCK " + result.blockType + " " + (target == null ? "?" : target.name) + ": " + result.status);
        connection.Send(Packet.Type.WHISPER_BLOCK_RESULT, result);
    }

    private void HandleToggleInviteRoom(Connection connection, ToggleInviteRoomOption request)
    {
        if (connection.player != null)
        {
            connection.player.refuseInviteRoom = !request.enabled;
        }
    }

    private void HandleToggleAddFriend(Connection connection, ToggleAddFriendOption request)
    {
        if (connection.player != null)
        {
            connection.player.refuseAddFriend = !request.enabled;
        }
    }

    #endregion
}
