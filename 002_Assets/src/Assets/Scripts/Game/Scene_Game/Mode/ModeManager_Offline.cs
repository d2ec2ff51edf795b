/*
 * Runs modes without a server by doing on the client what server messages would otherwise do. It
 * builds the player's unit, loads the map and places the player at the start, spawns NPC units
 * with ids from a local counter, and sets the quick skills directly. Attacks are resolved here,
 * with damage, death and stun written into unit info and pushed back to the units. Map objects
 * named with a dialog prefix open client dialogs, the skip button returns to the lobby, and the
 * fog mask is off.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using sylefen;

public class ModeManager_Offline : ModeManagerBase {
	/// <summary>
	/// Pre-incremented before use, so the first unit gets id 1.
	/// </summary>
	private int UNIT_ID_GEN = 0; // 0만 아니면됨.

	protected const string DIALOG_OBJECT_PREF = "DIALOG_";
	protected const string DIALOG_OBJECT_ONCE_PREF = "DIALOG_ONCE_";
	protected List<MapData.MapObject> _shownDialogList = new List<MapData.MapObject>();
	protected bool _setWarning;

	public ModeManager_Offline(Room room) : base(room)
	{
	}

	public override void Update (float dt)
	{
		base.Update (dt);
		// Subclasses set _setWarning, and it is sent every frame with a fixed value of 10.
		scene.warningPanel.SetWarn(_setWarning, 10);
	}

	// attacker can be null. ex) Suicide trap of poison
	public override bool HandleUnitAttacked(MovableUnit attacker, MovableUnit attacked, int skillId)
	{
		if (!base.HandleUnitAttacked(attacker, attacked, skillId))
			return false;

		// An unknown skill id rejects the attack before any state changes.
		ResourceSkill skill = ResourceManager.Get().getSkillByID(skillId);
		if (skill == null) return false;

		// 이미 죽은 객체일 경우
		if (attacked == null || attacked.unitInfo.hp <= 0) return false;
		if (attacker != null && attacker.unitInfo.hp <= 0) return false;

		// 이미 무적상태일 때.
		if (attacked.Contains(UnitState.INVINCIBLE) ||
			attacked.Contains(UnitState.DISABLED) ||
			attacked.Contains(UnitState.SHADOW)
		)	return false;

		// 인간들 NPC 또는 좀비들 NPC는 공격하지 않는다.
		bool npcInvolved = (attacker != null && attacker.unitInfo.enemyTag == (int)ENEMY_TAG.NPC) ||
			attacked.unitInfo.enemyTag == (int)ENEMY_TAG.NPC;
		// When either side has the NPC tag, no damage or hit animation happens, but the death and
		// stun checks below still run.
		if (!npcInvolved) {
			// 같은 편이 아닌 경우에만. 인간도 인간을 아프게 함.
			if (attacked.isMe || attacker == null || attacked.unitInfo.enemyTag != attacker.unitInfo.enemyTag) {
				// Poison 일때, Suicider1, Suicider2 attacker==null
				if (skill.damage > 0) {
					// HP is clamped at zero: 30 hp taking 50 damage ends at 0, not -20.
					attacked.unitInfo.hp -= skill.damage;
					if (attacked.unitInfo.hp < 0) attacked.unitInfo.hp = 0;
				}
			}

			// shockwave animation refreshes,
			attacked.HandleUnitAttacked(skillId, 0, false, false);
		}

		// Reaching 0 hp sets the DEAD bit and pushes the updated info back into the unit.
		if (attacked.unitInfo.hp <= 0) {
			attacked.unitInfo.state |= (int)UnitState.DEAD;
			attacked.HandleTUnit(attacked.unitInfo, false);
		}

		if (skill.isStun) {
			var npc = attacked as NpcUnit;
			// Only client-driven NpcUnit instances take the stun.
			if (npc != null && npc.isClientAI)
				npc.MakeStun(skill.stunTime);
		}

		return true;
	}

	protected void CreateUnitAndMap(int myUnitID, int mapID, bool createNPC, bool createEnemy) {
		// The player starts with 100 hp and no position and is pushed once, so the unit exists
		// before the map loads. It then gets a facing of (0, 1) and the map's start position and
		// is pushed again with true.
		TUnit tunit = new TUnit();
		tunit.@base = new TUnitBase();
		tunit.@base.dataID = myUnitID;
		tunit.moveSpeed = ResourceManager.Get().getUnitByID(myUnitID).moveSpeed;	// 기본 아이디
		tunit.id = (long)++UNIT_ID_GEN;
		tunit.maxHP = tunit.hp = 100; // 내가 죽지 않게.
		Scene_Game.Get().CreateMPU();
		Scene_Game.Get().player.HandleTUnit(tunit);

		try {
			var terrain = Scene_Game.Get().terrain;
			terrain.Load(mapID, -1, createNPC, createEnemy);

			TField field = new TField();
			terrain.HandleTField(field);
		}
		catch(Exception e) {
			// A failed map load is logged and setup goes on, still placing the player.
			Utility.LogException(e);
		}
		tunit.direction.Add(0f);
		tunit.direction.Add(1f);
		var mapObj = Scene_Game.Get().terrain.mapData.GetStartPosition();
		// Without a start object, the position list stays empty.
		if (mapObj != null) {
			tunit.position.Add(mapObj.x);
			tunit.position.Add(mapObj.y);
		}
		Scene_Game.Get().player.HandleTUnit(tunit, true);
	}

	public MovableUnit CreateUnit(int id, int enemyTag, int posX, int posY) {
		var resUnit = ResourceManager.Get().getUnitByID(id);
		// Returns null when no unit resource matches the id.
		if (resUnit == null)
			return null;

		var tunit = new TUnit();
		tunit.@base = new TUnitBase();
		tunit.name = LocalizerUtility.Localized(resUnit.name);
		tunit.@base.dataID = id;
		tunit.id = (long)++UNIT_ID_GEN;
		tunit.enemyTag = enemyTag;
		tunit.moveSpeed = resUnit.moveSpeed;
		tunit.maxHP = tunit.hp = resUnit.hp;
		tunit.direction.Add(0f);
		tunit.direction.Add(1f);
		tunit.position.Add(posX);
		tunit.position.Add(posY);

		// NPC-tagged units become NPC_ENEMY; any other tag becomes NPC_FRIEND.
		return Scene_Game.Get().CreateUnit(enemyTag == (int)ENEMY_TAG.NPC ? UnitType.NPC_ENEMY : UnitType.NPC_FRIEND, tunit);
	}

	protected void EquipSkill(int skill0, int skill1 = -1) {
		if (Scene_Game.Get().player.unitInfo.settings == null)
			Scene_Game.Get().player.unitInfo.settings = new TUnitSettings();
		// The quick skill list is replaced by exactly two entries, with -1 as the second when none
		// is given, and the skill buttons are then redrawn.
		var skills = Scene_Game.Get().player.unitInfo.settings.quickSkillIDs;
		skills.Clear();
		skills.Add(skill0);
		skills.Add(skill1);
		Scene_Game.Get().RefreshSkillButtons();
	}

	public override void HandleMapObjectTouched (MapData.MapObject mapObject, ResourceSkill skill = null)
	{
		// The once prefix must be tested first, because every DIALOG_ONCE_ name also starts with
		// DIALOG_. DIALOG_ONCE_12 opens dialog 12 on the first touch only, while DIALOG_7 opens
		// dialog 7 on every touch. A suffix that is not an integer makes int.Parse throw.
		if (mapObject.name.StartsWith(DIALOG_OBJECT_ONCE_PREF)) {
			if (_shownDialogList.Contains(mapObject))
				return;
			_shownDialogList.Add(mapObject);
			int dialogId = int.Parse(mapObject.name.Substring(DIALOG_OBJECT_ONCE_PREF.Length));
			scene.npcDialog.ShowClientDialog(dialogId, true, null);
		} else if (mapObject.name.StartsWith(DIALOG_OBJECT_PREF)) {
			int dialogId = int.Parse(mapObject.name.Substring(DIALOG_OBJECT_PREF.Length));
			scene.npcDialog.ShowClientDialog(dialogId, true, null);
		}
	}

	protected void SetController(bool set) {
		scene.controller.SetActive(set);
	}

	protected void SetSkillButtons(bool set) {
		var skills = scene.skillButtons;
		for (int i = 0; i < skills.Length; ++i)
			Utility.SetActive(skills[i], set);
	}

	public override void OnClickSkipBtn ()
	{
		scene.terrain.ClearMapCache (true);
		AwesomeSceneManager.Get ().LoadLobby (false);
	}

	public override bool EnableSkipBtn ()
	{
		return true;
	}

	public override void GetMaskInfo (ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo (ref range, ref maskType, ref showQuad, ref enableMask);
		enableMask = false;
	}
}
