/*
 * Runs a team snow-fight mode. Every frame it grows the red and blue snowball units to match the
 * two team scores. It also removes skills from players turned into snowmen, and it sets a fixed
 * track and mask.
 */
using sylefen;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Mode23Manager_SNOW_FIGHT : ModeManagerBase
{
	/// <summary>
	/// 눈덩이 크기 업데이트
	/// 지속적으로 업데이트 필요
	/// </summary>
	private float _cachedRedScale = 0f;
	private float _cachedBlueScale = 0f;

	public Mode23Manager_SNOW_FIGHT(Room room) : base(room)
	{
	}

    public override void Update(float dt)
    {
		List<int> scoreList = GameManager.Get().room.troom.scores;

		MovableUnit obj = scene.GetUnitByDataID(1200);
		if(obj != null)
		{
			// Example: a score of 100 gives 100 / 50 * 0.05 = 0.1. addScale is written only when
			// the value changes by more than 0.0001.
			float scale = scoreList[0] / 50f * 0.05f;
			if(Math.Abs(_cachedRedScale - scale) > 0.0001f)
			{
				obj.addScale = _cachedRedScale = scale;
			}
		}

		obj = scene.GetUnitByDataID(1201);
		if (obj != null)
		{
			float scale = scoreList[1] / 50f * 0.05f;
			if (Math.Abs(_cachedBlueScale - scale) > 0.0001f)
			{
				obj.addScale = _cachedBlueScale = scale;
			}
		}
	}

    public override string GetModeMusic (bool nearZombie)
	{
		return "BGM_XMAS_NEW";//크리스마스
	}

	public override ResourceSkill[] GetSkills ()
	{
		if(room.isStarted)
        {
			// A player in the snowman state gets no skills; any other player gets throw and reset.
			if (scene.player.Contains(UnitState.SNOWMAN, true))
			{
				return new ResourceSkill[2] { null, null };
			}
			else
				return new ResourceSkill[2] { ResourceManager.Get().getSkillByID((int)SkillType.SNOWFIGHT_THROW), ResourceManager.Get().getSkillByID((int)SkillType.SNOWFIGHT_RESET) };
		}
		else
        {
			return new ResourceSkill[2] { ResourceManager.Get().getSkillByID(100), null };
		}
	}

	public override void GetMaskInfo (ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo (ref range, ref maskType, ref showQuad, ref enableMask);
		// The range is always -1, and the quad is hidden once the round has started.
		range = -1f;

		if (room.isStarted == true)
			showQuad = false;
	}

}
