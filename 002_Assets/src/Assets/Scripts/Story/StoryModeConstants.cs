/*
 * Classifies story-mode map IDs by mode, episode, difficulty and stage, and turns them into
 * localized names, descriptions, hard-mode ticket IDs and ticket counts. Each episode gets one
 * easy map ID plus a run of IDs from its STAGE0_NORMAL value upward, all normal stages followed by
 * all hard stages, so range checks can test episode membership. The Episode enum reuses each
 * difficulty's stage-0 map ID, which means an Episode cast to int can be compared directly with
 * the server's list of available modes. Most helpers return -1, 0 or null for IDs they do not
 * recognise, and callers need to check for these.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using sylefen;

public class StoryModeConstants
{
	/// <summary>
	/// Joins a localized episode prefix and an episode number with no separator.
	/// </summary>
	protected const string EPISODE_NAME_FORMAT = "{0}{1}";
	protected const string DF2_EPISODE = "Episode";
	protected const string HEROES_EPISODE = "HeroesEpisode";
	/// <summary>
	/// Filled with the mode number, so mode 1 gives the key "StoryEpisode1".
	/// </summary>
	protected const string STORY_MAIN_DESC = "StoryEpisode{0}";
	/// <summary>
	/// Filled with the mode and episode numbers, so mode 1 and episode 2 give
	/// "StoryEpisode1_desc2".
	/// </summary>
	protected const string STORY_EPISODE_DESC = "StoryEpisode{0}_desc{1}";
	protected const string DF2_NAME = "JinJom2";
	protected const string HEROES_NAME = "Heroes";

	/// <summary>
	/// MODE_COUNT is the number of real modes, not a mode of its own.
	/// </summary>
	public enum Mode
	{
		DEFENSE2,
		HEROES,
		MODE_COUNT
	}

	public enum Level
	{
		EASY,
		NORMAL,
		HARD
	}

	/// <summary>
	/// Implicit numbering follows on from STAGE0_NORMAL: 909 to 913 are normal stages 0 to 4, and
	/// 914 to 918 are hard stages 0 to 4.
	/// </summary>
	public enum DF2_EP1_Map
	{
		STAGE0_EASY = 901,
		STAGE0_NORMAL = 909,
		STAGE1_NORMAL,
		STAGE2_NORMAL,
		STAGE3_NORMAL,
		STAGE4_NORMAL,
		STAGE0_HARD,
		STAGE1_HARD,
		STAGE2_HARD,
		STAGE3_HARD,
		STAGE4_HARD
	}

	/// <summary>
	/// The easy map is 902. Normal stages 0 to 5 are 919 to 924 and hard stages 0 to 5 are 925 to
	/// 930.
	/// </summary>
	public enum DF2_EP2_Map
	{
		STAGE0_EASY = 902,
		STAGE0_NORMAL = 919,
		STAGE1_NORMAL,
		STAGE2_NORMAL,
		STAGE3_NORMAL,
		STAGE4_NORMAL,
		STAGE5_NORMAL,
		STAGE0_HARD,
		STAGE1_HARD,
		STAGE2_HARD,
		STAGE3_HARD,
		STAGE4_HARD,
		STAGE5_HARD,
	}

	/// <summary>
	/// The easy map is 903. Normal stages 0 to 4 are 931 to 935 and hard stages 0 to 4 are 936 to
	/// 940.
	/// </summary>
	public enum DF2_EP3_Map
	{
		STAGE0_EASY = 903,
		STAGE0_NORMAL = 931,
		STAGE1_NORMAL,
		STAGE2_NORMAL,
		STAGE3_NORMAL,
		STAGE4_NORMAL,
		STAGE0_HARD,
		STAGE1_HARD,
		STAGE2_HARD,
		STAGE3_HARD,
		STAGE4_HARD,
	}

	/// <summary>
	/// The easy map is 904. Normal stages 0 to 3 are 941 to 944 and hard stages 0 to 3 are 945 to
	/// 948.
	/// </summary>
	public enum Heroes_EP1_Map
	{
		STAGE0_EASY = 904,
		STAGE0_NORMAL = 941,
		STAGE1_NORMAL,
		STAGE2_NORMAL,
		STAGE3_NORMAL,
		STAGE0_HARD,
		STAGE1_HARD,
		STAGE2_HARD,
		STAGE3_HARD,
	}

	/// <summary>
	/// The easy map is 905. Normal stages 0 to 5 are 949 to 954 and hard stages 0 to 5 are 955 to
	/// 960.
	/// </summary>
	public enum Heroes_EP2_Map
	{
		STAGE0_EASY = 905,
		STAGE0_NORMAL = 949,
		STAGE1_NORMAL,
		STAGE2_NORMAL,
		STAGE3_NORMAL,
		STAGE4_NORMAL,
		STAGE5_NORMAL,
		STAGE0_HARD,
		STAGE1_HARD,
		STAGE2_HARD,
		STAGE3_HARD,
		STAGE4_HARD,
		STAGE5_HARD,
	}

	public enum Heroes_EP3_Map
	{
		STAGE0_EASY = 906,
		STAGE0_NORMAL = 961,
		STAGE1_NORMAL,
		STAGE2_NORMAL,
		STAGE3_NORMAL,
		STAGE4_NORMAL,
		STAGE0_HARD, // 966
		STAGE1_HARD,
		STAGE2_HARD,
		STAGE3_HARD,
		STAGE4_HARD,
	}

	public enum Heroes_EP4_Map
	{
		STAGE0_EASY = 907,
		STAGE0_NORMAL = 971,
		STAGE1_NORMAL,
		STAGE2_NORMAL,
		STAGE3_NORMAL,
		STAGE4_NORMAL,
		STAGE5_NORMAL,
		STAGE0_HARD, // 977
		STAGE1_HARD,
		STAGE2_HARD,
		STAGE3_HARD,
		STAGE4_HARD,
		STAGE5_HARD // 982
	}

	/// <summary>
	/// Every value equals a stage-0 map ID, for example DF2_EP1_HARD is 914, so casting to int
	/// yields a map ID.
	/// </summary>
	public enum Episode
	{
		DF2_EP1_EASY = (int)DF2_EP1_Map.STAGE0_EASY,
		DF2_EP1_NORMAL = (int)DF2_EP1_Map.STAGE0_NORMAL,
		DF2_EP1_HARD = (int)DF2_EP1_Map.STAGE0_HARD,
		DF2_EP2_EASY = (int)DF2_EP2_Map.STAGE0_EASY,
		DF2_EP2_NORMAL = (int)DF2_EP2_Map.STAGE0_NORMAL,
		DF2_EP2_HARD = (int)DF2_EP2_Map.STAGE0_HARD,
		DF2_EP3_EASY = (int)DF2_EP3_Map.STAGE0_EASY,
		DF2_EP3_NORMAL = (int)DF2_EP3_Map.STAGE0_NORMAL,
		DF2_EP3_HARD = (int)DF2_EP3_Map.STAGE0_HARD,
		HEROES_EP1_EASY = (int)Heroes_EP1_Map.STAGE0_EASY,
		HEROES_EP1_NORMAL = (int)Heroes_EP1_Map.STAGE0_NORMAL,
		HEROES_EP1_HARD = (int)Heroes_EP1_Map.STAGE0_HARD,
		HEROES_EP2_EASY = (int)Heroes_EP2_Map.STAGE0_EASY,
		HEROES_EP2_NORMAL = (int)Heroes_EP2_Map.STAGE0_NORMAL,
		HEROES_EP2_HARD = (int)Heroes_EP2_Map.STAGE0_HARD,
		HEROES_EP3_EASY = (int)Heroes_EP3_Map.STAGE0_EASY,
		HEROES_EP3_NORMAL = (int)Heroes_EP3_Map.STAGE0_NORMAL,
		HEROES_EP3_HARD = (int)Heroes_EP3_Map.STAGE0_HARD,
		HEROES_EP4_EASY = (int)Heroes_EP4_Map.STAGE0_EASY,
		HEROES_EP4_NORMAL = (int)Heroes_EP4_Map.STAGE0_NORMAL,
		HEROES_EP4_HARD = (int)Heroes_EP4_Map.STAGE0_HARD,
	}

	/// <summary>
	/// Fetched again from the login result each time it is read.
	/// </summary>
	public static List<int> availableStoryModes { get { return (GameManager.Get().loginResult.availableStoryModes); } }
	/// <summary>
	/// Keeps only stage-0 normal maps, because IsNormalMode matches no later stage. Each read
	/// builds a new list.
	/// </summary>
	public static List<int> availableDF2Normal { get { return (availableStoryModes.Where(mapID => { return IsDF2(mapID) && IsNormalMode(mapID); }).ToList()); } }
	public static List<int> availableHeroesNormal { get { return (availableStoryModes.Where(mapID => { return IsHeroes(mapID) && IsNormalMode(mapID); }).ToList()); } }
	/// <summary>
	/// Keeps every non-easy map of the mode, including later normal and hard stages, so unlike the
	/// Normal lists it is not limited to stage 0.
	/// </summary>
	public static List<int> availableDF2WithRanking { get { return (availableStoryModes.Where(mapID => { return IsDF2(mapID) && !IsEasyMode(mapID); }).ToList()); } }
	public static List<int> availableHeroesWithRanking { get { return (availableStoryModes.Where(mapID => { return IsHeroes(mapID) && !IsEasyMode(mapID); }).ToList()); } }

	/// <summary>
	/// Values without a case, including every easy episode, return 0 rather than a map ID.
	/// </summary>
	public static int GetMapID(Episode episode)
	{
		switch(episode)
		{
			case Episode.DF2_EP1_NORMAL: return (int)DF2_EP1_Map.STAGE0_NORMAL;
			case Episode.DF2_EP1_HARD: return (int)DF2_EP1_Map.STAGE0_HARD;

			case Episode.DF2_EP2_NORMAL: return (int)DF2_EP2_Map.STAGE0_NORMAL;
			case Episode.DF2_EP2_HARD: return (int)DF2_EP2_Map.STAGE0_HARD;

			case Episode.DF2_EP3_NORMAL: return (int)DF2_EP3_Map.STAGE0_NORMAL;

			case Episode.HEROES_EP1_NORMAL: return (int)Heroes_EP1_Map.STAGE0_NORMAL;
			case Episode.HEROES_EP1_HARD: return (int)Heroes_EP1_Map.STAGE0_HARD;

			case Episode.HEROES_EP2_NORMAL: return (int)Heroes_EP2_Map.STAGE0_NORMAL;
			case Episode.HEROES_EP2_HARD: return (int)Heroes_EP2_Map.STAGE0_HARD;

			case Episode.HEROES_EP3_NORMAL: return (int)Heroes_EP3_Map.STAGE0_NORMAL;
			case Episode.HEROES_EP3_HARD: return (int)Heroes_EP3_Map.STAGE0_HARD;

			case Episode.HEROES_EP4_NORMAL: return (int)Heroes_EP4_Map.STAGE0_NORMAL;
			case Episode.HEROES_EP4_HARD: return (int)Heroes_EP4_Map.STAGE0_HARD;
		}

		return (0);
	}

	/// <summary>
	/// Relies on Episode values being map IDs, so the cast can be looked up in the available list.
	/// </summary>
	public static bool IsAvailable(Episode ep) { return (availableStoryModes.Contains((int)ep)); }

	/// <summary>
	/// Matches the easy ID 901 or the inclusive run 909 to 918. Each episode check below follows
	/// the same pattern, from its easy ID and STAGE0_NORMAL up to its last hard stage.
	/// </summary>
	public static bool IsDF2EP1(int mapID) { return ((int)DF2_EP1_Map.STAGE0_EASY == mapID || ((int)DF2_EP1_Map.STAGE0_NORMAL <= mapID && mapID <= (int)DF2_EP1_Map.STAGE4_HARD)); }
	public static bool IsDF2EP2(int mapID) { return ((int)DF2_EP2_Map.STAGE0_EASY == mapID || ((int)DF2_EP2_Map.STAGE0_NORMAL <= mapID && mapID <= (int)DF2_EP2_Map.STAGE5_HARD)); }
	public static bool IsDF2EP3(int mapID) { return ((int)DF2_EP3_Map.STAGE0_EASY == mapID || ((int)DF2_EP3_Map.STAGE0_NORMAL <= mapID && mapID <= (int)DF2_EP3_Map.STAGE4_HARD)); }
	public static bool IsDF2(int mapID) { return (IsDF2EP1(mapID) || IsDF2EP2(mapID) || IsDF2EP3(mapID)); }

	/// <summary>
	/// Matches 904 or 941 to 948.
	/// </summary>
	public static bool IsHeroesEp1(int mapID) { return ((int)Heroes_EP1_Map.STAGE0_EASY == mapID || ((int)Heroes_EP1_Map.STAGE0_NORMAL <= mapID && mapID <= (int)Heroes_EP1_Map.STAGE3_HARD)); }
	public static bool IsHeroesEp2(int mapID) { return ((int)Heroes_EP2_Map.STAGE0_EASY == mapID || ((int)Heroes_EP2_Map.STAGE0_NORMAL <= mapID && mapID <= (int)Heroes_EP2_Map.STAGE5_HARD)); }
	public static bool IsHeroesEp3(int mapID) { return ((int)Heroes_EP3_Map.STAGE0_EASY == mapID || ((int)Heroes_EP3_Map.STAGE0_NORMAL <= mapID && mapID <= (int)Heroes_EP3_Map.STAGE4_HARD)); }
	/// <summary>
	/// Matches 907 or 971 to 982.
	/// </summary>
	public static bool IsHeroesEp4(int mapID) { return ((int)Heroes_EP4_Map.STAGE0_EASY == mapID || ((int)Heroes_EP4_Map.STAGE0_NORMAL <= mapID && mapID <= (int)Heroes_EP4_Map.STAGE5_HARD)); }
	public static bool IsHeroes(int mapID) { return (IsHeroesEp1(mapID) || IsHeroesEp2(mapID) || IsHeroesEp3(mapID) || IsHeroesEp4(mapID)); }

	/// <summary>
	/// True for any stage 0, 1 or 2 of Heroes episode 2, or stage 4 of Heroes episode 3, in either
	/// normal or hard difficulty.
	/// </summary>
	public static bool CannotUseMoveSkill(int mapID) { return (IsHeroesEP2Stage0(mapID) || IsHeroesEP2Stage1(mapID) || IsHeroesEP2Stage2(mapID) || IsHeroesEP3Stage4(mapID)); }

	/// <summary>
	/// Checks only the seven easy map IDs, 901 to 907.
	/// </summary>
	public static bool IsEasyMode(int mapID) {
		return (
			(int)DF2_EP1_Map.STAGE0_EASY == mapID ||
			(int)DF2_EP2_Map.STAGE0_EASY == mapID ||
			(int)DF2_EP3_Map.STAGE0_EASY == mapID ||
			(int)Heroes_EP1_Map.STAGE0_EASY == mapID ||
			(int)Heroes_EP2_Map.STAGE0_EASY == mapID ||
			(int)Heroes_EP3_Map.STAGE0_EASY == mapID ||
			(int)Heroes_EP4_Map.STAGE0_EASY == mapID
		);
	}

	/// <summary>
	/// Matches only stage-0 normal IDs, so a later normal stage such as 910 returns false.
	/// </summary>
	public static bool IsNormalMode(int mapID) {
		return (
			(int)DF2_EP1_Map.STAGE0_NORMAL == mapID ||
			(int)DF2_EP2_Map.STAGE0_NORMAL == mapID ||
			(int)DF2_EP3_Map.STAGE0_NORMAL == mapID ||
			(int)Heroes_EP1_Map.STAGE0_NORMAL == mapID ||
			(int)Heroes_EP2_Map.STAGE0_NORMAL == mapID ||
			(int)Heroes_EP3_Map.STAGE0_NORMAL == mapID ||
			(int)Heroes_EP4_Map.STAGE0_NORMAL == mapID
		);
	}

	/// <summary>
	/// Matches only stage-0 hard IDs, so later hard stages such as 915 return false here, and
	/// GetLevel returns -1 for them.
	/// </summary>
	public static bool IsHardMode(int mapID) {
		return (
			(int)DF2_EP1_Map.STAGE0_HARD == mapID ||
			(int)DF2_EP2_Map.STAGE0_HARD == mapID ||
			(int)DF2_EP3_Map.STAGE0_HARD == mapID ||
			(int)Heroes_EP1_Map.STAGE0_HARD == mapID ||
			(int)Heroes_EP2_Map.STAGE0_HARD == mapID ||
			(int)Heroes_EP3_Map.STAGE0_HARD == mapID ||
			(int)Heroes_EP4_Map.STAGE0_HARD == mapID
		);
	}

	/// <summary>
	/// Easy or normal stage 0 maps to that episode's hard stage 0, so both 901 and 909 become 914.
	/// Any other ID, including later stages and hard IDs, comes back unchanged.
	/// </summary>
	public static int EasyNormalToHard(int mapID)
	{
		switch (mapID)
		{
			case (int)DF2_EP1_Map.STAGE0_EASY:
			case (int)DF2_EP1_Map.STAGE0_NORMAL: return (int)DF2_EP1_Map.STAGE0_HARD;

			case (int)DF2_EP2_Map.STAGE0_EASY:
			case (int)DF2_EP2_Map.STAGE0_NORMAL: return (int)DF2_EP2_Map.STAGE0_HARD;

			case (int)DF2_EP3_Map.STAGE0_EASY:
			case (int)DF2_EP3_Map.STAGE0_NORMAL: return (int)DF2_EP3_Map.STAGE0_HARD;

			case (int)Heroes_EP1_Map.STAGE0_EASY:
			case (int)Heroes_EP1_Map.STAGE0_NORMAL: return (int)Heroes_EP1_Map.STAGE0_HARD;

			case (int)Heroes_EP2_Map.STAGE0_EASY:
			case (int)Heroes_EP2_Map.STAGE0_NORMAL: return (int)Heroes_EP2_Map.STAGE0_HARD;

			case (int)Heroes_EP3_Map.STAGE0_EASY:
			case (int)Heroes_EP3_Map.STAGE0_NORMAL: return (int)Heroes_EP3_Map.STAGE0_HARD;

			case (int)Heroes_EP4_Map.STAGE0_EASY:
			case (int)Heroes_EP4_Map.STAGE0_NORMAL: return (int)Heroes_EP4_Map.STAGE0_HARD;

			default: return mapID;
		}
	}

	/// <summary>
	/// A stage-0 hard ID is looked up directly. Any other ID is first converted, so 909 checks
	/// whether 914 is available, while an unrecognised ID such as 910 is looked up as is.
	/// </summary>
	public static bool IsHardModeAvailable(int mapID)
	{
		if (!IsHardMode(mapID))
		{
			mapID = EasyNormalToHard(mapID);
		}

		return availableStoryModes.Contains(mapID);
	}

	/// <summary>
	/// The per-stage checks match both the normal and hard versions of one stage, but never the
	/// easy map.
	/// </summary>
	public static bool IsDF2EP1Stage0(int mapID) { return (mapID == (int)DF2_EP1_Map.STAGE0_NORMAL || mapID == (int)DF2_EP1_Map.STAGE0_HARD); }
	public static bool IsDF2EP1Stage1(int mapID) { return (mapID == (int)DF2_EP1_Map.STAGE1_NORMAL || mapID == (int)DF2_EP1_Map.STAGE1_HARD); }
	public static bool IsDF2EP1Stage2(int mapID) { return (mapID == (int)DF2_EP1_Map.STAGE2_NORMAL || mapID == (int)DF2_EP1_Map.STAGE2_HARD); }
	public static bool IsDF2EP1Stage3(int mapID) { return (mapID == (int)DF2_EP1_Map.STAGE3_NORMAL || mapID == (int)DF2_EP1_Map.STAGE3_HARD); }
	public static bool IsDF2EP1Stage4(int mapID) { return (mapID == (int)DF2_EP1_Map.STAGE4_NORMAL || mapID == (int)DF2_EP1_Map.STAGE4_HARD); }

	public static bool IsDF2EP2Stage0(int mapID) { return (mapID == (int)DF2_EP2_Map.STAGE0_NORMAL || mapID == (int)DF2_EP2_Map.STAGE0_HARD); }
	public static bool IsDF2EP2Stage1(int mapID) { return (mapID == (int)DF2_EP2_Map.STAGE1_NORMAL || mapID == (int)DF2_EP2_Map.STAGE1_HARD); }
	public static bool IsDF2EP2Stage2(int mapID) { return (mapID == (int)DF2_EP2_Map.STAGE2_NORMAL || mapID == (int)DF2_EP2_Map.STAGE2_HARD); }
	public static bool IsDF2EP2Stage3(int mapID) { return (mapID == (int)DF2_EP2_Map.STAGE3_NORMAL || mapID == (int)DF2_EP2_Map.STAGE3_HARD); }
	public static bool IsDF2EP2Stage4(int mapID) { return (mapID == (int)DF2_EP2_Map.STAGE4_NORMAL || mapID == (int)DF2_EP2_Map.STAGE4_HARD); }
	public static bool IsDF2EP2Stage5(int mapID) { return (mapID == (int)DF2_EP2_Map.STAGE5_NORMAL || mapID == (int)DF2_EP2_Map.STAGE5_HARD); }

	public static bool IsDF2EP3Stage0(int mapID) { return (mapID == (int)DF2_EP3_Map.STAGE0_NORMAL || mapID == (int)DF2_EP3_Map.STAGE0_HARD); }
	public static bool IsDF2EP3Stage1(int mapID) { return (mapID == (int)DF2_EP3_Map.STAGE1_NORMAL || mapID == (int)DF2_EP3_Map.STAGE1_HARD); }
	public static bool IsDF2EP3Stage2(int mapID) { return (mapID == (int)DF2_EP3_Map.STAGE2_NORMAL || mapID == (int)DF2_EP3_Map.STAGE2_HARD); }
	public static bool IsDF2EP3Stage3(int mapID) { return (mapID == (int)DF2_EP3_Map.STAGE3_NORMAL || mapID == (int)DF2_EP3_Map.STAGE3_HARD); }
	public static bool IsDF2EP3Stage4(int mapID) { return (mapID == (int)DF2_EP3_Map.STAGE4_NORMAL || mapID == (int)DF2_EP3_Map.STAGE4_HARD); }

	public static bool IsHeroesEP1Stage0(int mapID) { return (mapID == (int)Heroes_EP1_Map.STAGE0_NORMAL || mapID == (int)Heroes_EP1_Map.STAGE0_HARD); }
	public static bool IsHeroesEP1Stage1(int mapID) { return (mapID == (int)Heroes_EP1_Map.STAGE1_NORMAL || mapID == (int)Heroes_EP1_Map.STAGE1_HARD); }
	public static bool IsHeroesEP1Stage2(int mapID) { return (mapID == (int)Heroes_EP1_Map.STAGE2_NORMAL || mapID == (int)Heroes_EP1_Map.STAGE2_HARD); }
	public static bool IsHeroesEP1Stage3(int mapID) { return (mapID == (int)Heroes_EP1_Map.STAGE3_NORMAL || mapID == (int)Heroes_EP1_Map.STAGE3_HARD); }

	public static bool IsHeroesEP2Stage0(int mapID) { return (mapID == (int)Heroes_EP2_Map.STAGE0_NORMAL || mapID == (int)Heroes_EP2_Map.STAGE0_HARD); }
	public static bool IsHeroesEP2Stage1(int mapID) { return (mapID == (int)Heroes_EP2_Map.STAGE1_NORMAL || mapID == (int)Heroes_EP2_Map.STAGE1_HARD); }
	public static bool IsHeroesEP2Stage2(int mapID) { return (mapID == (int)Heroes_EP2_Map.STAGE2_NORMAL || mapID == (int)Heroes_EP2_Map.STAGE2_HARD); }
	public static bool IsHeroesEP2Stage3(int mapID) { return (mapID == (int)Heroes_EP2_Map.STAGE3_NORMAL || mapID == (int)Heroes_EP2_Map.STAGE3_HARD); }
	public static bool IsHeroesEP2Stage4(int mapID) { return (mapID == (int)Heroes_EP2_Map.STAGE4_NORMAL || mapID == (int)Heroes_EP2_Map.STAGE4_HARD); }
	public static bool IsHeroesEP2Stage5(int mapID) { return (mapID == (int)Heroes_EP2_Map.STAGE5_NORMAL || mapID == (int)Heroes_EP2_Map.STAGE5_HARD); }

	public static bool IsHeroesEP3Stage0(int mapID) { return (mapID == (int)Heroes_EP3_Map.STAGE0_NORMAL || mapID == (int)Heroes_EP3_Map.STAGE0_HARD); }
	public static bool IsHeroesEP3Stage1(int mapID) { return (mapID == (int)Heroes_EP3_Map.STAGE1_NORMAL || mapID == (int)Heroes_EP3_Map.STAGE1_HARD); }
	public static bool IsHeroesEP3Stage2(int mapID) { return (mapID == (int)Heroes_EP3_Map.STAGE2_NORMAL || mapID == (int)Heroes_EP3_Map.STAGE2_HARD); }
	public static bool IsHeroesEP3Stage3(int mapID) { return (mapID == (int)Heroes_EP3_Map.STAGE3_NORMAL || mapID == (int)Heroes_EP3_Map.STAGE3_HARD); }
	public static bool IsHeroesEP3Stage4(int mapID) { return (mapID == (int)Heroes_EP3_Map.STAGE4_NORMAL || mapID == (int)Heroes_EP3_Map.STAGE4_HARD); }

	public static bool IsHeroesEP4Stage0(int mapID) { return (mapID == (int)Heroes_EP4_Map.STAGE0_NORMAL || mapID == (int)Heroes_EP4_Map.STAGE0_HARD); }
	public static bool IsHeroesEP4Stage1(int mapID) { return (mapID == (int)Heroes_EP4_Map.STAGE1_NORMAL || mapID == (int)Heroes_EP4_Map.STAGE1_HARD); }
	public static bool IsHeroesEP4Stage2(int mapID) { return (mapID == (int)Heroes_EP4_Map.STAGE2_NORMAL || mapID == (int)Heroes_EP4_Map.STAGE2_HARD); }
	public static bool IsHeroesEP4Stage3(int mapID) { return (mapID == (int)Heroes_EP4_Map.STAGE3_NORMAL || mapID == (int)Heroes_EP4_Map.STAGE3_HARD); }
	public static bool IsHeroesEP4Stage4(int mapID) { return (mapID == (int)Heroes_EP4_Map.STAGE4_NORMAL || mapID == (int)Heroes_EP4_Map.STAGE4_HARD); }
	public static bool IsHeroesEP4Stage5(int mapID) { return (mapID == (int)Heroes_EP4_Map.STAGE5_NORMAL || mapID == (int)Heroes_EP4_Map.STAGE5_HARD); }

	/// <summary>
	/// True for the stage-0 normal or hard map of any episode. The easy map IDs do not count as
	/// stage 0.
	/// </summary>
	public static bool IsStage0(int mapID)
	{
		return (
			IsDF2EP1Stage0(mapID) ||
			IsDF2EP2Stage0(mapID) ||
			IsDF2EP3Stage0(mapID) ||
			IsHeroesEP1Stage0(mapID) ||
			IsHeroesEP2Stage0(mapID) ||
			IsHeroesEP3Stage0(mapID) ||
			IsHeroesEP4Stage0(mapID)
		);
	}

	/// <summary>
	/// False for stage 4 of DF2 episode 1 and for stage 3 of Heroes episodes 1 and 4, in either
	/// difficulty, and true for every other ID.
	/// </summary>
	public static bool ShowPoint(int mapID) { return (mapID != (int)DF2_EP1_Map.STAGE4_NORMAL && mapID != (int)DF2_EP1_Map.STAGE4_HARD && mapID != (int)Heroes_EP1_Map.STAGE3_NORMAL && mapID != (int)Heroes_EP1_Map.STAGE3_HARD && mapID != (int)Heroes_EP4_Map.STAGE3_NORMAL && mapID != (int)Heroes_EP4_Map.STAGE3_HARD); }

	/// <summary>
	/// The name is the localized prefix joined directly to GetEpisode's number. Maps outside both
	/// modes give null.
	/// </summary>
	public static string GetEpisodeName(int mapID, int episode)
	{
		if (IsDF2(mapID))
		{
			return string.Format(EPISODE_NAME_FORMAT, LocalizerUtility.Localized(DF2_EPISODE), GetEpisode(mapID, episode));
		}
		else if (IsHeroes(mapID))
		{
			return string.Format(EPISODE_NAME_FORMAT, LocalizerUtility.Localized(HEROES_EPISODE), GetEpisode(mapID, episode));
		}

		return null;
	}

	/// <summary>
	/// For Heroes maps, 3 is subtracted from the given episode, so 4 becomes 1. DF2 maps return the
	/// value unchanged, and any other map returns -1.
	/// </summary>
	public static int GetEpisode(int mapID, int episode)
	{
		if (IsDF2(mapID))
		{
			return episode;
		}
		else if (IsHeroes(mapID))
		{
			return episode - 3;
		}

		return -1;
	}

	/// <summary>
	/// Only the stage-0 normal map of Heroes episode 2 has an array. Every other map, including its
	/// hard counterpart, gets null.
	/// </summary>
	public static int[] GetEpisodeRide(int mapID)
	{
		if (mapID == (int)Heroes_EP2_Map.STAGE0_NORMAL)
		{
			return new int[]{ 1705, 1706, 1707 };
		}

		return null;
	}

	/// <summary>
	/// Only the hard modes listed in GetHardModeTicketID have a ticket ID here.
	/// </summary>
	public class TicketID
	{
		public const int DF2_EP1_HARD_TICKET = 5000;
		public const int DF2_EP2_HARD_TICKET = 5010;
		public const int HEROES_EP1_HARD_TICKET = 5018;
		public const int HEROES_EP2_HARD_TICKET = 5022;
		public const int HEROES_EP3_HARD_TICKET = 5023;
		public const int HEROES_EP4_HARD_TICKET = 5025;
	}

	public static bool IsTinyUnit(int id)
	{
		return (
			id == 2598 ||
			id == 2599 ||
			id == 2600 ||
			id == 2655 ||
			id == 2656 ||
			id == 2660 ||
			id == 2667 ||
			id == 2668 ||
			id == 2669
		);
	}

	/// <summary>
	/// Matches stage 4 of Heroes episode 3 and stages 1 and 2 of Heroes episode 2, in both
	/// difficulties.
	/// </summary>
	public static bool InActiveDefense2Die(int mapID)
	{
		return (IsHeroesEP3Stage4(mapID) || IsHeroesEP2Stage1(mapID) || IsHeroesEP2Stage2(mapID));
	}

	/// <summary>
	/// Takes the Mode value as an int. MODE_COUNT or any other number gives null.
	/// </summary>
	public static string GetModeName(int mode)
	{
		switch(mode)
		{
			case (int)StoryModeConstants.Mode.DEFENSE2: return (LocalizerUtility.Localized(DF2_NAME));
			case (int)StoryModeConstants.Mode.HEROES: return (LocalizerUtility.Localized(HEROES_NAME));
		}

		return (null);
	}

	/// <summary>
	/// An episode of 0 or less selects the mode-wide description key instead of a per-episode key.
	/// </summary>
	public static string GetStoryDesc(int mode, int ep = 0)
	{
		if (ep > 0)
		{
			return (LocalizerUtility.Localized(string.Format(STORY_EPISODE_DESC, mode, ep)));
		}

		return (LocalizerUtility.Localized(string.Format(STORY_MAIN_DESC, mode)));
	}

	/// <summary>
	/// Returns -1 for maps that belong to neither mode.
	/// </summary>
	public static int GetModeByMap(int map)
	{
		int mode = -1;
		if (StoryModeConstants.IsDF2(map))
		{
			return (int)Mode.DEFENSE2;
		}
		else if (StoryModeConstants.IsHeroes(map))
		{
			return (int)Mode.HEROES;
		}

		return (mode);
	}

	/// <summary>
	/// Episode numbers are shared by both modes, so DF2 episode 2 and Heroes episode 2 both give 2.
	/// Only Heroes has an episode 4, and unmatched maps give -1.
	/// </summary>
	public static int GetAbsoluteEpsiode(int map)
	{
		if (IsDF2EP1(map) || IsHeroesEp1(map))
		{
			return 1;
		}
		else if (IsDF2EP2(map) || IsHeroesEp2(map))
		{
			return 2;
		}
		else if (IsDF2EP3(map) || IsHeroesEp3(map))
		{
			return 3;
		}
		else if (IsHeroesEp4(map))
		{
			return 4;
		}

		return (-1);
	}

	/// <summary>
	/// Uses the stage-0 ID checks, so only stage-0 and easy maps get a level. Every other stage
	/// returns -1; see GetResMapLevel for those.
	/// </summary>
	public static int GetLevel(int map)
	{
		if (IsEasyMode(map))
		{
			return (int)StoryModeConstants.Level.EASY;
		}
		else if (IsNormalMode(map))
		{
			return (int)StoryModeConstants.Level.NORMAL;
		}
		else if (IsHardMode(map))
		{
			return (int)StoryModeConstants.Level.HARD;
		}

		return (-1);
	}

	/// <summary>
	/// Reads the difficulty from resource data rather than from ID ranges, so it also works for
	/// later stages. The values 1, 5 and 9 map to easy, normal and hard, and any other value or a
	/// missing map gives -1.
	/// </summary>
	public static int GetResMapLevel(int map)
	{
		ResourceMap resMap = ResourceManager.Get().getMapByID(map);
		if (resMap == null)
		{
			return -1;
		}

		if (resMap.df2Difficulty == 1)
		{
			return (int)StoryModeConstants.Level.EASY;
		}
		else if (resMap.df2Difficulty == 5)
		{
			return (int)StoryModeConstants.Level.NORMAL;
		}
		else if (resMap.df2Difficulty == 9)
		{
			return (int)StoryModeConstants.Level.HARD;
		}

		return -1;
	}

	/// <summary>
	/// Accepts only stage-0 hard IDs, and returns -1 for any other map, including normal IDs.
	/// </summary>
	public static int GetHardModeTicketID(int map)
	{
		if (map == (int)DF2_EP1_Map.STAGE0_HARD)
		{
			return TicketID.DF2_EP1_HARD_TICKET;
		}
		else if (map == (int)DF2_EP2_Map.STAGE0_HARD)
		{
			return TicketID.DF2_EP2_HARD_TICKET;
		}
		else if (map == (int)Heroes_EP1_Map.STAGE0_HARD)
		{
			return TicketID.HEROES_EP1_HARD_TICKET;
		}
		else if (map == (int)Heroes_EP2_Map.STAGE0_HARD)
		{
			return TicketID.HEROES_EP2_HARD_TICKET;
		}
		else if (map == (int)Heroes_EP3_Map.STAGE0_HARD)
		{
			return TicketID.HEROES_EP3_HARD_TICKET;
		}
		else if (map == (int)Heroes_EP4_Map.STAGE0_HARD)
		{
			return TicketID.HEROES_EP4_HARD_TICKET;
		}

		return -1;
	}

	/// <summary>
	/// Returns 0 when no player is loaded or the player has no item with the ticket ID. Otherwise
	/// it returns that item's count.
	/// </summary>
	public static int GetTicketCount(int map)
	{
		MyPlayer player = GameManager.Get().myPlayer;
		int ticketID = GetHardModeTicketID(map);

		if (player != null)
        {
			TItem ticket = GameManager.Get().myPlayer.getItem(ticketID);
			if (ticket != null)
            {
				return ticket.count;
            }
		}

		return 0;
	}

	/// <summary>
	/// Matches exactly the three data IDs 2760, 2761 and 2763.
	/// </summary>
	public static bool IsBrokenFixUnit(int dataID)
	{
		if (dataID == 2760 ||
            dataID == 2761 ||
            dataID == 2763)
		{
			return true;
		}

		return false;
	}
}
