/*
 * Holds three level caps, for clan, lab and collection, read once from child elements of one XML
 * node. They are exposed through read-only properties, and missing elements fall back to 3, 10 and
 * 20 respectively.
 */
using System.Xml;

/// <summary>
/// Unlike the other resources here, it has no id and no base class.
/// </summary>
public class ResourceLevelLimit 
{
    private const string STR_CLAN = "Clan";
    private const string STR_LAB = "Lab";
    private const string STR_COLLECTION = "Collection";

    //  Fields...
    private int _clanLevelLimit;
    private int _labLevelLimit;
    private int _collectionLevelLimit;

    //  Constructors...
    public ResourceLevelLimit()
    {
    }

    //  Static methods...
    public static ResourceLevelLimit LoadFrom(XmlNode n)
    {
        ResourceLevelLimit irsc = new ResourceLevelLimit();

        irsc._clanLevelLimit = Utility.GetChildInt(n, STR_CLAN, 3);
        irsc._labLevelLimit = Utility.GetChildInt(n, STR_LAB, 10);
        irsc._collectionLevelLimit = Utility.GetChildInt(n, STR_COLLECTION, 20);

        return irsc;
    } // end LoadFrom

    //  Properties...
    public int clanLevelLimit
    {
        get { return _clanLevelLimit; }
    }

    public int labLevelLimit
    {
        get { return _labLevelLimit; }
    }

    public int collectionLevelLimit
    {
        get { return _collectionLevelLimit; }
    }
}
