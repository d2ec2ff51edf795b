/*
 * Drives a progress bar for one of three mileage counters (regular, event and name tag) read from
 * the player's private data. Init picks the counter by ItemListView.Type and takes a snapshot of
 * its value. Later Refresh calls compare the new value with that snapshot: crossing 30 or 60 shows
 * a reward popup. A drop in value is shown as a full bar with its own popup. _accpetFullMileage
 * keeps the bar at full until that popup is closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Mileage : MonoBehaviour
{
	private const string MILEAGE_REWARD_1 = "MileageReward1";

	private const string MILEAGE_REWARD_2 = "MileageReward2";

	private const string MILEAGE_REWARD_3 = "MileageReward3";

	private const string EVENT_MILEAGE_REWARD_1 = "EventMileageReward1";

	private const string EVENT_MILEAGE_REWARD_2 = "EventMileageReward2";

	private const string EVENT_MILEAGE_REWARD_3 = "EventMileageReward3";

	private const string NAMETAG_MILEAGE_REWARD_1 = "NameTagMileageReward1";

	private const string NAMETAG_MILEAGE_REWARD_2 = "NameTagMileageReward2";

	private const string NAMETAG_MILEAGE_REWARD_3 = "NameTagMileageReward3";

	/// <summary>
	/// Reward thresholds in counter units; SetPercent scales by 0.01, so a value of 30 sets the
	/// slider to 0.3.
	/// </summary>
	private const int MILEAGE_CAP_1 = 30;

	private const int MILEAGE_CAP_2 = 60;

	/// <summary>
	/// Last counter value seen by Init or Refresh, which Refresh compares against to detect
	/// crossings.
	/// </summary>
	private int _nowValue;

	private bool _accpetFullMileage;

	[SerializeField]
	private Slider _progressSlider;

	[SerializeField]
	private Text _debugText;

	private ItemListView.Type _type;

	/// <summary>
	/// Localization keys for the three reward messages, chosen by _type; InfiniteSkinPack and Null
	/// fall through to an empty key.
	/// </summary>
	private string MileageReward1Str
	{
		get
		{
			if (this._type == ItemListView.Type.AwesomePack)
			{
				return "MileageReward1";
			}
			if (this._type == ItemListView.Type.EventAwesomePack)
			{
				return "EventMileageReward1";
			}
			if (this._type == ItemListView.Type.NameTag)
			{
				return "NameTagMileageReward1";
			}
			return string.Empty;
		}
	}

	private string MileageReward2Str
	{
		get
		{
			if (this._type == ItemListView.Type.AwesomePack)
			{
				return "MileageReward2";
			}
			if (this._type == ItemListView.Type.EventAwesomePack)
			{
				return "EventMileageReward2";
			}
			if (this._type == ItemListView.Type.NameTag)
			{
				return "NameTagMileageReward2";
			}
			return string.Empty;
		}
	}

	private string MileageReward3Str
	{
		get
		{
			if (this._type == ItemListView.Type.AwesomePack)
			{
				return "MileageReward3";
			}
			if (this._type == ItemListView.Type.EventAwesomePack)
			{
				return "EventMileageReward3";
			}
			if (this._type == ItemListView.Type.NameTag)
			{
				return "NameTagMileageReward3";
			}
			return string.Empty;
		}
	}

	public void Init(ItemListView.Type type)
	{
		MyPlayer myPlayer = GameManager.Get().myPlayer;
		this._type = type;
		if (this._type == ItemListView.Type.AwesomePack)
		{
			// A missing player counts as a value of zero.
			this._nowValue = ((myPlayer != null) ? myPlayer.tplayer.@private.mileage : 0);
		}
		else if (this._type == ItemListView.Type.EventAwesomePack)
		{
			this._nowValue = ((myPlayer != null) ? myPlayer.tplayer.@private.eventMileage : 0);
		}
		else if (this._type == ItemListView.Type.NameTag)
		{
			this._nowValue = ((myPlayer != null) ? myPlayer.tplayer.@private.nameTagMileage : 0);
		}
		// Init always unfreezes the bar, so a new page starts drawing at the current value.
		this._accpetFullMileage = true;
		this.SetPercent(this._nowValue);
		Utility.SetActive(this._debugText, Constants.DEVELOPMENT_MODE);
	}

	private void SetPercent(int value)
	{
		// While a full-bar popup is open, slider updates are ignored and only the debug text
		// changes.
		if (this._progressSlider != null && this._accpetFullMileage)
		{
			this._progressSlider.value = (float)value * 0.01f;
		}
		if (Constants.DEVELOPMENT_MODE)
		{
			this._debugText.text = value.ToString();
		}
	}

	public void Refresh()
	{
		MyPlayer myPlayer = GameManager.Get().myPlayer;
		if (myPlayer != null)
		{
			Popup_OneBtn popup_OneBtn = null;
			int num = this._nowValue;
			if (this._type == ItemListView.Type.AwesomePack)
			{
				num = myPlayer.tplayer.@private.mileage;
			}
			else if (this._type == ItemListView.Type.EventAwesomePack)
			{
				num = myPlayer.tplayer.@private.eventMileage;
			}
			else if (this._type == ItemListView.Type.NameTag)
			{
				num = myPlayer.tplayer.@private.nameTagMileage;
			}
			// A value lower than the last one is treated as the counter wrapping after a full bar.
			// The bar is drawn at 100 and frozen. When the popup closes, the bar is redrawn at
			// _nowValue, which by then holds the new value.
			if (num < this._nowValue)
			{
				this.SetPercent(100);
				this._accpetFullMileage = false;
				popup_OneBtn = Popup_OneBtn.Show(LocalizerUtility.Localized(this.MileageReward3Str), delegate
				{
					this._accpetFullMileage = true;
					this.SetPercent(this._nowValue);
				}, null, null);
			}
			else
			{
				this.SetPercent(num);
			}
			// At most one threshold popup per call: going from 20 to 65 shows only the 30 message,
			// and this popup replaces any wrap popup in popup_OneBtn.
			if (this._nowValue < 30 && num >= 30)
			{
				popup_OneBtn = Popup_OneBtn.Show(LocalizerUtility.Localized(this.MileageReward1Str), null, null, null);
			}
			else if (this._nowValue < 60 && num >= 60)
			{
				popup_OneBtn = Popup_OneBtn.Show(LocalizerUtility.Localized(this.MileageReward2Str), null, null, null);
			}
			if (popup_OneBtn != null)
			{
				// Moves the last popup opened one step down in sibling order.
				popup_OneBtn.transform.SetSiblingIndex(popup_OneBtn.transform.GetSiblingIndex() - 1);
			}
			this._nowValue = num;
		}
	}
}
