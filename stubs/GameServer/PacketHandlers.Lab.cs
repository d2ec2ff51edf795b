// Game server stand-in (the game's server is not rebuilt): the skin lab and the collection book, and
// the money area's minerals and gas: minerals bought with gas, gas bought or gifted with money (a
// receipt from the billing stand-in), the monthly cash limit. Prices, amounts and lab levels come from
// the game's tables (Data/Items.xml, Data/Labs.xml); the lab's times are counted on the server's clock.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Xml;
using sylefen;

public partial class PacketHandlers
{
    private const int LAB_NOT_NOW = -201;
    private const int LAB_SHORT_MINERALS = -202;
    private const int LAB_SHORT_GAS = -203;
    private const int LAB_LEVEL_LOW = -204;
    private const int LAB_MAX_LEVEL = -205;
    private const int MONEY_NOT_FOR_SALE = -206;
    private const int MONEY_BAD_RECEIPT = -207;
    private const int MONEY_CASH_LIMIT = -208;
    private const int MONEY_NO_PLAYER = -209;
    private const int MONEY_RECEIPT_USED = -79;     // the client takes -79 as "already credited" and consumes it

    // Server-side lab states (Scene_Lab.State); RESEARCH_END and UPGRADE_END are the client's own.
    private const int LAB_DEFAULT = 1;
    private const int LAB_RESEARCHING = 2;
    private const int LAB_WAITING = 3;
    private const int LAB_UPGRADING = 4;

    private const long LAB_BUY_SECONDS = 24 * 60 * 60;         // how long a researched skin can be bought
    private const long INFINITE_ITEM_SECONDS = 20L * 365 * 24 * 60 * 60;
    private const float CASH_LIMIT_PER_MONTH = 500f;        // in the items' RealPrice

    private static XmlDocument _itemTable;
    private static Dictionary<int, ResourceLab> _labTable;
    private static int _labLevelLimit = -1;
    private static readonly Random _labRandom = new Random();

    partial void RegisterLab()
    {
        Register(Packet.Type.LAB_QUERY_INFO, HandleLabQueryInfo);
        Register<LabRequest>(Packet.Type.LabRequest, HandleLabRequest);
        Register<CashLimit>(Packet.Type.CASH_LIMIT, HandleCashLimit);
        Register<GiftItem>(Packet.Type.GIFT_ITEM, HandleGiftItem);
        // Gas can be given (GameManager.CanGiftCash): the login's key values, kept with the ranking flags.
        _state.rankingFlags["canGiftCash"] = true;
        if (!_handlers.ContainsKey(Packet.Type.BUY_ITEM))
        {
            // Until the shop's BUY_ITEM handler (PacketHandlers.Shop.cs) is there: minerals and gas only.
            Register<BuyItem>(Packet.Type.BUY_ITEM, (connection, request) =>
            {
                bool handled = false;
                BuyMoneyItem(connection, request, ref handled);
            });
        }
    }

    #region Lab

    private void HandleLabQueryInfo(Connection connection)
    {
        if (connection.player == null)
        {
            return;
        }
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        AdvanceLab(connection.player, now);
        LabQueryInfoResult result = new LabQueryInfoResult();
        result.lab = ToTLab(connection.player, now);
        connection.Send(Packet.Type.LAB_QUERY_INFO_RESULT, result);
    }

    private void HandleLabRequest(Connection connection, LabRequest request)
    {
        ServerState.PlayerData player = connection.player;
        if (player == null)
        {
            return;
        }
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        AdvanceLab(player, now);
        ResourceLab lab = GetLab(player.labLevel);
        ResourceLab next = GetLab(player.labLevel + 1);
        int gas = 0;
        int minerals = 0;
        int status = SUCCESS;
        string message = null;
        LabRequest.Type type = (LabRequest.Type)request.type;

        // What the request needs: the lab's state, the level, the price.
        bool rightState;
        switch (type)
        {
            case LabRequest.Type.RESEARCHING: rightState = player.labStatus == LAB_DEFAULT; break;
            case LabRequest.Type.RESEARCH_IMMEDIATELY: rightState = player.labStatus == LAB_RESEARCHING; gas = lab.timeReducePrice; break;
            case LabRequest.Type.RESEARCH_RENEW: rightState = player.labStatus == LAB_WAITING; gas = lab.timeReducePrice; break;
            case LabRequest.Type.UPGRADING: rightState = player.labStatus == LAB_DEFAULT || player.labStatus == LAB_WAITING; minerals = next == null ? 0 : next.requiredMineral; break;
            case LabRequest.Type.UPGRADE_IMMEDIATELY: rightState = player.labStatus == LAB_DEFAULT || player.labStatus == LAB_WAITING; gas = next == null ? 0 : next.immediateUpgradePrice; break;
            case LabRequest.Type.BUY_ITEM: rightState = player.labStatus == LAB_WAITING && player.labItemID != 0; minerals = LabSkinPrice(player); break;
            default: rightState = false; break;
        }
        bool upgrade = type == LabRequest.Type.UPGRADING || type == LabRequest.Type.UPGRADE_IMMEDIATELY;
        if (player.level < LabLevelLimit())
        {
            status = LAB_LEVEL_LOW;
            message = string.Format("Level {0} or higher is needed for the lab.", LabLevelLimit());
        }
        else if (!rightState)
        {
            status = LAB_NOT_NOW;
            message = "The lab cannot do that now.";
        }
        else if (upgrade && next == null)
        {
            status = LAB_MAX_LEVEL;
            message = "The lab is at its highest level.";
        }
        else if (type == LabRequest.Type.UPGRADING && player.level < next.level)
        {
            status = LAB_LEVEL_LOW;
            message = string.Format("Level {0} or higher is needed to upgrade the lab.", next.level);
        }
        else if (player.gameMoney < minerals)
        {
            status = LAB_SHORT_MINERALS;
            message = string.Format("Not enough minerals: {0} needed, {1} owned.", minerals, player.gameMoney);
        }
        else if (player.cashMoney < gas)
        {
            status = LAB_SHORT_GAS;
            message = string.Format("Not enough gas: {0} needed, {1} owned.", gas, player.cashMoney);
        }
        else
        {
            player.gameMoney -= minerals;
            player.cashMoney -= gas;
            switch (type)
            {
                case LabRequest.Type.RESEARCHING:
                    player.labStatus = LAB_RESEARCHING;
                    player.labCompleteAt = now + lab.requiredTime;
                    break;
                case LabRequest.Type.RESEARCH_IMMEDIATELY:
                    player.labCompleteAt = now;
                    AdvanceLab(player, now);
                    break;
                case LabRequest.Type.RESEARCH_RENEW:
                    StartLabWaiting(player, now);
                    break;
                case LabRequest.Type.UPGRADING:
                    player.labStatus = LAB_UPGRADING;
                    player.labItemID = 0;
                    player.labCompleteAt = now + next.requiredTime;
                    break;
                case LabRequest.Type.UPGRADE_IMMEDIATELY:
                    player.labLevel++;
                    player.labStatus = LAB_DEFAULT;
                    player.labItemID = 0;
                    break;
                case LabRequest.Type.BUY_ITEM:
                    GiveInfiniteItem(player, player.labItemID, now);
                    player.labStatus = LAB_DEFAULT;
                    player.labItemID = 0;
                    break;
            }
            if (minerals > 0 || gas > 0 || type == LabRequest.Type.BUY_ITEM)
            {
                SendPlayerUpdated(connection, player);
            }
        }
        Console.WriteLine("LAB " + player.userID + " " + type + ": " + status);
        LabResult result = new LabResult();
        result.status = status;
        result.message = message;
        result.lab = ToTLab(player, now);
        connection.Send(Packet.Type.LabResult, result);
    }

    // What the lab's clock has done since: a research ends with a skin to buy, the time to buy it ends,
    // an upgrade ends with the next level.
    private void AdvanceLab(ServerState.PlayerData player, long now)
    {
        while (player.labStatus != LAB_DEFAULT && now >= player.labCompleteAt)
        {
            if (player.labStatus == LAB_RESEARCHING)
            {
                StartLabWaiting(player, player.labCompleteAt);
            }
            else
            {
                if (player.labStatus == LAB_UPGRADING)
                {
                    player.labLevel++;
                }
                player.labStatus = LAB_DEFAULT;
                player.labItemID = 0;
            }
        }
    }

    // A researched skin of the lab level's skin levels (one the player does not own when there is one),
    // with a discount by the level's chances.
    private void StartLabWaiting(ServerState.PlayerData player, long from)
    {
        ResourceLab lab = GetLab(player.labLevel);
        List<int> skins = new List<int>();
        List<int> notOwned = new List<int>();
        foreach (XmlNode item in ItemTable().SelectNodes("/Items/Item[Laboratory]"))
        {
            int level = TableInt(item, "Laboratory/Level");
            if (level >= lab.skinLevelFrom && level <= lab.skinLevelTo)
            {
                int id = int.Parse(item.Attributes["ID"].Value);
                skins.Add(id);
                if (!player.items.Exists(i => i.dataID == id))
                {
                    notOwned.Add(id);
                }
            }
        }
        List<int> pool = notOwned.Count > 0 ? notOwned : skins;
        int roll = _labRandom.Next(100);
        player.labItemID = pool.Count == 0 ? 0 : pool[_labRandom.Next(pool.Count)];
        player.labDiscount = roll < lab.discountChanceFor20 ? 0.2f : roll < lab.discountChanceFor20 + lab.discountChanceFor10 ? 0.1f : 0f;
        player.labStatus = player.labItemID == 0 ? LAB_DEFAULT : LAB_WAITING;
        player.labCompleteAt = from + LAB_BUY_SECONDS;
    }

    private int LabSkinPrice(ServerState.PlayerData player)
    {
        XmlNode item = FindTableItem(player.labItemID);
        return (int)Math.Round(TableInt(item, "Laboratory/Price") * (1 - player.labDiscount));
    }

    private TLab ToTLab(ServerState.PlayerData player, long now)
    {
        ResourceLab lab = GetLab(player.labLevel);
        ResourceLab next = GetLab(player.labLevel + 1);
        TLab tlab = new TLab();
        tlab.level = player.labLevel;
        tlab.status = player.labStatus;
        tlab.itemID = player.labItemID;
        tlab.completeTime = player.labStatus == LAB_DEFAULT ? 0 : (int)Math.Max(0, player.labCompleteAt - now);
        tlab.condition = next != null && player.level >= next.level;
        tlab.conditionDesc = next == null ? string.Empty : string.Format("Level {0} or higher (now {1})", next.level, player.level);
        tlab.discount = player.labDiscount;
        tlab.reresearchPrice = lab == null ? 0 : lab.timeReducePrice;
        return tlab;
    }

    #endregion

    #region Minerals and gas

    // BUY_ITEM of the shop (PacketHandlers.Shop.cs) hands on minerals and gas. The client reads these
    // answers under the request's own type (Popup_Mineral and Popup_Gas read BUY_ITEM).
    partial void BuyMoneyItem(Connection connection, BuyItem request, ref bool handled)
    {
        if (connection.player == null || (!Constants.ItemID.IsMineral(request.dataID) && !Constants.ItemID.IsGas(request.dataID)))
        {
            return;
        }
        handled = true;
        ServerState.PlayerData player = connection.player;
        XmlNode item = FindTableItem(request.dataID);
        BuyItemResult result = new BuyItemResult();
        result.itemID = request.dataID;
        if (Constants.ItemID.IsMineral(request.dataID))
        {
            int price = TableInt(item, "CashPrice");
            if (item == null || price <= 0)
            {
                result.status = MONEY_NOT_FOR_SALE;
                result.message = "This item is not for sale.";
            }
            else if (player.cashMoney < price)
            {
                result.status = LAB_SHORT_GAS;
                result.message = string.Format("Not enough gas: {0} needed, {1} owned.", price, player.cashMoney);
            }
            else
            {
                player.cashMoney -= price;
                player.gameMoney += TableInt(item, "Param1");
                result.status = SUCCESS;
            }
        }
        else
        {
            string message;
            result.status = CreditReceipt(player, item, request.signedData, out message);
            result.message = message;
        }
        Console.WriteLine("BUY_ITEM " + player.userID + " " + request.dataID + ": " + result.status);
        result.player = _state.ToTPlayer(player, true);
        connection.Send(Packet.Type.BUY_ITEM, result);
    }

    // Gas given to another player, paid for with money (the receipt); the answer under GIFT_ITEM, as
    // Popup_Gas reads it.
    private void HandleGiftItem(Connection connection, GiftItem request)
    {
        if (connection.player == null)
        {
            return;
        }
        GiftItemResult result = new GiftItemResult();
        result.itemID = request.dataID;
        ServerState.PlayerData target;
        _state.players.TryGetValue(request.targetID, out target);
        if (target == null)
        {
            result.status = MONEY_NO_PLAYER;
            result.message = "No such player.";
        }
        else
        {
            string message;
            result.status = CreditReceipt(target, FindTableItem(request.dataID), request.signedData, out message);
            result.message = message;
            Connection targetConnection = FindConnection(target.id);
            if (result.status == SUCCESS && targetConnection != null)
            {
                SendPlayerUpdated(targetConnection, target);
            }
        }
        Console.WriteLine("GIFT_ITEM " + connection.player.userID + " -> " + request.targetID + " " + request.dataID + ": " + result.status);
        connection.Send(Packet.Type.GIFT_ITEM, result);
    }

    // Before a purchase with money: a gas item, within the month's limit.
    private void HandleCashLimit(Connection connection, CashLimit request)
    {
        if (connection.player == null)
        {
            return;
        }
        ServerState.PlayerData player = connection.player;
        XmlNode item = FindTableItem(request.dataID);
        CashLimitResult result = new CashLimitResult();
        if (item == null || !Constants.ItemID.IsGas(request.dataID))
        {
            result.status = MONEY_NOT_FOR_SALE;
            result.message = "This item cannot be bought with money.";
        }
        else if (CashSpentThisMonth(player) + TableFloat(item, "RealPrice") > CASH_LIMIT_PER_MONTH)
        {
            result.status = MONEY_CASH_LIMIT;
            result.message = "The monthly purchase limit is reached.";
        }
        else
        {
            result.status = SUCCESS;
        }
        connection.Send(Packet.Type.CASH_LIMIT_RESULT, result);
    }

    // Credits the gas of a billing receipt once: the receipt names the item's product and a transaction
    // not credited before (Unity IAP: TransactionID and Payload; Google Play: orderId and productId).
    private int CreditReceipt(ServerState.PlayerData player, XmlNode item, string receipt, out string message)
    {
        string product = null;
        string transaction = null;
        try
        {
            using (JsonDocument json = JsonDocument.Parse(receipt ?? string.Empty))
            {
                JsonElement value;
                if (json.RootElement.TryGetProperty("Payload", out value) || json.RootElement.TryGetProperty("productId", out value))
                {
                    product = value.GetString();
                }
                if (json.RootElement.TryGetProperty("TransactionID", out value) || json.RootElement.TryGetProperty("orderId", out value))
                {
                    transaction = value.GetString();
                }
            }
        }
        catch (JsonException)
        {
        }
        XmlNode googleID = item == null ? null : item.SelectSingleNode("GoogleItemID");
        if (googleID == null || product != googleID.InnerText || string.IsNullOrEmpty(transaction))
        {
            message = "The purchase could not be confirmed.";
            return MONEY_BAD_RECEIPT;
        }
        if (!_state.usedReceipts.Add(transaction))
        {
            message = "This purchase was already credited.";
            return MONEY_RECEIPT_USED;
        }
        player.cashMoney += TableInt(item, "Param1");
        CashSpentThisMonth(player);
        player.cashSpent += TableFloat(item, "RealPrice");
        message = null;
        return SUCCESS;
    }

    private static float CashSpentThisMonth(ServerState.PlayerData player)
    {
        int month = DateTime.UtcNow.Year * 12 + DateTime.UtcNow.Month;
        if (player.cashSpentMonth != month)
        {
            player.cashSpentMonth = month;
            player.cashSpent = 0;
        }
        return player.cashSpent;
    }

    #endregion

    private void SendPlayerUpdated(Connection connection, ServerState.PlayerData player)
    {
        PlayerUpdated updated = new PlayerUpdated();
        updated.player = _state.ToTPlayer(player, true);
        connection.Send(Packet.Type.PLAYER_UPDATED, updated);
    }

    private void GiveInfiniteItem(ServerState.PlayerData player, int dataID, long now)
    {
        _state.AddItem(player, dataID, 1);
        player.items.Find(i => i.dataID == dataID).untilAt = now + INFINITE_ITEM_SECONDS;
    }

    #region The game's tables

    private static XmlDocument ItemTable()
    {
        return _itemTable ?? (_itemTable = LoadTable("Data/Items"));
    }

    private static XmlNode FindTableItem(int id)
    {
        return ItemTable().SelectSingleNode("/Items/Item[@ID='" + id + "']");
    }

    private static ResourceLab GetLab(int labLevel)
    {
        if (_labTable == null)
        {
            Dictionary<int, ResourceLab> labs = new Dictionary<int, ResourceLab>();
            foreach (XmlNode node in LoadTable("Data/Labs").SelectNodes("/Labs/Lab"))
            {
                ResourceLab lab = ResourceLab.LoadFrom(node);
                labs[lab.id] = lab;
            }
            _labTable = labs;
        }
        ResourceLab found;
        _labTable.TryGetValue(labLevel, out found);
        return found;
    }

    // The level the lab opens at (Data/Tutorials.xml, as ResourceLevelLimit reads it).
    private static int LabLevelLimit()
    {
        if (_labLevelLimit < 0)
        {
            _labLevelLimit = TableInt(LoadTable("Data/Tutorials").DocumentElement, "LevelLimit/Lab");
        }
        return _labLevelLimit;
    }

    private static XmlDocument LoadTable(string path)
    {
        XmlDocument table = new XmlDocument();
        table.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>(path).text.TrimStart('\uFEFF'));
        return table;
    }

    private static int TableInt(XmlNode item, string path)
    {
        XmlNode node = item == null ? null : item.SelectSingleNode(path);
        return node == null ? 0 : int.Parse(node.InnerText);
    }

    private static float TableFloat(XmlNode item, string path)
    {
        XmlNode node = item == null ? null : item.SelectSingleNode(path);
        return node == null ? 0f : float.Parse(node.InnerText, System.Globalization.CultureInfo.InvariantCulture);
    }

    #endregion
}
