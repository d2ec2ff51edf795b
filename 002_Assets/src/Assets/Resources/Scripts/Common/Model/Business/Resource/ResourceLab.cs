/*
 * Reads one lab upgrade level from XML. The LabLevel attribute becomes the id, while level, costs,
 * time, the obtainable skin level range and the discount chances come from child elements, each -1
 * when missing. The constructor is private, so instances can only come from LoadFrom.
 */
using System.Xml;

public class ResourceLab : ResourceBase
{
    //  Fields...
    public int level ;
    public int requiredMineral;
    public int requiredTime;
    public int timeReducePrice;
    public int immediateUpgradePrice;

    public int skinLevelFrom;       // 획득가능한 
    public int skinLevelTo;

    public int	discountChanceFor10;	// 초급랩 10% 할인 확률
    public int	discountChanceFor20;    // 초급랩 20% 할인 확률

    //  Constructors...
    private ResourceLab(int id) : base(id) { }

    //  Static methods...
    public static ResourceLab LoadFrom(XmlNode n)
    {
        ResourceLab irsc = new ResourceLab(int.Parse(n.Attributes["LabLevel"].InnerText));

        irsc.level = Utility.GetChildInt(n, "Level", -1);
        irsc.requiredMineral = Utility.GetChildInt(n, "RequiredMineral", -1);
        irsc.requiredTime = Utility.GetChildInt(n, "RequiredTime", -1);
        irsc.timeReducePrice = Utility.GetChildInt(n, "TimeReducePrice", -1);
        irsc.immediateUpgradePrice = Utility.GetChildInt(n, "ImmediateUpgradePrice", -1);
        
        XmlNodeList skinNodeList = n.SelectNodes(".//GettableSkinLevel");
        // Only the first GettableSkinLevel element and the first DiscountChance element are read,
        // through their From/To and P10/P20 children.
        irsc.skinLevelFrom = Utility.GetChildInt(skinNodeList[0], "From", -1);
        irsc.skinLevelTo = Utility.GetChildInt(skinNodeList[0], "To", -1);

        XmlNodeList chanceNodeList = n.SelectNodes(".//DiscountChance");
        irsc.discountChanceFor10 = Utility.GetChildInt(chanceNodeList[0], "P10", -1);
        irsc.discountChanceFor20 = Utility.GetChildInt(chanceNodeList[0], "P20", -1);

        return irsc;
    }
}
