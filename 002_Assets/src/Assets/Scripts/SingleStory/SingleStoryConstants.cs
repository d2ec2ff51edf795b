/*
 * Maps the single-story episodes to map IDs, episode numbers, localized texts and mode images, and
 * reads the unlocked modes from the login result. The text helpers build localization keys from
 * GetString and GetEpNum, so an episode added to the enum needs a case in each switch, or its keys
 * get a null name and -1.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SingleStoryConstants
{
	public enum Episode
	{
		OLIVIA_EP1 = 0,
		OLIVIA_EP2,
	}

	public static class MapID
	{
		public const int OLIVIA_EP1 = 7000;
		public const int OLIVIA_EP2 = 7100;
	}

    public enum EP2_Boss_Map
    {
        STAGE1 = 7148,
        STAGE2 = 7149,
        STAGE3 = 7150,
        STAGE4 = 7151,
        STAGE5 = 7152,
        STAGE6 = 7153,
        STAGE7 = 7154,
    }

	/// <summary>
	/// Read from the login result on each access, so it reflects the latest login.
	/// </summary>
	public static List<int> availableModes { get { return (GameManager.Get().loginResult.availableSingleStoryModes); } }

	public static string GetString(this Episode mode)
	{
		switch (mode)
		{
			case Episode.OLIVIA_EP1:
			case Episode.OLIVIA_EP2:
				return "Olivia";
		}

		return null;
	}

	public static int GetEpNum(this Episode episode)
	{
		switch (episode)
		{
			case Episode.OLIVIA_EP1: return 1;
			case Episode.OLIVIA_EP2: return 2;
		}

		return -1;
	}

	public static int GetMapID(this Episode episode)
	{
		switch (episode)
		{
			case Episode.OLIVIA_EP1: return MapID.OLIVIA_EP1;
			case Episode.OLIVIA_EP2: return MapID.OLIVIA_EP2;
		}

		return -1;
	}

	/// <summary>
	/// Map IDs with no case fall back to the first episode rather than failing.
	/// </summary>
	public static Episode GetEpisode(int mapID)
	{
		switch (mapID)
		{
			case MapID.OLIVIA_EP1: return Episode.OLIVIA_EP1;
			case MapID.OLIVIA_EP2: return Episode.OLIVIA_EP2;
		}

		return Episode.OLIVIA_EP1;
	}

	public static string GetModeType(this Episode episode)
	{
		return LocalizerUtility.Localized(string.Format("SingleStory_{0}", episode.GetString()));
	}

	public static string GetTitle(this Episode episode)
	{
		return LocalizerUtility.Localized(string.Format("SingleStory_{0}_Ep{1}_Title", episode.GetString(), episode.GetEpNum()));
	}

	public static int GetLevel(this Episode episode)
	{
		// int.Parse throws a FormatException if the localized level text is not a whole number.
		return int.Parse(LocalizerUtility.Localized(string.Format("SingleStory_{0}_Ep{1}_Level", episode.GetString(), episode.GetEpNum())));
	}

	public static string GetDesc(this Episode episode)
	{
		return LocalizerUtility.Localized(string.Format("SingleStory_{0}_Ep{1}_Desc", episode.GetString(), episode.GetEpNum()));
	}

	public static Sprite GetImage(this Episode episode, bool big)
	{
		// For the second episode with big set, the name is the GetString text followed by
		// "_Ep2_Big.png".
		string fileName = string.Format("{0}_Ep{1}_{2}.png", episode.GetString(), episode.GetEpNum(), big ? "Big" : "Small");
		return (Utility.LoadResource<Sprite>(string.Format("Data/Sprites/ModeImages/SingleStory/{0}", fileName), isCache: true));
	}

	public static bool IsEp2BossMap(int mapID)
    {
        // Inclusive range: exactly the seven IDs 7148 through 7154 count as boss maps.
        return ((int)EP2_Boss_Map.STAGE1 <= mapID && mapID <= (int)EP2_Boss_Map.STAGE7);
    }
}
