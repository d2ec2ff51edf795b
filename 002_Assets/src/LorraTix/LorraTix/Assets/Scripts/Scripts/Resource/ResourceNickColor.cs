/*
 * Reads a nick color entry from XML: its ID, localized name, pattern (-1 when absent), gacha flag,
 * and the text of every descendant Color element in document order.
 */
using System.Xml;
using System.Collections.Generic;

public class ResourceNickColor : ResourceBase
{
	public int pattern;
	public List<string> colors = new List<string>();
	public bool isGacha;

	/// <summary>
	/// Private, so instances come only from LoadFrom.
	/// </summary>
	private ResourceNickColor(int id) : base(id) {}

	public static ResourceNickColor LoadFrom(XmlNode n)
	{
		var item = new ResourceNickColor(int.Parse(n.Attributes["ID"].InnerText));
		item.name = LocalizerUtility.Localized(Utility.GetChildText(n, "Name"));
        item.pattern = Utility.GetChildInt(n, "Pattern", -1);

		var colorNodes = n.SelectNodes(".//Color");
		if (colorNodes != null) {
			for (int i = 0; i < colorNodes.Count; i++) {
				item.colors.Add(colorNodes[i].InnerText);
			}
		}
		item.isGacha = Utility.GetChildBoolean(n, "IsGacha", false);

		return item;
	}
}
