/*
 * Escape mode. It loads an escape panel, shows it when state 3 begins and hides it at state 5.
 * Tag-1 players get smell targets, and each target expires on its own timer. SetSecretMark stores
 * whether the player holds the key, and it drives the exit tile animation, the secret place mark
 * and the music. HandleMakeItemTile keeps the exit tile so that tiles created later open or close
 * to match the key state.
 */
using System;
using sylefen;
using UnityEngine;

public class Mode37Manager_ESCAPE : ModeManagerBase
{
	public const int EXIT_FLAG = 2;

	public const int KEY_FLAG = 3;

	public const int SECRET_MARK_ID = 2;

	/// <summary>
	/// Matches the item tile data ID that HandleMakeItemTile treats as the exit.
	/// </summary>
	public const int EXIT_TILE = 6411;

	private ItemTileUnit _exitItemTile;

	public Mode37Manager_ESCAPE(Room room) : base(room)
	{
		
	}

	public bool playerHasKey { get; private set; }

	public override void Start()
	{
		base.Start();
		// Loaded only once. HandleBeginState assumes the panel already exists when it calls Show.
		if (scene.escapePanel == null)
		{
			scene.escapePanel = scene.LoadNGUIPrefab<Panel_Escape>("EscapeUI", default(Vector3));
		}
	}

	public override void HandleBeginState(int state)
	{
		base.HandleBeginState(state);
		if (state == 3)
		{
			// At state 3 the skill buttons are refreshed and smell targets left over from an
			// earlier round are cleared.
			Scene_Game.Get().RefreshSkillButtons();
			if (Scene_Game.Get().panelTargetSmell != null)
			{
				Scene_Game.Get().panelTargetSmell.ClearTarget();
			}
			Scene_Game.Get().escapePanel.Show(true);
		}
		else if (state == 5)
		{
			Scene_Game.Get().escapePanel.Show(false);
		}
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		if (!Scene_Game.Get().ObserverMode && Scene_Game.Get().player != null && Scene_Game.Get().player.Contains(UnitState.SHADOW, true))
		{
			Scene_Game.Get().SetGrayscale(true);
		}
		if (Scene_Game.Get().player == null)
		{
			// Hides the circle mask whenever there is no player unit, for example while observing.
			Utility.SetActive(Scene_Game.Get().circleMask, false);
		}
	}

	public override void RefreshGUI()
	{
		Scene_Game.Get().warningPanel.SetWarnDistance(0f, 0f, 96f);
		if (Scene_Game.Get()._observeAtDead)
		{
			Utility.SetActive(Scene_Game.Get().chattingManager, false);
			Scene_Game.Get().macroPanel.SetActive(false);
		}
	}

	/// <summary>
	/// Only players with enemy tag 1 get targets. Each call adds its own timer keyed by the target
	/// ID, so several targets can expire separately through TimerEnd.
	/// </summary>
	public void AddSmellTarget(long targetID, float time)
	{
		if (Scene_Game.Get().player.unitInfo.enemyTag == 1)
		{
			if (Scene_Game.Get().panelTargetSmell == null)
			{
				Scene_Game.Get().panelTargetSmell = UnityEngine.Object.Instantiate<Panel_Smell>(Scene_Game.Get().panelTargetSmellPrefab, Scene_Game.Get().inGamePanel.transform);
			}
			Utility.SetActive(Scene_Game.Get().panelTargetSmell, true);
			Scene_Game.Get().panelTargetSmell.AddTarget(targetID);
			this.timers.Add(new ModeManagerBase.Timer(time, targetID, new ModeManagerBase.TimerCallBackFunc(this.TimerEnd)));
		}
	}

	private void TimerEnd(ModeManagerBase.Timer timer)
	{
		Scene_Game.Get().panelTargetSmell.RemoveTarget(timer.targetID);
		// The panel is hidden only after the last target has been removed.
		if (Scene_Game.Get().panelTargetSmell != null && Scene_Game.Get().panelTargetSmell.TargetCounts() < 1)
		{
			Utility.SetActive(Scene_Game.Get().panelTargetSmell, false);
		}
	}

	public override void HandleUnitUpdated(UnitUpdated p)
	{
		Scene_Game.Get().RefreshPlayerList(false);
	}

	public void SetSecretMark(bool set)
	{
		this.playerHasKey = set;
		Terrain2D terrain = Scene_Game.Get().terrain;
		// The animation is set only if the stored exit tile is still spawned in the terrain's item
		// tile pool, since a tile that has gone back to the pool should not be animated.
		if (this._exitItemTile != null && this._exitItemTile.animPrefab != null && terrain.itemTilePool.IsSpawned(this._exitItemTile.transform))
		{
			this._exitItemTile.animPrefab.SetBool("isOpen", set);
		}
		if (set)
		{
			Scene_Game.Get().terrain.ShowSecretPlaceMark(2);
		}
		else
		{
			Scene_Game.Get().terrain.HideSecretPlaceMark(2);
		}
	}

	public override void HandleMakeItemTile(ItemTileUnit itemTile)
	{
		if (itemTile.itemTile.data.id == 6411)
		{
			// Keeps the newest exit tile and applies the current key state to it, so an exit that
			// appears after the key was picked up is shown open.
			this._exitItemTile = itemTile;
			if (itemTile.animPrefab != null)
			{
				itemTile.animPrefab.SetBool("isOpen", this.playerHasKey);
			}
		}
	}

	public override string GetModeMusic(bool nearZombie)
	{
		// The key overrides everything else. Otherwise the chase track plays when near a zombie,
		// and the default track plays in all other cases.
		if (this.playerHasKey)
		{
			return "BGM_EP3_STAGE1";
		}
		if (nearZombie)
		{
			return "BGM_AOONI";
		}
		return "BGM_ESCAPE_HUMAN";
	}

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
		range = 0.33f;
		// Every player gets range 0.33. Non-human tags also get the fan-shaped view instead of the
		// base mask type.
		if (!Constants.EnemyTag.IsHuman(scene.player.unitInfo.enemyTag))
		{
			maskType = CircleMask.Type.FAN_SHAPED_VIEW;
		}
	}
}
