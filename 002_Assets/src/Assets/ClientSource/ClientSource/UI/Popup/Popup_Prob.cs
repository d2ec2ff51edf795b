/*
 * Shows one of several probability panels chosen by ProbType. NickColor and PetNickColor share one
 * panel and differ only in which title is active. Show will not open a second copy while one is
 * open. The nick-color panel renders the player's own name once in each gacha nick color, and
 * isNickColorInit makes this happen once per instance, so reopening does not duplicate the texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Popup_Prob : PopupBase
{
	public enum ProbType
	{
		AwesomePack = 0,
		AwesomeCube = 1,
		Lab = 2,
        NickColor = 3,
		PetNickColor = 4,
		NameTag = 5
	}

	[SerializeField] GameObject awesomePackPopup;

	[SerializeField] GameObject awesomeCubePopup;

	[SerializeField] GameObject labPopup;

    [SerializeField] GameObject nickColorPopup;

    [SerializeField] GameObject nameTagPopup;

    [SerializeField] RectTransform nickColorBackground;

    [SerializeField] Text nickColorText;

    [SerializeField] Transform nickColorTextParent;

    [SerializeField] GameObject nickColorTitle;

	[SerializeField] GameObject petNickColorTitle;

    bool isNickColorInit = false;

    public static Popup_Prob Show(ProbType type)
    {
        // Returns null when the popup is already open, so callers must handle a null result.
        if (Singleton<PopupManager>.Get().Contains(PopupManager.Type.Popup_Prob)) return null;
		Popup_Prob popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Prob>(PopupManager.Type.Popup_Prob, true, true);

        if (popup != null)
        {
			popup.Initialize(type);
        }

        return popup;
    }

	void Initialize(ProbType type)
    {
		if (awesomePackPopup != null) awesomePackPopup.SetActive(type == ProbType.AwesomePack);
		if (awesomeCubePopup != null) awesomeCubePopup.SetActive(type == ProbType.AwesomeCube);
		if (labPopup != null) labPopup.SetActive(type == ProbType.Lab);
		if (nickColorPopup != null)
		{
			nickColorPopup.SetActive(type == ProbType.NickColor || type == ProbType.PetNickColor);
			// The two titles are not null-checked, so they must be assigned whenever
			// nickColorPopup is.
			nickColorTitle.SetActive(type == ProbType.NickColor);
			petNickColorTitle.SetActive(type == ProbType.PetNickColor);
			if (type == ProbType.NickColor || type == ProbType.PetNickColor) InitNickColor();
		}
		if (nameTagPopup != null) nameTagPopup.SetActive(type == ProbType.NameTag);
    }

    void InitNickColor()
    {
        if (isNickColorInit) return;
        Dictionary<int, ResourceNickColor> nickColors = ResourceManager.Get().nickColors;
        // Keys are visited from 0 to Count-1 only; missing keys and non-gacha colors are skipped.
        for (int i = 0; i < nickColors.Count; i++)
        {
            if (!nickColors.ContainsKey(i) || !nickColors[i].isGacha)
                continue;

            Text text = Instantiate(nickColorText);
            text.transform.parent = nickColorTextParent;
            text.transform.localPosition = Vector3.zero;
            text.transform.localScale = Vector3.one;

            text.text = Utility.NickColorUGUI(GameManager.Get().myPlayer.tplayer.@public.name, i);

            text.gameObject.SetActive(true);
        }

        // Deactivating and reactivating the parent makes its components run OnDisable and OnEnable
        // again after the new texts are added.
        nickColorTextParent.gameObject.SetActive(false);
        nickColorTextParent.gameObject.SetActive(true);

        // The background grows 20 units per full row of 6 past 36 entries. For example, 48 colors
        // give 390 + (12/6)*20 = 430, while 40 give 390 because 4/6 is 0 in integer division.
        if (nickColors.Count > 36)
            nickColorBackground.sizeDelta = new Vector2(666, 390 + (nickColors.Count - 36) / 6 * 20);

        isNickColorInit = true;
    }
}
