/*
 * Builds one clan mark part from XML: its kind, sprite name, price (default 0) and visibility
 * (default true).
 */
using System.Xml;

// ClanMarks.xml 의 ClanMark: 클랜 마크의 모양 (MARK) 이나 바탕 (BACKGROUND) 하나.
public class ResourceClanMark : ResourceBase
{
    //  Fields...
    public ClanMarkType type;
    public string spriteName;
    public int price;
    public bool visible;

    //  Constructors...
    private ResourceClanMark(int id) : base(id) { }

    //  Static methods...
    public static ResourceClanMark LoadFrom(XmlNode n)
    {
        ResourceClanMark irsc = new ResourceClanMark(int.Parse(n.Attributes["ID"].InnerText));

        // The text is trimmed and lowercased, and only "background" gives BACKGROUND. " Background
        // " matches. "bg", any other text or a missing Type element all give MARK.
        string type = Utility.GetChildText(n, "Type", "mark").Trim().ToLower();
        irsc.type = type.Equals("background") ? ClanMarkType.BACKGROUND : ClanMarkType.MARK;
        irsc.spriteName = Utility.GetChildText(n, "Sprite", string.Empty);
        irsc.price = Utility.GetChildInt(n, "Price", 0);
        irsc.visible = Utility.GetChildBoolean(n, "Visible", true);

        return irsc;
    }
}
