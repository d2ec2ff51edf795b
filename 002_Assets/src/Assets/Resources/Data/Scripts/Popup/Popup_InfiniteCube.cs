/*
 * Reveals gained items one at a time. Initialize stores the result list, loads the effect sprite
 * and shows the first entry. Each button press removes the next entry from the front of the list
 * and redraws the unit sprite and name, and the popup closes once the list is empty. Refresh reads
 * only the first item ID and day count of each entry.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;

public class Popup_InfiniteCube : PopupBase
{
	private static readonly Vector2 TWO = new Vector2(2f, 2f);

	private static readonly Vector2 THREE = new Vector2(3f, 3f);

	private static readonly Vector2 POSITION = new Vector2(0f, -30f);

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private GameSprite _sprite;

	[SerializeField]
	private Text _name;

	[SerializeField]
	private Image _fx;

	private const string DOWN = "down";

	private const string INFINITE_FORMAT = "{0} ({1})";

	private const string MINERAL_FORMAT = "{0} {1}";

	private const string INFINITE = "Infinite";

	private const string DAY_FORMAT = "{0} ({1}{2})";

	private const string DAY = "Day";

	private const string COUNT_FORMAT = "{0} {1}{2}";

	private const string COUNT = "Count";

	private const string NEXT = "NEXT";

	private const string SPRITE_PATH = "Data/Sprites/{0}";

	private const string SPRITE_NAME = "awesome.png";

	private List<GainedItems> _results;

	/// <summary>
	/// The list is consumed in place, so the caller's list empties as results are shown.
	/// </summary>
	public void Initialize(List<GainedItems> results, string spriteName = "awesome.png")
	{
		_results = results;
		string path = string.Format("Data/Sprites/{0}", spriteName);
		Sprite sprite = Utility.LoadResource<Sprite>(path);
		_fx.sprite = sprite;
		_fx.SetNativeSize();
		Consume(first: true);
	}

	/// <summary>
	/// Returns false when nothing is left, so OnClickButton can close. The NEXT trigger is skipped
	/// for the first entry because nothing was shown before it.
	/// </summary>
	private bool Consume(bool first)
	{
		if (_results.Count == 0)
		{
			return false;
		}
		if (!first)
		{
			_animator.SetTrigger("NEXT");
		}
		GainedItems result = _results[0];
		_results.RemoveAt(0);
		Refresh(result);
		return true;
	}

	private void Refresh(GainedItems result)
	{
		ResourceItem itemByID = ResourceManager.Get().getItemByID(result.itemIDs[0]);
		// Uses the item's own unitID when it has one; otherwise the item ID is treated as a unit
		// ID.
		ResourceUnit resourceUnit = (itemByID.unitID != -1) ? ResourceManager.Get().getUnitByID(itemByID.unitID) : ResourceManager.Get().getUnitByID(result.itemIDs[0]);
		_sprite.resourceSprite = resourceUnit.sprite;
		_sprite.actionName = "down";
		_sprite.SetOriginPosition(POSITION);
		_sprite.Play();
		_sprite.MakePixelPerfect();
		// Item 1053 puts its count before the name, and countable items append the count plus
		// localized Count. Infinite durations show localized Infinite in brackets. Others show the
		// day count: 7 days gives "Name (7Day)" with Day localized.
		if (result.itemIDs[0] == 1053)
		{
			_name.text = $"{result.dayCounts[0]} {Utility.ToUguiFormat(itemByID.name)}";
		}
		else if (itemByID.countable)
		{
			_name.text = $"{Utility.ToUguiFormat(itemByID.name)} {result.dayCounts[0]}{LocalizerUtility.Localized("Count")}";
		}
		else if (Utility.IsInfiniteInDays(result.dayCounts[0]))
		{
			_name.text = string.Format("{0} ({1})", Utility.ToUguiFormat(itemByID.name), LocalizerUtility.Localized("Infinite"));
		}
		else
		{
			_name.text = $"{Utility.ToUguiFormat(itemByID.name)} ({result.dayCounts[0]}{LocalizerUtility.Localized("Day")})";
		}
		// Type 101 items are drawn at scale 3 and all others at scale 2.
		if ((int)itemByID.type == 101)
		{
			_sprite.SetFixedScale(set: true, THREE);
		}
		else
		{
			_sprite.SetFixedScale(set: true, TWO);
		}
	}

	public void OnClickButton()
	{
		if (!Consume(first: false))
		{
			Close();
		}
	}
}
