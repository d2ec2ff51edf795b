/*
 * Drives the client side of a room mode: it fires custom event packets, switches score, mission
 * and boss panels and the camera target on state changes, and tints role-selection units by how
 * many players chose each role. The tint runs from Start (through a coroutine that waits for the
 * local player), from unit updates and from room state changes, but it only acts while the room
 * state is 0 or 8. Skill slots depend on the local player's role once the room has started, and
 * fall back to skill 100 otherwise. The score field is reset on begin states 3 and 6, and it is
 * shown on defense2Score only in modes 57 and 58.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using sylefen;
using UnityEngine;

public class Mode41Manager_HALLOWEEN_RAID : ModeManagerBase
{
	private const string NOT_SELECTED = "down_idle";

	private const string SELECTED = "selected";

	private const string DUPLICATED = "over";

	public int score; // default 0

	public Mode41Manager_HALLOWEEN_RAID(Room room)
		: base(room)
	{
	}

	public override void Start()
	{
		ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
		{
			type = 70
		});
		base.StartCoroutine(this.UpdateRoleInfoAtStart());
	}

	/// <summary>
	/// If scene.player is null the loop ends at once, so the tint still runs after the three extra
	/// end-of-frame waits.
	/// </summary>
	private IEnumerator UpdateRoleInfoAtStart()
	{
		while (this.scene.player != null && !this.scene.player.isStartCalled)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		this.UpdateRoleInfo();
		yield break;
	}

	public override void HandleUnitUpdated(UnitUpdated p)
	{
		this.UpdateRoleInfo();
	}

	public override void HandleRoomStateChanged(TRoom p)
	{
        this.UpdateRoleInfo();
        if (this.room.mode == 57 || this.room.mode == 58)
        {
            this.scene.defense2Score.SetScore(room.isStarted, score);
        }

    }

	public override void RefreshGUI()
	{
		// In mode 41 the score panel is hidden. The mission panel follows isStarted and shows the
		// description of the map whose id matches the terrain's dataID.
		if (this.scene != null &&  this.room.mode == 41)
		{
			Utility.SetActive(this.scene.defense2Score, false);
		}
		Utility.SetActive(this.scene.missionPanel, this.room.isStarted);
		ResourceMap mapByID = ResourceManager.Get().getMapByID(this.scene.terrain.dataID);
		if (mapByID != null)
		{
			this.scene.missionPanel.SetMission(mapByID.desc, true);
		}
	}

	public override void HandleBeginState(int state)
	{
		base.HandleBeginState(state);
		// This tests the room's current state, not the state argument. So any begin state that
		// arrives while room.state is nonzero hides the halloween boss panel instead of firing the
		// event.
		if (this.room.state == 0)
		{
			ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
			{
				type = 70
			});
		}
		else if (this.scene.halloweenBossPanel != null)
		{
			Utility.SetActive(this.scene.halloweenBossPanel, false);
		}

		if (state == 5)
		{
			this.scene.EndBackground();
			MyPlayerUnit player = this.scene.player;
			this.scene.followCamera.SetTarget(player.gameObject);
		}
		else if (state == 0)
		{
			AudioController.StopMusic();
			AudioController.StopAll();
			this.scene.followCamera.SetTarget(null);
		}
		else if (state == 3)
		{
			score = 0;
			if (this.scene.ObserverMode)
			{
				this.scene.OnClickNextObserve();
			}
			this.scene.StartDefense2BossIntro();
			if (this.room.mode == 57 || this.room.mode == 58)
			{
				this.scene.defense2Score.SetScore(true, this.score);
			}
			else
			{
				Utility.SetActive(this.scene.defense2Score, false);
			}
		}
		else if (state == 4)
		{
			Utility.SetActive(this.scene.BossHP, false);
			Utility.SetActive(this.scene.BossHPPair[0], false);
			Utility.SetActive(this.scene.BossHPPair[1], false);
			this.scene.RefreshMedicPanel();
			this.scene.threeHeadZombieObject.transform.DOPause();
			this.scene.threeHeadZombieObject.SetActive(false);
		}
		else if (state == 6)
		{
			// While credits play, state 6 returns early and skips the score reset and all the
			// cleanup below.
			if (this.scene.duringCredits)
			{
				return;
			}
			score = 0;
			this.scene.DF2EP2DirectingClear();
            this.scene.DF2EP3DirectingClear();
            this.scene.DestroyWarning();
			if (this.scene.roundResultPanel != null)
			{
				this.scene.roundResultPanel.Hide();
			}
			Resources.UnloadUnusedAssets();
			this.scene.EndBackground();
			this.scene.followCamera.SetTarget(null);
		}
	}

    public override bool NearZombie(MovableUnit unit)
    {
        return false;
    }

	private void UpdateRoleInfo()
	{
		if (this.room.state != 0 && this.room.state != 8)
		{
			return;
		}

		if(this.room == null || this.room.troom == null)
		{
			return;
		}

		// Holds one counter per role index 0 to 10, and out-of-range roles are counted as role 0.
		// For example, roles {2, 2, 5, -1} give array[2]=2, array[5]=1 and array[0]=1.
		int[] array = new int[11];
		List<TPlayer> playerList = this.room.playerList;
		for (int i = 0; i < playerList.Count; i++)
		{
			TPlayer tplayer = playerList[i];
			int num = tplayer.game.role;
			if (num < 0 || num >= 11)
			{
				num = 0;
			}
			array[num]++;
		}

		if(this.scene == null)
		{
			return;
		}
		
		List<MovableUnit> units = this.scene.units;
		for (int i = 0; i < units.Count; i++)
		{
			MovableUnit movableUnit = units[i];
			if (!(movableUnit == null))
			{
				if (movableUnit.unitInfo.type == global::Unit.Type.PLAYER && Constants.HR_Role_Select_DataID.IsHRRoleUnit(movableUnit.resourceUnit))
				{
					int num2 = Constants.HR_Role_Select_DataID.UnitIDToRole(movableUnit.resourceUnit);
					int num3 = array[num2];
					// The tint depends on the count for the unit's role. A count of 0 gives
					// (0,0,0), a count of 1 gives -0.6 on every channel, and 2 or more gives -0.4
					// on the first channel and -0.8 on the other two. In the example above, a
					// role-2 unit gets (-0.4,-0.8,-0.8) and a role-5 unit gets -0.6 on all
					// channels.
					if (num3 <= 0)
					{
						movableUnit.sprite.fxRGB.SetRGB(true, 0f, 0f, 0f);
					}
					else if (num3 == 1)
					{
						movableUnit.sprite.fxRGB.SetRGB(true, -0.6f, -0.6f, -0.6f);
					}
					else if (num3 >= 2)
					{
						movableUnit.sprite.fxRGB.SetRGB(true, -0.4f, -0.8f, -0.8f);
					}
				}
			}
		}
	}

	public override ResourceSkill[] GetSkills()
	{
		// Before the start only skill 100 is offered. After the start, riding a vehicle that has
		// partners gives two empty slots, and otherwise the role decides the skill.
		if (this.room.isStarted)
		{
			if (this.scene.player != null && this.scene.player.vehicle != null &&
				this.scene.player.vehicle.partners.Count > 0)
			{
				return new ResourceSkill[2];
			}
			return this.GetSkills(this.room.myTPlayer.game.role);
		}
		else
		{
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(100),
				null
			};
		}
	}

	/// <summary>
	/// Roles 1 to 5 map to skills 1101 to 1105, roles 6 to 10 map to 1164 to 1168, and any other
	/// role gets 100. The second slot is always null.
	/// </summary>
	private ResourceSkill[] GetSkills(int role)
	{
		switch (role)
		{
		case 1:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1101),
				null
			};
		case 2:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1102),
				null
			};
		case 3:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1103),
				null
			};
		case 4:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1104),
				null
			};
		case 5:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1105),
				null
			};
		case 6:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1164),
				null
			};
		case 7:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1165),
				null
			};
		case 8:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1166),
				null
			};
		case 9:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1167),
				null
			};
		case 10:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(1168),
				null
			};
		default:
			return new ResourceSkill[]
			{
				ResourceManager.Get().getSkillByID(100),
				null
			};
		}
	}

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
		// Range and mask type keep the base values, while the mask and quad are always turned off
		// for this mode.
		enableMask = false;
		showQuad = false;
	}

	public override bool EnableSkipBtn()
	{
		// The skip button is available only while an effect is running, and never for observers.
		return this.scene.isDuringEffect && !this.scene.ObserverMode;
	}

	public override void OnClickSkipBtn()
	{
		base.OnClickSkipBtn();
		// After the base handling, event 69 is sent and the skip-credit button is hidden, so one
		// click cannot be repeated.
		ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
		{
			type = 69
		});
		this.scene.skipCreditBtn.SetActive(false);
	}
}
