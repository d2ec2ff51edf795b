/*
 * Configures one client game mode. It plays fixed music, always shows unit names, narrows the mask
 * range, and limits same-team skill hits to one role. Once the room has started outside the
 * waiting terrains, the two skill buttons are picked from the local player's role and team. Before
 * then, a default pair of skills is used.
 */
using System;
using sylefen;
using UnityEngine;

public class Mode25Manager_PVP_CIVIL_WAR : ModeManagerBase
{
	public Mode25Manager_PVP_CIVIL_WAR(Room room) : base(room)
	{
	}

	public override string GetModeMusic(bool nearZombie)
	{
		return "BGM_ONE_VS_ONE_2";
	}

	/// <summary>
	/// Terrain data IDs 1690 and 1691 count as the waiting room. On those terrains the default
	/// skill pair stays in use even after the room has started.
	/// </summary>
	private bool InGameWaitingRoom()
	{
		return scene.terrain.dataID == 1690 || scene.terrain.dataID == 1691;
	}

	public override bool ShowUnitName(MovableUnit unit, bool originValue)
	{
		return true;
	}

	public override ResourceSkill[] GetSkills()
	{
		// Both conditions must hold for role-based skills. Before the start, or on a waiting
		// terrain, the method falls through to the default pair.
		if (room.isStarted && InGameWaitingRoom() == false)
		{
			TPlayer myTPlayer = room.myTPlayer;
			return GetSkills(myTPlayer.game.team, myTPlayer.game.role);
		}
		return new ResourceSkill[]
		{
			ResourceManager.Get().getSkillByID(100),
			scene.oneshotSkill[1]
		};
	}

	/// <summary>
	/// Always returns two slots, and a null slot means that button has no skill. Team matters only
	/// for roles 12 and 13: team 0 gets 2022 or 2025, and any other team gets 2023 or 2026. Any
	/// role not listed here, such as 0 or 16, gets the same default pair used before the start.
	/// </summary>
	private ResourceSkill[] GetSkills(int team, int role)
	{
		if (role == 1)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2000),
				null
			};
		}
		if (role == 3)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2001),
				null
			};
		}
		if (role == 4)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2018),
				null
			};
		}
		if (role == 2)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2003),
				null
			};
		}
		if (role == 5)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2004),
				null
			};
		}
		if (role == 6)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2005),
				ResourceManager.Get().getSkillByID(2007)
			};
		}
		if (role == 7)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2008),
				null
			};
		}
		if (role == 8)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2010),
				ResourceManager.Get().getSkillByID(2009)
			};
		}
		if (role == 9)
		{
			return new ResourceSkill[]
			{
				null,
				ResourceManager.Get().getSkillByID(2015)
			};
		}
		if (role == 10)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2011),
				null
			};
		}
		if (role == 11)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2021),
				ResourceManager.Get().getSkillByID(2020)
			};
		}
		if (role == 12)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2024),
				ResourceManager.Get().getSkillByID(team == 0 ? 2022 : 2023)
			};
		}
		if (role == 13)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(team == 0 ? 2025 : 2026),
				null
			};
		}
		if (role == 14)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2029),
				null
			};
		}
		if (role == 15)
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(2027),
				null
			};
		}
		return new ResourceSkill[]
		{
			ResourceManager.Get().getSkillByID(100),
			scene.oneshotSkill[1]
		};
	}

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
		// Only the range is replaced, so the mask type, quad and enable values from the base class
		// are kept.
		range = 0.8f;
	}

	/// <summary>
	/// Units with different enemy tags can always hit each other. Same-tag hits are allowed only
	/// when the attacker's player is found and has role 2. If no player is found, the result is
	/// false.
	/// </summary>
	public override bool IsSkillAttackable(MovableUnit attacker, MovableUnit attacked)
	{
		if (attacked.unitInfo.enemyTag != attacker.unitInfo.enemyTag)
		{
			return true;
		}
		TPlayer tplayerByID = Scene_Game.Get().room.GetTPlayerByID(attacker.unitInfo.playerID);
		return tplayerByID != null && tplayerByID.game.role == 2;
	}
}
