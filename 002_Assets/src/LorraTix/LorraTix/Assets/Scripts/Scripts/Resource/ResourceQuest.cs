using System.Xml;

public class ResourceQuest : ResourceBase {

	//퀘스트 이름은 name (기본변수), 퀘스트 테마는 theme, 퀘스트 내용은 desc

	public string theme;
	public string desc;

	public ResourceQuest(int id) : base(id){}

	/* 데이터를 읽어서 ResourceQuest 형으로 반환 */
	public static ResourceQuest LoadFrom(XmlNode n){
		var item = new ResourceQuest(int.Parse(n.Attributes["ID"].InnerText));
		item.name = n.SelectSingleNode(".//Name").InnerText;
		item.theme = n.SelectSingleNode(".//Theme").InnerText;
		item.desc = n.SelectSingleNode(".//Desc").InnerText;

		return item;
	}

}
