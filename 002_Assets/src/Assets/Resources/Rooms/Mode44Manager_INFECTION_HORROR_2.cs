/*
 * Sets the view mask by side: human players get a fan-shaped view with range 0.7, and all others
 * get the catch view with range 0.8. Each update hides the circle mask while there is no player.
 * Unit updates refresh the player list, and in state 3 the GUI shows the sneak progress bar at
 * full.
 */
using System;
using System.Collections.Generic;
using sylefen;

public class Mode44Manager_INFECTION_HORROR_2 : ModeManagerBase
{
	public Mode44Manager_INFECTION_HORROR_2(Room room) : base(room) { }

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
		if (Constants.EnemyTag.IsHuman(this.scene.player.unitInfo.enemyTag))
		{
			maskType = CircleMask.Type.FAN_SHAPED_VIEW;
			range = 0.7f;
		}
		else
		{
			maskType = CircleMask.Type.CATCH_VIEW;
			range = 0.8f;
		}
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		if (Scene_Game.Get().player == null)
		{
			Utility.SetActive(Scene_Game.Get().circleMask, false);
		}
	}

	public override void HandleUnitUpdated(UnitUpdated p)
	{
		Scene_Game.Get().RefreshPlayerList(false);
	}

	public override void RefreshGUI()
	{
		Scene_Game.Get().warningPanel.SetWarnDistance(0f, 0f, 192f);
		if (this.room.state == 3)
		{
			Utility.SetActive(this.scene.sneakProgress, true);
			this.scene.sneakProgress.value = 1f;
		}
	}
	
	/// <summary>
	/// A unit counts as near a zombie only if the base check agrees. When the unit has an active
	/// shot skill, that skill's id must also not be 961.
	/// </summary>
	public override bool NearZombie(MovableUnit unit)
	{
        bool nearZombie = base.NearZombie(unit);
        
        Dictionary<long, ShotSkillUnit> shotSkills = Scene_Game.Get().shotSkills;
        if(shotSkills.ContainsKey(unit.id))
        {
            var skill = shotSkills[unit.id].skill;
            nearZombie = nearZombie && (skill.id != 961);
        }

        return nearZombie;
	}
}
