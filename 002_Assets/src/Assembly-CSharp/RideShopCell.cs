/*
 * Adds a ride preview to the basic shop cell. After the base initialisation it shows the localized
 * boost text and instantiates the ride prefab for the item. The preview is placed behind the cell
 * content at a fixed offset and double scale, then initialised with the player's human avatar id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RideShopCell : BasicShopCell
{
	private const string PREFAB_PATH = "Data/Sprites/Ride/{0}.prefab";

	private static readonly Vector3 PREFAB_POSITION = new Vector3(104f, -195f, 0f);

	private const string SHADOW_NAME = "ride_shadow";

	public Transform _ride;

	[SerializeField]
	private Text _boostSpeed;

	private const string BOOST_SPEED_TEXT = "BoostSpeed_ShopUI";

	public override void Initialize(ResourceItem resItem, Scene_Shop scene)
	{
		// A null item leaves the cell untouched and skips even the base initialisation.
		if (resItem == null)
		{
			return;
		}
		base.Initialize(resItem, scene);
		this._boostSpeed.text = string.Format(LocalizerUtility.Localized("BoostSpeed_ShopUI"), resItem.boostPercentInUI);
		GameObject gameObject = Utility.LoadResource<GameObject>(string.Format("Data/Sprites/Ride/{0}.prefab", ResourceManager.Get().GetRidePrefabName(resItem)), true);
		if (gameObject != null)
		{
			this._ride = UnityEngine.Object.Instantiate<GameObject>(gameObject).transform;
			this._ride.SetParent(base.transform);
			this._ride.SetSiblingIndex(0);
			this._ride.gameObject.transform.localPosition = RideShopCell.PREFAB_POSITION;
			this._ride.gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
			RideUnit component = this._ride.gameObject.GetComponent<RideUnit>();
			component.Init(resItem.id, GameManager.Get().myPlayer.tplayer.@public.humanAvatarID, false, -1);
			// The preview starts inactive and is turned back on a frame later through
			// Utility.SetActiveAfterFrame.
			this._ride.gameObject.SetActive(false);
			Utility.SetActiveAfterFrame(this._ride.gameObject, true);
			Transform transform = this._ride.FindChild("ride_shadow");
			if (transform != null)
			{
				transform.gameObject.SetActive(false);
			}
			// Every SpriteRenderer under the preview, inactive ones included, gets an Image and a
			// CloneSpriteRenderer added beside it.
			SpriteRenderer[] componentsInChildren = this._ride.GetComponentsInChildren<SpriteRenderer>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				GameObject gameObject2 = componentsInChildren[i].gameObject;
				gameObject2.AddComponent<Image>();
				gameObject2.AddComponent<CloneSpriteRenderer>();
			}
		}
		// Refresh runs whether or not the prefab loaded, so the cell still shows its basic data
		// without a preview.
		this.Refresh();
	}
}
