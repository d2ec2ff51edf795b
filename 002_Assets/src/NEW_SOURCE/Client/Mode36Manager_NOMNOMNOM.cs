/*
 * Prey-and-predator mode. The prey and predator IDs come in through SetPreyPredator and are reset
 * to -1 when state 0 begins. They then drive the mission text, which units skills can hit, and
 * which unit can be touched. A countdown set by UseSmellItem and reduced in Update decides when
 * the target smell panel hides. Players with enemy tag 1 get the smell and speed panels, and the
 * grayscale effect while in shadow.
 */
using System;
using UnityEngine;

public class Mode36Manager_NOMNOMNOM : ModeManagerBase
{
	private int _preyId;

	private int _predatorId;

	/// <summary>
	/// Counts down by dt each update. Once it drops below zero, the target smell panel is hidden.
	/// </summary>
	private float _smellItemTime;

	public Mode36Manager_NOMNOMNOM(Room room) : base(room)
	{
		
	}

	public int preyId
	{
		get
		{
			return this._preyId;
		}
	}

	public int predatorId
	{
		get
		{
			return this._predatorId;
		}
	}

	public void SetPreyPredator(int preyId, int predatorId)
	{
		this._preyId = preyId;
		this._predatorId = predatorId;
		MovableUnit unitByPlayerID = scene.GetUnitByPlayerID((long)this._preyId);
		if (unitByPlayerID != null)
		{
			// The mission text is set only if the prey's unit is on the scene, but the sound plays
			// either way.
			scene.missionPanel.SetMission(string.Format(LocalizerUtility.Localized("TryCatchPlayer"), unitByPlayerID.name), false);
		}
		AudioController.Play("SE_OCCUPATION2");
	}

	public override void RefreshGUI()
	{
		if (scene.player != null)
		{
			if (scene.player.unitInfo.enemyTag == 1)
			{
				scene.missionPanel.SetMission(LocalizerUtility.Localized("DisturbHuman"), false);
				if (scene.panelSmell == null)
				{
					// Created on first use. For other tags it is destroyed, so it is rebuilt the
					// next time a tag-1 player refreshes.
					scene.panelSmell = UnityEngine.Object.Instantiate<Panel_Smell>(scene.panelSmellPrefab, scene.inGamePanel.transform);
				}
				Utility.SetActive(scene.panelSmell, true);
				scene.NNNSpeedPanel.SetActive(true);
			}
			else
			{
				if (scene.panelSmell != null)
				{
					UnityEngine.Object.Destroy(scene.panelSmell.gameObject);
				}
				scene.NNNSpeedPanel.SetActive(false);
			}
		}
	}

	public override void HandleBeginState(int state)
	{
		if (state != 0)
		{
			if (state == 3)
			{
				if (!GameManager.Get().BJModeLevel1 && !scene.ObserverMode)
				{
					Utility.SetActive(scene.missionPanel, true);
				}
				// Starting the timer below zero makes the first update hide any leftover target
				// panel.
				this._smellItemTime = -1f;
			}
		}
		else
		{
			// Both IDs become -1, so no real player counts as prey or predator until
			// SetPreyPredator runs again.
			this._preyId = (this._predatorId = -1);
		}
	}

	public override void Update(float dt)
	{
		if (scene.player != null && scene.player.unitInfo.enemyTag == 1 && scene.player.Contains(UnitState.SHADOW, true))
		{
			scene.SetGrayscale(true);
		}
		this._smellItemTime -= dt;
		if ((this._smellItemTime < 0f || !room.isStarted) && scene.panelTargetSmell != null)
		{
			Utility.SetActive(scene.panelTargetSmell, false);
		}
	}

	public void UseSmellItem(long targetId, float time)
	{
		this._smellItemTime = time;
		// When prey and predator are the same ID, the given time is overridden with 300 seconds.
		if (this._preyId == this._predatorId)
		{
			this._smellItemTime = 300f;
		}
		if (scene.panelTargetSmell == null)
		{
			scene.panelTargetSmell = UnityEngine.Object.Instantiate<Panel_Smell>(scene.panelTargetSmellPrefab, scene.inGamePanel.transform);
		}
		// The panel holds exactly one target: the previous one is cleared before the new one is
		// added.
		scene.panelTargetSmell.ClearTarget();
		scene.panelTargetSmell.AddTarget(targetId);
		Utility.SetActive(scene.panelTargetSmell, true);
	}

	public override bool NearZombie(MovableUnit unit)
	{
		// Units whose player ID is -1 never count as near, even when the base check says yes.
		return base.NearZombie(unit) && unit.unitInfo.playerID != -1L;
	}

	public override string GetModeMusic(bool nearZombie)
	{
		return "BGM_NNN";
	}

	public override bool ShowUnitName(MovableUnit unit, bool originValue)
	{
		return unit.isMe || !unit.isTransparent;
	}

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
		if (Constants.EnemyTag.IsHuman(scene.player.unitInfo.enemyTag))
		{
			range = 0.8f;
		}
	}

	public override bool IsSkillAttackable(MovableUnit attacker, MovableUnit attacked)
	{
		// Nothing is hittable before the room starts. After that, tag-1 units are always hittable,
		// and others only if they are the prey or the predator.
		if (!scene.room.isStarted)
		{
			return false;
		}
		if (attacked.unitInfo.enemyTag == 1)
		{
			return true;
		}
		long playerID = attacked.unitInfo.playerID;
		return playerID == (long)this.preyId || playerID == (long)this.predatorId;
	}

	public override bool IsTouchable(MovableUnit attacker, MovableUnit attacked)
	{
		// Only the stunned prey can be touched, and only while it lacks buff 15. The attacker is
		// not checked.
		return this.preyId == attacked.unitInfo.playerID && attacked.Contains(UnitState.CA_STUN, true) && !attacked.HasBuff(15);
	}
}
