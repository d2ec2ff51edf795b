/*
 * Fills one bonus label. Init hides the text, background and arrow, colours the text by bonus
 * type, localizes str, widens the background to the text's preferred width plus 25 (a 100-wide
 * text gives 125), and then shows the arrow only when isFirst is true. Any type other than the two
 * constants keeps the text's current colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBonusData : MonoBehaviour
{
	[SerializeField]
	private	Image			_background;
	[SerializeField]
	private	Image			_arrow;
	[SerializeField]
	private	Text			_text;

	public class BonusType
	{
		public const int				EXP_BONUS = 1;
		public const int				GOLD_BONUS = 2;
	}

	public class BonusString
	{
		public const string				EXP_BOOST = "exp_boost";
		public const string				GOLD_BOOST = "gold_boost";
		public const string				EXP_UPGRADE = "exp_upgrade";
		public const string				GOLD_UPGRADE = "gold_upgrade";
		public const string				CLAN_BONUS = "clan_bonus";
		public const string				COUPLE_BONUS = "couple_bonus";
		public const string				VIP_BONUS = "vip_bonus";
		public const string				HOTTIME_BONUS = "hotTime_bonus";
	}

	Color							EXP_COLOR			= new Color(61.0f / 255.0f, 142.0f / 255.0f, 21.0f / 255.0f, 1.0f);
	Color							GOLD_COLOR			= new Color(0.0f, 117.0f / 255.0f, 178.0f / 255.0f, 1.0f);
	
	public void Init(bool isFirst, int type, string str)
	{
		Utility.SetActive(_text, false);
		Utility.SetActive(_background, false);
		Utility.SetActive(_arrow, false);

		if (type == BonusType.EXP_BONUS)
		{
			_text.color = EXP_COLOR;
		}
		else if (type == BonusType.GOLD_BONUS)
		{
			_text.color = GOLD_COLOR;
		}

		_text.text = LocalizerUtility.Localized(str);
		Utility.SetActive(_text, true);
		
		_background.rectTransform.sizeDelta = new Vector2(_text.preferredWidth + 25f, _background.rectTransform.sizeDelta.y);
		Utility.SetActive(_background, true);

		Utility.SetActive(_arrow, isFirst);
	}
}
