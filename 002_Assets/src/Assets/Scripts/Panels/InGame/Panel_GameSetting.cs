/*
 * Lets the room change map and round, or map episode and difficulty in DEFENSE2 rooms. Show builds
 * both popup lists from the room's mode maps and rounds, then records the starting values.
 * OnClickOk sends SET_GAME_SETTING only when either value changed. OnMapChange and OnRoundChange
 * refresh the preview. GetMapId turns the selected labels back into a map id, so the labels built
 * in Show must match what GetMapId compares.
 */
using sylefen;
using UnityEngine;

using System.Collections.Generic;

public class Panel_GameSetting : PopupPanel
{
	[SerializeField] private UISprite _mapImage;
	[SerializeField] private UIScrollablePopupList _mapList;
	[SerializeField] private UIPopupList _roundList;

	[SerializeField] private UISprite _difficulty;

	private List<string> _mapNames;

	private string _currentMapName;
	private string _currentRound;

	public override bool OnBack()
	{
		if (!isOpen)
			return false;
		gameObject.SetActive(false);
		return true;
	}

	public void Show()
	{
		TRoom room = GameManager.Get().room.troom;

		// These modes have no editable settings, so the panel is not shown.
		if (room.mode == Room.Mode.TEAM_MATCH || room.mode == Room.Mode.CONTEST || room.mode == Room.Mode.NORMAL || room.mode == Room.Mode.DISPARITY_TEAM)
			return;

		_mapImage.atlas = DataManager.get().gameSettingAtlas;

		gameObject.SetActive(true);
		_mapNames = new List<string>();
		_mapNames.Clear();
		_mapList.items.Clear();

		ResourceMap resMap = ResourceManager.Get().getMapByID(room.selectedMap);

		if (GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2)
		{
			if (_difficulty != null)
			{
				Utility.SetActive(_difficulty, true);

				_difficulty.spriteName = $"difficulty_{resMap.df2Difficulty}";
				_difficulty.MakePixelPerfect();
			}
		}
		else
		{
			Utility.SetActive(_difficulty, false);
		}

		var mapIds = room.modeMaps;
		for (var i = 0; i < mapIds.Count; i++)
		{
			var map = ResourceManager.Get().getMapByID(mapIds[i]);
			if (map == null)
				continue;

			string mapName = map.name;
			// DEFENSE2 lists one entry per episode: maps sharing an episode name appear once, and
			// the difficulty list tells them apart.
			if (room.mode == Room.Mode.DEFENSE2)
			{
				mapName = map.GetEpisodeName();
				if (_mapList.items.Contains(mapName))
					continue;
			}

			_mapNames.Add(mapName);
			_mapList.items.Add(mapName);
		}

		if (GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2)
		{
			string currentEpisodeName = resMap.GetEpisodeName();
			for (int i = 0; i < _mapList.items.Count; i++)
			{
				if (_mapList.items[i].Equals(currentEpisodeName))
				{
					_mapList.value = currentEpisodeName;
					break;
				}
			}
		}
		else if (GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2_EVENT_EP4 || GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2_EVENT_EP4_1 || GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2_EVENT_EP4_2)
		{
			_mapList.value = resMap.name;
		}
		else
		{
			if (_mapList.items.Count == 1)
			{
				// A selectedMap of -1 selects the only map when just one exists.
				_mapList.value = room.selectedMap == -1 ? _mapList.items[0] : resMap.name;
			}
			else
			{
				// With more than one map a random entry is added and selected when selectedMap is
				// -1. It matches no map name, so GetMapId returns its default of -1 for it.
				_mapList.items.Add(LocalizerUtility.Localized("RandomMap"));
				_mapList.value = room.selectedMap == -1 ? LocalizerUtility.Localized("RandomMap") : resMap.name;
			}
		}

		_roundList.items.Clear();
		if (GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2)
		{
			List<int> diffs = GetAvailableDifficulty(resMap);
			for (int i = 0; i < diffs.Count; i++)
			{
				_roundList.items.Add(LocalizerUtility.Localized($"Defense2_Difficulty_{diffs[i]}"));
			}
			// Only the difficulties of maps in the current map's episode are listed, gathered by
			// GetAvailableDifficulty.
			_roundList.value = LocalizerUtility.Localized($"Defense2_Difficulty_{resMap.df2Difficulty}");
		}
		else
		{
			List<int> rounds = room.modeRounds;
			for (int i = 0; i < rounds.Count; i++)
			{
				_roundList.items.Add($"{rounds[i]} {LocalizerUtility.Localized("Round")}");
			}
			_roundList.value = $"{room.maxRound} {LocalizerUtility.Localized("Round")}";
		}
		_currentMapName = _mapList.value;
		_currentRound = _roundList.value;
	}

	public void OnClickOk()
	{
		// Compares against the values captured at the end of Show, so closing without changes
		// sends nothing.
		if (!_currentMapName.Equals(_mapList.value) || !_currentRound.Equals(_roundList.value))
		{
			int round;
			// In DEFENSE2 the difficulty is carried by the map id, so round is sent as 0.
			if (GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2)
				round = 0;
			else
				round = int.Parse(_roundList.value.Replace($" {LocalizerUtility.Localized("Round")}", string.Empty));
			int mapId = GetMapId();
			SetGameSetting p = new SetGameSetting();
			p.round = round;
			p.map = mapId;
			ClientManager.SendPacket(Packet.Type.SET_GAME_SETTING, p);
		}
		gameObject.SetActive(false);
	}

	public void OnMapChange()
	{
		TRoom room = GameManager.Get().room.troom;

		if (GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2)
		{
			_roundList.items.Clear();
			List<int> mapIds = GameManager.Get().room.troom.modeMaps;
			for (int i = 0; i < mapIds.Count; i++)
			{
				ResourceMap map = ResourceManager.Get().getMapByID(mapIds[i]);
				if (map == null)
					continue;
				string mapName = map.GetEpisodeName();
				if (mapName == _mapList.value)
				{
					_roundList.items.Add(LocalizerUtility.Localized($"Defense2_Difficulty_{map.df2Difficulty}"));
				}	
			}

			// If the previous difficulty isn't offered for the new episode, the difficulty-5 label
			// is selected.
			if (!_roundList.items.Contains(_roundList.value))
			{
				_roundList.value = LocalizerUtility.Localized("Defense2_Difficulty_5");
			} 
		}

		// Passing 0 makes an unmatched selection look up id 0. When no map is found, map_00 is
		// used; otherwise the theme is padded to two digits, so theme 3 gives "map_03".
		ResourceMap resMap = ResourceManager.Get().getMapByID(GetMapId(0));
		_mapImage.spriteName = resMap == null ? "map_00" : string.Format("map_{0:00}", resMap.theme);
	}

	public void OnRoundChange()
	{
		if (GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2 && _difficulty != null)
		{

			ResourceMap resMap = ResourceManager.Get().getMapByID(GetMapId(-1));
			_difficulty.spriteName = $"difficulty_{resMap.df2Difficulty}";
			_difficulty.MakePixelPerfect();
		}
	}

	#region Private
	private int GetMapId(int defaultValue = -1)
	{
		TRoom room = GameManager.Get().room.troom;

		if (GameManager.Get().room.troom.mode == Room.Mode.DEFENSE2)
		{
			List<int> mapIds = GameManager.Get().room.troom.modeMaps;
			for (int i = 0; i < mapIds.Count; i++)
			{
				ResourceMap map = ResourceManager.Get().getMapByID(mapIds[i]);
				if (map == null)
					continue;
				string mapName = map.GetEpisodeName();
				if (mapName == _mapList.value)
				{
					// A DEFENSE2 map matches only when both its episode name and its difficulty
					// label equal the selections.
					if (LocalizerUtility.Localized($"Defense2_Difficulty_{map.df2Difficulty}") == _roundList.value)
					{
						return map.id;
					}
				}
			}
			// With no match, DEFENSE2 returns this fixed id and ignores the argument.
			defaultValue = 909;
		}
		else
		{
			for (var i = 0; i < room.modeMaps.Count; i++)
			{
				var map = ResourceManager.Get().getMapByID(room.modeMaps[i]);
				if (map != null && _mapList.value.Equals(map.name))
				{
					// Returns the first mode map whose name equals the selection.
					return room.modeMaps[i];
				}
			}
		}
		return defaultValue;
	}

	private List<int> GetAvailableDifficulty(ResourceMap resMap)
	{
		List<int> mapIds = GameManager.Get().room.troom.modeMaps;
		List<int> ret = new List<int>();
		for (int i = 0; i < mapIds.Count; i++)
		{
			ResourceMap map = ResourceManager.Get().getMapByID(mapIds[i]);
			// Collects difficulties in modeMaps order, so the popup follows that order and lists a
			// difficulty once per matching map.
			if (map != null && map.episode == resMap.episode)
			{
				ret.Add(map.df2Difficulty);
			}
		}
		return ret;
	}

	#endregion


}
