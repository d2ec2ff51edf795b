/*
 * Bomberman-style mode with fixed music and no circle mask, skill buttons that depend on the room
 * state, and touch rules based on stun.
 */
using System;
using UnityEngine;

public class Mode34Manager_CA_BOMBERMAN : ModeManagerBase
{
	public Mode34Manager_CA_BOMBERMAN(Room room) : base(room)
	{
	}

	public override string GetModeMusic(bool nearZombie)
	{
		return "BGM_TREASURE";
	}

	public override ResourceSkill[] GetSkills()
	{
		// State 3 gives skill 600 plus the first one-shot skill. State 0 gives skill 100 and an
		// empty second slot. Any other state leaves both slots null.
		if (room.state == 3)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(600),
				scene.oneshotSkill[1]
			};
		}
		if (room.state == 0)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(100),
				null
			};
		}
		return new ResourceSkill[2];
	}

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
		enableMask = false;
	}

	public override bool IsTouchable(MovableUnit attacker, MovableUnit attacked)
	{
		// A touch counts only when the target is stunned and the attacker is not.
		return attacked.Contains(UnitState.CA_STUN, true) && !attacker.Contains(UnitState.CA_STUN, true);
	}
}
