/*
 * Lets a player edit a room's custom rules. Show fills the popup lists from a Room and selects the
 * room's current values. OnClickSave turns the selected display strings back into numbers and
 * sends them in a SET_CUSTOM_SETTING packet. Labels are built and parsed with the same localized
 * suffixes, so the two methods must stay in step. OnBack and OnClickSave both clear the scene's
 * customSettingPanel reference before destroying the panel.
 */
using sylefen;

public class Panel_CustomSetting : PopupPanel
{
	/// <summary>
	/// Position in this array is the sight value: Show picks the label by room.customHumanSight,
	/// and OnClickSave maps a label back to its index.
	/// </summary>
	private readonly string[] _sights = new string[] {
		LocalizerUtility.Localized("SightNormal"),
		LocalizerUtility.Localized("SightNarrow"),
		LocalizerUtility.Localized("SightFree"),
	};
	/// <summary>
	/// Selectable game lengths in minutes, each shown with the localized minute suffix.
	/// </summary>
	private readonly int[] _mins = new[] { 2, 5, 10 };

	public UIInput customDesc;
	public UIPopupList customMaxPlayers;
	public UIPopupList customHumanSight;
	public UIPopupList customGameMode;
	public UIPopupList customGameTime;
	public UIOnOffButton customAllowArrow;

	public override bool OnBack()
	{
		if (!isOpen)
			return false;
		Scene_Game.Get().customSettingPanel = null;
		Destroy(gameObject);
		return true;
	}

	public void Show(Room room)
	{
		customDesc.value = room.customDesc;

		customMaxPlayers.items.Clear();
		for (var i = 2; i <= 8; i++)
			customMaxPlayers.items.Add(string.Format("{0}{1}", i, LocalizerUtility.Localized("People")));
		customMaxPlayers.value = string.Format("{0}{1}", room.customMaxPlayers, LocalizerUtility.Localized("People"));

		customHumanSight.items.Clear();
		for (var i = 0; i < _sights.Length; i++)
			customHumanSight.items.Add(_sights[i]);

		customGameMode.items.Clear();
		for (var i = 0; i < 2; i++)
			customGameMode.items.Add(LocalizerUtility.L(string.Format("Custom_GameMode_{0}", i)));

		customGameTime.items.Clear();
		for (var i = 0; i < _mins.Length; i++)
			customGameTime.items.Add(LocalizerUtility.L(string.Format("{0}{1}", _mins[i], LocalizerUtility.L("Minute"))));

		// room.customHumanSight indexes _sights directly, so it must be 0 to 2.
		customHumanSight.value = _sights[room.customHumanSight];
		customAllowArrow.Value = room.customAllowArrow;
		customGameMode.value = LocalizerUtility.L(string.Format("Custom_GameMode_{0}", room.customGameMode));
		customGameTime.value = LocalizerUtility.L(string.Format("{0}{1}", room.customGameTime, LocalizerUtility.L("Minute")));

		gameObject.SetActive(true);
	}

	public void OnClickSave()
	{
		// maxPlayers    : int
		// humanSight    : int
		// allowArrow    : bool
		// gameMode      : int
		// gameTime      : int
		// desc          : string

		int maxPlayers;
		// Player-count labels are the number followed by the localized People word, and an empty
		// word leaves the bare number. With a suffix such as "P", "6P" becomes "6" and parses to
		// 6.
		if (Utility.IsNullOrEmpty(LocalizerUtility.Localized("People")))
		{
			maxPlayers = int.Parse(customMaxPlayers.value);
		}
		else
		{
			maxPlayers = int.Parse(customMaxPlayers.value.Replace(LocalizerUtility.Localized("People"), string.Empty));
		}
		// Stays 0, the first sight, if the selected label matches no entry.
		int humanSight = 0;
		for (int i = 0; i < _sights.Length; i++)
		{
			if (customHumanSight.value.Equals(_sights[i]))
			{
				humanSight = i;
				break;
			}
		}
		int gameTime = int.Parse(customGameTime.value.Replace(LocalizerUtility.Localized("Minute"), string.Empty));
		int gameMode = 0;
		for (var i = 0; i < 2; i++)
		{
			if (customGameMode.value.Equals(LocalizerUtility.L(string.Format("Custom_GameMode_{0}", i))))
			{
				gameMode = i;
				break;
			}
		}

		ClientManager.SendPacket(Packet.Type.SET_CUSTOM_SETTING, new SetCustomSetting() {
			desc = customDesc.value,
			maxPlayers = maxPlayers,
			humanSight = humanSight,
			allowArrow = customAllowArrow.Value,
			gameMode = gameMode,
			gameTime = gameTime,
		});

		Scene_Game.Get().customSettingPanel = null;
		Destroy(gameObject);
	}
}
