/*
 * Adjusts skills and sight for the custom demo and hide modes. Demo gives a fixed skill pair and
 * an unmasked view. Hide keeps the default skill pair but can empty the human's first slot, and
 * sets human sight from the room's chosen range. Every other mode gets no skill array.
 */
using System;

using UnityEngine;
using sylefen;

public class ModeManagerCustom : ModeManagerBase {
	public ModeManagerCustom(Room room) : base(room)
	{
	}

	public override ResourceSkill[] GetSkills() {
		if (room.mode == Constants.MODE_CUSTOM_DEMO) {
			return new ResourceSkill[]{ResourceManager.Get().getSkillByID(500), ResourceManager.Get().getSkillByID(501) };
		} else if (room.mode == Constants.MODE_CUSTOM_HIDE) {
			// The base set always has two slots, so clearing index 0 is in range.
			var skills = base.GetSkills();
			if (Constants.EnemyTag.IsHuman(scene.player.unitInfo.enemyTag) && !room.customAllowArrow)
				skills[0] = null;
			return skills;
		} else
			return null;
	}

	public override void GetMaskInfo (ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo (ref range, ref maskType, ref showQuad, ref enableMask);

		if (room.mode == Constants.MODE_CUSTOM_DEMO) {
			range = -1.0f;
		} else if (room.mode == Constants.MODE_CUSTOM_HIDE && Constants.EnemyTag.IsHuman(scene.player.unitInfo.enemyTag)) {
			if (room.customHumanSight == Constants.SightRange.Near)
				range = 0.4f;
			else if (room.customHumanSight == Constants.SightRange.Narrow)
				range = 0.1f;
			else if (room.customHumanSight == Constants.SightRange.ALl)
				range = -1.0f;
		}
		showQuad = false;
	}

	/// <summary>
	/// Replaces the base hook entirely and only refreshes the player list.
	/// </summary>
	public override void HandleUnitUpdated (UnitUpdated p)
	{
		// 시야 범위를 조절해야하기 때문에.
		Scene_Game.Get().RefreshPlayerList(false);
	}
}
