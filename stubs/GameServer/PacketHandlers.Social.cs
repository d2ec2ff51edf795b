// Game server stand-in (the game's server is not rebuilt): friends, clans, emblems and challenges.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    private const int SOCIAL_NO_PLAYER = -30;
    private const int SOCIAL_REFUSED = -31;
    private const int SOCIAL_NO_PERMISSION = -32;
    private const int SOCIAL_NOT_ENOUGH_MONEY = -33;

    private const int CLAN_START_MEMBERS = 10;
    private const int CLAN_MEMBERS_PER_ITEM = 5;
    private const int CLAN_MAX_MEMBERS = 50;
    private const int CLAN_MAX_LEVEL = 15;
    private const int CLAN_RENAME_LEVEL = 7;        // Scene_Clan.OnClanManagement: the rename button from level 7
    private const int ITEM_CLAN_MEMBERS = 1003;     // Scene_Clan.OnClickIncreaseMembers
    private const int PERMISSION_MEMBER = 0;
    private const int PERMISSION_ADMIN = 1;
    private const int PERMISSION_MASTER = 2;
    private const int ALERT_CLAN_INVITE = 1;        // Scene_Base.HandleAlert: yes sends ACCEPT_CLAN_INVITE
    private const int ALERT_ROOM_INVITE = 3;        // Scene_Base.HandleAlert: yes follows the room

    partial void RegisterSocial()
    {
        Register<GetFriends>(Packet.Type.GET_FRIENDS, (connection, request) => SendFriends(connection));
        Register<AddFriend>(Packet.Type.ADD_FRIEND, HandleAddFriend);
        Register<RemoveFriend>(Packet.Type.REMOVE_FRIEND, HandleRemoveFriend);
        Register<SetFriendComment>(Packet.Type.SET_FRIEND_COMMENT, HandleSetFriendComment);
        Register<SetRecommendFriend>(Packet.Type.SET_RECOMMEND_FRIEND, HandleSetRecommendFriend);
        Register<FollowFriend>(Packet.Type.FOLLOW_FRIEND, HandleFollowFriend);
        Register<SendInviteRoom>(Packet.Type.C2S_SEND_INVITE_ROOM, HandleSendInviteRoom);

        Register(Packet.Type.GET_CLAN, connection => SendClan(connection));
        Register<CreateClan>(Packet.Type.CREATE_CLAN, HandleCreateClan);
        Register<InviteClan>(Packet.Type.INVITE_CLAN, HandleInviteClan);
        Register<AcceptClanInvite>(Packet.Type.ACCEPT_CLAN_INVITE, HandleAcceptClanInvite);
        Register(Packet.Type.UNREGISTER_CLAN, HandleUnregisterClan);
        Register<DepositClanGameMoney>(Packet.Type.DEPOSIT_CLAN_GAME_MONEY, HandleDepositClanGameMoney);
        Register<SetClanMemberAs>(Packet.Type.CHANGE_CLAN_MEMBER, (connection, request) => HandleSetClanMemberAs(connection, request, false));
        Register<SetClanMemberAs>(Packet.Type.ChangeClanMaster, (connection, request) => HandleSetClanMemberAs(connection, request, true));
        Register<BanClanMember>(Packet.Type.BAN_CLAN_MEMBER, HandleBanClanMember);
        Register<ChangeClanName>(Packet.Type.CHANGE_CLAN_NAME, HandleChangeClanName);
        Register(Packet.Type.DESTROY_CLAN, HandleDestroyClan);
        Register<SetClanComment>(Packet.Type.SET_CLAN_COMMENT, HandleSetClanComment);
        Register<ChangeClanMark>(Packet.Type.CHANGE_CLAN_MARK, HandleChangeClanMark);

        Register(Packet.Type.GET_EMBLEM_INFO, connection => UpdateEmblems(connection));
        Register(Packet.Type.UPDATE_INFO, connection => UpdateEmblems(connection));
        Register<EquipEmblem>(Packet.Type.EQAUL_EMBLEM, HandleEquipEmblem);

        // The rankings' clan ladder reads the clans through this.
        _state.clanOf = id =>
        {
            ServerState.Clan clan;
            return _state.clans.TryGetValue(id, out clan) ? ToTClan(clan) : null;
        };

        // The tables are read here, before any connection's thread could read them beside the engine.
        SocialTable("ClanMarks");
        SocialTable("Items");
        SocialTable("Emblems");
    }

    #region Friends

    // A player by ID, user ID or nickname (the first given), or null.
    private ServerState.PlayerData FindSocialPlayer(long playerID, string userID, string name)
    {
        foreach (ServerState.PlayerData player in _state.players.Values)
        {
            if ((playerID != 0 && player.id == playerID)
                || (playerID == 0 && !string.IsNullOrEmpty(userID) && player.userID == userID.Trim())
                || (playerID == 0 && string.IsNullOrEmpty(userID) && !string.IsNullOrEmpty(name)
                    && string.Equals(player.name, name.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                return player;
            }
        }
        return null;
    }

    private static bool AreFriends(ServerState.PlayerData a, ServerState.PlayerData b)
    {
        return a.friendIDs.Contains(b.id) && b.friendIDs.Contains(a.id);
    }

    // Another player as a friend's or a clan member's list shows them.
    private TPlayer SocialTPlayer(ServerState.PlayerData player, ServerState.PlayerData viewer)
    {
        TPlayer tplayer = _state.ToTPlayer(player, false);
        TPlayerDetailInfo detail = new TPlayerDetailInfo();
        detail.comment = player.friendComment;
        detail.rank = _state.Rank(player);
        detail.ladderRank = -1;
        tplayer.detailInfo = detail;
        TPlayerFriend friend = new TPlayerFriend();
        friend.biFriend = viewer != null && AreFriends(player, viewer);
        tplayer.friend = friend;
        return tplayer;
    }

    // The friend list (asked and friends), the requests from others, the comment and the recommender.
    private void SendFriends(Connection connection)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        GetFriendsResult result = new GetFriendsResult();
        result.status = SUCCESS;
        foreach (long id in me.friendIDs)
        {
            ServerState.PlayerData other;
            if (_state.players.TryGetValue(id, out other))
            {
                result.players.Add(SocialTPlayer(other, me));
            }
        }
        foreach (ServerState.PlayerData other in _state.players.Values)
        {
            if (other.friendIDs.Contains(me.id) && !me.friendIDs.Contains(other.id))
            {
                result.incomingPlayers.Add(SocialTPlayer(other, me));
            }
        }
        ServerState.PlayerData recommender;
        if (_state.players.TryGetValue(me.recommenderID, out recommender))
        {
            result.recommended = SocialTPlayer(recommender, me);
        }
        result.showRecommendFriend = me.recommenderID == 0;
        result.myComment = me.friendComment;
        connection.Send(Packet.Type.GET_FRIENDS_RESULT, result);
    }

    // The other player's lists changed: an online player gets them at once.
    private void SendFriendsTo(ServerState.PlayerData player)
    {
        Connection other = FindConnection(player.id);
        if (other != null)
        {
            SendFriends(other);
        }
    }

    // A request to a player (by user ID or nickname), or the acceptance of one (by player ID).
    private void HandleAddFriend(Connection connection, AddFriend request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.PlayerData target = FindSocialPlayer(request.playerID, request.userID, request.name);
        AddFriendResult result = new AddFriendResult();
        if (target == null)
        {
            result.status = SOCIAL_NO_PLAYER;
            result.message = "There is no player " + (!string.IsNullOrEmpty(request.userID) ? request.userID : request.name) + ".";
        }
        else if (target == me)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "You cannot add yourself as a friend.";
        }
        else if (me.friendIDs.Contains(target.id))
        {
            result.status = SOCIAL_REFUSED;
            result.message = AreFriends(me, target) ? target.name + " is already your friend." : "You already asked " + target.name + ".";
        }
        else if (target.refuseAddFriend && !target.friendIDs.Contains(me.id))
        {
            result.status = SOCIAL_REFUSED;
            result.message = target.name + " does not accept friend requests.";
        }
        else
        {
            me.friendIDs.Add(target.id);
            result.status = SUCCESS;
            result.message = AreFriends(me, target) ? target.name + " is now your friend." : "You asked " + target.name + " to be your friend.";
            SendFriendsTo(target);
        }
        connection.Send(Packet.Type.ADD_FRIEND_RESULT, result);
    }

    // Ends a friendship, a request made or a request received.
    private void HandleRemoveFriend(Connection connection, RemoveFriend request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.PlayerData target;
        _state.players.TryGetValue(request.playerID, out target);
        RemoveFriendResult result = new RemoveFriendResult();
        if (target == null || (!me.friendIDs.Contains(target.id) && !target.friendIDs.Contains(me.id)))
        {
            result.status = SOCIAL_NO_PLAYER;
            result.message = "This player is not on your friend list.";
        }
        else
        {
            me.friendIDs.Remove(target.id);
            target.friendIDs.Remove(me.id);
            result.status = SUCCESS;
            result.message = target.name + " was removed.";
            SendFriendsTo(target);
        }
        connection.Send(Packet.Type.REMOVE_FRIEND_RESULT, result);
    }

    private void HandleSetFriendComment(Connection connection, SetFriendComment request)
    {
        if (connection.player == null)
        {
            return;
        }
        connection.player.friendComment = request.text ?? string.Empty;
        SetFriendCommentResult result = new SetFriendCommentResult();
        result.status = SUCCESS;
        connection.Send(Packet.Type.SET_FRIEND_COMMENT_RESULT, result);
    }

    // Names the player (by user ID) who recommended the game; once only.
    private void HandleSetRecommendFriend(Connection connection, SetRecommendFriend request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.PlayerData target = string.IsNullOrEmpty(request.userID) ? null : FindSocialPlayer(0, request.userID, null);
        SetRecommendFriendResult result = new SetRecommendFriendResult();
        if (me.recommenderID != 0)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "You already named who recommended the game.";
        }
        else if (target == null)
        {
            result.status = SOCIAL_NO_PLAYER;
            result.message = "There is no player with the ID " + request.userID + ".";
        }
        else if (target == me)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "You cannot name yourself.";
        }
        else
        {
            me.recommenderID = target.id;
            result.status = SUCCESS;
        }
        connection.Send(Packet.Type.SET_RECOMMEND_FRIEND_RESULT, result);
    }

    // The room of a friend or clan member (the join is the rooms' own).
    private void HandleFollowFriend(Connection connection, FollowFriend request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.PlayerData target;
        _state.players.TryGetValue(request.playerID, out target);
        ServerState.Room room = target == null ? null : FindSocialRoom(target);
        FollowFriendResult result = new FollowFriendResult();
        if (target == null || (!AreFriends(me, target) && (me.clanID == 0 || me.clanID != target.clanID)))
        {
            result.status = SOCIAL_NO_PLAYER;
            result.message = "You can follow only your friends and clan members.";
        }
        else if (target.channelID == -1)
        {
            result.status = SOCIAL_REFUSED;
            result.message = target.name + " is not online.";
        }
        else if (room == null)
        {
            result.status = SOCIAL_REFUSED;
            result.message = target.name + " is not in a room.";
        }
        else
        {
            result.status = SUCCESS;
            result.roomID = room.id;
            result.mode = room.mode;
            result.hasSecret = !string.IsNullOrEmpty(room.password);
        }
        connection.Send(Packet.Type.FOLLOW_FRIEND_RESULT, result);
    }

    private ServerState.Room FindSocialRoom(ServerState.PlayerData player)
    {
        ServerState.Channel channel = _state.GetChannel(player.channelID);
        if (channel == null || player.roomID == -1)
        {
            return null;
        }
        return channel.rooms.Find(r => r.id == player.roomID);
    }

    // Invites a friend to the player's room: an ALERT whose yes follows the room.
    private void HandleSendInviteRoom(Connection connection, SendInviteRoom request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.PlayerData target;
        _state.players.TryGetValue(request.playerID, out target);
        ServerState.Room room = FindSocialRoom(me);
        Connection targetConnection = target == null ? null : FindConnection(target.id);
        SendInviteRoomResult result = new SendInviteRoomResult();
        if (room == null)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "You are not in a room.";
        }
        else if (target == null || !AreFriends(me, target))
        {
            result.status = SOCIAL_NO_PLAYER;
            result.message = "You can invite only your friends.";
        }
        else if (targetConnection == null)
        {
            result.status = SOCIAL_REFUSED;
            result.message = target.name + " is not online.";
        }
        else if (target.refuseInviteRoom)
        {
            result.status = SOCIAL_REFUSED;
            result.message = target.name + " does not accept room invitations.";
        }
        else if (target.roomID == room.id)
        {
            result.status = SOCIAL_REFUSED;
            result.message = target.name + " is already in your room.";
        }
        else
        {
            // The invited friend enters without the room's password (the rooms' JOIN_ROOM).
            if (!room.invited.Contains(target.id))
            {
                room.invited.Add(target.id);
            }
            Alert alert = new Alert();
            alert.type = ALERT_ROOM_INVITE;
            alert.text = me.name + " invites you to the room " + room.name + ".";
            alert.param1 = me.channelID;
            alert.param2 = room.id;
            targetConnection.Send(Packet.Type.ALERT, alert);
            result.status = SUCCESS;
            result.message = "You invited " + target.name + ".";
        }
        connection.Send(Packet.Type.SEND_INVITE_ROOM_RESULT, result);
    }

    #endregion

    #region Clans

    // Minerals deposited at which a clan level starts: 0, 1000, 3000, 6000, ... more for each level.
    private static int ClanMoneyForLevel(int level)
    {
        return 500 * (level - 1) * level;
    }

    private static int ClanLevel(ServerState.Clan clan)
    {
        int level = 1;
        while (level < CLAN_MAX_LEVEL && clan.gameMoney >= ClanMoneyForLevel(level + 1))
        {
            level++;
        }
        return level;
    }

    private int ClanLadderScore(ServerState.Clan clan)
    {
        int score = 0;
        foreach (long id in clan.members)
        {
            ServerState.PlayerData member;
            if (_state.players.TryGetValue(id, out member))
            {
                score += member.ladderScore;
            }
        }
        return score;
    }

    private ServerState.Clan ClanOf(ServerState.PlayerData player)
    {
        ServerState.Clan clan;
        return player != null && _state.clans.TryGetValue(player.clanID, out clan) ? clan : null;
    }

    private static int ClanPermission(ServerState.Clan clan, long playerID)
    {
        if (clan.ownerID == playerID)
        {
            return PERMISSION_MASTER;
        }
        return clan.subOwnerIDs.Contains(playerID) ? PERMISSION_ADMIN : PERMISSION_MEMBER;
    }

    private TClan ToTClan(ServerState.Clan clan)
    {
        TClan tclan = new TClan();
        tclan.id = clan.id;
        tclan.name = clan.name;
        tclan.ownerID = clan.ownerID;
        tclan.subOwnerID = clan.subOwnerIDs.Count > 0 ? clan.subOwnerIDs[0] : 0;
        tclan.subOwnerIDs.AddRange(clan.subOwnerIDs);
        tclan.maxPlayers = clan.maxPlayers;
        tclan.comment = clan.comment;
        tclan.level = ClanLevel(clan);
        tclan.gameMoney = clan.gameMoney;
        tclan.nextGameMoney = tclan.level < CLAN_MAX_LEVEL ? ClanMoneyForLevel(tclan.level + 1) : 0;
        tclan.mark0ID = clan.mark0ID;
        tclan.mark0Color = clan.mark0Color;
        tclan.mark1ID = clan.mark1ID;
        tclan.mark1Color = clan.mark1Color;
        tclan.ladderMarkID = -1;
        // The clan ladder (as the rankings have it): the members' ladder scores, the rank among the clans by those
        // points, then by the minerals donated (the clan's level).
        tclan.score = ClanLadderScore(clan);
        tclan.rank = 1;
        foreach (ServerState.Clan other in _state.clans.Values)
        {
            int score = ClanLadderScore(other);
            if (score > tclan.score || (score == tclan.score && other.gameMoney > clan.gameMoney))
            {
                tclan.rank++;
            }
        }
        foreach (long id in clan.members)
        {
            ServerState.PlayerData member;
            if (_state.players.TryGetValue(id, out member))
            {
                TPlayer tplayer = SocialTPlayer(member, null);
                TPlayerClan tmember = new TPlayerClan();
                int deposit;
                clan.deposits.TryGetValue(id, out deposit);
                tmember.depositGameMoney = deposit;
                tmember.role = ClanPermission(clan, id);
                tplayer.clan = tmember;
                tclan.players.Add(tplayer);
            }
        }
        return tclan;
    }

    private void SendClan(Connection connection)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.Clan clan = ClanOf(connection.player);
        GetClanResult result = new GetClanResult();
        result.status = SUCCESS;
        result.clan = clan == null ? null : ToTClan(clan);
        connection.Send(Packet.Type.GET_CLAN_RESULT, result);
    }

    // The player's money changed: the new player (PLAYER_UPDATED) before the answer.
    private void SendPlayerUpdated(Connection connection)
    {
        PlayerUpdated updated = new PlayerUpdated();
        updated.player = _state.ToTPlayer(connection.player, true);
        connection.Send(Packet.Type.PLAYER_UPDATED, updated);
    }

    private bool ClanNameTaken(string name, ServerState.Clan except)
    {
        foreach (ServerState.Clan clan in _state.clans.Values)
        {
            if (clan != except && string.Equals(clan.name, name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    private void JoinClan(ServerState.Clan clan, ServerState.PlayerData player)
    {
        clan.members.Add(player.id);
        clan.invited.Remove(player.id);
        player.clanID = clan.id;
    }

    private void LeaveClan(ServerState.Clan clan, ServerState.PlayerData player)
    {
        clan.members.Remove(player.id);
        clan.subOwnerIDs.Remove(player.id);
        clan.deposits.Remove(player.id);
        player.clanID = 0;
    }

    // The status and message of a refusal when the player has no clan or lacks the permission, else null.
    private string ClanRefusal(ServerState.PlayerData player, ServerState.Clan clan, int permission, out int status)
    {
        status = SUCCESS;
        if (clan == null)
        {
            status = SOCIAL_REFUSED;
            return "You are not in a clan.";
        }
        if (ClanPermission(clan, player.id) < permission)
        {
            status = SOCIAL_NO_PERMISSION;
            return permission == PERMISSION_MASTER ? "Only the clan master can do this." : "Only the clan master and admins can do this.";
        }
        return null;
    }

    private void HandleCreateClan(Connection connection, CreateClan request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        string name = request.name == null ? string.Empty : request.name.Trim();
        CreateClanResult result = new CreateClanResult();
        if (ClanOf(me) != null)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "You are already in a clan.";
        }
        else if (name.Length == 0)
        {
            result.status = INVALID_INPUT;
            result.message = "Please enter a clan name.";
        }
        else if (ClanNameTaken(name, null))
        {
            result.status = NAME_TAKEN;
            result.message = "The clan name " + name + " is already taken.";
        }
        else
        {
            ServerState.Clan clan = new ServerState.Clan();
            clan.id = _state.nextClanID++;
            clan.name = name;
            clan.ownerID = me.id;
            clan.maxPlayers = CLAN_START_MEMBERS;
            _state.clans[clan.id] = clan;
            JoinClan(clan, me);
            result.status = SUCCESS;
            result.message = "The clan " + name + " was created.";
        }
        connection.Send(Packet.Type.CREATE_CLAN_RESULT, result);
    }

    // Invites a player by nickname: an ALERT (type 1) whose yes accepts.
    private void HandleInviteClan(Connection connection, InviteClan request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        ServerState.PlayerData target = FindSocialPlayer(0, null, request.userName);
        Connection targetConnection = target == null ? null : FindConnection(target.id);
        InviteClanResult result = new InviteClanResult();
        int status;
        string refusal = ClanRefusal(me, clan, PERMISSION_ADMIN, out status);
        if (refusal != null)
        {
            result.status = status;
            result.message = refusal;
        }
        else if (target == null)
        {
            result.status = SOCIAL_NO_PLAYER;
            result.message = "There is no player " + request.userName + ".";
        }
        else if (target.clanID != 0)
        {
            result.status = SOCIAL_REFUSED;
            result.message = target.name + " is already in a clan.";
        }
        else if (clan.members.Count >= clan.maxPlayers)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "The clan is full.";
        }
        else if (targetConnection == null)
        {
            result.status = SOCIAL_REFUSED;
            result.message = target.name + " is not online.";
        }
        else
        {
            if (!clan.invited.Contains(target.id))
            {
                clan.invited.Add(target.id);
            }
            Alert alert = new Alert();
            alert.type = ALERT_CLAN_INVITE;
            alert.text = me.name + " invites you to the clan " + clan.name + ".";
            alert.param1 = clan.id;
            targetConnection.Send(Packet.Type.ALERT, alert);
            result.status = SUCCESS;
            result.message = "You invited " + target.name + " to the clan.";
        }
        connection.Send(Packet.Type.INVITE_CLAN_RESULT, result);
    }

    private void HandleAcceptClanInvite(Connection connection, AcceptClanInvite request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan;
        _state.clans.TryGetValue(request.clanID, out clan);
        AcceptClanInviteResult result = new AcceptClanInviteResult();
        if (clan == null || !clan.invited.Contains(me.id))
        {
            result.status = SOCIAL_REFUSED;
            result.message = "There is no invitation from this clan.";
        }
        else if (me.clanID != 0)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "You are already in a clan.";
        }
        else if (clan.members.Count >= clan.maxPlayers)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "The clan is full.";
        }
        else
        {
            JoinClan(clan, me);
            result.status = SUCCESS;
            result.message = "You joined the clan " + clan.name + ".";
            SendPlayerUpdated(connection);          // the lobby (which does not read the answer) shows the clan
        }
        connection.Send(Packet.Type.ACCEPT_CLAN_INVITE_RESULT, result);
    }

    // Leaves the clan; the master hands it over or disbands it instead.
    private void HandleUnregisterClan(Connection connection)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        UnregisterClanResult result = new UnregisterClanResult();
        if (clan == null)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "You are not in a clan.";
        }
        else if (clan.ownerID == me.id)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "The clan master cannot leave: hand the clan over or disband it.";
        }
        else
        {
            LeaveClan(clan, me);
            result.status = SUCCESS;
            result.message = "You left the clan " + clan.name + ".";
        }
        connection.Send(Packet.Type.UNREGISTER_CLAN_RESULT, result);
    }

    // Minerals from the player to the clan: they raise the clan's level.
    private void HandleDepositClanGameMoney(Connection connection, DepositClanGameMoney request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        DepositClanGameMoneyResult result = new DepositClanGameMoneyResult();
        if (clan == null)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "You are not in a clan.";
        }
        else if (request.amount <= 0)
        {
            result.status = INVALID_INPUT;
            result.message = "Please enter the minerals to donate.";
        }
        else if (request.amount > me.gameMoney)
        {
            result.status = SOCIAL_NOT_ENOUGH_MONEY;
            result.message = "You have only " + me.gameMoney + " minerals.";
        }
        else
        {
            me.gameMoney -= request.amount;
            clan.gameMoney += request.amount;
            int deposit;
            clan.deposits.TryGetValue(me.id, out deposit);
            clan.deposits[me.id] = deposit + request.amount;
            result.status = SUCCESS;
            result.message = "You donated " + request.amount + " minerals to the clan.";
            SendPlayerUpdated(connection);
        }
        connection.Send(Packet.Type.DEPOSIT_CLAN_GAME_MONEY_RESULT, result);
    }

    // A member made admin (permission 1) or plain member again (0) by the master; with toMaster the
    // master hands the clan over (permission 2) and stays as a member.
    private void HandleSetClanMemberAs(Connection connection, SetClanMemberAs request, bool toMaster)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        ServerState.PlayerData target = FindSocialPlayer(0, request.userID, request.userName);
        int status;
        string message = ClanRefusal(me, clan, PERMISSION_MASTER, out status);
        if (message == null)
        {
            message = ChangeClanRole(clan, me, target, toMaster ? PERMISSION_MASTER : request.permission, out status);
        }
        if (toMaster)
        {
            ChangeClanMasterResult result = new ChangeClanMasterResult();
            result.status = status;
            result.message = message;
            connection.Send(Packet.Type.CHANGE_CLAN_MASTER_RESULT, result);
        }
        else
        {
            SetClanMemberAsResult result = new SetClanMemberAsResult();
            result.status = status;
            result.message = message;
            connection.Send(Packet.Type.CHANGE_CLAN_MEMBER_RESULT, result);
        }
    }

    private string ChangeClanRole(ServerState.Clan clan, ServerState.PlayerData me, ServerState.PlayerData target, int permission, out int status)
    {
        status = SUCCESS;
        if (target == null || target.clanID != clan.id)
        {
            status = SOCIAL_NO_PLAYER;
            return "This player is not in the clan.";
        }
        if (target == me)
        {
            status = SOCIAL_REFUSED;
            return "You are the clan master.";
        }
        if (permission == PERMISSION_MASTER)
        {
            clan.ownerID = target.id;
            clan.subOwnerIDs.Remove(target.id);
            return target.name + " is the clan master now.";
        }
        if (permission == PERMISSION_ADMIN)
        {
            if (!clan.subOwnerIDs.Contains(target.id))
            {
                clan.subOwnerIDs.Add(target.id);
            }
            return target.name + " is a clan admin now.";
        }
        clan.subOwnerIDs.Remove(target.id);
        return target.name + " is a clan member now.";
    }

    // Bans a member: admins ban plain members, the master anyone.
    private void HandleBanClanMember(Connection connection, BanClanMember request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        ServerState.PlayerData target;
        _state.players.TryGetValue(request.playerID, out target);
        BanClanMemberResult result = new BanClanMemberResult();
        int status;
        string refusal = ClanRefusal(me, clan, PERMISSION_ADMIN, out status);
        if (refusal != null)
        {
            result.status = status;
            result.message = refusal;
        }
        else if (target == null || target.clanID != clan.id)
        {
            result.status = SOCIAL_NO_PLAYER;
            result.message = "This player is not in the clan.";
        }
        else if (ClanPermission(clan, target.id) >= ClanPermission(clan, me.id))
        {
            result.status = SOCIAL_NO_PERMISSION;
            result.message = "You cannot ban " + target.name + ".";
        }
        else
        {
            LeaveClan(clan, target);
            result.status = SUCCESS;
            result.message = target.name + " was banned from the clan.";
        }
        connection.Send(Packet.Type.BAN_CLAN_MEMBER_RESULT, result);
    }

    private void HandleChangeClanName(Connection connection, ChangeClanName request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        string name = request.name == null ? string.Empty : request.name.Trim();
        ChangeClanNameResult result = new ChangeClanNameResult();
        int status;
        string refusal = ClanRefusal(me, clan, PERMISSION_MASTER, out status);
        if (refusal != null)
        {
            result.status = status;
            result.message = refusal;
        }
        else if (ClanLevel(clan) < CLAN_RENAME_LEVEL)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "A clan can change its name from level " + CLAN_RENAME_LEVEL + ".";
        }
        else if (name.Length == 0)
        {
            result.status = INVALID_INPUT;
            result.message = "Please enter a clan name.";
        }
        else if (ClanNameTaken(name, clan))
        {
            result.status = NAME_TAKEN;
            result.message = "The clan name " + name + " is already taken.";
        }
        else
        {
            clan.name = name;
            result.status = SUCCESS;
            result.message = "The clan is called " + name + " now.";
            result.clan = ToTClan(clan);
        }
        connection.Send(Packet.Type.CHANGE_CLAN_NAME_RESULT, result);
    }

    private void HandleDestroyClan(Connection connection)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        DestroyClanResult result = new DestroyClanResult();
        int status;
        string refusal = ClanRefusal(me, clan, PERMISSION_MASTER, out status);
        if (refusal != null)
        {
            result.status = status;
            result.message = refusal;
        }
        else
        {
            foreach (long id in clan.members.ToArray())
            {
                LeaveClan(clan, _state.players[id]);
            }
            _state.clans.Remove(clan.id);
            result.status = SUCCESS;
            result.message = "The clan " + clan.name + " was disbanded.";
        }
        connection.Send(Packet.Type.DESTROY_CLAN_RESULT, result);
    }

    private void HandleSetClanComment(Connection connection, SetClanComment request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        SetClanCommentResult result = new SetClanCommentResult();
        int status;
        string refusal = ClanRefusal(me, clan, PERMISSION_ADMIN, out status);
        if (refusal != null)
        {
            result.status = status;
            result.message = refusal;
        }
        else
        {
            clan.comment = request.comment ?? string.Empty;
            result.status = SUCCESS;
        }
        connection.Send(Packet.Type.SET_CLAN_COMMENT_RESULT, result);
    }

    // The mark (shape and background from ClanMarks.xml, with colours); the master pays their prices.
    private void HandleChangeClanMark(Connection connection, ChangeClanMark request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        int markPrice = ClanMarkPrice(request.mark0ID, "Mark");
        int backgroundPrice = ClanMarkPrice(request.mark1ID, "Background");
        ChangeClanMarkResult result = new ChangeClanMarkResult();
        int status;
        string refusal = ClanRefusal(me, clan, PERMISSION_MASTER, out status);
        if (refusal != null)
        {
            result.status = status;
            result.message = refusal;
        }
        else if (markPrice < 0 || backgroundPrice < 0)
        {
            result.status = INVALID_INPUT;
            result.message = "There is no such clan mark.";
        }
        else if (markPrice + backgroundPrice > me.gameMoney)
        {
            result.status = SOCIAL_NOT_ENOUGH_MONEY;
            result.message = "The mark costs " + (markPrice + backgroundPrice) + " minerals.";
        }
        else
        {
            me.gameMoney -= markPrice + backgroundPrice;
            clan.mark0ID = request.mark0ID;
            clan.mark0Color = request.mark0Color;
            clan.mark1ID = request.mark1ID;
            clan.mark1Color = request.mark1Color;
            result.status = SUCCESS;
            result.message = "The clan mark was changed.";
            SendPlayerUpdated(connection);
        }
        connection.Send(Packet.Type.CHANGE_CLAN_MARK_RESULT, result);
    }

    // The price of a clan mark of that type in the game's ClanMarks.xml, or -1 when there is none.
    private static int ClanMarkPrice(int id, string type)
    {
        foreach (System.Xml.XmlNode node in SocialTable("ClanMarks").SelectNodes("//ClanMark"))
        {
            if (node.Attributes["ID"].Value == id.ToString() && node["Type"] != null && node["Type"].InnerText == type)
            {
                return node["Price"] == null ? 0 : int.Parse(node["Price"].InnerText);
            }
        }
        return -1;
    }

    // A table of the game's Resources/Data (read once).
    private static readonly Dictionary<string, System.Xml.XmlDocument> _socialTables = new Dictionary<string, System.Xml.XmlDocument>();

    private static System.Xml.XmlDocument SocialTable(string name)
    {
        System.Xml.XmlDocument doc;
        if (!_socialTables.TryGetValue(name, out doc))
        {
            doc = new System.Xml.XmlDocument();
            doc.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Data/" + name).text);
            _socialTables[name] = doc;
        }
        return doc;
    }

    // The clan's items of the shop's BUY_ITEM: more members (1003) for the minerals of Items.xml.
    partial void BuyClanItem(Connection connection, BuyItem request, ref bool handled)
    {
        if (request.dataID != ITEM_CLAN_MEMBERS || connection.player == null)
        {
            return;
        }
        handled = true;
        ServerState.PlayerData me = connection.player;
        ServerState.Clan clan = ClanOf(me);
        int price = 0;
        foreach (System.Xml.XmlNode node in SocialTable("Items").SelectNodes("//Item"))
        {
            if (node.Attributes["ID"].Value == request.dataID.ToString() && node["Price"] != null)
            {
                price = int.Parse(node["Price"].InnerText);
            }
        }
        BuyItemResult result = new BuyItemResult();
        result.itemID = request.dataID;
        int status;
        string refusal = ClanRefusal(me, clan, PERMISSION_ADMIN, out status);
        if (refusal != null)
        {
            result.status = status;
            result.message = refusal;
        }
        else if (clan.maxPlayers + CLAN_MEMBERS_PER_ITEM > CLAN_MAX_MEMBERS)
        {
            result.status = SOCIAL_REFUSED;
            result.message = "A clan can have at most " + CLAN_MAX_MEMBERS + " members.";
        }
        else if (price > me.gameMoney)
        {
            result.status = SOCIAL_NOT_ENOUGH_MONEY;
            result.message = "You need " + price + " minerals.";
        }
        else
        {
            me.gameMoney -= price;
            clan.maxPlayers += CLAN_MEMBERS_PER_ITEM;
            result.status = SUCCESS;
            result.message = "The clan can have " + clan.maxPlayers + " members now.";
        }
        result.player = _state.ToTPlayer(me, true);
        connection.Send(Packet.Type.BUY_ITEM_RESULT, result);
    }

    #endregion

    #region Emblems

    // The emblem list (PLAYER_UPDATED); challenges whose progress reached their goal are earned now
    // and announced first (GET_EMBLEM_ALERT), so that the lobby's refresh shows them.
    private void UpdateEmblems(Connection connection)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        GetEmblemAlert earned = new GetEmblemAlert();
        foreach (KeyValuePair<int, int> goal in ServerState.EmblemGoals)
        {
            int progress;
            me.emblemProgress.TryGetValue(goal.Key, out progress);
            if (progress >= goal.Value && !me.emblems.Exists(e => e.dataID == goal.Key))
            {
                TEmblem emblem = new TEmblem();
                emblem.dataID = goal.Key;
                emblem.createdAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                emblem.currValue = progress;
                emblem.condValue = goal.Value;
                me.emblems.Add(emblem);
                earned.emblemIDs.Add(goal.Key);
            }
        }
        if (earned.emblemIDs.Count > 0)
        {
            connection.Send(Packet.Type.GET_EMBLEM_ALERT, earned);
        }
        SendPlayerUpdated(connection);
    }

    // A round's result (PacketHandlers.Round.cs): each challenge of Emblems.xml counts what its Counts names in the
    // round (Played: the round, Survived: survived as a human, Caught: the humans caught); each player still connected
    // is sent the emblems earned (GET_EMBLEM_ALERT) and the player (PLAYER_UPDATED).
    private void CountChallenges(ServerState.Round round)
    {
        foreach (ServerState.RoundPlayer player in round.players.Values)
        {
            ServerState.PlayerData data = _state.players[player.id];
            foreach (System.Xml.XmlNode node in SocialTable("Emblems").SelectNodes("//Emblem[Counts]"))
            {
                string counts = node["Counts"].InnerText;
                int count = counts == "Played" ? 1 : counts == "Survived" ? player.survival : counts == "Caught" ? player.humanKill : 0;
                int id = int.Parse(node.Attributes["ID"].Value);
                int progress;
                data.emblemProgress.TryGetValue(id, out progress);
                data.emblemProgress[id] = progress + count;
            }
            Connection connection = FindGameConnection(player.id) ?? FindConnection(player.id);
            if (connection != null)
            {
                UpdateEmblems(connection);
            }
        }
    }

    // Wears an earned emblem or takes the worn one off; the player (PLAYER_UPDATED) before the answer.
    private void HandleEquipEmblem(Connection connection, EquipEmblem request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData me = connection.player;
        EquipEmblemResult result = new EquipEmblemResult();
        if (request.unequip)
        {
            // 1000 stands for the ranking champion's emblems 1001-1008 (ChallengePanel.OnClickUnequip).
            bool champion = request.emblemID == 1000 && me.emblemID >= 1001 && me.emblemID <= 1008;
            if (me.emblemID == -1 || (me.emblemID != request.emblemID && !champion))
            {
                result.status = SOCIAL_REFUSED;
                result.message = "You are not wearing this emblem.";
            }
            else
            {
                me.emblemID = -1;
                result.status = SUCCESS;
                result.message = "You took the emblem off.";
            }
        }
        else if (!me.emblems.Exists(e => e.dataID == request.emblemID))
        {
            result.status = SOCIAL_REFUSED;
            result.message = "You have not earned this emblem yet.";
        }
        else
        {
            me.emblemID = request.emblemID;
            result.status = SUCCESS;
            result.message = "You are wearing the emblem now.";
        }
        if (result.status == SUCCESS)
        {
            SendPlayerUpdated(connection);
        }
        connection.Send(Packet.Type.EQUIP_EMBLEM_RESULT, result);
    }

    #endregion
}
