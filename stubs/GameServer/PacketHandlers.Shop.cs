// Game server stand-in (the game's server is not rebuilt): the shop and money: buy, use, equip, gachas, closet, pets and rides.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using sylefen;

public partial class PacketHandlers
{
    public const int SHOP_NO_ITEM = -30;
    public const int SHOP_NOT_ENOUGH_MONEY = -31;
    public const int SHOP_NOT_OWNED = -32;
    public const int SHOP_INVALID = -33;

    private const int CLOSET_NAME_MAX = 8;
    private const long DAY_SECONDS = 24L * 60L * 60L;
    private const long INFINITE_SECONDS = 20L * 365L * DAY_SECONDS;   // over Utility's 3650 days: shown as infinite

    // The gacha packs the client's ItemListView names: pack item -> TGacha2.type (Scene_Shop.HandleGacha).
    private const int GACHA_AWESOME = 1;
    private const int GACHA_NAME_TAG = 2;
    private const int GACHA_AWESOME_BOX = 3;
    private const int GACHA_CUBE = 4;
    private const int GACHA_EVENT = 5;
    private const int AWESOME_BOX = 1065;
    private const int PET_RESULT_FED = 2;          // Scene_Game reads PET_RESULT type 2 as the pet fed (PetUnit.Feed)
    private const int MAX_PET_CLOSENESS = 5;        // PetUnit.ShowEmotionAccordingCloseness: levels 0 ~ 5

    private readonly Random _shopRandom = new Random();

    partial void RegisterShop()
    {
        Register<BuyItem>(Packet.Type.BUY_ITEM, HandleBuyItem);
        Register<UseItem>(Packet.Type.USE_ITEM_REQ, HandleUseItem);
        Register<UnequipItem>(Packet.Type.UNUSE_ITEM_REQ, HandleUnuseItem);
        Register<PetRequest>(Packet.Type.PET_REQUEST, HandlePetRequest);
        Register<PetRename>(Packet.Type.PET_RENAME, HandlePetRename);
        Register<PetNameColor>(Packet.Type.PET_NAME_COLOR, HandlePetNameColor);
        Register<RideRequest>(Packet.Type.RIDE_REQUEST, HandleRideRequest);
        Register<ClosetRequest>(Packet.Type.CLOSET_UPDATE_REQUEST, HandleClosetRequest);
        Register<RequestSelectCubeSkin>(Packet.Type.REQ_CUBESKIN_SELECT, HandleSelectCubeSkin);
    }

    #region Buy

    // Minerals and gas go to the money area, clan items to the clan area; the rest is the shop's.
    private void HandleBuyItem(Connection connection, BuyItem request)
    {
        bool handled = false;
        BuyMoneyItem(connection, request, ref handled);
        if (handled)
        {
            return;
        }
        BuyClanItem(connection, request, ref handled);
        if (handled || connection.player == null)
        {
            return;
        }

        ServerState.PlayerData player = connection.player;
        BuyItemResult result = new BuyItemResult();
        result.itemID = request.dataID;
        ShopTable.Item item = ShopTable.Get(request.dataID);
        ShopTable.Item.EventInfo eventInfo = item == null || request.eventBuy != 1 ? null : item.eventInfo;
        int price = 0;
        int currency = ShopTable.MINERAL;
        int days = ItemDays(item, request);
        string refusal = item == null ? "There is no such item." : BuyRefusal(player, item, request, eventInfo, out price, out currency);
        result.status = refusal == null ? SUCCESS : item == null ? SHOP_NO_ITEM : SHOP_INVALID;
        if (refusal == null && !Pay(player, price, currency, out refusal))
        {
            result.status = SHOP_NOT_ENOUGH_MONEY;
        }
        if (refusal != null)
        {
            result.message = refusal;
            Console.WriteLine("BUY_ITEM " + request.dataID + " refused: " + refusal);
            connection.Send(Packet.Type.BUY_ITEM_RESULT, result);
            return;
        }

        if (eventInfo != null)
        {
            CountEventBuy(player, item.id, eventInfo.key);
        }
        GiveBought(player, item, request, days, result);
        result.message = item.name + " bought.";
        result.player = _state.ToTPlayer(player, true);
        Console.WriteLine("BUY_ITEM " + request.dataID + " by " + player.name + ": money " + player.gameMoney + "/" + player.cashMoney);
        connection.Send(Packet.Type.BUY_ITEM_RESULT, result);
    }

    // The price (from the item table, or the upgrade table for upgrades) and whether it may be bought.
    private string BuyRefusal(ServerState.PlayerData player, ShopTable.Item item, BuyItem request, ShopTable.Item.EventInfo eventInfo, out int price, out int currency)
    {
        price = 0;
        currency = ShopTable.MINERAL;
        if (eventInfo != null)
        {
            if (eventInfo.key != _state.currentEvent)
            {
                return "This event is not on.";
            }
            price = eventInfo.price;
            currency = eventInfo.priceType;
            TEventItem bought = player.eventItems.Find(e => e.dataID == item.id && e.eventID == eventInfo.key);
            if (eventInfo.amount > 0 && bought != null && bought.eventCount >= eventInfo.amount)
            {
                return "No more of this event item can be bought.";
            }
            return null;
        }
        if (!item.buyable)
        {
            return item.name + " is not sold.";
        }
        if (item.realMoney || Constants.ItemID.IsMineral(item.id) || Constants.ItemID.IsGas(item.id))
        {
            return item.name + " is sold for real money through the store.";   // the store's receipts are not the shop's
        }
        if (item.type == ResourceItem.Type.UPGRADE)
        {
            ShopTable.Upgrade upgrade = ShopTable.GetUpgrade(item.id);
            int level = upgrade == null ? 0 : UpgradeLevel(player, item.id);
            if (upgrade == null || level >= upgrade.prices.Count)
            {
                return item.name + " is at its highest level.";
            }
            price = upgrade.prices[level];
            currency = upgrade.currency;
            return null;
        }
        if (item.type == ResourceItem.Type.PET)
        {
            if (string.IsNullOrEmpty(request.param2) || request.param2.Trim().Length == 0)
            {
                return "Please give the pet a name.";
            }
            if (player.pets.Exists(p => p.unitID == item.unitID))
            {
                return "You already have this pet.";
            }
        }
        TItem ticket = item.type == ResourceItem.Type.ACTION ? player.items.Find(i => i.dataID == Constants.ItemID.ACTION_TICKET && i.count > 0) : null;
        if (ticket != null)
        {
            ticket.count--;     // an action ticket buys an action (Scene_Shop.BuyAction)
            return null;
        }
        int option = item.options.Count == 0 ? -1 : Math.Max(0, Math.Min(request.option, item.options.Count - 1));
        if (option >= 0)
        {
            price = item.options[option].price;
            currency = item.options[option].priceType;
        }
        else
        {
            price = item.cashPrice > 0 ? item.cashPrice : item.price;
            currency = item.cashPrice > 0 ? ShopTable.GAS : ShopTable.MINERAL;
            if (request.param1 == 120)
            {
                price *= 3;     // 120 days for the price of 90 (Scene_Shop.BuyAccessory / BuyItemETC)
            }
        }
        return null;
    }

    // Takes the price from the player's minerals, gas or event money; false with the message when short.
    private bool Pay(ServerState.PlayerData player, int price, int currency, out string refusal)
    {
        refusal = null;
        if (price <= 0)
        {
            return true;
        }
        if (currency == ShopTable.GAS)
        {
            if (player.cashMoney < price)
            {
                refusal = string.Format("Not enough gas: it costs {0} gas and you have {1}.", price, player.cashMoney);
                return false;
            }
            player.cashMoney -= price;
            return true;
        }
        if (currency == ShopTable.MINERAL)
        {
            if (player.gameMoney < price)
            {
                refusal = string.Format("Not enough minerals: it costs {0} minerals and you have {1}.", price, player.gameMoney);
                return false;
            }
            player.gameMoney -= price;
            return true;
        }
        TItem money = player.items.Find(i => i.dataID == currency);
        if (money == null || money.count < price)
        {
            refusal = string.Format("Not enough event money: it costs {0} and you have {1}.", price, money == null ? 0 : money.count);
            return false;
        }
        money.count -= price;
        return true;
    }

    // Days of a bought item: the option's days, the days asked (7, 30, 120), else for ever (-1).
    private static int ItemDays(ShopTable.Item item, BuyItem request)
    {
        if (item == null)
        {
            return 0;
        }
        if (request.eventBuy == 1 && item.eventInfo != null)
        {
            return item.eventInfo.days;
        }
        if (item.options.Count > 0)
        {
            int days = item.options[Math.Max(0, Math.Min(request.option, item.options.Count - 1))].days;
            return days == 0 ? -1 : days;
        }
        return request.param1 > 0 ? request.param1 : -1;
    }

    private void GiveBought(ServerState.PlayerData player, ShopTable.Item item, BuyItem request, int days, BuyItemResult result)
    {
        if (item.type == ResourceItem.Type.UPGRADE)
        {
            RaiseUpgrade(player, item.id);
        }
        else if (GachaType(item.id) > 0)
        {
            DrawGacha(player, item, request.option == 1 && item.isGacha11 ? 11 : 1, result);
        }
        else if (item.id == Constants.ItemID.ITEM_NICK_COLORING)
        {
            NickColorRow color = DrawNickColor();
            player.nameColor = color.id;
            result.nickColor = new TNickColor { colorID = color.id, colorCode = color.code };
            Give(player, item, days, 1);        // held for the days bought: BannerShopCell shows the name tag and its time left
        }
        else if (item.setElements.Count > 0)
        {
            foreach (int id in item.setElements)
            {
                ShopTable.Item element = ShopTable.Get(id);
                if (element != null)
                {
                    Give(player, element, item.setItemDay, 1);
                }
            }
        }
        else
        {
            Give(player, item, days, 1);
            if (item.type == ResourceItem.Type.PET)
            {
                TPet pet = new TPet();
                pet.unitID = item.unitID;
                pet.name = request.param2.Trim();
                pet.master = player.id;
                pet.createdAt = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                player.pets.Add(pet);
            }
            else if (item.type == ResourceItem.Type.RIDE && !player.rides.Exists(r => r.unitID == item.id))
            {
                player.rides.Add(new TRide { unitID = item.id, masterID = player.id });
            }
        }
    }

    // The default action (ResourceItem.LoadFrom: every skin's first) is every player's for ever, an item as MyPlayer.hasValidItem
    // reads it (the action lists show only owned actions).
    private void GiveDefaultAction(ServerState.PlayerData player)
    {
        ShopTable.Item action = ShopTable.Get(DEFAULT_ACTION);
        if (action != null && !player.items.Exists(i => i.dataID == DEFAULT_ACTION))
        {
            Give(player, action, -1, 1);
        }
    }

    // Adds a count to a countable item, else days (-1: for ever) to the item's time.
    private void Give(ServerState.PlayerData player, ShopTable.Item item, int days, int count)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        TItem owned = player.items.Find(i => i.dataID == item.id);
        if (owned == null)
        {
            _state.AddItem(player, item.id, 0);
            owned = player.items.Find(i => i.dataID == item.id);
        }
        if (item.countable)
        {
            owned.count += count;
            owned.untilAt = now + INFINITE_SECONDS;
            return;
        }
        owned.count = 1;
        long from = Math.Max(owned.untilAt, now);
        owned.untilAt = days < 0 ? now + INFINITE_SECONDS : Math.Min(from + days * DAY_SECONDS, now + INFINITE_SECONDS);
    }

    private void CountEventBuy(ServerState.PlayerData player, int itemID, int eventKey)
    {
        TEventItem bought = player.eventItems.Find(e => e.dataID == itemID && e.eventID == eventKey);
        if (bought == null)
        {
            bought = new TEventItem { id = player.eventItems.Count + 1, dataID = itemID, eventID = eventKey };
            player.eventItems.Add(bought);
        }
        bought.eventCount++;
    }

    private static int UpgradeLevel(ServerState.PlayerData player, int itemID)
    {
        switch (itemID)
        {
            case Constants.ItemID.UPGRADE_EXP: return player.expBonusLevel;
            case Constants.ItemID.UPGRADE_MINERAL: return player.mineralBonusLevel;
            case Constants.ItemID.UPGRADE_CRITICAL: return player.criticalBonusLevel;
            case Constants.ItemID.UPGRADE_CHAT_MACRO_SLOT: return player.chatMacroSlotLevel;
            case Constants.ItemID.UPGRADE_CLOSET_SLOT: return player.closetSlotLevel;
        }
        return 0;
    }

    private static void RaiseUpgrade(ServerState.PlayerData player, int itemID)
    {
        switch (itemID)
        {
            case Constants.ItemID.UPGRADE_EXP: player.expBonusLevel++; break;
            case Constants.ItemID.UPGRADE_MINERAL: player.mineralBonusLevel++; break;
            case Constants.ItemID.UPGRADE_CRITICAL: player.criticalBonusLevel++; break;
            case Constants.ItemID.UPGRADE_CHAT_MACRO_SLOT: player.chatMacroSlotLevel++; break;
            case Constants.ItemID.UPGRADE_CLOSET_SLOT:
                player.closetSlotLevel++;
                player.closets.Add(ShopTable.EmptyCloset(player.closets.Count + 1));
                break;
        }
    }

    #endregion

    #region Gachas

    private static int GachaType(int packID)
    {
        switch (packID)
        {
            case 1005: case 1407: return GACHA_AWESOME;
            case 1068: case 1436: return GACHA_CUBE;
            case 1071: case 1465: return GACHA_EVENT;
            case 1012: return GACHA_NAME_TAG;
            case AWESOME_BOX: return GACHA_AWESOME_BOX;
        }
        return 0;
    }

    // Draws from the pack's item list (the items the table marks for it) with the server's own
    // random numbers: one item per draw, three to choose from for the cube, three at once for the box.
    private void DrawGacha(ServerState.PlayerData player, ShopTable.Item pack, int draws, BuyItemResult result)
    {
        int type = GachaType(pack.id);
        List<ShopTable.Item> pool = ShopTable.Pool(type == GACHA_CUBE ? "InfiniteSkinPack" : type == GACHA_EVENT ? "EventAwesomePackInfo"
            : type == GACHA_NAME_TAG ? "NameTagGacha" : "AwesomePackInfo");
        if (pool.Count == 0)
        {
            return;
        }
        for (int d = 0; d < draws; ++d)
        {
            TGacha2 gacha = new TGacha2();
            gacha.type = type;
            int picks = type == GACHA_CUBE || type == GACHA_AWESOME_BOX ? 3 : 1;
            List<ShopTable.Item> left = new List<ShopTable.Item>(pool);
            for (int i = 0; i < picks; ++i)
            {
                if (left.Count == 0)
                {
                    left.AddRange(pool);
                }
                ShopTable.Item drawn = left[_shopRandom.Next(left.Count)];
                left.Remove(drawn);
                int roll = _shopRandom.Next(100);
                int days = type == GACHA_CUBE || roll < 10 ? -1 : roll < 40 ? 30 : 7;
                int count = drawn.countable ? 1 + _shopRandom.Next(3) : days;
                gacha.itemID.Add(drawn.id);
                gacha.count.Add(count);
                gacha.tier.Add(days < 0 ? 1 : 0);
                if (type != GACHA_CUBE)
                {
                    Give(player, drawn, days, count);
                }
            }
            if (type == GACHA_CUBE)
            {
                player.cubeOffers.Add(new List<int>(gacha.itemID));
                if (player.cubeSave == null || player.cubeSave.pickedItemID != -1)
                {
                    // what the next login offers again while it is not picked (LoginResult.cubeSave)
                    player.cubeSave = new TCubeSave { pickedItemID = -1, itemID1 = gacha.itemID[0], itemID2 = gacha.itemID[1], itemID3 = gacha.itemID[2] };
                }
            }
            result.gachas2.Add(gacha);
        }
        AddMileage(player, type, draws, pool);
    }

    // The mileage bar (Mileage): one point a draw; at 30 a 7-day item, at 60 a 30-day item, at 100 one for
    // ever from the pack, and the bar starts again.
    private void AddMileage(ServerState.PlayerData player, int type, int draws, List<ShopTable.Item> pool)
    {
        int before = type == GACHA_AWESOME ? player.mileage : type == GACHA_EVENT ? player.eventMileage : type == GACHA_NAME_TAG ? player.nameTagMileage : -1;
        if (before < 0)
        {
            return;
        }
        int after = before + draws;
        int[] steps = { 30, 60, 100 };
        int[] rewardDays = { 7, 30, -1 };
        for (int i = 0; i < steps.Length; ++i)
        {
            if (before < steps[i] && after >= steps[i])
            {
                Give(player, pool[_shopRandom.Next(pool.Count)], rewardDays[i], 1);
            }
        }
        after %= 100;
        if (type == GACHA_AWESOME)
        {
            player.mileage = after;
        }
        else if (type == GACHA_EVENT)
        {
            player.eventMileage = after;
        }
        else
        {
            player.nameTagMileage = after;
        }
    }

    // The skin chosen from an awesome cube's three (bought, or the cube still to pick from the post box
    // or the last login: cubeSave) becomes the player's for ever.
    private void HandleSelectCubeSkin(Connection connection, RequestSelectCubeSkin request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        ResultSelectCubeSkin result = new ResultSelectCubeSkin();
        List<int> offer = player.cubeOffers.Find(o => o.Contains(request.itemID));
        TCubeSave save = player.cubeSave;
        bool saved = save != null && save.pickedItemID == -1
            && (save.itemID1 == request.itemID || save.itemID2 == request.itemID || save.itemID3 == request.itemID);
        ShopTable.Item item = ShopTable.Get(request.itemID);
        if ((offer == null && !saved) || item == null)
        {
            result.status = SHOP_INVALID;
            result.message = "That skin is not one the cube offered.";
        }
        else
        {
            player.cubeOffers.Remove(offer);
            if (saved)
            {
                save.pickedItemID = request.itemID;
            }
            Give(player, item, -1, 1);
            result.status = SUCCESS;
            result.message = item.name + " is yours for ever.";
            result.player = _state.ToTPlayer(player, true);
        }
        connection.Send(Packet.Type.RESULT_SELECT_CUBE_SKIN, result);
    }

    private class NickColorRow
    {
        public int id;
        public string code;
    }

    // A name color from the game's NickColor table: several colors make a rare one (Popup_ColorBalloon).
    private NickColorRow DrawNickColor()
    {
        List<NickColorRow> rows = new List<NickColorRow>();
        foreach (XmlNode node in ShopTable.Load("NickColor.xml").SelectNodes("/NickColors/NickColor"))
        {
            XmlNodeList colors = node.SelectNodes("Color");
            int id = int.Parse(node.Attributes["ID"].Value);
            rows.Add(new NickColorRow { id = id, code = colors.Count > 1 ? "RARE_" + id : colors[0].InnerText });
        }
        return rows[_shopRandom.Next(rows.Count)];
    }

    #endregion

    #region Use and equip

    // Equips an owned skin, arrow or accessory (the avatar slot of its kind).
    private void HandleUseItem(Connection connection, UseItem request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        UseItemResult result = new UseItemResult();
        ShopTable.Item item = ShopTable.Get(request.dataID);
        if (item == null || !Owns(player, item.id))
        {
            result.status = SHOP_NOT_OWNED;
            result.message = "You do not have this item.";
        }
        else if (!Equip(player, item))
        {
            result.status = SHOP_INVALID;
            result.message = item.name + " cannot be used.";
        }
        else
        {
            result.status = SUCCESS;
            result.player = _state.ToTPlayer(player, true);
        }
        connection.Send(Packet.Type.USE_ITEM_RESULT, result);
        PlayerUpdated(connection, result.status);
    }

    private void HandleUnuseItem(Connection connection, UnequipItem request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        UnequipItemResult result = new UnequipItemResult();
        int slot = player.avatarIDs.IndexOf(request.dataID);
        TRide ride = player.rides.Find(r => r.unitID == request.dataID && r.state == TRide.TState.SUMMONED);
        if (request.dataID > 0 && slot >= 0)
        {
            player.avatarIDs[slot] = -1;
        }
        else if (request.dataID > 0 && ride != null)
        {
            ride.state = 0;
        }
        else
        {
            result.status = SHOP_INVALID;
            result.message = "This item is not equipped.";
        }
        if (result.status == SUCCESS)
        {
            result.player = _state.ToTPlayer(player, true);
        }
        connection.Send(Packet.Type.UNEQUIP_ITEM_RESULT, result);
        PlayerUpdated(connection, result.status);
    }

    private static bool Equip(ServerState.PlayerData player, ShopTable.Item item)
    {
        if (item.type == ResourceItem.Type.HUMAN_SKIN)
        {
            player.humanAvatarID = item.unitID;
        }
        else if (item.type == ResourceItem.Type.ONI_SKIN)
        {
            player.oniAvatarID = item.unitID;
        }
        else if (item.type == ResourceItem.Type.ARROW_SKIN)
        {
            player.arrowAvatarID = item.id;
        }
        else if (item.type == ResourceItem.Type.ACCESSORY && item.accType >= 0)
        {
            player.avatarIDs[item.accType] = item.id;
        }
        else
        {
            return false;
        }
        return true;
    }

    private static bool Owns(ServerState.PlayerData player, int itemID)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return player.items.Exists(i => i.dataID == itemID && i.count > 0 && i.untilAt > now);
    }

    // Everyone's copy of the player (Scene_Base) follows a change of what the player wears.
    private void PlayerUpdated(Connection connection, int status)
    {
        if (status == SUCCESS)
        {
            connection.Send(Packet.Type.PLAYER_UPDATED, new PlayerUpdated { player = _state.ToTPlayer(connection.player, true) });
        }
    }

    #endregion

    #region Pets and rides

    // Summons a pet or sends it back (the shop's and the room's UNSUMMON: PetRequest's 3, Constants.Pet's 2); the summoned
    // pet's emotion (EMOTION) or meal (FEED: one pet food eaten, a closeness level up) is shown to the player's room (PET_UPDATED).
    private void HandlePetRequest(Connection connection, PetRequest request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        PetResult result = new PetResult();
        result.type = request.type;
        result.param1 = request.param1;
        TPet pet = player.pets.Find(p => p.unitID == request.param1);
        TPet summoned = player.pets.Find(p => p.state == TPet.TState.SUMMONED);
        TItem food = player.items.Find(i => i.dataID == Constants.ItemID.PET_FOOD);
        bool unsummon = request.type == (int)PetRequest.PacketType.UNSUMMON || request.type == (int)Constants.Pet.REQ_UNSUMMON;
        if (request.type == (int)PetRequest.PacketType.SUMMON && pet != null)
        {
            player.pets.ForEach(p => p.state = 0);
            pet.state = TPet.TState.SUMMONED;
        }
        else if (unsummon && summoned != null)
        {
            player.pets.ForEach(p => p.state = 0);
            result.type = (int)PetRequest.PacketType.UNSUMMON;
        }
        else if (request.type == (int)PetRequest.Type.EMOTION && summoned != null)
        {
            PetUpdatedInRoom(connection, summoned, request.param1);
        }
        else if (request.type == (int)PetRequest.Type.FEED && summoned != null && (food == null || food.count <= 0))
        {
            result.status = SHOP_NOT_OWNED;
            result.message = "You have no pet food.";
        }
        else if (request.type == (int)PetRequest.Type.FEED && summoned != null)
        {
            food.count--;           // one pet food (the shop's, Scene_Shop.BuyPetFood) a meal
            summoned.closenessLevel = Math.Min(MAX_PET_CLOSENESS, summoned.closenessLevel + 1);
            result.type = PET_RESULT_FED;
            PetUpdatedInRoom(connection, summoned, -1);
        }
        else
        {
            result.status = SHOP_INVALID;
            result.message = pet == null && request.type == (int)PetRequest.PacketType.SUMMON ? "You do not have this pet." : "No pet is summoned.";
        }
        if (result.status == SUCCESS)
        {
            result.player = _state.ToTPlayer(player, true);
        }
        if (result.status == SUCCESS && (request.type == (int)PetRequest.PacketType.SUMMON || unsummon))
        {
            RoundUnitChanged(connection);       // first: the room's PET_RESULT shows the summon on the pet that came
        }
        connection.Send(Packet.Type.PET_RESULT, result);
        PlayerUpdated(connection, result.status);
    }

    // The pet (its closeness) and its action (-1: none) to everyone in the player's room (Scene_Game: PetUnit.ShowEmotion).
    private void PetUpdatedInRoom(Connection connection, TPet pet, int action)
    {
        ServerState.Room room = RoomOf(connection);
        if (room != null)
        {
            PetUpdated updated = new PetUpdated();
            updated.pet = new TPet { unitID = pet.unitID, name = pet.name, nameColor = pet.nameColor, state = pet.state, master = connection.player.id, closenessLevel = pet.closenessLevel };
            updated.action = action;
            SendToRoom(room, Packet.Type.PET_UPDATED, updated, -1);
        }
    }

    // A new name for a pet, at the price of the pet rename item.
    private void HandlePetRename(Connection connection, PetRename request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        PetRenameResult result = new PetRenameResult();
        TPet pet = player.pets.Find(p => p.unitID == request.unitID);
        string name = request.name == null ? string.Empty : request.name.Trim();
        string refusal = pet == null ? "You do not have this pet." : name.Length == 0 ? "Please give the pet a name." : null;
        if (refusal == null)
        {
            PayForItem(player, Constants.ItemID.PET_RENAME, out refusal);
        }
        if (refusal != null)
        {
            result.status = SHOP_INVALID;
            result.message = refusal;
        }
        else
        {
            pet.name = name;
            result.status = SUCCESS;
            result.player = _state.ToTPlayer(player, true);
        }
        connection.Send(Packet.Type.PET_RENAME_RESULT, result);
    }

    // A name color drawn for a pet, at the price of the pet color balloon.
    private void HandlePetNameColor(Connection connection, PetNameColor request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        PetNameColorResult result = new PetNameColorResult();
        result.unitID = request.unitID;
        TPet pet = player.pets.Find(p => p.unitID == request.unitID);
        string refusal = pet == null ? "You do not have this pet." : null;
        if (refusal == null)
        {
            PayForItem(player, Constants.ItemID.PET_COLOR_BALLOON, out refusal);
        }
        if (refusal != null)
        {
            result.status = SHOP_INVALID;
            result.message = refusal;
        }
        else
        {
            NickColorRow color = DrawNickColor();
            pet.nameColor = color.id;
            result.status = SUCCESS;
            result.colorID = color.id;
            result.colorCode = color.code;
            result.player = _state.ToTPlayer(player, true);
        }
        connection.Send(Packet.Type.PET_NAME_COLOR_RESULT, result);
    }

    private bool PayForItem(ServerState.PlayerData player, int itemID, out string refusal)
    {
        ShopTable.Item item = ShopTable.Get(itemID);
        if (item == null)
        {
            refusal = "There is no such item.";
            return false;
        }
        return Pay(player, item.cashPrice > 0 ? item.cashPrice : item.price, item.cashPrice > 0 ? ShopTable.GAS : ShopTable.MINERAL, out refusal);
    }

    // Gets on (LOAD) an owned ride, one at a time, or off it (UNSUMMON).
    private void HandleRideRequest(Connection connection, RideRequest request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        RideResult result = new RideResult();
        TRide ride = player.rides.Find(r => r.unitID == request.itemID);
        if (ride == null || !Owns(player, request.itemID))
        {
            result.status = SHOP_NOT_OWNED;
            result.message = "You do not have this ride.";
        }
        else if (request.type == (int)RideRequest.PacketType.LOAD)
        {
            player.rides.ForEach(r => r.state = 0);
            ride.state = TRide.TState.SUMMONED;
        }
        else if (request.type == (int)RideRequest.PacketType.UNSUMMON && ride.state == TRide.TState.SUMMONED)
        {
            ride.state = 0;
        }
        else
        {
            result.status = SHOP_INVALID;
            result.message = "You are not on this ride.";
        }
        if (result.status == SUCCESS)
        {
            result.player = _state.ToTPlayer(player, true);
        }
        connection.Send(Packet.Type.RIDE_RESULT, result);
        PlayerUpdated(connection, result.status);
        if (result.status == SUCCESS)
        {
            RoundUnitChanged(connection);
        }
    }

    #endregion

    #region Closet

    // RENAME names a closet (an empty one keeps what the player wears now); CHANGE wears all it holds.
    private void HandleClosetRequest(Connection connection, ClosetRequest request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        ClosetResult result = new ClosetResult();
        result.type = (int)ClosetResultType.UPDATE;
        TCloset closet = player.closets.Find(c => c.closetID == request.closetID);
        string name = request.name == null ? string.Empty : request.name.Trim();
        if (closet == null)
        {
            result.status = SHOP_INVALID;
            result.message = "There is no such closet.";
        }
        else if (request.type == (uint)ClosetRequest.RequestType.RENAME && (name.Length == 0 || name.Length > CLOSET_NAME_MAX))
        {
            result.status = SHOP_INVALID;
            result.message = string.Format("A closet name has 1 to {0} characters.", CLOSET_NAME_MAX);
        }
        else if (request.type == (uint)ClosetRequest.RequestType.RENAME)
        {
            if (IsEmpty(closet))
            {
                ShopTable.Item skin = ShopTable.SkinOfUnit(player.humanAvatarID);
                closet.skinID = skin != null && Owns(player, skin.id) ? skin.id : -1;
                closet.wingID = player.avatarIDs[(int)ResourceItem.AccType.WING];
                closet.auraID = player.avatarIDs[(int)ResourceItem.AccType.AURA];
                closet.nameTagID = player.avatarIDs[(int)ResourceItem.AccType.NAME_TAG];
                closet.chatBalloonID = player.avatarIDs[(int)ResourceItem.AccType.CHAT_BALLOON];
            }
            closet.name = name;
            result.message = "Closet " + name + " saved.";
        }
        else if (request.type == (uint)ClosetRequest.RequestType.CHANGE && !IsEmpty(closet))
        {
            foreach (int id in new[] { closet.skinID, closet.wingID, closet.auraID, closet.nameTagID, closet.chatBalloonID })
            {
                ShopTable.Item item = ShopTable.Get(id);
                if (item != null && (Owns(player, id) || item.price + item.cashPrice == 0))
                {
                    Equip(player, item);
                }
            }
            result.message = "You wear " + closet.name + ".";
        }
        else
        {
            result.status = SHOP_INVALID;
            result.message = "This closet is empty.";
        }
        if (result.status == SUCCESS)
        {
            result.player = _state.ToTPlayer(player, true);
        }
        connection.Send(Packet.Type.CLOSET_RESULT, result);
        PlayerUpdated(connection, result.status);
    }

    private static bool IsEmpty(TCloset closet)
    {
        return closet.skinID == -1 && closet.wingID == -1 && closet.auraID == -1 && closet.nameTagID == -1 && closet.chatBalloonID == -1;
    }

    #endregion
}

// The server's copy of the game's item table (Resources/Data/Items.xml) and upgrade prices
// (UpgradeInfo.xml), read from the game's files: prices, kinds, days and the gachas' lists.
public static class ShopTable
{
    public const int MINERAL = -1;
    public const int GAS = -2;      // any other price type: the event money item's ID

    public class Item
    {
        public class Option
        {
            public int price;
            public int priceType;
            public int days;
        }

        public class EventInfo
        {
            public int key;             // the event (Constants.EventKey) it is sold in
            public int price;
            public int priceType;
            public int days;
            public int amount;
        }

        public int id;
        public string name;
        public int type;
        public int unitID = -1;
        public int accType = -1;
        public int price;
        public int cashPrice;
        public bool countable;
        public bool buyable;
        public bool isGacha11;
        public bool realMoney;
        public readonly List<Option> options = new List<Option>();
        public EventInfo eventInfo;
        public readonly List<string> flags = new List<string>();
        public readonly List<int> setElements = new List<int>();
        public int setItemDay;
    }

    public class Upgrade
    {
        public int currency;
        public readonly List<int> prices = new List<int>();
    }

    private static readonly string[] TYPES = { "oniskin", "humanskin", "upgrade", "arrowskin", "item", "cash", "avatar", "etc", "pet", "petetc",
        "emblem", "action", "movablebanner", "purchasablebanner", "descbanner", "npcbanner", "fashionshow", "ride", "tile" };
    private static readonly string[] ACC_TYPES = { "Wing", "ChatBalloon", "Aura", "NameTag", "Ring" };
    private static readonly string[] FLAGS = { "AwesomePackInfo", "InfiniteSkinPack", "EventAwesomePackInfo", "NameTagGacha" };
    private static readonly Dictionary<int, string> UPGRADE_TABLES = new Dictionary<int, string>
    {
        { Constants.ItemID.UPGRADE_EXP, "ExpPriceTable" }, { Constants.ItemID.UPGRADE_MINERAL, "GoldPriceTable" },
        { Constants.ItemID.UPGRADE_CRITICAL, "CriticalPriceTable" }, { Constants.ItemID.UPGRADE_CHAT_MACRO_SLOT, "ChatSlotPriceTable" },
        { Constants.ItemID.UPGRADE_CLOSET_SLOT, "ClosetSlotPriceTable" },
    };

    private static Dictionary<int, Item> _items;
    private static string _dataFolder;

    public static Item Get(int id)
    {
        Item item;
        return Items().TryGetValue(id, out item) ? item : null;
    }

    // Every item of the table, in its order.
    public static List<Item> All()
    {
        return new List<Item>(Items().Values);
    }

    // The items that the table marks for a pack (AwesomePackInfo, InfiniteSkinPack, ...).
    public static List<Item> Pool(string flag)
    {
        List<Item> pool = new List<Item>();
        foreach (Item item in Items().Values)
        {
            if (item.flags.Contains(flag))
            {
                pool.Add(item);
            }
        }
        return pool;
    }

    // The unit of the first free skin of that kind: what a new player wears.
    public static int FreeSkin(int type)
    {
        foreach (Item item in Items().Values)
        {
            if (item.type == type && item.price == 0 && item.cashPrice == 0 && item.options.Count == 0)
            {
                return item.unitID;
            }
        }
        return -1;
    }

    public static Item SkinOfUnit(int unitID)
    {
        foreach (Item item in Items().Values)
        {
            if (ResourceItem.Type.IsSkin(item.type) && item.unitID == unitID)
            {
                return item;
            }
        }
        return null;
    }

    public static TCloset EmptyCloset(int closetID)
    {
        return new TCloset { closetID = closetID, name = string.Empty, skinID = -1, wingID = -1, auraID = -1, nameTagID = -1, chatBalloonID = -1 };
    }

    public static Upgrade GetUpgrade(int itemID)
    {
        string table;
        XmlNode node = UPGRADE_TABLES.TryGetValue(itemID, out table) ? Load("UpgradeInfo.xml").SelectSingleNode("/UpgradeInfo/" + table) : null;
        if (node == null)
        {
            return null;
        }
        Upgrade upgrade = new Upgrade();
        upgrade.currency = Text(node, "NeedResource", "Mineral") == "Gas" ? GAS : MINERAL;
        foreach (XmlNode info in node.SelectNodes("Info"))
        {
            upgrade.prices.Add(int.Parse(Text(info, "Price", "0")));
        }
        return upgrade;
    }

    public static XmlDocument Load(string file)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(DataFolder(), file));
        return doc;
    }

    private static Dictionary<int, Item> Items()
    {
        if (_items != null)
        {
            return _items;
        }
        Dictionary<int, Item> items = new Dictionary<int, Item>();
        XmlDocument table;
        try
        {
            table = Load("Items.xml");
        }
        catch (IOException e)
        {
            Console.WriteLine("No item table, the shop sells nothing: " + e.Message);
            return _items = items;
        }
        foreach (XmlNode n in table.SelectNodes("/Items/Item"))
        {
            Item item = new Item();
            item.id = int.Parse(n.Attributes["ID"].Value);
            item.name = Text(n, "Name", item.id.ToString());
            int type = Array.IndexOf(TYPES, Text(n, "Type", string.Empty).ToLower());
            item.type = type < 0 ? ResourceItem.Type.NONE : ResourceItem.Type.ONI_SKIN + type;
            item.unitID = int.Parse(Text(n, "UnitID", "-1"));
            item.accType = Array.IndexOf(ACC_TYPES, Text(n, "AvatarIndex", string.Empty));
            item.price = int.Parse(Text(n, "Price", "0"));
            item.cashPrice = int.Parse(Text(n, "CashPrice", "0"));
            item.countable = Text(n, "Countable", "false") == "true";
            item.buyable = Text(n, "Buyable", "true") == "true";
            item.isGacha11 = Text(n, "IsGacha11", "false") == "true";
            item.realMoney = Text(n, "RealPrice", "0") != "0";
            foreach (XmlNode o in n.SelectNodes("Option"))
            {
                item.options.Add(new Item.Option { price = int.Parse(Text(o, "Price", "0")), priceType = PriceType(Text(o, "PriceType", "MINERAL"), -1), days = int.Parse(Text(o, "Days", "0")) });
            }
            XmlNode e = n.SelectSingleNode("Event");
            if (e != null)
            {
                item.eventInfo = new Item.EventInfo
                {
                    key = int.Parse(((XmlElement)e).GetAttribute("key")),
                    price = int.Parse(Text(e, "Price", "0")),
                    priceType = PriceType(Text(e, "PriceType", "MINERAL"), int.Parse(Text(e, "MoneyItemID", "-1"))),
                    days = int.Parse(Text(e, "Days", "-1")),
                    amount = int.Parse(Text(e, "Amount", "0")),
                };
            }
            item.setItemDay = int.Parse(Text(n, "SetItemDay", "30"));
            foreach (XmlNode element in n.SelectNodes(".//SetElement"))
            {
                item.setElements.Add(int.Parse(Text(element, "ID", "-1")));
            }
            foreach (string flag in FLAGS)
            {
                if (n.SelectSingleNode(flag) != null)
                {
                    item.flags.Add(flag);
                }
            }
            items[item.id] = item;
        }
        _items = items;
        return _items;
    }

    private static int PriceType(string text, int moneyItemID)
    {
        return text == "GAS" ? GAS : text == "EVENT" ? moneyItemID : MINERAL;
    }

    private static string Text(XmlNode n, string child, string fallback)
    {
        XmlNode c = n.SelectSingleNode(child);
        return c == null ? fallback : c.InnerText.Trim();
    }

    // GAME_ROOT, else the folder holding Assembly-CSharp.csproj above the program or the current directory.
    private static string DataFolder()
    {
        if (_dataFolder == null)
        {
            string root = Environment.GetEnvironmentVariable("GAME_ROOT");
            if (string.IsNullOrEmpty(root))
            {
                root = FindUp(AppContext.BaseDirectory) ?? FindUp(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory();
            }
            _dataFolder = Path.Combine(root, "002_Assets", "src", "Assets", "Resources", "Data");
        }
        return _dataFolder;
    }

    private static string FindUp(string start)
    {
        for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
        {
            if (File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj")))
            {
                return dir.FullName;
            }
        }
        return null;
    }
}
