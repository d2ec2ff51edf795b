// Game server stand-in (the game's server is not rebuilt): post box, forced rename, coupons and the lobby events.
using System;
using System.Collections.Generic;
using sylefen;

public partial class PacketHandlers
{
    private const int MAIL_NO_POST = -20;
    private const int MAIL_NO_PLAYER = -21;
    private const int MAIL_ALREADY_COUPLE = -22;
    private const int MAIL_NO_COUPON = -23;
    private const int MAIL_COUPON_USED = -24;
    private const int MAIL_NOT_ENOUGH_MONEY = -25;

    // Lobby events (CustomLobbyEvent.type as Scene_Lobby dispatches the answer), the ticket each
    // entry spends and the number of sets one can enter.
    private const int EVENT_VALENTINE = 1;
    private const int EVENT_ANNIV3RD = 2;
    private const int EVENT_HALLOWEEN = 3;
    private const int EVENT_ANNIV4 = 4;
    private const int VALENTINE_STEP = 1000;
    private const int VALENTINE_STEPS = 3;

    partial void RegisterMail()
    {
        Register(Packet.Type.REQUEST_POSTBOX, HandleRequestPostbox);
        Register<RequestGetPost>(Packet.Type.REQUEST_GET_POST, HandleRequestGetPost);
        Register<AnswerConfession>(Packet.Type.ANSWER_CONFESSION, HandleAnswerConfession);
        Register<InputCoupon>(Packet.Type.INPUT_COUPON, HandleInputCoupon);
        Register<Rename>(Packet.Type.RENAME, HandleRename);
        Register<CustomLobbyEvent>(Packet.Type.CUSTOM_LOBBY_EVENT, HandleCustomLobbyEvent);
    }

    // What the login tells the client for this area: the forced rename, the current event (while one runs) and a
    // cube whose skin is still to pick (the shop's cube offers, which REQ_CUBESKIN_SELECT settles).
    private void AddMailLoginValues(ServerState.PlayerData player, LoginResult result)
    {
        TKeyValue badName = new TKeyValue();
        badName.key = "badNameChangeNeeded";
        badName.value = player.badName ? "true" : "false";
        result.keyValues.Add(badName);
        if (_state.currentEvent > 0)
        {
            result.keyValues.Add(new TKeyValue { key = "currentEvent", value = _state.currentEvent.ToString() });
        }
        List<int> offer = player.cubeOffers.Find(o => o.Count >= 3);
        if (offer != null)
        {
            TCubeSave save = new TCubeSave();
            save.pickedItemID = -1;
            save.itemID1 = offer[0];
            save.itemID2 = offer[1];
            save.itemID3 = offer[2];
            result.cubeSave = save;
        }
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

    // One post (postID) or every plain post (-1): what it holds goes to the player, the post leaves the box.
    private void HandleRequestGetPost(Connection connection, RequestGetPost request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        RequestGetPostResult result = new RequestGetPostResult();
        result.postID = request.postID;
        List<TPost> taken = player.posts.FindAll(p => request.postID == -1 ? p.type == (int)PostBoxCellType.NORMAL : p.postID == request.postID);
        if (taken.Count == 0)
        {
            result.status = MAIL_NO_POST;
            result.message = request.postID == -1 ? "There is nothing to receive." : "This post is no longer in the post box.";
            connection.Send(Packet.Type.REQUEST_GET_POST_RESULT, result);
            return;
        }

        List<string> received = new List<string>();
        foreach (TPost post in taken)
        {
            player.posts.Remove(post);
            if (post.gold > 0)
            {
                player.gameMoney += post.gold;
                received.Add(post.gold + " gold");
            }
            if (post.cash > 0)
            {
                player.cashMoney += post.cash;
                received.Add(post.cash + " gas");
            }
            if (post.type == (int)PostBoxCellType.AWESOME_CUBE)
            {
                result.gacha2 = NewCube(player);
                received.Add("a cube");
            }
            else if (post.itemID > 0)
            {
                _state.GiveItem(player, post.itemID, post.itemCount);
                ShopTable.Item item = ShopTable.Get(post.itemID);
                received.Add((item != null ? item.name : "item " + post.itemID) + " x" + post.itemCount);
                if (post.type != (int)PostBoxCellType.NORMAL)
                {
                    result.gachaSkinID = post.itemID;
                    result.gachaSkinDayCount = post.itemCount;
                }
            }
        }
        result.status = SUCCESS;
        result.message = received.Count == 0 ? "The post was removed." : "You received " + string.Join(", ", received) + ".";
        connection.Send(Packet.Type.REQUEST_GET_POST_RESULT, result);
        SendMailPlayerUpdated(connection);
    }

    // A cube: three skins of the item table to pick one from; offered until picked (REQ_CUBESKIN_SELECT).
    private TGacha2 NewCube(ServerState.PlayerData player)
    {
        List<ShopTable.Item> skins = ShopTable.All().FindAll(item => ResourceItem.Type.IsSkin(item.type));
        Random random = new Random();
        while (skins.Count > 3)
        {
            skins.RemoveAt(random.Next(skins.Count));
        }
        TGacha2 gacha = new TGacha2();
        for (int i = 0; i < skins.Count; ++i)
        {
            gacha.itemID.Add(skins[i].id);
            gacha.count.Add(3650);
            gacha.tier.Add(i);
        }
        player.cubeOffers.Add(new List<int>(gacha.itemID));
        return gacha;
    }

    // The answer to a confession: accepted, the two become a couple.
    private void HandleAnswerConfession(Connection connection, AnswerConfession request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        AnswerConfessionResult result = new AnswerConfessionResult();
        ServerState.PlayerData from;
        if (!_state.players.TryGetValue(request.playerID, out from) || from == player)
        {
            result.status = MAIL_NO_PLAYER;
            result.message = "That player is no longer here.";
        }
        else if (!request.accept)
        {
            result.status = SUCCESS;
            result.message = "You turned down " + from.name + "'s confession.";
        }
        else if (player.coupleID != 0 || from.coupleID != 0)
        {
            result.status = MAIL_ALREADY_COUPLE;
            result.message = (player.coupleID != 0 ? "You are" : from.name + " is") + " already in a couple.";
        }
        else
        {
            player.coupleID = from.id;
            from.coupleID = player.id;
            result.status = SUCCESS;
            result.message = "You and " + from.name + " are now a couple.";
        }
        connection.Send(Packet.Type.ANSWER_CONFESSION_RESULT, result);
        if (player.coupleID == from?.id)
        {
            SendMailPlayerUpdated(connection);
            Connection other = FindConnection(from.id);
            if (other != null)
            {
                SendMailPlayerUpdated(other);
            }
        }
    }

    // A coupon (or the anniversary password): a code the server knows gives its item once per player.
    private void HandleInputCoupon(Connection connection, InputCoupon request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        InputCouponResult result = new InputCouponResult();
        string code = request.couponID == null ? string.Empty : request.couponID.Trim();
        ServerState.Coupon coupon;
        if (!_state.coupons.TryGetValue(code, out coupon))
        {
            result.status = MAIL_NO_COUPON;
            result.message = "The coupon " + code + " does not exist.";
        }
        else if (coupon.usedBy.Contains(player.id))
        {
            result.status = MAIL_COUPON_USED;
            result.message = "The coupon " + code + " has already been used.";
        }
        else
        {
            coupon.usedBy.Add(player.id);
            _state.GiveItem(player, coupon.itemID, coupon.count);
            ShopTable.Item item = ShopTable.Get(coupon.itemID);
            result.status = SUCCESS;
            result.message = "Coupon " + coupon.code + ": you received " + (item != null ? item.name : "item " + coupon.itemID) + " x" + coupon.count + ".";
        }
        connection.Send(Packet.Type.INPUT_COUPON_RESULT, result);
        if (result.status == SUCCESS)
        {
            SendMailPlayerUpdated(connection);
        }
    }

    // A new name: free for a name the server marked bad, else one name-change item held, else its
    // price in the item table.
    private void HandleRename(Connection connection, Rename request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        RenameResult result = new RenameResult();
        string name = request.name == null ? string.Empty : request.name.Trim();
        TItem held = player.items.Find(i => i.dataID == Constants.ItemID.RENAME && i.count > 0);
        ShopTable.Item price = ShopTable.Get(Constants.ItemID.RENAME);
        if (name.Length == 0)
        {
            result.status = INVALID_INPUT;
            result.message = "Please enter a nickname.";
        }
        else if (_state.NameTaken(name))
        {
            result.status = NAME_TAKEN;
            result.message = "The nickname " + name + " is already taken.";
        }
        else if (!player.badName && held == null && (price == null || price.cashPrice > player.cashMoney || price.price > player.gameMoney))
        {
            result.status = MAIL_NOT_ENOUGH_MONEY;
            result.message = price == null ? "The nickname change is not sold." : price.cashPrice > 0 ? "Not enough gas." : "Not enough minerals.";
        }
        else
        {
            if (player.badName)
            {
                player.badName = false;
            }
            else if (held != null)
            {
                held.count--;
            }
            else
            {
                player.cashMoney -= price.cashPrice;
                player.gameMoney -= price.price;
            }
            player.name = name;
            result.status = SUCCESS;
            result.message = "Your nickname is now " + name + ".";
            result.player = _state.ToTPlayer(player, true);
        }
        Console.WriteLine("RENAME " + player.userID + " " + name + ": " + result.status);
        connection.Send(Packet.Type.RENAME_RESULT, result);
        if (result.status == SUCCESS)
        {
            SendMailPlayerUpdated(connection);      // the lobby redraws its labels on PLAYER_UPDATED
        }
    }

    // The lobby events: counts (no params) or an entry (set, count) of the anniversaries, the
    // Halloween raid boss, the Valentine rewards; each answered with the same packet type.
    private void HandleCustomLobbyEvent(Connection connection, CustomLobbyEvent request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        CustomLobbyEvent answer = new CustomLobbyEvent();
        answer.type = request.type;
        switch (request.type)
        {
            case EVENT_VALENTINE:
                int steps = Math.Min(VALENTINE_STEPS, player.valentineMinerals / VALENTINE_STEP);
                for (; player.valentineRewards < steps; player.valentineRewards++)
                {
                    _state.AddPost(player, (int)PostBoxCellType.NORMAL, "Valentine reward " + (player.valentineRewards + 1) + ".", 0, Constants.ItemID.MINERAL, 10);
                }
                answer.@params.Add(player.valentineMinerals);
                answer.@params.Add(steps);
                break;
            case EVENT_ANNIV3RD:
            case EVENT_ANNIV4:
                int ticketID = request.type == EVENT_ANNIV3RD ? 5016 : 5024;
                int sets = request.type == EVENT_ANNIV3RD ? 7 : 8;
                int[] mine;
                if (!player.lobbyEventEntries.TryGetValue(request.type, out mine))
                {
                    mine = new int[sets];
                    player.lobbyEventEntries[request.type] = mine;
                }
                TItem ticket = player.items.Find(i => i.dataID == ticketID);
                if (request.@params.Count >= 2)
                {
                    int set = request.@params[0];
                    int count = request.@params[1];
                    if (set >= 0 && set < sets && count > 0 && ticket != null && ticket.count >= count)
                    {
                        ticket.count -= count;
                        mine[set] += count;
                        SendMailPlayerUpdated(connection);
                    }
                }
                answer.@params.Add(ticket == null ? 0 : ticket.count);
                for (int set = 0; set < sets; ++set)
                {
                    int total = 0;
                    foreach (ServerState.PlayerData other in _state.players.Values)
                    {
                        int[] entries;
                        if (other.lobbyEventEntries.TryGetValue(request.type, out entries))
                        {
                            total += entries[set];
                        }
                    }
                    answer.@params.Add(total);
                }
                answer.@params.AddRange(mine);
                break;
            case EVENT_HALLOWEEN:
                answer.@params.Add(_state.halloweenBossHP);
                answer.@params.Add(_state.halloweenBossMaxHP);
                break;
            default:
                Console.WriteLine("CUSTOM_LOBBY_EVENT: no event of type " + request.type);
                return;
        }
        connection.Send(Packet.Type.CUSTOM_LOBBY_EVENT, answer);
    }

    private void SendMailPlayerUpdated(Connection connection)
    {
        PlayerUpdated updated = new PlayerUpdated();
        updated.player = _state.ToTPlayer(connection.player, true);
        connection.Send(Packet.Type.PLAYER_UPDATED, updated);
    }
}
