/*
 * Pet-finding mode. When state 3 begins, it finds a master, which is the local player if its enemy
 * tag is 0, or else the first tag-0 player who is not observing. Once the local player is stunned,
 * the camera follows that master. Pets are limited to left and right movement. Mission text
 * depends on the tag, and the circle mask is off.
 */
using System;
using UnityEngine;

public class Mode38Manager_FIND_PET : ModeManagerBase
{
	private const string PET_MISSION = "Mode38PetMission";

	private const string MASTER_MISSION = "Mode38MasterMission";

	private PlayerUnit _curMaster;

	public Mode38Manager_FIND_PET(Room room) : base(room)
	{
	}

	public override void Update(float dt)
	{
		// Returns early once the camera already follows the master, so SetTarget is not repeated
		// every frame.
		if (scene.followCamera.target == _curMaster)
		{
			return;
		}
		if (_curMaster != null && scene.player.Contains(UnitState.CA_STUN, true))
		{
			scene.followCamera.SetTarget(_curMaster.gameObject);
		}
	}

	public override string GetModeMusic(bool nearZombie)
	{
		return "BGM_TREASURE";
	}

	public override void HandleBeginState(int state)
	{
		switch (state)
		{
		case 2:
		// States 2 and 4 both turn the controller off and point the camera back at the local
		// player unless observing.
		case 4:
			scene.SetController(false);
			if (!scene.ObserverMode)
			{
				scene.followCamera.SetTarget(scene.player.gameObject);
			}
			if (!GameManager.Get().BJModeLevel1 && !scene.ObserverMode)
			{
				Utility.SetActive(scene.missionPanel, true);
			}
			break;
		case 3:
			scene.SetController(true);
			if (scene.player.unitInfo.enemyTag == 0)
			{
				_curMaster = scene.player;
			}
			else
			{
				// Picks the first matching unit in list order. If none matches, the master from
				// any earlier round is kept.
				foreach (MovableUnit item in scene.units)
				{
					PlayerUnit playerUnit;
					if ((playerUnit = (item as PlayerUnit)) != null && playerUnit.unitInfo.enemyTag == 0 && !room.observerList.Contains(room.GetTPlayerByID(playerUnit.unitInfo.playerID)))
					{
						_curMaster = playerUnit;
						break;
					}
				}
			}
			break;
		}
	}

	public override bool NearZombie(MovableUnit unit)
	{
		return false;
	}

	public override void RefreshGUI()
	{
		if (scene.player != null)
		{
			if (scene.player.unitInfo.enemyTag == 1)
			{
				scene.missionPanel.SetMission(LocalizerUtility.Localized(PET_MISSION), false);
				return;
			}
			scene.missionPanel.SetMission(LocalizerUtility.Localized(MASTER_MISSION), false);
		}
	}

	public override Vector2[] GetAvailableMove()
	{
		if (scene.player.unitInfo.enemyTag != 0)
		{
			return DIRECTION_LEFT_RIGHT;
		}
		return DIRECTION_ALL;
	}

	public override bool ShowUnitName(MovableUnit unit, bool originValue)
	{
		// Names show after the start only for the local unit or stunned units. Before the start,
		// the incoming value is used.
		return ((room.isStarted) && (unit.isMe || unit.Contains(UnitState.CA_STUN, true))) || (originValue && (!this.room.isStarted));
	}

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
		enableMask = false;
	}
}
