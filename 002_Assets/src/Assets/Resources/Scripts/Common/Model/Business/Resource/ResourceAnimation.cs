using System.Xml;

// Animations.xml 의 Animation: 게임 안에서 보여주는 연출 하나.
public class ResourceAnimation : ResourceBase
{
    //  Fields...
    public bool skippable;

    //  Constructors...
    private ResourceAnimation(int id) : base(id) { }

    //  Static methods...
    public static ResourceAnimation LoadFrom(XmlNode n)
    {
        ResourceAnimation irsc = new ResourceAnimation(int.Parse(n.Attributes["ID"].InnerText));

        irsc.name = Utility.GetChildText(n, "Name", string.Empty);
        irsc.skippable = Utility.GetChildBoolean(n, "Skippable", false);

        return irsc;
    }
}
