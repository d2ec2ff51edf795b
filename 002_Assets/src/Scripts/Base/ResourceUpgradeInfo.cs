/*
 * Holds upgrade price tables, one per UpgradeType, loaded from XML. Each table maps a level number
 * to a price and records which resource pays for it and how many levels it lists. LoadFrom fills
 * all five tables through DataInputHelper. The getters then look up a table by type and return -1,
 * or PriceType.None, for an unknown type or level.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class ResourceUpgradeInfo
{
    public enum UpgradeType
    {
        Exp,
        Gold,
        Critical,
        ChatMacro,
        Closet,
    }
    
    const string mineralType = "Mineral";
    const string gasType = "Gas";

    /// <summary>
    /// infoDictionary maps level to price; needResource stays None unless the XML names Mineral or
    /// Gas.
    /// </summary>
    class UpgradeInfo
    {        
        public Dictionary<int, int> infoDictionary;
        public ResourceItem.PriceType needResource;
        public int maxLevel;

        public UpgradeInfo()
        {
            needResource = ResourceItem.PriceType.None;
            infoDictionary = new Dictionary<int, int>();
        }
    }

    UpgradeInfo _expPriceTable;
    UpgradeInfo _goldPriceTable;
    UpgradeInfo _criticalPriceTable;
    UpgradeInfo _chatSlotPriceTable;
    UpgradeInfo _closetSlotPriceTable;

    public ResourceUpgradeInfo()
    {
        _expPriceTable = new UpgradeInfo();
        _goldPriceTable = new UpgradeInfo();
        _criticalPriceTable = new UpgradeInfo();
        _chatSlotPriceTable = new UpgradeInfo();
        _closetSlotPriceTable = new UpgradeInfo();
    }

    /// <summary>
    /// Returns null for any value outside the five enum members.
    /// </summary>
    UpgradeInfo GetTable(UpgradeType type)
    {
        if (type == UpgradeType.Exp)
            return _expPriceTable;
        else if (type == UpgradeType.Gold)
            return _goldPriceTable;
        else if (type == UpgradeType.Critical)
            return _criticalPriceTable;
        else if (type == UpgradeType.ChatMacro)
            return _chatSlotPriceTable;
        else if (type == UpgradeType.Closet)
            return _closetSlotPriceTable;

        return null;
    }

    /// <summary>
    /// Returns -1 for a level the table lacks, e.g. a table listing levels 1 to 3 gives -1 for
    /// level 4.
    /// </summary>
    public int GetPrice(UpgradeType type, int level)
    {
        var table = GetTable(type);

        if (table == null)
            return -1;

        if (!table.infoDictionary.ContainsKey(level))
            return -1;

        return table.infoDictionary[level];
    }

    /// <summary>
    /// maxLevel is the count of Info entries, not the highest Level value.
    /// </summary>
    public int GetMaxLevel(UpgradeType type)
    {
        var table = GetTable(type);

        if (table == null)
            return -1;

        return table.maxLevel;
    }

    public ResourceItem.PriceType GetPriceType(UpgradeType type)
    {
        var table = GetTable(type);

        if (table == null)
            return ResourceItem.PriceType.None;

        return table.needResource;
    }

    /// <summary>
    /// Every one of the five table elements is read; DataInputHelper expects each of them to exist.
    /// </summary>
    public static ResourceUpgradeInfo LoadFrom(XmlNode n)
    {
        ResourceUpgradeInfo rui = new ResourceUpgradeInfo();

        DataInputHelper(n, "ExpPriceTable", ref rui._expPriceTable.needResource, ref rui._expPriceTable.infoDictionary, ref rui._expPriceTable.maxLevel);
        DataInputHelper(n, "GoldPriceTable", ref rui._goldPriceTable.needResource, ref rui._goldPriceTable.infoDictionary, ref rui._goldPriceTable.maxLevel);
        DataInputHelper(n, "CriticalPriceTable", ref rui._criticalPriceTable.needResource, ref rui._criticalPriceTable.infoDictionary, ref rui._criticalPriceTable.maxLevel);
        DataInputHelper(n, "ChatSlotPriceTable", ref rui._chatSlotPriceTable.needResource, ref rui._chatSlotPriceTable.infoDictionary, ref rui._chatSlotPriceTable.maxLevel);
        DataInputHelper(n, "ClosetSlotPriceTable", ref rui._closetSlotPriceTable.needResource, ref rui._closetSlotPriceTable.infoDictionary, ref rui._closetSlotPriceTable.maxLevel);

        return rui;
    }
    
    static void DataInputHelper(XmlNode n, string tableName, ref ResourceItem.PriceType needResource, ref Dictionary<int, int> infoDictionary, ref int maxLevel)
    {
        // The "//" XPath searches the whole document that holds n, not only n's children, and
        // takes the first match.
        var expTable = n.SelectSingleNode("//" + tableName); 
        var needTable = Utility.GetChildText(expTable, "NeedResource", null);
        // Any other text only logs a message and leaves needResource at its constructor default,
        // None.
        if (needTable == mineralType)
        {
            needResource = ResourceItem.PriceType.Mineral;
        }
        else if(needTable == gasType)
        {
            needResource = ResourceItem.PriceType.Gas;
        }
        else
        {
            Utility.Log("There is no resource type like that name");
        }
        // Counting Info entries means levels 1, 2 and 5 give a maxLevel of 3.
        maxLevel = expTable.SelectNodes(".//Info").Count;
        for (int i = 0; i < expTable.SelectNodes(".//Info").Count; i++)
        {
            // Level must parse as an integer and Price defaults to -1. A repeated Level makes
            // Dictionary.Add throw.
            infoDictionary.Add(int.Parse(expTable.SelectNodes(".//Info")[i].Attributes["Level"].InnerText), Utility.GetChildInt(expTable.SelectNodes(".//Info")[i], "Price", -1));
        }
    }
}
