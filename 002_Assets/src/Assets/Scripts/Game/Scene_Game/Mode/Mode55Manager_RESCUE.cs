/*
 * Runs the client side of a mode in which the local player's role decides what the screen shows.
 * State changes and player updates turn the controller and skill buttons on or off, clear the
 * camera target and show or hide the role select panel. Unit updates and Update gray the screen
 * and lock the controller while the player is dead or in shadow. The select panel is loaded from
 * Resources on the first ShowSelectPanel call and reused after that, and RefreshGUI and
 * GetMaskInfo branch on whether the player's enemy tag is ZOMBIE.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using sylefen;

public class Mode55Manager_RESCUE : ModeManagerBase {
	private Panel_RescueSelect _selectPanel;

	public static class EventType {
		public const int ROLE_LIST = 0;
		public const int SELECT_HUMAN = 1;
		public const int SELECT_ZOMBIE = 2;
	}

	public Mode55Manager_RESCUE(Room room) : base(room)
	{
	}

	/// <summary>
	/// Does not call the base version. The camera target is cleared in every state except 3. Before
	/// start, the mission panel appears unless BJModeLevel1 or observer mode is on, and the
	/// controller and skill buttons go off. State 3 turns them back on, and any other state hides
	/// the select panel.
	/// </summary>
	public override void HandleBeginState(int state)
	{
		if (state != 3)
			scene.followCamera.SetTarget(null);

		if (state == (int)Room.STATE_BEFORE_START) {
			if (!GameManager.Get().BJModeLevel1 && !scene.ObserverMode)
				Utility.SetActive(scene.missionPanel, true);
			if (_selectPanel != null)
				_selectPanel.ResetSpawnPosIdx();
			scene.SetController(false);
			scene.SetSkillBtn(false);
		} else if (state == 3) {
			scene.SetController(true);
			scene.SetSkillBtn(true);
		} else if (_selectPanel != null) {
			Utility.SetActive(_selectPanel, false);
		}
	}

	public override void HandleRoomPlayerUpdated(RoomPlayerUpdated p) {
		base.HandleRoomPlayerUpdated(p);
		scene.Refresh();
		scene.RefreshPlayerList(true);
		if (p.player == room.myTPlayer) {
			scene.followCamera.SetTarget(null);
			if (room.state == (int)Room.STATE_BEFORE_START) {
				scene.SetController(false);
				scene.SetSkillBtn(false);
			} else if (room.state == 3) {
				scene.SetController(true);
				scene.SetSkillBtn(true);
			}
			// Role 0 counts as zombie here: it shows the select panel, while any other role leaves
			// it hidden and shows the common panel instead.
			bool isZombie = (p.player.game.role == 0);
			if (_selectPanel != null)
				Utility.SetActive(_selectPanel, isZombie);
			if (!isZombie)
				Utility.SetActive(scene.commonPanel, true);
			// Grayscale is lifted only when the scene player's tag is ZOMBIE and the role is also
			// 0.
			if (scene.player.unitInfo.enemyTag == (int)ENEMY_TAG.ZOMBIE && isZombie) {
				scene.SetGrayscale(false);
			}
		}
	}

	public override void Update(float dt) {
		base.Update(dt);

		// Checked every frame, so the controller stays off while the player is dead or in shadow.
		// It comes back only through the state 3 branches above.
		if (scene.player.Contains(UnitState.DEAD) ||
			scene.player.Contains(UnitState.SHADOW))
			{
				scene.SetController(false);
			}
	}

	public override void HandleUnitUpdated(UnitUpdated p)
	{
		base.HandleUnitUpdated(p);

		// Only the local player's own unit in state 3 drives grayscale, which is on exactly while
		// DEAD or SHADOW is set.
		if (p.unit.id == scene.player.unitInfo.id && room.state == 3) {
			scene.SetGrayscale(scene.player.Contains(UnitState.SHADOW) ||
				scene.player.Contains(UnitState.DEAD));
		}
	}

	public override void RefreshGUI() {
		if(scene.player!=null)
		{
			if (scene.player.unitInfo.enemyTag == (int)ENEMY_TAG.ZOMBIE) {
				scene.missionPanel.SetMission(LocalizerUtility.L("Mode55_ZombieMission"));
				if (scene.panelSmell == null)
					scene.panelSmell = GameObject.Instantiate(scene.panelSmellPrefab, scene.inGamePanel.transform);
				Utility.SetActive(scene.panelSmell, true);
			}
			else
			{
				scene.missionPanel.SetMission(LocalizerUtility.L("Mode55_HumanMission"));
				if (scene.panelSmell != null)
				GameObject.Destroy(scene.panelSmell.gameObject);
			}
		}

		// Once the select panel exists, the common panel is shown exactly when the select panel is
		// hidden.
		if (_selectPanel != null) {
			Utility.SetActive(scene.commonPanel, !Utility.IsActive(_selectPanel));
		}
	}

	public override void GetMaskInfo (ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo (ref range, ref maskType, ref showQuad, ref enableMask);
		showQuad = false;
		// The range is -1 for zombie players and 0.8 for everyone else; showQuad is forced off.
		range = scene.player.unitInfo.enemyTag == (int)Constants.ENEMY_TAG.ZOMBIE ? -1.0f : 0.8f;
	}

	public override bool ShowUnitName (MovableUnit unit, bool originValue)
	{
		// Units whose playerID is -1 never show a name, whatever the caller passed.
		return originValue && unit.unitInfo.playerID != -1;
	}

	public void ShowSelectPanel(List<int> roles) {
		// Created once, placed under the canvas at unit scale with zero anchored position and zero
		// size delta.
		if (_selectPanel == null) {
			var panelRescueSelect = Resources.Load<Panel_RescueSelect>("Panel_RescueSelect");
			_selectPanel = GameObject.Instantiate(panelRescueSelect);
			var rt = _selectPanel.GetComponent<RectTransform>();
			rt.SetParent(scene.canvas.transform);
			rt.localScale = Vector3.one;
			rt.anchoredPosition = Vector2.zero;
			rt.sizeDelta = Vector2.zero;
		}
		Utility.SetActive(_selectPanel, true);
		// Initialize runs on every call, so a second call refills the panel with the new role
		// list.
		_selectPanel.Initialize(roles);
	}

	public void SetSelected(int role) {
		// Needs an earlier ShowSelectPanel call, since _selectPanel is used here without a null
		// check.
		_selectPanel.SetSelected(role);
	}

	public override string GetModeMusic (bool nearZombie)
	{
		// No stage music plays while near a zombie.
		return nearZombie ? null : "BGM_EXTRA1_STAGE";
	}
}
