/*
 * Runs a fashion booth that shows accessories on mannequins. CreateUnit picks the unit id, fills
 * in one accessory slot and creates the mannequin. Name-tag mannequins are remembered so that
 * GameStart can relabel them with the playing player's name. Success and fail behave the same: on
 * action 2 the local player faces (0,1) and is followed at size 150, and on action 4 the camera
 * returns to its default size.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using sylefen;
using UnityEngine;

public class Mode49Manager_BOOTH_MODE_FASHION : BoothModeManagerBase
{
	private const int MODEL_ID = 5721;

	private const int MANNEQUIN_ID = 5723;

	private List<MannequinUnit> nameTagMannequinUnits = new List<MannequinUnit>();

	public Mode49Manager_BOOTH_MODE_FASHION(Room room) : base(room) { }

	public override void GameStart()
	{
		base.GameStart();
		for (int i = 0; i < this.nameTagMannequinUnits.Count; i++)
		{
			this.nameTagMannequinUnits[i].SetName(this._nowPlayingPlayer.name);
		}
	}

	public GameObject CreateUnit(int itemId, ResourceItem.AccType itemType, int posX, int posY)
	{
		// The default unit id is 5723, the same value as MANNEQUIN_ID. For a chat balloon, itemId
		// is looked up as a unit, and the first run of digits in its sprite name becomes the id.
		// For example, "balloon_5801" gives 5801.
		int num = 5723;
		if (itemType == ResourceItem.AccType.CHAT_BALLOON)
		{
			string value = Regex.Match(ResourceManager.Get().getUnitByID(itemId).spriteName, "\\d+").Value;
			num = int.Parse(value);
		}
		ResourceUnit unitByID = ResourceManager.Get().getUnitByID(num);
		// Returns null when the chosen unit id has no resource.
		if (unitByID == null)
		{
			return null;
		}
		TUnitBase tunitBase = new TUnitBase();
		tunitBase.dataID = num;
		// Chat balloons and any other types set no accessory field here, so only dataID decides
		// how they look.
		switch (itemType)
		{
		case ResourceItem.AccType.WING:
			tunitBase.wing = itemId;
			break;
		case ResourceItem.AccType.NAME_TAG:
			tunitBase.nameTag = itemId;
			break;
		case ResourceItem.AccType.AURA:
			tunitBase.aura = itemId;
			break;
		}
		MannequinUnit mannequinUnit = Scene_Game.Get().CreateMannequinUnit(tunitBase, LocalizerUtility.Localized(unitByID.name), posX, posY);
		// Only name-tag mannequins are kept, so that GameStart can write the player's name on
		// them.
		if (itemType == ResourceItem.AccType.NAME_TAG)
		{
			this.nameTagMannequinUnits.Add(mannequinUnit);
		}
		return mannequinUnit.gameObject;
	}

	protected override void ShowSuccessAction()
	{
		if (this.actionCount == 1)
		{
		}
		else if (this.actionCount == 2)
		{
			if (this.isMePlaying)
			{
				this._nowPlayingPlayer.gameDirection = new Vector2(0f, 1f);
				base.SetFollowCamera(this._nowPlayingPlayer.gameObject, 150f);
			}
		}
		else if (this.actionCount == 4 && this.isMePlaying)
		{
			// Pointing the follow target at the camera's own object with the default size zooms
			// back out from the player.
			base.SetFollowCamera(this.scene.followCamera.gameObject, this.GetDefaultCameraSize());
		}
	}

	protected override void ShowFailAction()
	{
		if (this.actionCount == 1)
		{
		}
		else if (this.actionCount == 2)
		{
			if (this.isMePlaying)
			{
				this._nowPlayingPlayer.gameDirection = new Vector2(0f, 1f);
				base.SetFollowCamera(this._nowPlayingPlayer.gameObject, 150f);
			}
		}
		else if (this.actionCount == 4 && this.isMePlaying)
		{
			base.SetFollowCamera(this.scene.followCamera.gameObject, this.GetDefaultCameraSize());
		}
	}
}
