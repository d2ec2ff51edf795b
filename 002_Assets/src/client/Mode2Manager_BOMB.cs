/*
 * Bomb mode: it plays the map theme's chase music when near a zombie, plays an explosion sound
 * when state 4 begins, and gives humans a fixed pair of skills.
 */
using UnityEngine;

public class Mode2Manager_BOMB : ModeManagerBase
{
	public Mode2Manager_BOMB(Room room) : base(room)
	{
	}

	public override string GetModeMusic(bool nearZombie)
	{
		ResourceMap map = ResourceManager.Get().getMapByID(Scene_Game.Get().terrain.dataID);
		return nearZombie ? Constants.Theme.GetAooniMusic(map.theme) : "BGM_TREASURE";
	}

	public override void HandleBeginState(int state)
	{
		base.HandleBeginState(state);
		if (state == 4)
		{
			AudioController.Play("SE_EXPLOSION_ZOMBIE");
		}
	}

	public override ResourceSkill[] GetSkills()
	{
		// Humans get skills 100 and 202. Any other tag gets the base class's skills.
		if (Constants.EnemyTag.IsHuman(scene.player.unitInfo.enemyTag))
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(100),
				ResourceManager.Get().getSkillByID(202)
			};
		}
		return base.GetSkills();
	}
}
