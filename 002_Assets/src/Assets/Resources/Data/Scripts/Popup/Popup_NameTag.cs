/*
 * Gacha result popup for name tags. Initialize accepts one result or many, stores them and shows
 * the first. Refresh draws each result through the base and then moves the sprite to the name-tag
 * position, and SetGodCapsule swaps the effect image.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_NameTag : Popup_Gacha
{
	private static readonly Vector2 POSITION_NAMETAG = new Vector2(0f, 44f);

	private static readonly string GOD_CAPSULE_PATH = "Data/Sprites/Popup_CapsuleGod.png";

	public void Initialize(GainedItems result)
	{
		Initialize(new List<GainedItems>
		{
			result
		});
	}

	/// <summary>
	/// Hides the base Initialize; it stores the list and shows the first result without setting an
	/// effect sprite.
	/// </summary>
	public new void Initialize(List<GainedItems> results)
	{
		_results = results;
		Consume(true);
	}

	public void SetGodCapsule()
	{
		Sprite sprite = Utility.LoadResource<Sprite>(GOD_CAPSULE_PATH);
		_fx.sprite = sprite;
		_fx.SetNativeSize();
	}

	protected override void Refresh(GainedItems result)
	{
		// The base draws first, so this position replaces whatever position it set.
		base.Refresh(result);
		_sprite.SetOriginPosition(POSITION_NAMETAG);
	}
}
