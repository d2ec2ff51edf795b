/*
 * Reads a pattern from XML: a delay that is -1 when absent, and a list of warnings, each holding
 * the points listed under one Warning element.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class ResourcePattern : ResourceBase
{
	public float delay;
	public List<List<Vector2>> warningList;

	private ResourcePattern(int id) : base(id){}

	public static ResourcePattern LoadFrom(XmlNode n)
	{
		var item = new ResourcePattern(int.Parse(n.Attributes["ID"].InnerText));
		item.delay = Utility.GetChildFloat(n, "Delay", -1f);

		var warningList = new List<List<Vector2>>();
		var warningNodes = n.SelectNodes(".//Warning");
		if (warningNodes != null) {
			for (var i = 0; i < warningNodes.Count; i++) {
				var warning = new List<Vector2>();
				var pointNodes = warningNodes[i].SelectNodes(".//Point");
				// ".//Point" is evaluated relative to this Warning, so points stay with their own
				// warning; a missing PosX or PosY becomes -1, stored as a float in the Vector2.
				for (var j = 0; j < pointNodes.Count; j++) {
					var warningPos = new Vector2(Utility.GetChildInt(pointNodes[j], "PosX", -1), Utility.GetChildInt(pointNodes[j], "PosY", -1));
					warning.Add(warningPos);
				}
				warningList.Add(warning);
			}
		}
		item.warningList = warningList;

		return item;
	}
}
