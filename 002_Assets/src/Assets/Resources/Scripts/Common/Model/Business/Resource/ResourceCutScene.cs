using System.Xml;

// Tutorials.xml 의 CutScene: 모드를 처음 할 때 보여주는 컷신 (Resources 의 Fx_CCTV/{fileName} 프리팹).
public class ResourceCutScene : ResourceBase
{
    //  Fields...
    public int mode;
    public string fileName;

    //  Constructors...
    private ResourceCutScene(int id) : base(id) { }

    //  Static methods...
    public static ResourceCutScene LoadFrom(XmlNode n)
    {
        ResourceCutScene irsc = new ResourceCutScene(int.Parse(n.Attributes["ID"].InnerText));

        irsc.mode = Utility.GetChildInt(n, "Mode", -1);
        irsc.fileName = Utility.GetChildText(n, "File", string.Empty);

        return irsc;
    }
}
