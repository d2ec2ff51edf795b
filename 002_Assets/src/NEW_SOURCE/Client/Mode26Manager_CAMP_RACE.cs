/*
 * Camp race mode: while the room is started it refreshes the player list every update, it plays
 * fixed music, and it turns the circle mask off while keeping the base class's other mask values.
 */
using System;
using UnityEngine;

public class Mode26Manager_CAMP_RACE : ModeManagerBase
{
	public Mode26Manager_CAMP_RACE(Room room) : base(room)
	{
	}

	public override void Update(float dt)
	{
		if (room.isStarted)
		{
			scene.RefreshPlayerList(true);
		}
	}

	public override string GetModeMusic(bool nearZombie)
	{
		return "BGM_TREASURE";
	}

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
		enableMask = false;
	}
}
