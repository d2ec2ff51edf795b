/*
 * Applies server packets to the game scene: it rebuilds the field, creates, moves, updates and
 * removes units, plays skills, buffs and effects, and drives popups and mode-specific panels.
 * HandlePacket compares the packet type against a long chain of cases and unwraps the typed
 * payload with Utility.GetExtensible. Many cases then find the affected unit with GetUnitByID.
 * State such as player, terrain, room.modeManager, the unit list, shotSkills and the observer flag
 * is read and written across cases. WELCOME_FIELD is the case that creates player and loads
 * terrain, which many later cases dereference. HandleUnitJoined replaces any unit that has the
 * same id, and KickVoteCounter closes an unanswered kick-vote alert after five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using sylefen;
using PathologicalGames;
using UnityEngine;

public partial class Scene_Game : Scene_Base
{
	/// <summary>
	/// Most branches that target a unit check the GetUnitByID result and do nothing when the unit
	/// is absent, so packets for units not on this client are dropped. UNIT_LEFT is different: it
	/// passes the lookup result to HandleUnitLeft whether or not a unit was found.
	/// </summary>
	private void HandlePacket(Packet p)
	{
		if (p.type == Packet.Type.WELCOME_FIELD)
		{
			WelcomeField extensible = Utility.GetExtensible<WelcomeField>(p);
			// On the first welcome the local player unit does not exist yet, so CreateMPU builds
			// it and it is seeded from the payload. Later welcomes reuse the same player and only
			// reset its valid-position record, transparency and last move time.
			if (player == null)
			{
				CreateMPU();
				player.HandleTUnit(extensible.me, applyPosition: true);
				player.gamePosition = new Vector2(extensible.me.position[0], extensible.me.position[1]);
				player.gameDirection = new Vector2(extensible.me.direction[0], extensible.me.direction[1]);
			}
			else
			{
				player.ClearValidPosition();
				player.SetTransparent(set: false, setLabels: false);
				player.lastMoveTime = 0f;
			}
			// Scene-wide state left from the previous field is undone before the new one loads:
			// grayscale, the camera fix, every remote unit, every pooled skill effect, and the
			// controller's clicking key, which is set to -1.
			SetGrayscale(set: false);
			followCamera.SetFix(set: false, Vector3.zero);
			ClearUnits();
			SpawnPool spawnPool = PoolManager.Pools["SkillEffect"];
			spawnPool.DespawnAll();
			GameManager.Get().controller.clickingKey = -1;
			// If loading or applying the field throws, the exception is logged and a localized
			// popup whose button leaves the room is shown. The handler then returns early, so the
			// player is not placed, units are not created and WELCOME_FIELD_DONE is never sent.
			try
			{
				terrain.Load(extensible.field.dataID, extensible.level);
				terrain.HandleTField(extensible.field);
			}
			catch (Exception ex)
			{
				Utility.LogException(ex);
				Popup_OneBtn.Show(LocalizerUtility.Localized("NoAssetBundles"), delegate
				{
					OnClickLeaveRoom();
				});
				return;
			}
			forcePlayMusic = null;
			room.modeManager.HandleMapLevel(extensible.level);
			mapNameLabel.text = LocalizerUtility.Localized(extensible.field.name);
			// In mode 18 the plaza label also receives the localized field name.
			if (GameManager.Get().room.mode == 18)
			{
				plazaMapNameLabel.text = LocalizerUtility.Localized(extensible.field.name);
			}
			// This runs on every welcome, after the terrain has loaded. On the first welcome the
			// player was already seeded once before the units were cleared.
			player.HandleTUnit(extensible.me, applyPosition: true);
			player.gamePosition = Utility.ToVector2(extensible.me.position);
			player.gameDirection = Utility.ToVector2(extensible.me.direction);
			if (player.pet != null)
			{
				// The pet is placed 32 game units behind the player, against its facing. Example:
				// a player at (100, 200) facing (1, 0) puts the pet at (68, 200).
				player.pet.gamePosition = (Vector2)player.gamePosition - player.gameDirection * 32f;
				player.pet.gameDirection = player.gameDirection;
			}
			// The local player's entry is skipped because that unit already exists; only the other
			// units are created.
			for (int i = 0; i < extensible.units.Count; i++)
			{
				TUnit tUnit = extensible.units[i];
				if (tUnit.id != player.id)
				{
					CreateUnit((UnitType)tUnit.type, tUnit);
				}
			}
			UpdateCoupleList();
			// The observer flag is stored here and later decides whether move and update packets
			// also refresh the player list.
			_observerMode = extensible.observation;
			if (_observerMode)
			{
				StartCoroutine(ObserveInit());
			}
			room.modeManager.HandleFieldChanged(extensible.field);
			if (room.mode != 18)
			{
				AudioController.Play("SE_door_2");
			}
			if (GameData.Get().skinRefreshAtLobby && (room.mode == 6 || room.mode == 22))
			{
				CachingStoryMode(extensible.field.dataID);
			}
			// Input is switched on only after the terrain, units and mode state are in place. The
			// server is then told which field id finished loading.
			SetController(set: true);
			ClientManager.SendPacket(Packet.Type.WELCOME_FIELD_DONE, new WelcomeFieldDone
			{
				fieldID = extensible.field.id
			});
		}
		else if (p.type == Packet.Type.UNIT_SPAWNED)
		{
			UnitSpawned extensible2 = Utility.GetExtensible<UnitSpawned>(p);
			MovableUnit unitByID = GetUnitByID(extensible2.unit.id);
			if ((bool)unitByID)
			{
				unitByID.HandleTUnit(extensible2.unit, applyPosition: true);
			}
		}
		else if (p.type == Packet.Type.UNIT_MOVE)
		{
			UnitMove extensible3 = Utility.GetExtensible<UnitMove>(p);
			int fieldID = extensible3.unit.fieldID;
		}
		else if (p.type == Packet.Type.UNIT_MOVE_SHORT)
		{
			// A field id of zero or below is applied whatever field is loaded; a positive id must
			// equal the loaded terrain's field id. Example: id 0 applies, id 5 on terrain 5
			// applies, and id 5 on terrain 7 is ignored.
			UnitMoveShort extensible4 = Utility.GetExtensible<UnitMoveShort>(p);
			int id = extensible4.move.fieldID;
			if (id <= 0 || id == terrain.fieldID)
			{
				MovableUnit unitByID2 = GetUnitByID(extensible4.move.id);
				if ((bool)unitByID2)
				{
					unitByID2.HandleUnitMoveShort(extensible4.move);
					if (_observerMode)
					{
						RefreshPlayerList(sortPlayers: false);
					}
				}
			}
		}
		else if (p.type == Packet.Type.MOVE)
		{
			// The raw move data is decoded with the map's small-map flag, so the same bytes can
			// decode differently on small and large maps.
			TMove p2 = Utility.ParseMovePacket(terrain.mapData.isSmallMap, p.move);
			HandleTMove(p2);
		}
		else if (p.type == Packet.Type.MULTI_UNIT_MOVE)
		{
			MultiUnitMove extensible5 = Utility.GetExtensible<MultiUnitMove>(p);
			// Each move in the batch is decoded and handled in order, exactly as a single MOVE
			// would be.
			for (int i = 0; i < extensible5.moves.Count; i++)
			{
				TMove p3 = Utility.ParseMovePacket(terrain.mapData.isSmallMap, extensible5.moves[i]);
				HandleTMove(p3);
			}
		}
		else if (p.type == Packet.Type.UNIT_UPDATED)
		{
			UnitUpdated extensible6 = Utility.GetExtensible<UnitUpdated>(p);
			MovableUnit unitByID3 = GetUnitByID(extensible6.unit.id);
			if ((bool)unitByID3)
			{
				// The payload's fixPosition flag decides whether the unit's position is
				// overwritten. The mode manager only sees the update when the unit exists.
				unitByID3.HandleTUnit(extensible6.unit, extensible6.fixPosition);
				room.modeManager.HandleUnitUpdated(extensible6);
				if (extensible6.fixPosition && _observerMode)
				{
					RefreshPlayerList(sortPlayers: false);
				}
				if (unitByID3.id == player.id)
				{
					// For the local player, an enemy tag of 1 hides secret place mark 0 and a
					// human tag shows it; any other tag leaves the mark unchanged.
					if (player.unitInfo.enemyTag == 1)
					{
						terrain.HideSecretPlaceMark(0);
					}
					else if (Constants.EnemyTag.IsHuman(player.unitInfo.enemyTag))
					{
						terrain.ShowSecretPlaceMark(0);
					}
					RefreshSkillButtons();
				}
				// An update to the local unit refreshes the layouts of the units through
				// UpdateUnitLayouts; for any other unit, only that unit's layout is updated.
				if (unitByID3.isMe)
				{
					UpdateUnitLayouts(forceUpdate: false, updateLabels: false);
				}
				else
				{
					unitByID3.updateLayout();
				}
			}
		}
		else if (p.type == Packet.Type.ROOM_UPDATED)
		{
			room.modeManager.RefreshGUI();
		}
		else if (p.type == Packet.Type.UNIT_LEFT)
		{
			UnitLeft extensible7 = Utility.GetExtensible<UnitLeft>(p);
			MovableUnit unitByID4 = GetUnitByID(extensible7.unit.id);
			HandleUnitLeft(unitByID4, extensible7.unit.flag);
		}
		else if (p.type == Packet.Type.UNIT_ATTACKED)
		{
			UnitAttacked extensible8 = Utility.GetExtensible<UnitAttacked>(p);
			MovableUnit unitByID5 = GetUnitByID(extensible8.attackedID);
			if ((bool)unitByID5)
			{
				// For knockback, the unit's position is overwritten only when the payload has at
				// least two coordinates. The push direction falls back to the reverse of the
				// unit's facing when no direction is sent. The push is applied only when the skill
				// resource exists and its pushSpeed exceeds 100: a pushSpeed of 100 gives no push,
				// while 150 pushes. Damage is handled whether or not knockback occurred.
				if (extensible8.knockback)
				{
					if (extensible8.position.Count >= 2)
					{
						unitByID5.gamePosition = new Vector2(extensible8.position[0], extensible8.position[1]);
					}
					Vector2 direction = ((extensible8.direction.Count >= 2) ? new Vector2(extensible8.direction[0], extensible8.direction[1]) : (-unitByID5.gameDirection));
					ResourceSkill skillByID = ResourceManager.Get().getSkillByID(extensible8.skillID);
					if (skillByID != null && skillByID.pushSpeed > 100f)
					{
						unitByID5.Push(direction, skillByID.pushSpeed, skillByID.pushLength);
					}
				}
				unitByID5.HandleUnitAttacked(extensible8.skillID, extensible8.damage, extensible8.backAttacked, extensible8.isCritical);
			}
		}
		else if (p.type == Packet.Type.SAY)
		{
			Say extensible9 = Utility.GetExtensible<Say>(p);
			// Chat with a unit id of 0 or -1 is not attached to any unit, so no bubble or emoticon
			// is shown.
			if (extensible9.unitID != 0 && extensible9.unitID != -1)
			{
				MovableUnit unitByID6 = GetUnitByID(extensible9.unitID);
				if ((bool)unitByID6)
				{
					unitByID6.Say(extensible9.text);
					if (!string.IsNullOrEmpty(extensible9.emoticonName))
					{
						unitByID6.Emoticon(extensible9.emoticonName, 3);
					}
				}
			}
		}
		else if (p.type == Packet.Type.UNIT_JOINED)
		{
			UnitJoined extensible10 = Utility.GetExtensible<UnitJoined>(p);
			HandleUnitJoined(extensible10.unit);
		}
		else if (p.type == Packet.Type.MULTI_UNIT_JOINED)
		{
			MultiUnitJoined extensible11 = Utility.GetExtensible<MultiUnitJoined>(p);
			List<TUnit> units = extensible11.units;
			for (int j = 0; j < units.Count; j++)
			{
				HandleUnitJoined(units[j]);
			}
		}
		else if (p.type == Packet.Type.SHOW_CENTER_LABEL)
		{
			ShowCenterLabel extensible12 = Utility.GetExtensible<ShowCenterLabel>(p);
			// The text is prefixed with a yellow color tag, and literal backslash-n sequences
			// become real line breaks. Example: the payload text A\nB is shown as A and B on two
			// lines.
			ShowCenterLabel($"[FFFF00]{extensible12.text.Replace("\\n", "\n")}", extensible12.size);
		}
		else if (p.type == Packet.Type.FIELD_UPDATED)
		{
			FieldUpdated extensible13 = Utility.GetExtensible<FieldUpdated>(p);
			if (terrain != null)
			{
				terrain.HandleFieldUpdated(extensible13.field);
			}
		}
		else if (p.type == Packet.Type.SHOT_SKILL)
		{
			ShotSkill extensible14 = Utility.GetExtensible<ShotSkill>(p);
			MovableUnit unitByID7 = GetUnitByID(extensible14.unitID);
			if ((bool)unitByID7)
			{
				unitByID7.ShootSkill(extensible14.skillID, Utility.ToVector2(extensible14.position), Utility.ToVector2(extensible14.direction), extensible14.arrowSkinID, extensible14.special);
			}
		}
		else if (p.type == Packet.Type.MULTI_SHOT_SKILL)
		{
			ShotMultiSkill extensible15 = Utility.GetExtensible<ShotMultiSkill>(p);
			// Each shot in the batch is played on its own unit; shots whose unit is missing are
			// skipped while the rest still play.
			for (int k = 0; k < extensible15.skills.Count; k++)
			{
				TShotSkill tShotSkill = extensible15.skills[k];
				MovableUnit unitByID8 = GetUnitByID(tShotSkill.unitID);
				if ((bool)unitByID8)
				{
					unitByID8.ShootSkill(tShotSkill.skillID, Utility.ToVector2(tShotSkill.position), Utility.ToVector2(tShotSkill.direction), tShotSkill.arrowSkinID, tShotSkill.special);
				}
			}
		}
		else if (p.type == Packet.Type.UPDATE_COUPLE_LIST)
		{
			Refresh();
		}
		else if (p.type == Packet.Type.SEND_PING_INFO)
		{
			refreshPings();
		}
		else if (p.type == Packet.Type.FIRE_CUSTOM_EVENT)
		{
			FireCustomEvent extensible16 = Utility.GetExtensible<FireCustomEvent>(p);
			HandleFireCustomEvent(extensible16.type, extensible16.@params);
		}
		else if (p.type == Packet.Type.FIRE_MULTI_CUSTOM_EVENT)
		{
			FireMultiCustomEvent extensible17 = Utility.GetExtensible<FireMultiCustomEvent>(p);
			List<TCustomEvent> customEvent = extensible17.customEvent;
			for (int l = 0; l < customEvent.Count; l++)
			{
				HandleFireCustomEvent(customEvent[l].type, customEvent[l].@params);
			}
		}
		else if (p.type == Packet.Type.KICK_PLAYER)
		{
			// The room is left before the kicked flag is set on GameManager.
			OnClickLeaveRoom();
			GameManager.Get().playerKicked = true;
		}
		else if (p.type == Packet.Type.BUFF_ADDED)
		{
			// For the local player, skill buttons are refreshed both before and after the buff is
			// applied. A further refresh runs for every BUFF_ADDED, even when the unit is missing.
			BuffAdded extensible18 = Utility.GetExtensible<BuffAdded>(p);
			MovableUnit unitByID9 = GetUnitByID(extensible18.unitID);
			if (unitByID9 != null)
			{
				if (player.id == unitByID9.id)
				{
					RefreshSkillButtons();
				}
				unitByID9.ShootBuff(extensible18.buffID, extensible18.time, extensible18.param1);
				if (player.id == unitByID9.id)
				{
					RefreshSkillButtons();
				}
			}
			RefreshSkillButtons();
		}
		else if (p.type == Packet.Type.BUFF_REMOVED)
		{
			// Removing a buff refreshes the local player's skill buttons before and after
			// CancelBuff. Unlike the add case, there is no refresh when the buff belongs to
			// another unit or the unit is missing.
			BuffRemoved extensible19 = Utility.GetExtensible<BuffRemoved>(p);
			MovableUnit unitByID10 = GetUnitByID(extensible19.unitID);
			if (unitByID10 != null)
			{
				if (player.id == unitByID10.id)
				{
					RefreshSkillButtons();
				}
				unitByID10.CancelBuff(extensible19.buffID);
				if (player.id == unitByID10.id)
				{
					RefreshSkillButtons();
				}
			}
		}
		else if (p.type == Packet.Type.ADD_FRIEND_RESULT)
		{
			AddFriendResult extensible20 = Utility.GetExtensible<AddFriendResult>(p);
			if (LMPacketResult.isSuccess(extensible20.status))
			{
				Popup_OneBtn.Show(LocalizerUtility.Localized("AddFriendComplete"));
			}
			else
			{
				Popup_OneBtn.Show(extensible20.message);
			}
		}
		else if (p.type == Packet.Type.REPORT_PLAYER_RESULT)
		{
			ReportPlayerResult extensible21 = Utility.GetExtensible<ReportPlayerResult>(p);
			if (LMPacketResult.isSuccess(extensible21.status))
			{
				Popup_OneBtn.Show(LocalizerUtility.Localized("ReportPlayerSuccess"));
			}
			else
			{
				Popup_OneBtn.Show(extensible21.message);
			}
		}
		else if (p.type == Packet.Type.ROOM_SUMMARY_CHANGED)
		{
			RoomSummaryChanged extensible22 = Utility.GetExtensible<RoomSummaryChanged>(p);
			recordLabel.text = extensible22.summary;
		}
		else if (p.type == Packet.Type.EQUIP_ONE_SHOT_SKILL)
		{
			EquipOneShotSkill extensible23 = Utility.GetExtensible<EquipOneShotSkill>(p);
			equipOneshotSkill(extensible23.skillID, extensible23.count, extensible23.slot);
		}
		else if (p.type == Packet.Type.DIALOG)
		{
			Dialog extensible24 = Utility.GetExtensible<Dialog>(p);
			// Type 1 opens an NPC dialog without selections and type 2 one with selections. For
			// type 3, the content string names a panel: upgrade, couple target selection, or the
			// farewell confirmation.
			if (extensible24.type == 1)
			{
				npcDialog.ShowDialog(new NPCDialog.Dialog().Init(extensible24.name, extensible24.image, extensible24.content), isNPC: true, extensible24.targetID);
			}
			else if (extensible24.type == 2)
			{
				npcDialog.ShowDialog(new NPCDialog.Dialog().Init(extensible24.name, extensible24.image, extensible24.content, extensible24.selections), isNPC: true, extensible24.targetID);
			}
			else if (extensible24.type == 3)
			{
				if (extensible24.content.Equals("upgrade"))
				{
					Utility.SetActiveNGUI(upgradePanel, active: true);
				}
				if (extensible24.content.Equals("couple_player_select"))
				{
					GameManager.Get().showCustomAlert("Panel_SelectCoupleTarget", string.Empty);
				}
				if (extensible24.content.Equals("couple_break"))
				{
					// A positive alert result means the user confirmed. The custom event of type
					// 29 is sent only when the typed text exactly equals the localized Goodbye
					// word; any other text shows a wrong-text alert and nothing is sent.
					GameManager.Get().showCustomAlert("Panel_Farewell_Input_Alert", string.Format(LocalizerUtility.L("InputGoodbye"), LocalizerUtility.L("Goodbye")), delegate(Panel_Alert alert, int result)
					{
						if (result > 0)
						{
							string text = (alert as Panel_Input_Alert).text;
							if (text.Equals(LocalizerUtility.L("Goodbye")))
							{
								ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
								{
									type = 29
								});
							}
							else
							{
								GameManager.Get().showAlert(LocalizerUtility.L("WrongText"), Panel_Alert.ButtonType.OKAY);
							}
						}
					}, Panel_Alert.ButtonType.YES_NO);
				}
			}
		}
		else if (p.type == Packet.Type.HIDE_DIALOG)
		{
			npcDialog.HideDialog();
		}
		else if (p.type == Packet.Type.WEAPON_UPGRADE_RESULT)
		{
			WeaponUpgradeResult extensible25 = Utility.GetExtensible<WeaponUpgradeResult>(p);
			// Only the result is stored here; no UI is updated in this branch.
			_upgradeResult = extensible25.result;
		}
		else if (p.type == Packet.Type.CLEAR_ITEM_TILES)
		{
			ClearItemTiles extensible26 = Utility.GetExtensible<ClearItemTiles>(p);
			// Item tiles are always cleared first; the map objects are rebuilt only when the
			// payload asks for regeneration.
			terrain.ClearItemTiles();
			if (extensible26.regenerate)
			{
				terrain.InitMapObjects();
			}
		}
		else if (p.type == Packet.Type.PUT_ITEM_TILE)
		{
			PutItemTile extensible27 = Utility.GetExtensible<PutItemTile>(p);
			// Tile coordinates are multiplied by 32 to give game positions. Example: tile (3, 5)
			// is placed at (96, 160).
			PutItemTile(new Vector2(extensible27.x * 32, extensible27.y * 32), extensible27.tileID, false, extensible27.scaleX, extensible27.scaleY);
		}
		else if (p.type == Packet.Type.PUT_MULTI_ITEM_TILE)
		{
			PutMultiItemTiles extensible28 = Utility.GetExtensible<PutMultiItemTiles>(p);
			// Each tile in the batch is converted and placed exactly as a single PUT_ITEM_TILE
			// would be.
			for (int m = 0; m < extensible28.itemTiles.Count; m++)
			{
				TItemTile tItemTile = extensible28.itemTiles[m];
				PutItemTile(new Vector2(tItemTile.x * 32, tItemTile.y * 32), tItemTile.tileID, false, tItemTile.scaleX, tItemTile.scaleY);
			}
		}
		else if (p.type == Packet.Type.KICK_PLAYER_VOTE_START)
		{
			KickPlayerVoteStart extensible29 = Utility.GetExtensible<KickPlayerVoteStart>(p);
			// The vote alert appears only when the local player is neither the player being voted
			// on nor the room master. The five-second counter starts before the alert opens.
			if (extensible29.playerID != GameManager.Get().myPlayer.id && room.troom.masterPlayerID != GameManager.Get().myPlayer.id)
			{
				StartCoroutine("KickVoteCounter");
				GameManager.Get().showAlert(extensible29.message, Panel_Alert.ButtonType.YES_NO, delegate(Panel_Alert alert, int result)
				{
					KickVoteAnswer(result);
				});
			}
		}
		else if (p.type == Packet.Type.SET_GAME_SETTING_RESULT)
		{
			SetGameSettingResult extensible30 = Utility.GetExtensible<SetGameSettingResult>(p);
			if (!LMPacketResult.isSuccess(extensible30.status))
			{
				GameManager.Get().showAlert(extensible30.message, Panel_Alert.ButtonType.OKAY);
			}
		}
		else if (p.type == Packet.Type.STOP_SKILL)
		{
			StopSkill extensible31 = Utility.GetExtensible<StopSkill>(p);
			// shotSkills is keyed by unit id, so a stop reaches only the shot skill that unit
			// owns. If the unit has none, nothing happens.
			if (shotSkills.ContainsKey(extensible31.unitID))
			{
				ShotSkillUnit shotSkillUnit = shotSkills[extensible31.unitID];
				shotSkillUnit.OnStopSkill();
			}
		}
		else if (p.type == Packet.Type.REMOVE_SKILL_AND_ALL_EFFECT)
		{
			RemoveSkillAndAllEffect extensible32 = Utility.GetExtensible<RemoveSkillAndAllEffect>(p);
			MovableUnit unitByID11 = GetUnitByID(extensible32.unitID);
			// When the unit is missing, the handler returns early, so its shot skill entry is not
			// stopped either.
			if (unitByID11 == null)
			{
				return;
			}
			unitByID11.RemoveAllSkillEffect();
			if (shotSkills.ContainsKey(extensible32.unitID))
			{
				ShotSkillUnit shotSkillUnit2 = shotSkills[extensible32.unitID];
				shotSkillUnit2.OnStopSkill();
			}
		}
		else if (p.type == Packet.Type.SEND_CONFESSION_RESULT)
		{
			SendConfessionResult extensible33 = Utility.GetExtensible<SendConfessionResult>(p);
			GameManager.Get().showCustomAlert("Panel_Alert_Letter", extensible33.message, null, Panel_Alert.ButtonType.OKAY);
		}
		else if (p.type == Packet.Type.SHOW_EFFECT)
		{
			ShowEffect extensible34 = Utility.GetExtensible<ShowEffect>(p);
			if (!Utility.IsNullOrEmpty(extensible34.sound))
			{
				AudioController.Play(extensible34.sound);
			}
			for (int n = 0; n < extensible34.effects.Count; n++)
			{
				TEffect tEffect = extensible34.effects[n];
				// Only effect ids 0 and 1 start a bomb effect; entries with any other id are
				// skipped.
				if (tEffect.effectID == 0 || tEffect.effectID == 1)
				{
					StartCoroutine(ShowBombEffect(tEffect.x, tEffect.y, tEffect.effectID));
				}
			}
		}
		else if (p.type == Packet.Type.PET_RESULT)
		{
			PetResult extensible35 = Utility.GetExtensible<PetResult>(p);
			// On success, the stored player record is replaced first. Type 1 then records the feed
			// time and plays the pet's summon effect, and type 2 feeds the pet when the player and
			// pet exist. The pet selection panel is refreshed if it is open.
			if (LMPacketResult.isSuccess(extensible35.status))
			{
				GameManager.Get().myPlayer.tplayer = extensible35.player;
				if (extensible35.type == 1)
				{
					player.lastPetFeedAt = Time.time;
					player.pet.ShowSummonEffect();
				}
				if (extensible35.type == 2 && player != null && player.pet != null)
				{
					player.pet.Feed();
				}
				if (_selectPetPanel != null)
				{
					_selectPetPanel.RefreshSummonUI();
				}
			}
		}
		else if (p.type == Packet.Type.PET_UPDATED)
		{
			PetUpdated extensible36 = Utility.GetExtensible<PetUpdated>(p);
			long id2 = extensible36.pet.master;
			// The pet's master id finds the owning unit. The type pattern also skips owners that
			// are not PlayerUnit, as well as owners without a pet. An action of -1 updates
			// closeness only and shows no emotion.
			if (GetUnitByID(id2) is PlayerUnit playerUnit && playerUnit.pet != null)
			{
				PetUnit pet = playerUnit.pet;
				pet.closenessLevel = extensible36.pet.closenessLevel;
				if (extensible36.action != -1)
				{
					pet.ShowEmotion(extensible36.action, extensible36.dialog);
				}
			}
		}
		else if (p.type == Packet.Type.OCCUPATION_STATE)
		{
			OccupationState extensible37 = Utility.GetExtensible<OccupationState>(p);
			// The occupation panel is loaded once, on the first state packet, and is reused for
			// every later update.
			if (_occupationPanel == null)
			{
				_occupationPanel = this.LoadNGUIPrefab<Panel_Occupation>("OccupationUI");
			}
			_occupationPanel.Set(extensible37.inBattle, extensible37.currentTeam, extensible37.redGauge, extensible37.blueGauge);
		}
		else if (p.type == Packet.Type.SPECIAL_ACTION)
		{
			SpecialAction extensible38 = Utility.GetExtensible<SpecialAction>(p);
			MovableUnit unitByID12 = GetUnitByID(extensible38.unitID);
			if (unitByID12 == null)
			{
				return;
			}
			// While the game result popup exists, the action is played on that unit's podium view,
			// provided it is a SkinGameView. Otherwise it is played on the unit in the field.
			if ((bool)popupGameResult)
			{
				if (popupGameResult.GetUnitInPodium(extensible38.unitID) is SkinGameView skinGameView)
				{
					skinGameView.SetActionByItem(extensible38.actionItemID);
				}
			}
			else
			{
				unitByID12.SetActionByItem(extensible38.actionItemID);
			}
		}
		else if (p.type == Packet.Type.CATCH_SWITCH_INFO)
		{
			CatchSwitchInfo extensible39 = Utility.GetExtensible<CatchSwitchInfo>(p);
			// The ladder switch panel is loaded once, on first use, and is then reused.
			if (_ladderSwitchPanel == null)
			{
				_ladderSwitchPanel = this.LoadNGUIPrefab<Panel_LadderSwitch>("LadderSwitchUI");
			}
			_ladderSwitchPanel.SetSwitchInfos(extensible39.infos);
		}
		else if (p.type == Packet.Type.RIDE_RESULT)
		{
			RideResult extensible40 = Utility.GetExtensible<RideResult>(p);
			GameManager.Get().myPlayer.tplayer = extensible40.player;
		}
		else if (p.type == Packet.Type.CLOSET_RESULT)
		{
			ClosetResult extensible41 = Utility.GetExtensible<ClosetResult>(p);
			// On failure the message is shown and the closet effect is sent as off; success needs
			// no handling here.
			if (!LMPacketResult.isSuccess(extensible41.status))
			{
				PopupManager.Get().ShowOneBtnAlert(extensible41.message);
				SendUseClosetEffect(set: false);
			}
		}
		else if (p.type == Packet.Type.EVENT_TOUCHED)
		{
			EventTouched extensible42 = Utility.GetExtensible<EventTouched>(p);
			// The touched tile is found from the first two payload coordinates, and the lookup
			// result is passed on as is.
			Vector2 position = new Vector2(extensible42.position[0], extensible42.position[1]);
			ItemTile itemTile = terrain.GetItemTile(position);
			HandleEventTouched(itemTile);
		}
		else if (p.type == Packet.Type.EVENT_TRIGGER)
		{
			EventTrigger extensible43 = Utility.GetExtensible<EventTrigger>(p);
			HandleEventTrigger(extensible43.tileIDs);
		}
		else if (p.type == Packet.Type.SEND_SS_EVENT_TRIGGER_RESULT)
		{
			SendSingleModeInfo extensible44 = Utility.GetExtensible<SendSingleModeInfo>(p);
			// Single-story mode info is applied only when a mode manager exists and is the
			// single-story manager.
			if (room == null || room.modeManager == null)
			{
				return;
			}
			if (room.modeManager is Mode39Manager_SINGLE_STORY)
			{
				(room.modeManager as Mode39Manager_SINGLE_STORY).SetModeInfo(extensible44.singleModeInfo);
			}
		}
		else if (p.type == Packet.Type.SEND_FIXDIRECTION)
		{
			FixedDirection extensible45 = Utility.GetExtensible<FixedDirection>(p);
			MovableUnit unitByID13 = GetUnitByID(extensible45.unitID);
			if ((bool)unitByID13)
			{
				unitByID13.SetFixedDirection(extensible45.set, extensible45.directionX, extensible45.directionY);
			}
		}
		else if (p.type == Packet.Type.SEND_STOP_DASH)
		{
			SendStopDash extensible46 = Utility.GetExtensible<SendStopDash>(p);
			MovableUnit unitByID14 = GetUnitByID(extensible46.unitID);
			if ((bool)unitByID14)
			{
				unitByID14.StopDash();
			}
		}
		else if (p.type == Packet.Type.SEND_MISSION_MESSAGE)
		{
			ShowMissionMessage extensible47 = Utility.GetExtensible<ShowMissionMessage>(p);
			missionPanel.SetMission(extensible47.mission);
			Utility.SetActive(missionPanel, active: true);
		}
		else if (p.type == Packet.Type.GET_ROOMS_RESULT)
		{
			GetRoomsResult extensible48 = Utility.GetExtensible<GetRoomsResult>(p);
			// Room lists are merged only when the booth lobby popup is open. The new list replaces
			// the old one, and for each new stub the old stub with the same id fills an empty name
			// or origin master name and a zero mode or maxPlayers. Each matched old stub is
			// removed from the old list, so it fills one new stub at most. Example: an old stub
			// with id 7, name X and mode 3, followed by a new stub with id 7, no name and mode 0,
			// gives the new stub name X and mode 3. A null payload clears the list.
			Popup_BoothLobby popup_BoothLobby = PopupManager.Get().TryGetPopup<Popup_BoothLobby>(PopupManager.Type.Popup_BoothLobby);
			if ((bool)popup_BoothLobby)
			{
				if (extensible48 != null)
				{
					List<TRoomStub> rooms = popup_BoothLobby.rooms;
					popup_BoothLobby.rooms = extensible48.rooms;
					if (rooms != null)
					{
						for (int num3 = 0; num3 < popup_BoothLobby.rooms.Count; num3++)
						{
							TRoomStub tRoomStub = popup_BoothLobby.rooms[num3];
							TRoomStub tRoomStub2 = null;
							for (int num4 = 0; num4 < rooms.Count; num4++)
							{
								if (rooms[num4].id == tRoomStub.id)
								{
									tRoomStub2 = rooms[num4];
									break;
								}
							}
							if (tRoomStub2 == null)
							{
								continue;
							}
							rooms.Remove(tRoomStub2);
							if (Utility.IsNullOrEmpty(tRoomStub.name))
							{
								tRoomStub.name = tRoomStub2.name;
							}
							if (Utility.IsNullOrEmpty(tRoomStub.originMasterName))
							{
								tRoomStub.originMasterName = tRoomStub2.originMasterName;
							}
							if (tRoomStub.mode == 0)
							{
								tRoomStub.mode = tRoomStub2.mode;
							}
							if (tRoomStub.maxPlayers == 0)
							{
								tRoomStub.maxPlayers = tRoomStub2.maxPlayers;
							}
						}
					}
				}
				else
				{
					popup_BoothLobby.rooms = null;
				}
				popup_BoothLobby.Refresh();
			}
		}
		else if (p.type == Packet.Type.BOOTH_LOBBY_OPEN)
		{
			BoothLobbyOpen extensible49 = Utility.GetExtensible<BoothLobbyOpen>(p);
			int mode = extensible49.mode;
			// The lobby is opened and initialized only for modes that count as booth modes.
			if (Constants.Mode.IsBoothMode(mode))
			{
				popupBoothLobby.Open();
				popupBoothLobby.Initialize(mode);
			}
		}
		else if (p.type == Packet.Type.BoothStateChanged)
		{
			BoothStateChanged boothStateChanged = Utility.GetExtensible<BoothStateChanged>(p);
			// The as cast gives null when the current mode manager is not a booth manager, so the
			// state is then ignored.
			BoothModeManagerBase boothModeManager = room.modeManager as BoothModeManagerBase;
			if (boothModeManager != null)
			{
				boothModeManager.SetNowPlayingPlayer(boothStateChanged.playerID);
				boothModeManager.gameTimer = boothStateChanged.time;
				boothModeManager.HandleBeginModeState(boothStateChanged.state);
			}
		}
		else if (p.type == Packet.Type.SEND_SHOW_BOOTH_NOTICE_COUNT)
		{
			SendShowBoothNoticeCount extensible50 = Utility.GetExtensible<SendShowBoothNoticeCount>(p);
			if (room == null || room.modeManager == null)
			{
				return;
			}
			if (Constants.Mode.IsBoothMode(room.mode))
			{
				BoothModeManagerBase boothModeManagerBase = room.modeManager as BoothModeManagerBase;
				Popup_BoothNotice popup_BoothNotice = PopupManager.Get().TryGetPopup<Popup_BoothNotice>(PopupManager.Type.Popup_BoothNoticeCount);
				// If no countdown notice is open, a new one is shown; if one is open, it is
				// refreshed with the new time.
				if (popup_BoothNotice == null)
				{
					boothModeManagerBase.ShowBoothNotice(PopupManager.Type.Popup_BoothNoticeCount, extensible50.time);
				}
				else
				{
					popup_BoothNotice.Refresh(extensible50.time);
				}
			}
		}
		else if (p.type == Packet.Type.SEND_SHOW_BOOTH_ACTION)
		{
			ShowBoothAction extensible51 = Utility.GetExtensible<ShowBoothAction>(p);
			if (room == null || room.modeManager == null)
			{
				return;
			}
			if (Constants.Mode.IsBoothMode(room.mode))
			{
				BoothModeManagerBase boothModeManagerBase2 = room.modeManager as BoothModeManagerBase;
				boothModeManagerBase2.showAction(extensible51.actionCount);
			}
		}
		else if (p.type == Packet.Type.SEND_ITEM_RESET)
		{
			ResetItemTiles extensible52 = Utility.GetExtensible<ResetItemTiles>(p);
			terrain.ResetItemTiles(extensible52.resetId);
		}
		else if (p.type == Packet.Type.SEND_SINGLEMODE_BEST_RECORDS)
		{
			SendBestSingleRecords extensible53 = Utility.GetExtensible<SendBestSingleRecords>(p);
			if (room == null || room.modeManager == null)
			{
				return;
			}
			if (room.modeManager is Mode39Manager_SINGLE_STORY)
			{
				(room.modeManager as Mode39Manager_SINGLE_STORY).SetBestRecords(extensible53.infos);
			}
		}
		else if (p.type == Packet.Type.SEND_STOP)
		{
			SendStop extensible54 = Utility.GetExtensible<SendStop>(p);
			MovableUnit unitByID15 = GetUnitByID(extensible54.unitID);
			if (unitByID15 != null)
			{
				// The moving flag is cleared before stop is called on the unit.
				unitByID15.isMoving = false;
				unitByID15.stop();
			}
		}
		else if (p.type == Packet.Type.SEND_SKILL_ON_OFF)
		{
			SendSkillOnOff extensible55 = Utility.GetExtensible<SendSkillOnOff>(p);
			MovableUnit unitByID16 = GetUnitByID(extensible55.unitID);
			if (unitByID16 != null)
			{
				unitByID16.skillOnID = extensible55.skillOnID;
			}
		}
		// This check stands outside the else-if chain and is tested after any branch runs. The
		// loading alert is hidden before the coupon message is shown.
		if (p.type == Packet.Type.INPUT_COUPON_RESULT)
		{
			InputCouponResult extensible56 = Utility.GetExtensible<InputCouponResult>(p);
			hideLoadingAlert();
			GameManager.Get().showAlert(extensible56.message, Panel_Alert.ButtonType.OKAY);
		}
	}

	/// <summary>
	/// The mode manager receives every event first; only a few events are then also handled by the
	/// scene.
	/// </summary>
	public void HandleClientGameEvent(Constants.ClientGameEvent e, string[] param)
	{
		room.modeManager.HandleClientGameEvent(e, param);
		switch (e)
		{
		case Constants.ClientGameEvent.ANIMATION_END:
			EndAnimation();
			break;
		case Constants.ClientGameEvent.SET_WARNING:
			break;
		case Constants.ClientGameEvent.SET_SS_EP2_WARNING:
		{
			// param[0] must be an integer string, since Convert.ToInt32 throws on other text. Any
			// positive value sets forceHasAooni. Under the single-story manager, a value of
			// exactly 2 sets isExistCrow and any other value clears it: for example, 1 forces the
			// flag without the crow, and 0 clears both.
			int num = Convert.ToInt32(param[0]);
			forceHasAooni = num > 0;
			if (room.modeManager is Mode39Manager_SINGLE_STORY)
			{
				if (num == 2)
				{
					(room.modeManager as Mode39Manager_SINGLE_STORY).isExistCrow = true;
				}
				else
				{
					(room.modeManager as Mode39Manager_SINGLE_STORY).isExistCrow = false;
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Both tweens are reset to their start before playing, so a new critical hit restarts the
	/// animation from full scale and alpha even while one is still running.
	/// </summary>
	public void ShowCritical()
	{
		Utility.SetActive(criticalSprite, active: true);
		criticalSprite.alpha = 0.8f;
		TweenScale obj = criticalSpriteTweenScale;
		obj.ResetToBeginning();
		obj.PlayForward();
		TweenAlpha obj2 = criticalSpriteTweenAlpha;
		obj2.ResetToBeginning();
		obj2.PlayForward();
	}

	/// <summary>
	/// Any unit already registered under the same id is removed and destroyed first, so a rejoin
	/// never leaves two units with one id. The door sound plays only outside mode 18 and booth
	/// modes, and only before the room has started. A boss health display is shown when the unit's
	/// resource is marked as a boss.
	/// </summary>
	private void HandleUnitJoined(TUnit tUnit)
	{
		MovableUnit unitByID = GetUnitByID(tUnit.id);
		if ((bool)unitByID)
		{
			RemoveUnit(unitByID);
			unitByID.destroy();
		}
		unitByID = CreateUnit((UnitType)tUnit.type, tUnit);
		UpdateCoupleList();
		if (room.mode != 18 && !Constants.Mode.IsBoothMode(room.mode) && !room.isStarted)
		{
			AudioController.Play("SE_door_2");
		}
		ResourceUnit unitByID2 = ResourceManager.Get().getUnitByID(unitByID.resourceUnit);
		if (unitByID2 != null && unitByID2.isBoss)
		{
			ShowBossHp();
		}
		room.modeManager.HandleUnitJoin(unitByID);
	}

	/// <summary>
	/// The answered flag is cleared when the counter starts. If it is still false after five
	/// seconds, the open popup is hidden.
	/// </summary>
	public IEnumerator KickVoteCounter()
	{
		_kickVoteAnswered = false;
		yield return new WaitForSeconds(5f);
		if (!_kickVoteAnswered)
		{
			GameManager.Get().hidePopup();
		}
	}
}
