/*
 * Builds a map definition from one XML node. LoadFrom creates the map from the ID attribute and
 * fills each field from a child element, using -1, 0, false or a generated key when an element is
 * absent. The name and description go through the localizer. The intro and outro effect times come
 * from tags chosen by the current nation.
 */
using System.Xml;
using UnityEngine;
using Global;
using sylefen;
using System.IO;

public class ResourceMap : ResourceBase
{
	public string tag;
	public string fileName;
	public int theme;
	public string desc;
	public int introEffectID;
	public float introEffectTime;
	public int outroEffectID;
	public float outroEffectTime;
	public int lastEndingEffectID;
	public int hardModeID;
	public int normalModeID;
	public int episode;
	public int df2Difficulty;
	public string startMusic;
	public string defaultMusic;
	public string nearZombieMusic;

	public bool disableSingleMenu;
	public bool isRunningMap;
	public bool cannotSurvive;
	public float time;

	public ResourceMap(int id) : base(id){}

	public static ResourceMap LoadFrom(XmlNode n)
	{
		// The ID attribute is required; a missing attribute or non-numeric text throws.
		var map = new ResourceMap(int.Parse(n.Attributes["ID"].InnerText));
		// For id 7 the fallback passed is "_map_7_name", which is then localized like a given
		// name.
		map.name = LocalizerUtility.Localized(Utility.GetChildText(n, "Name", string.Format("_map_{0}_name", map.id)));
		map.desc = LocalizerUtility.Localized(Utility.GetChildText(n, "Desc", string.Format("_map_{0}_desc", map.id)));
		map.tag = Utility.GetChildText(n, "Tag");
		// File is required: SelectSingleNode gives null when no descendant File exists, so reading
		// InnerText throws.
		map.fileName = n.SelectSingleNode(".//File").InnerText;
		// Theme is optional and becomes 0 when absent; ".//" matches a Theme element at any depth
		// below the node.
		map.theme = (n.SelectSingleNode(".//Theme") == null) ? 0 : int.Parse(n.SelectSingleNode(".//Theme").InnerText);
		map.hardModeID = Utility.GetChildInt(n, "HardModeID", -1);
		map.normalModeID = Utility.GetChildInt(n, "NormalModeID", -1);
		map.episode = Utility.GetChildInt(n, "Episode", -1);
		map.df2Difficulty = Utility.GetChildInt(n, "Difficulty", -1);
		map.introEffectID = Utility.GetChildInt(n, "IntroEffectID", -1);
		map.outroEffectID = Utility.GetChildInt(n, "OutroEffectID", -1);
		map.lastEndingEffectID = Utility.GetChildInt(n, "LastEndingEffectID", -1);
		// The time tags depend on the running nation: a short name "ab" gives the tags
		// IntroEffectAB and OutroEffectAB, and a map without that tag gets -1.
		var shortName = GlobalUtility.ShortName(GlobalManager.Get().nation).ToUpper();
		var introEffectTimeTag = string.Format("IntroEffect{0}", shortName);
		map.introEffectTime = Utility.GetChildFloat(n, introEffectTimeTag, -1f);
		var outroEffectTimeTag = string.Format("OutroEffect{0}", shortName);
		map.outroEffectTime = Utility.GetChildFloat(n, outroEffectTimeTag, -1f);
		map.startMusic = Utility.GetChildText(n, "StartMusic");
		map.defaultMusic = Utility.GetChildText(n, "DefaultMusic");
		map.nearZombieMusic = Utility.GetChildText(n, "NearZombieMusic");
		map.disableSingleMenu = Utility.GetChildBoolean(n, "DisableSingleMenu", false);
		map.isRunningMap = Utility.GetChildBoolean(n, "IsRunningMap", false);
		map.cannotSurvive = Utility.GetChildBoolean(n, "CannotSurvive", false);
		map.time = Utility.GetChildFloat(n, "Time", -1f);
		return map;
	}

	public string GetEpisodeName()
	{
		return StoryModeConstants.GetEpisodeName(id, episode);
	}

	public bool IsWaitingField()
	{
		// Ids 100 through 199 count as waiting fields; 99 and 200 do not.
		return id >= 100 && id < 200;
	}

	public class Difficulty
	{
		public const int Easy = 1;
		public const int Normal = 5;
		public const int Hard = 9;
	}
}
