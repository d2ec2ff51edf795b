using System.Xml;

// Emblems.xml 의 Emblem: 칭호 (도전 과제) 하나.
public class ResourceEmblem : ResourceBase
{
    //  Fields...
    public string desc;
    public string imageName;
    public int challengeIndex = -1;     // 도전 과제 번호, -1 이면 도전 과제가 아닌 칭호
    public bool isVoidEmblem;           // 아직 얻을 수 없는 빈 칭호

    //  Constructors...
    public ResourceEmblem(int id) : base(id) { }

    //  Static methods...
    public static ResourceEmblem LoadFrom(XmlNode n)
    {
        ResourceEmblem irsc = new ResourceEmblem(int.Parse(n.Attributes["ID"].InnerText));

        irsc.name = LocalizerUtility.Localized(Utility.GetChildText(n, "Name", string.Format("_emblem_{0}_name", irsc.id)));
        irsc.desc = LocalizerUtility.Localized(Utility.GetChildText(n, "Desc", string.Format("_emblem_{0}_desc", irsc.id)));
        irsc.imageName = Utility.GetChildText(n, "Image", string.Empty);
        irsc.challengeIndex = Utility.GetChildInt(n, "ChallengeIndex", -1);
        irsc.isVoidEmblem = Utility.GetChildBoolean(n, "Void", false);

        return irsc;
    }
}
