/*
 * Holds the default behavior shared by the game mode managers, which override only the hooks they
 * need. Most defaults do nothing. Attack, shoot and item tile action checks default to true, while
 * touch, skip button, fixed view and in-game exit default to false. The base keeps the room,
 * reaches the scene through Scene_Game.Get, and keeps a list of countdown timers that Update
 * advances and fires, and entering state 4 clears that list. GetSkills picks the player's two
 * skill slots from the room mode, vehicle, buffs and enemy tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using sylefen;

public class ModeManagerBase {
	protected Room room;
	/// <summary>
	/// These are shared static arrays. GetAvailableMove returns the instance itself, not a copy, so
	/// a change to it would reach every mode.
	/// </summary>
	protected static Vector2[] DIRECTION_ALL = new Vector2[] {Vector2.up, Vector2.down, Vector2.left, Vector2.right};
	protected static Vector2[] DIRECTION_LEFT_RIGHT = new Vector2[] {Vector2.left, Vector2.right};
	protected static Vector2[] DIRECTION_UP_DOWN = new Vector2[] {Vector2.up, Vector2.down};
	protected List<Timer> timers;

	public ModeManagerBase(Room room)
	{
		this.room = room;
		this.timers = new List<Timer>();
		this.fixedDeltaTime = 0.01f;
	}

	public float fixedDeltaTime {
		get;
		protected set;
	}
	protected Scene_Game scene
	{
		// Looked up through Scene_Game.Get on each access rather than stored.
		get { return Scene_Game.Get(); }
	}

	/// <summary>
	/// Warning distances, largest first, passed to the warning panel by RefreshGUI; subclasses can
	/// assign other values before that call.
	/// </summary>
	protected float WARN_LV1_DISTANCE = 650;
	protected float WARN_LV2_DISTANCE = 400;
	protected float WARN_LV3_DISTANCE = 200;

	public virtual void Start() {}
	public virtual void HandleBeginState(int state)
	{
		if (Constants.DEVELOPMENT_MODE)
		{
			scene.followCamera.GetCamera.orthographicSize = GetDefaultCameraSize();
		}
		// Entering state 4 drops all pending timers without running their callbacks.
		if (state == 4) {
			this.timers.Clear();
		}
	}

	/// <summary>
	/// Each timer counts down by dt and fires once its time goes below zero. For example, a time of
	/// 0.5 with dt 0.3 fires on the second tick at -0.1, and a time of exactly 0 waits one more
	/// tick. Fired timers are removed after the loop, so a callback that sets the time back to zero
	/// or above keeps its timer alive.
	/// </summary>
	private void handleTimer(float dt) {
		for (int i = 0; i < timers.Count; ++i) {
			timers[i].time -= dt;
			if (timers[i].time < 0)
				timers[i].callBack(timers[i]);
		}
		timers.RemoveAll((Timer elem) => { return elem.time < 0; });
	}

	public virtual void Update(float dt) {
		handleTimer(dt);
	}

    public virtual void RefreshGUI() {
		scene.warningPanel.SetWarnDistance(WARN_LV1_DISTANCE, WARN_LV2_DISTANCE, WARN_LV3_DISTANCE);
	}

	public virtual void HandleSkillReady(ResourceSkill skill) { }
	public virtual void HandleItemTileTouched(ItemTile itemTile) { }
	public virtual void HandleUnitTouched(MovableUnit unit) { }
	public virtual void HandleUnitJoin(MovableUnit unit) {}
	public virtual void HandleUnitLeft(MovableUnit unit) {}
	public virtual void HandleMapObjectTouched(MapData.MapObject mapObject, ResourceSkill skill=null) { }
	public virtual bool HandleUnitAttacked(MovableUnit attacker, MovableUnit attacked, int skillId) { return true; }
	public virtual void HandleClickUI(int uiType) { }
	public virtual bool HandleShootSkill(int skillID, long targetPlayerId, Vector3 pos, Vector3 dir, bool shootSpecial) { return true; }
	public virtual bool HandleRequestItemTileAction(ItemTile itemTile) { return true; }
	public virtual void HandleFieldChanged(TField field) {}

	public virtual void HandleDialogAction(ResourceDialog dialog, int selection = -1) {}

	public virtual void HandleUnitUpdated(UnitUpdated p) {}
	public virtual void HandleRoomPlayerUpdated(RoomPlayerUpdated p) { }
	public virtual void HandleRoomStateChanged(TRoom p) {}

	public virtual void HandleClientGameEvent(Constants.ClientGameEvent eventID, string[] paramList) {}

	public virtual void HandleMakeItemTile(ItemTileUnit itemTile) {}

	public virtual bool IsTouchable(MovableUnit attacker, MovableUnit attacked) { return false; } // default not touchable
	public virtual bool IsSkillAttackable(MovableUnit attacker, MovableUnit attacked) {
		// Units sharing an enemy tag never hit each other by default.
		return attacker.unitInfo.enemyTag != attacked.unitInfo.enemyTag;
	}

	public virtual Vector2[] GetAvailableMove() {
		return DIRECTION_ALL;
	}

	public virtual float GetDefaultCameraSize() {
		return 200f;
	}

	public virtual bool NearZombie(MovableUnit unit) {
		// True only for a ZOMBIE-tagged unit whose SHADOW bit is clear and which does not ignore
		// warnings.
		return unit.unitInfo.enemyTag == (int)ENEMY_TAG.ZOMBIE && (unit.unitInfo.state & (int)UnitState.SHADOW) == 0 && !unit.IgnoreWarning;
	}

	public virtual string GetModeMusic(bool nearZombie) {
		return null;
	}

	public virtual void PlayBGMNotStarted() {
	}

	public virtual bool ShowUnitName (MovableUnit unit, bool originValue) {
		return originValue;
	}

	public virtual bool ShowTransParentSprite() {
		return true;
	}

	public virtual ResourceSkill[] GetSkills() {
		var myPlayer = scene.player;
		// In plaza modes, a vehicle gives two empty slots. The vehicle-replacement buff gives
		// skills 900 and 851; otherwise the player gets skill 100, plus 850 only if item 1102 is
		// valid.
		if (Constants.Mode.IsPlazaContentsMode(room.mode)) {
			if (myPlayer.vehicle != null)
				return new ResourceSkill[2];
			else if (myPlayer.HasBuff(Constants.BuffType.SKILL_REPLACE_VEHICLE))
				return new ResourceSkill[] { ResourceManager.Get().getSkillByID(900), ResourceManager.Get().getSkillByID(851) };
			else
				return new ResourceSkill[]{ResourceManager.Get().getSkillByID(100), GameManager.Get().myPlayer.hasValidItem (1102) ? ResourceManager.Get().getSkillByID(850) : null};
		} else {
			// Humans get 100 plus either 201 in box skill modes or the scene's second one-shot
			// skill. Others get 900 when the mode allows a zombie dash, else the first one-shot
			// skill, plus the second one-shot skill. Every branch returns two slots, any of which
			// may be null.
			if (Constants.EnemyTag.IsHuman(myPlayer.unitInfo.enemyTag)) {
				if (Constants.Mode.IsBoxSkillMode(room.mode))
					return new ResourceSkill[]{ResourceManager.Get().getSkillByID(100), ResourceManager.Get().getSkillByID(201)};
				else
					return new ResourceSkill[]{ResourceManager.Get().getSkillByID(100), scene.oneshotSkill[1]};
			} else {
				var zombieDashSkill = Constants.Mode.IsCanZombieDash(room.mode) ? ResourceManager.Get().getSkillByID(900) : scene.oneshotSkill[0];
				return new ResourceSkill[]{zombieDashSkill, scene.oneshotSkill[1]};
			}
		}
	}

	public virtual void OnClickSkipBtn() {
		if (scene.playingAnimation == null)
			return;
	}

	public virtual bool EnableSkipBtn() {
		return false;
	}

	public virtual void HandleShowAnimation(ResourceAnimation animation) {}

	public virtual void HandleMapLevel (int level) {}

	public virtual void GetMaskInfo (ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask) {}

	public virtual bool IsFixedView() { return false; }

	public virtual bool OnClickIngameExit() { return false; }

	public virtual bool ItemtilePutable() {
		// Only the custom demo mode allows placing item tiles by default.
		return room.mode == Constants.MODE_CUSTOM_DEMO;
	}

	/// <summary>
	/// The manager is a plain class, not a MonoBehaviour, so coroutines run through Utility.
	/// </summary>
	protected Coroutine StartCoroutine(IEnumerator routine) {
		return Utility.StartCoroutine(routine);
	}
	protected void StopCoroutine(Coroutine routine) {
		Utility.StopCoroutine(routine);
	}

	protected delegate void TimerCallBackFunc(Timer timer);
	/// <summary>
	/// A countdown entry for handleTimer; targetID is carried along for the callback to read.
	/// </summary>
	protected class Timer {
		public float time;
		public long targetID;
		public TimerCallBackFunc callBack;
		public Timer (float time, long targetID, TimerCallBackFunc callback) {
			this.time = time;
			this.targetID = targetID;
			this.callBack = callback;
		}
	}
}
