/*
 * Escape-mode HUD: ShowUI switches between the human and zombie views and toggles the shared
 * target smell panel. SetUI routes a parameter list whose first value picks the view.
 */
using UnityEngine;

using System.Collections.Generic;

public class Panel_Escape : MonoBehaviour
{
	private const string KEY_ICON = "Escape_key_Icon";
	private const string EXIT_ICON = "Escape_Exit_Icon";
	private const string NOT_ESCAPE_ICON = "Escape_Human_Icon_a";
	private const string ESCAPE_ICON = "Escape_Human_Icon_b";

	[SerializeField] private GameObject humanUI;
	[SerializeField] private UISprite keyExitIcon;

	[SerializeField] private GameObject zombieUI;
	[SerializeField] private UISprite[] alive;

	public void Show(bool set)
	{
		Utility.SetActive(this, set);
	}

	public void ShowUI(bool isZombie)
	{
		humanUI.SetActive(!isZombie);
		zombieUI.SetActive(isZombie);

		// The target smell panel is created on first need under the in-game panel, and shown only
		// for zombies while targets remain. Otherwise an existing one is hidden.
		if (Scene_Game.Get().panelSmell != null && Scene_Game.Get().panelSmell.TargetCounts() > 0 && isZombie == true)
		{
			if (Scene_Game.Get().panelTargetSmell == null)
				Scene_Game.Get().panelTargetSmell = (Panel_Smell)Instantiate(Scene_Game.Get().panelTargetSmellPrefab, Scene_Game.Get().inGamePanel.transform);
			Utility.SetActive(Scene_Game.Get().panelTargetSmell, true);
		}
		else if (Scene_Game.Get().panelTargetSmell != null)
		{
			Utility.SetActive(Scene_Game.Get().panelTargetSmell, false);
		}
	}

	public void SetUI(List<int> param)
	{
		if (param[0] == 0)
		{
			// For humans the second value picks the icon: 3 shows the key icon, and any other
			// value the exit icon.
			SetHumanUI(param[1] == 3);
		}
		else if (param[0] == 1)
		{
			SetZombieUI(param[1], param[2]);
		}
	}

	private void SetHumanUI(bool isKey)
	{
		keyExitIcon.spriteName = isKey ? KEY_ICON : EXIT_ICON;
	}

	private void SetZombieUI(int remainCount, int maxCount)
	{
		for (int i = 0; i < alive.Length; i++)
		{
			Utility.SetActive(alive[i], i < maxCount);
			alive[i].spriteName = i < remainCount ? ESCAPE_ICON : NOT_ESCAPE_ICON;
		}
		
		if (alive.Length > 0)
			alive[0].transform.localPosition = new Vector3(-25 * (maxCount - 1), alive[0].transform.localPosition.y, alive[0].transform.localPosition.z);
	}
}
