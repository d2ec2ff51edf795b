/*
 * Part of the game scene that keeps the scene's registry of active units in step with the server
 * and turns server messages into local effects. Units are tracked twice, in the `units` list and
 * the `dicUnits` map keyed by id. AddUnit, RemoveUnit and ClearUnits update both together so id
 * lookups and list walks agree. HandleFireCustomEvent maps each numeric custom event type to
 * sounds, panels, camera changes or calls on the current mode manager. Item-tile and move messages
 * go to the terrain and to individual units. Update runs every frame to expire the center label,
 * advance skill cooldowns and gauges, drive the on-screen d-pad, and animate camera walks, zooms
 * and one boss tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using sylefen;

public partial class Scene_Game : Scene_Base
{
	/// <summary>
	/// 사용자 강퇴
	/// </summary>
	private void KickVoteAnswer(int answer)
	{
		// Records that this client has already voted before the vote event is built and sent.
		_kickVoteAnswered = true;
		Packet packet = new Packet();
		packet.type = Packet.Type.FIRE_CUSTOM_EVENT;
		sylefen.FireCustomEvent fce = new sylefen.FireCustomEvent();
		fce.type = 15; // 강퇴 투표 
		// 1 = 찬성, 2 = 반대
		fce.@params.Add(answer == 1 ? 0 : 1);
		Utility.AppendValue(packet, fce);
		ClientManager.SendPacket(packet, true);
	}

	/// <summary>
	/// Creates the local player's unit from the prefab under the world canvas. It stores the unit
	/// both in `player` and in GameManager's `myPlayerUnit`, so code on either path reaches the
	/// same object.
	/// </summary>
	public void CreateMPU()
	{
		GameObject playerObject = Instantiate(myPlayerPrefab) as GameObject;
		MyPlayerUnit p = playerObject.GetComponent<MyPlayerUnit>();
        playerObject.transform.SetParent(worldCanvas.transform);
        playerObject.SetActive(true);
		player = p;
        GameManager.Get().myPlayerUnit = player;
	}

	/// <summary>
	/// Each guard stops duplicates separately: a second unit whose id is already mapped still
	/// enters the list but not the dictionary.
	/// </summary>
	private void AddUnit(MovableUnit unit)
	{
		if (!units.Contains(unit))
		{
			units.Add(unit);
		}
        if (!dicUnits.ContainsKey(unit.id))
        {
            dicUnits.Add(unit.id, unit);
        }
	}

	/// <summary>
	/// The dictionary entry is removed by id alone, whichever unit that id maps to.
	/// </summary>
	private void RemoveUnit(MovableUnit unit)
	{
		if (units.Contains(unit))
		{
            units.Remove(unit);
		}
        if (dicUnits.ContainsKey(unit.id))
        {
            dicUnits.Remove(unit.id);
        }
	}

	/// <summary>
	/// Destroys every listed unit except the local player and null entries, then empties both
	/// collections. Afterwards the local player is still alive but no longer listed in either
	/// collection.
	/// </summary>
	private void ClearUnits()
	{
		for (int i = 0; i < units.Count; i++)
		{
			MovableUnit unit = units[i];
			if (unit == player || unit == null)
			{
				continue;
			}

			// A player's pet is reached only through the player unit, so it is destroyed here
			// before its owner.
			PlayerUnit PlayerUnit = unit as PlayerUnit;
			if (PlayerUnit != null && PlayerUnit.pet != null)
			{
				PlayerUnit.pet.destroy();
			}
			unit.destroy();
		}
		units.Clear();
        dicUnits.Clear();
	}


	/// <summary>
	/// `flag` is a bitmask of DefenseTileValue bits. Null or destroyed units, which Unity's bool
	/// conversion treats as false, and the local player are ignored.
	/// </summary>
	public void HandleUnitLeft(MovableUnit unit, int flag) //DefenseTileValue
	{
		if (unit)
		{
			if (unit.id != player.id)
			{
				// Looked up before any removal; it may be null, and every use below checks for
				// that.
				ResourceUnit unitRes = ResourceManager.Get().getUnitByID(unit.resourceUnit);
				// Respawnable units stay registered so they can come back. Only other units are
				// dropped from both collections and the couple list.
				if (!unit.Contains(UnitFlag.CAN_RESPAWN))
				{
					RemoveUnit(unit);
					UpdateCoupleList();
					if (unitRes != null && unitRes.soundAtDead != null)
					{
						AudioController.Play(unitRes.soundAtDead);
					}
				}

				// Dead units with a non-item resource are hidden rather than destroyed. A missing
				// resource, a live unit or an item unit falls through to destroy.
				if (unit.unitInfo.hp <= 0 && unitRes != null && !unitRes.isItemUnit)
				{
					unit.hide();
					// Exp points float up only in mode 22 for enemyTag 1 on stages that allow it.
					// If either NPC_COLLECT_GOODS or NPC_COLLECT_SMELLITEM is set in `flag`, the
					// AND is non-zero and no points show.
					if (room.mode == 22 && unit.unitInfo.enemyTag == 1 && StoryModeConstants.ShowPoint(terrain.dataID) &&
						(flag & (int)DefenseTileValue.NPC_COLLECT_GOODS) == 0 && (flag & (int)DefenseTileValue.NPC_COLLECT_SMELLITEM) == 0)
					{
						ShowPoint(unit, unitRes.exp);
					}
				}
				else
				{
					unit.destroy();

					// The door sound plays only before the room starts, outside mode 18 and
					// outside booth modes.
					if (room.mode != 18 && !room.isStarted && !Constants.Mode.IsBoothMode(room.mode))
					{
						AudioController.Play("SE_door_2");
					}
				}

                // The mode manager is told about every non-local unit that leaves, whether it was
                // kept, hidden or destroyed.
                room.modeManager.HandleUnitLeft(unit);
			}
		}
	}

	/// <summary>
	/// Does nothing when the point is 0 or negative. The spawned text gets its position before
	/// SetParent, which keeps world position by default, so it stays over the unit.
	/// </summary>
	public void ShowPoint(MovableUnit unit, int point, bool isDamagePoint = false)
	{
		var pool = PathologicalGames.PoolManager.Pools["Defense2"];
		if (pool != null && point > 0)
		{
			Transform tr = pool.Spawn("GetTextPrefab");
			GetTextUnit getTextUnit = tr.GetComponent<GetTextUnit>();
			tr.position = unit.transform.position;
			tr.SetParent(worldCanvas.transform);
			getTextUnit.Init(point, isDamagePoint);
		}
	}

	/// <summary>
	/// Rebuilds couples from `couplePairs`, a flat list read two at a time: [a,b,c,d] gives (a,b)
	/// and (c,d), and an odd trailing id is ignored. Couples whose effect is gone are pruned first.
	/// </summary>
	private void UpdateCoupleList()
	{
		List<long> pairs = room.troom.couplePairs;
		// Walks backwards so RemoveAt does not shift unvisited entries past the index.
		for (int i = coupleList.Count - 1; i >= 0; i--)
		{
			if (coupleList[i].effect == null)
			{
				coupleList.RemoveAt(i);
			}
		}
		for (int i = 0; i + 1 < pairs.Count; i += 2)
		{
			long pair1 = pairs[i];
			long pair2 = pairs[i + 1];
			MovableUnit player1 = null;
			MovableUnit player2 = null;
			// No lookups happen until the local player exists, so no couple is formed before that.
			if (player != null)
			{
				player1 = GetUnitByPlayerID(pair1);
				player2 = GetUnitByPlayerID(pair2);
			}
			if (player1 != null && player2 != null)
			{
				int size = coupleList.Count;
				bool alreadyHasCouple = false;
				for (int j = 0; j < size; j++)
				{
					// Only player1 is checked against both sides of existing couples; player2 is
					// not checked.
					if (coupleList[j].player1 == player1 || coupleList[j].player2 == player1)
					{
						alreadyHasCouple = true;
						break;
					}
				}
				if (!alreadyHasCouple)
				{
					coupleList.Add(new Couple(player1, player2));
				}
			}
		}
	}

	/// <summary>
	/// `type` selects the action, and the meaning of `param` depends on it. Most cases index
	/// `param` directly and expect the server to send enough values; only some check Count. Unknown
	/// types do nothing, and a `return` inside a case acts like `break` because nothing follows the
	/// switch.
	/// </summary>
	private void HandleFireCustomEvent(int type, List<int> param)
	{
		switch (type)
		{
			case 1:
				AudioController.Play("SE_DESTROY_SWITCH");
				if (LadderObserve) _switchPointPanel.KillSwitch(param[0]);
				break;
			case 2:
				AudioController.Play("SE_OCCUPATION");
				break;
			case 25:
				AudioController.Play("SE_OCCUPATION2");
				break;
			case 4:
				ShowCritical();
				break;
			case 7:
				showZombieAttack();
				break;
			case 13:
				AudioController.Play("Ice_start");
				break;
			case 14:
				AudioController.Play("Ice_end");
				break;
			case 16:
				if (param.Count > 0)
				{
					int id = param[0];
					MovableUnit unit = GetUnitByID(id);
					if (unit == null) return;

					// Respawn completes only for units not marked CannotSurvive (see case 40).
					if (unit.CannotSurvive == false)
						unit.SuccessRespawn();
				}
				break;
			case 19:
				if (param.Count > 0)
				{
					int id = param[0];
					MovableUnit unit = GetUnitByID(id);
					if (unit != null)
						unit.OnTryRespawn();
				}
				break;
			case 20:
				//폭탄 인디케이터 생성 및 적용
				if (param.Count > 0)
				{
					int id = param[0];
					MovableUnit unit = GetUnitByID(id);
					if (unit != null)
						unit.ReadyToBomb();
				}
				break;
			case 21:
				zombieTrigger.Play();
				break;
			case 22:
				StartDefense2BossOutro();
				break;
			case 23:
				OnDefense2IntroEnd();
				break;
			case 24:
				OnDefense2OutroEnd();
				break;
			case 26:
				if (StoryModeConstants.IsDF2EP2Stage2(terrain.dataID))
				{
					if (param[0] == 1)
					{
						//맵 클리어
						OnDefense2Ep2Stage2End();
					}
				}
				break;
			case 27:
				//EP2 보스 공격
				if (!StoryModeConstants.IsDF2EP2Stage5(terrain.dataID)) return;

				// Value 1270 starts the berserk coroutine, values 1210 to 1229 show an attack
				// route, and any other value is ignored.
				var type27 = param[0];
				if (type27 == 1270)
				{
					StartCoroutine(SetEP2BossBerserk());
				}
				else if (type27 >= 1210 && type27 < 1230)
				{
					// `_beforeWarn` is shared with case 32, so starting either warning stops
					// whichever one was running.
					if (_beforeWarn != null) StopCoroutine(_beforeWarn);
					_beforeWarn = StartCoroutine(ShowBossAttackRoute(type27));
				}
				break;
			case 28:
				//EP2 행동 경고 이펙트
				if (!StoryModeConstants.IsDF2EP2Stage5(terrain.dataID)) return;

				var x28 = param[0];
				var y28 = param[1];

				// param[0] and param[1] index the `_warnings` grid as x and y; empty cells are
				// skipped.
				var warning = _warnings[x28, y28];
				if (warning != null)
				{
					warning.SetTrigger("Waring");
				}
				break;
			case 30:
				//부메랑 러시 - 카운트 다운
				AudioController.Play("SE_RACE_COUNT_123");
				break;
			case 31:
				//부메랑 러시 - 시작
				AudioController.Play("SE_RACE_START");
				break;
			case 32:
				//ICE WALL 공격
				if (_beforeWarn != null) StopCoroutine(_beforeWarn);
				_beforeWarn = StartCoroutine(ShowIceWallWarning(param[0])); //공격 방향
				break;
			case 33:
				//출입할 수 없는 시설(NoEntrance)이 존재하는 맵에서 시설을 복구했을 경우, 전체 경로를 다시 찾아줌
				Refresh();
				break;
			case 34: //비밀방 입장 시도
                // The callback reads `param[0]` when the player confirms, not when the popup
                // opens. Only result 1 sends the room id with the typed text.
                Panel_Input_Alert popup = GameManager.Get().showAlert(LocalizerUtility.Localized("PasswordPlease"), Panel_Alert.ButtonType.INPUT, delegate (Panel_Alert sender, int result)
				{
					if (result == 1)
					{
						Panel_Input_Alert alert = sender as Panel_Input_Alert;
						Packet packet = new Packet();
						packet.type = Packet.Type.JOIN_SECRET_SUB_ROOM;
						sylefen.JoinSecretSubRoom jssr = new sylefen.JoinSecretSubRoom();
						jssr.id = param[0];
						jssr.secret = alert.text;
						Utility.AppendValue(packet, jssr);
						ClientManager.SendPacket(packet, true);
					}
				}) as Panel_Input_Alert;
				// The title is set on the returned popup after showAlert has created it.
				popup.title = LocalizerUtility.Localized("SecretRoom");
				break;
			case 35:
				//DF2, EP3 BOSS 등장시 카메라 세팅
				if (StoryModeConstants.IsDF2EP3Stage1(terrain.dataID))
					OnDefense2Ep3Stage1CameraSetting(param[0], param[1]);
				break;
			case 36:
				//DF2, EP3 BOSS 공격(게이지 조절)
				if (!StoryModeConstants.IsDF2EP3Stage1(terrain.dataID)) return;

				progressPanel.Set(true, param[0], param[1]);
				break;
			case 37:
				//DF2, EP3 BOSS 공격(예고/타격)
				if (!StoryModeConstants.IsDF2EP3Stage2(terrain.dataID)) return;

				//optionIndex(마른 가시 일때의 인덱스): 0
				//optionIndex(수액 폭파 일때의 인덱스): 1
				if (_djSkillCoroutine != null) StopCoroutine(_djSkillCoroutine);
				// Only one boss skill display runs at a time; the previous coroutine is stopped
				// first.
				_djSkillCoroutine = StartCoroutine(ShowDJBossSKill(param[0], param[1]));
				break;
			case 38:
				//DF2, EP3 BOSS 범위 갱신
				if (!StoryModeConstants.IsDF2EP3Stage3(terrain.dataID)) return;

				UseHarleyQuinnSkill(param[0], param[1]);
				break;
			case 39:
				//DF2, EP3 BOSS 범위 갱신
				if (!StoryModeConstants.IsDF2EP3Stage4(terrain.dataID)) return;

				UseSamuelSkill(param[0], param[1]);
				break;
			case 40:
				// idx 0 : playerID
				// idx 1 : isSet(1 = true, 0 = false)
				if (param[0] == -1) //자신
				{
					// Convert.ToBoolean treats any non-zero value as true. For example, [-1, 1]
					// marks the local player as unable to survive.
					player.CannotSurvive = Convert.ToBoolean(param[1]);
				}
				else
				{
					MovableUnit unit = GetUnitByID(param[0]);
					if (unit != null)
					{
						unit.CannotSurvive = Convert.ToBoolean(param[1]);
					}
				}
                break;
            case 41:
                // Set before the credits start, so results handling sees that the player must
                // leave.
                _mustLeaveAtResult = true;
				StartCoroutine(ShowCredits());
				break;
            case 42:
                //두둥~!!! 짜잔~!!!
				roundResultPanel = Instantiate(roundResultPanelPrefab, _panelFront) as Panel_RoundResult;
				roundResultPanel.Show(param[0], param[1], param[2]);
				break;
            case 43:
                //NOM NOM NOM
                if (room.mode == (int)Constants.Mode.NOM_NOM_NOM && room.modeManager is Mode36Manager_NOMNOMNOM)
                {
                    Mode36Manager_NOMNOMNOM mNOM = room.modeManager as Mode36Manager_NOMNOMNOM;
                    // The two values are passed in reverse order: param[1] first, then param[0].
                    mNOM.SetPreyPredator(param[1], param[0]);
                }
                break;
            case 44:
                //냄새 아이템 사용
                if (room.mode == (int)Constants.Mode.NOM_NOM_NOM && room.modeManager is Mode36Manager_NOMNOMNOM)
                {
                    Mode36Manager_NOMNOMNOM mNOM = room.modeManager as Mode36Manager_NOMNOMNOM;
                    // The same event type serves two modes, and the mode manager's concrete type
                    // decides which call runs.
                    mNOM.UseSmellItem(param[0], param[1]);
                }
				else if(room.mode == (int)Constants.Mode.ESCAPE && room.modeManager is Mode37Manager_ESCAPE)
				{
					Mode37Manager_ESCAPE esc = room.modeManager as Mode37Manager_ESCAPE;
					esc.AddSmellTarget(param[0], param[1]);
				}
				break;
            case 45:
				// Lights the first param[0] of five indicators; for example, 3 turns on indices 0
				// to 2 and turns off 3 and 4.
				for (int i = 0; i < 5; i++)
				{
					NNNSpeedStack[i].SetActive(param[0] > i);
				}
				break;
            case 47:
				//시간 추가 (n초 빨리 감, n초 늦게 감)
				room.timer += param[0];
				StartCoroutine(TimeBonus(string.Format(LocalizerUtility.Localized(string.Format("TimerComment{0}", param[1])), param[0])));
                break;
            case 48:
				//캐비넷에서 불쑥!
				var res = ResourceManager.Get().getSkillByID(1480);
				// Server coordinates are converted to client space and pushed 0.5 forward on z.
				// Random.Range with ints excludes the upper bound, so triggers run from DANCER0 to
				// DANCER8.
				var anim = ShowEffect(res, player, null, Utility.ToClientPos(new Vector3(param[0], param[1])) + new Vector3(0, 0, 0.5f)).GetComponent<Animator>();
				if(anim)
				{
					var clip = string.Format("DANCER{0}", UnityEngine.Random.Range(0, 9));
					anim.SetTrigger(clip);
				}
				AudioController.Play("SE_CABINET");
                break;
			case 50:
				//자신의 escape 상황을 출력
				escapePanel.SetUI(param);
				// The mark is set only when param[0] is 0 and param[1] is 2. The key sound plays
				// even when the mode manager is not the escape manager.
				bool isSecretMark = (param[0] == 0 && param[1] == 2);
                Mode37Manager_ESCAPE mS = room.modeManager as Mode37Manager_ESCAPE;
                if (mS != null)
                {
                    mS.SetSecretMark(isSecretMark);
                }
                if (isSecretMark)
				{
					AudioController.Play("SE_GET_KEY");
				}
				break;
			case 51:
				//escape UI 활성화(true/false)
				escapePanel.ShowUI(Convert.ToBoolean(param[0]));
				break;
			case 52:
				SetInGameObserver(Convert.ToBoolean(param[0]));
				break;
			case 53:
				Mode18Manager_PLAZA plaza = room.modeManager as Mode18Manager_PLAZA;
				if (plaza != null)
				{
					plaza.bgmSetted = param[0] == 1;
				}
				break;
			case 54:
				AddPrefabToCamera();
				break;
			case 55:
				AudioController.Play("SE_SHOW_TRUE_PET_DIE");
				break;
			case 56:
				AudioController.Play("SE_SHOW_FAKE_PET_DIE");
				break;
			case 57:
				//옷장 이펙트
				MovableUnit mU = GetUnitByID(param[0]);
				if (mU != null)
				{
					mU.SetClosetEffect(param[1] == 1);
					// Resets the unit's closet timer whenever the effect is toggled.
					mU.unitInfo.duringCloset = 0;
				}
				break;
			case 58:
				npcDialog.ShowClientDialog(param[0]);
				break;
			case 60:
				if (room.mode == 22)
				{
					// In mode 22, the grayscale, injury, medic and fix UI are closed before the
					// animation plays.
					SetGrayscale(false); //기부자 치유 강제 종료
					ShowInjuryUI(false);
					if (panelMedic != null)
					{
						Utility.SetActive(panelMedic, false);
					}
					if (panelFix != null)
					{
						Utility.SetActive(panelFix, false);
					}
				}
				PlayAnimation(param[0]);
				break;
			case 61:
				EndAnimation(false);
				break;
			case 62:
				//싱글 모드 스토리 상자 오픈
				if (param.Count == 2)
				{
					ResourceItem ri = ResourceManager.Get().getItemByID(param[0]);
					if (ri != null)
					{
						singleGotItem.GotItem(ri, param[1]);
					}
				}
				break;
			case 63:
				//싱글 모드 퀘스트 보상
				singleGotItem.GotTrophy();
				break;
			case 64:
				//싱글 모드 저장 포인트 통과
				SingleSaveData.Show(true);
				AudioController.Play("SE_SINGLE_STORY_SAVE_POINT");
				break;
			case 66:
				//싱글 모드 패널 열기
				SingleGamePanelPanel.OnClose();
				SingleGamePanelPanel.OnShow(Convert.ToBoolean(param[0]), param[1]);
				break;
			case 67:
				player.SetMoveByOther(Convert.ToBoolean(param[0]));
				break;
			case 68:
				player.SetFixedDirection(Convert.ToBoolean(param[0]), param[1], param[2]);
				break;
			case 70:
				//halloween boss user
				if(halloweenBossPanel == null)
				{
					GameObject pfHalloweenBossUser = Resources.Load<GameObject>("Panel_HalloweenBoss");
					halloweenBossPanel = Instantiate(pfHalloweenBossUser).GetComponent<Panel_HalloweenRaidInfo>();
					Transform tr = halloweenBossPanel.transform;
					tr.SetParent(commonTopRight.transform);
					tr.localPosition = new Vector3(-350f, -115f);
					tr.localScale = Vector3.one;
				}

				if(param.Count == 0)
				{
					halloweenBossPanel.SetFailure();
				}
				else
				{
					halloweenBossPanel.Init(param[0], param[1]);
				}
				Utility.SetActive(halloweenBossPanel, true);
				break;
			case 72:
				//고질라 유닛 회복 및 고래기 스킬 발동
				MovableUnit godzillaUnit = GetUnitByID(param[0]);
				// Heals the unit, then fires skill 1519 from the unit's own position and facing.
				if (godzillaUnit == null) break;

				godzillaUnit.HandleUnitHealed();
				godzillaUnit.ShootSkill(1519, godzillaUnit.gamePosition, godzillaUnit.gameDirection);
				AudioController.Play("NPC_spawn");
				break;
			case 73:
				if(DrawingPanel != null)
				{
					DrawingPanel.SetDecoratable(param[0] == 1);
				}
				break;
			case 74:
				//camp maze - 플레이어 꼬리에 펫 생성
				var mRoom = room.modeManager as Mode42Manager_CAMP_MAZE;
				if (mRoom == null) { break; }
				var campPlayer = GetUnitByID(param[0]) as PlayerUnit;
				if (campPlayer == null)
				{
					return;
				}
				var pet = GetUnitByID(param[1]);
				if (pet == null)
				{
					return;
				}
				mRoom.CreateTailPet(campPlayer, pet);
				break;
			case 75:
				//카메라 고정 위치 설정/해제
				if (param[0] == 1)
				{
					// When no "CAM_POS" object exists, the camera target is left unchanged.
					GameObject camPos = terrain.GetMapObjectByName("CAM_POS");
					if (camPos != null)
					{
						followCamera.SetTarget(camPos);
					}
				}
				else
				{
					followCamera.SetTarget(null);
				}
				break;
			case 76:
				StartCoroutine(MakeCatchAnim());
				if (player != null)
				{
					// Ends any hold in progress and fills the gauge, so Update re-enables the
					// pressing button.
					player.duringPress = false;
					player.skillGuage = 1f;
				}
				break;
			case 77:
				var cheer = room.modeManager as Mode50Manager_BOOTH_MODE_CHEERLEADING;
				if (cheer == null)
				{
					return;
				}
				cheer.HandleResult(param[0], param[1]);
				break;
			case 78:
				SetController(param[0] == 1);
				break;
			case 79:
				SetSkillBtn(param[0] == 1);
				break;
			case 80:
				ResourceSkill effectSkill = ResourceManager.Get().getSkillByID(param[0]);
				ShowEffect(effectSkill, player, null, Utility.ToClientPos(new Vector3(param[1], param[2])));
				break;
			case 81:
				// The static list is assigned before the popup is fetched and initialized.
				Popup_BoothStamp.paramList = param;
				Popup_BoothStamp stampPopup = Singleton<PopupManager>.Get().TryGetPopup<Popup_BoothStamp>(PopupManager.Type.Popup_BoothStamp);
				if (stampPopup != null)
				{
					stampPopup.Initialize();
				}
				break;
			case 82:
				var fairyTale = room.modeManager as Mode54Manager_BOOTH_MODE_FAIRY_TALE;
				if (fairyTale == null)
				{
					return;
				}
				fairyTale.SetQuestion(param[0] == 1, param[1]);
				break;
			case 84:
				var rescue = room.modeManager as Mode55Manager_RESCUE;
				if (rescue == null)
				{
					return;
				}
				if (param[0] == 0)
				{
					// Removes the leading selector from the caller's list, so the select panel
					// receives only the remaining values.
					param.RemoveAt(0);
					rescue.ShowSelectPanel(param);
				}
				else if (param[0] == 1)
				{
					rescue.SetSelected(param[1]);
				}
				break;
			case 85:
				MovableUnit targetUnit = GetUnitByID(param[0]);
				// If the unit is not found, the camera target is cleared.
				followCamera.SetTarget(targetUnit != null ? targetUnit.gameObject : null);
				break;
			case 86:
				var singleStory = room.modeManager as Mode39Manager_SINGLE_STORY;
				if (singleStory != null)
				{
					bool isDiscovered = param[0] == 1;
					bool isExistCrow = param[1] == 1;
					singleStory.isDiscovered = isDiscovered;
					singleStory.isExistCrow = isExistCrow;
					// Discovery or a crow closes the single-mode panel if it is open.
					if (isDiscovered || isExistCrow)
					{
						if (SingleGamePanelPanel != null && Utility.IsActive(SingleGamePanelPanel))
						{
							SingleGamePanelPanel.OnClose();
						}
					}
				}
				break;
			case 90:
				OnClickLeaveRoom();
				GameManager.Get().ladderInvalidated = true;
				break;
			case 89:
				var defense2 = room.modeManager as Mode22Manager_DEFENSE_2;
				if (defense2 == null)
				{
					return;
				}
				// param[0] chooses the sub-action from 0 to 3; other values do nothing.
				switch (param[0])
				{
					case 0:
						defense2.ShowSelectPanel();
						break;
					case 1:
						defense2.SetSelected(param[1], param[2]);
						break;
					case 2:
						defense2.SetDeselected(param[1]);
						break;
					case 3:
						defense2.SetReady(param[1]);
						break;
				}
				break;
			case 91:
				MovableUnit hitUnit = GetUnitByID(param[0]);
				if (hitUnit != null)
				{
					hitUnit.ShowEffectHit(false);
				}
				break;
			case 92:
				MovableUnit fixUnit = GetUnitByID(param[0]);
				if (fixUnit != null)
				{
					fixUnit.ShowEffectFix();
				}
				break;
			case 93:
				// Created once under the current scene's canvas and reused for later events.
				if (songpyunPanel == null)
				{
					GameObject pfSongpyun = Resources.Load<GameObject>("Panel_Songpyun");
					songpyunPanel = Instantiate(pfSongpyun).GetComponent<Panel_Songpyun>();
					Transform songpyunTr = songpyunPanel.transform;
					songpyunTr.SetParent(GameManager.Get().currentScene.canvas.transform);
					songpyunTr.localPosition = Vector3.zero;
					songpyunTr.localScale = Vector3.one;
				}
				songpyunPanel.Init(param[0], param[1], param[2]);
				Utility.SetActive(songpyunPanel, true);
				break;
		}
	}
	
	/* room 메시지 end */ 


	/* Auxiliary */ 

	// 아이템 타일이 터치되었을 시
	private void HandleEventTouched(ItemTile itemtile)
	{
		// Only SwitchByTouch effects react to a touch; a tile may hold several, and each is
		// applied.
		for (int i = 0; i < itemtile.data.effects.Count; i++)
		{
			ResourceItemTile.Effect itemtileEffect = itemtile.data.effects[i];
			if (itemtileEffect.type == ResourceItemTile.EffectType.SwitchByTouch)
			{
				terrain.ChangeItemTile(itemtile, itemtileEffect);
			}
		}
	}

	// 트리거의 조건을 만족했을 시
	private void HandleEventTrigger(List<int> dataIDs)
	{
		// The server-driven counterpart of the touch handler: only SwitchByServer effects on the
		// listed tiles are applied.
		List<ItemTile> itemtileList = terrain.GetTilesByDataIDList(dataIDs);
		for (int i = 0; i < itemtileList.Count; i++)
		{
			ItemTile itemtile = itemtileList[i];
			for (int j = 0; j < itemtile.data.effects.Count; j++)
			{
				ResourceItemTile.Effect itemtileEffect = itemtile.data.effects[j];
				if (itemtileEffect.type == ResourceItemTile.EffectType.SwitchByServer)
				{
					terrain.ChangeItemTile(itemtile, itemtileEffect);
				}
			}
		}
	}

	// 유닛의 움직임이 있다고 서버로부터 통보받았을 시. (다른 유닛)
	private void HandleTMove(sylefen.TMove move)
	{
		long id = move.id;
		int fieldID = move.fieldID;
		// A fieldID of 0 or below applies to any field; otherwise it must match the current
		// terrain. Ids with no known unit are ignored.
		if (fieldID <= 0 || fieldID == terrain.fieldID)
		{
			MovableUnit unit = GetUnitByID(id);
			if (unit != null)
			{
				unit.HandleUnitMoveShort(move);
				if (_observerMode)
				{
					RefreshPlayerList(false); //관전 모드일 시 관전자 리스트 순서 움직이는 순서대로 출력
				}
			}
		}
	}
	/* Auxiliary end */ 


	/* other method */ 
	public void Update()
	{
		// Counts the center label down in real time and hides it together with its background at
		// zero, leaving -1.
		if (Utility.IsActive(centerLabel))
		{
			centerLabelTime -= Time.deltaTime;
			if (centerLabelTime <= 0)
			{
				centerLabelTime = -1f;
				Utility.SetActive(centerLabel, false);
				Utility.SetActive(centerLabelBg, false);
			}
		}

		// Skills lock only when both SKILL_SEALED and BIND hold. While locked, the cooldown loop
		// is skipped, so non-pressing timers freeze.
		bool lockSkill = player != null && player.Contains(UnitState.SKILL_SEALED, true) && player.Contains(UnitState.BIND, true);
		// handle skills
		if (!lockSkill)
		{
			for (int i = 0; i < skillTimers.Length; i++)
			{
				// Pressing-type skills use the gauge loop below instead of timers.
				if (IsSkillType(i, ResourceSkill.EffectType.PRESSING)) { continue; }

				UIImageButton button = skillButtons[i];
				ResourceSkill skill = skills[i];
				// The gauge array may be shorter than the timer array; missing entries are null.
				UISprite buttonGauge = i >= skillButtonGauges.Length ? null : skillButtonGauges[i];
				CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat time = skillTimers[i];
				// A null skill or negative timer counts as ready. In that case HandleSkillReady is
				// called again on every frame.
				if (skill == null || time < 0f)
				{
					if (skill != null && room != null && room.modeManager != null)
					{
						room.modeManager.HandleSkillReady(skill);
					}
					button.target.fillAmount = 1f;
                    if(buttonGauge != null)
                    {
                        buttonGauge.fillAmount = 1f;
                    }
				}
				else
				{
					CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat maxCoolTime = maxCoolTimes[i];
					// Fill shows the elapsed fraction. For example, with max 4 and time 1 left,
					// both fills become 0.75.
					if (time > maxCoolTime) time = maxCoolTime; //latency를 고려한 예외처리
					button.target.fillAmount = (maxCoolTime - time) / maxCoolTime;
                    if(buttonGauge != null)
                    {
                        buttonGauge.fillAmount = (maxCoolTime - time) / maxCoolTime;
                    }
					time -= Time.deltaTime;
					// The decremented timer is written back to the array so the next frame
					// continues from it.
					skillTimers[i] = time;
					if (time < 0f)
					{
						if (skill != null && room != null && room.modeManager != null)
						{
							room.modeManager.HandleSkillReady(skill);
						}

						button.target.color = Color.white;
						button.isEnabled = true;

						// Once ready, the next full cooldown is shotDelay for skill 100 and the
						// skill's coolTime for any other skill.
						maxCoolTimes[i] = skill.id == 100 ? shotDelay : skill.coolTime;
					}
				}
			}
		}
		
		for (int i = 0; i < skills.Length; i++)
		{
			if (IsSkillType(i, ResourceSkill.EffectType.PRESSING) && player != null)
			{
				UISprite buttonGauge = skillButtonGauges[i];
				UIImageButton button = skillButtons[i];

				if (player.duringPress)
				{
					// The slot index doubles as the mouse button index. A hold ends when that
					// button, Space and F are all released.
					if (!(Input.GetMouseButton(i) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.F)))
					{
						player.duringPress = false;
					}
				}
				else
				{
					// The button re-enables only outside a hold and once the gauge reaches 1.
					if (player.skillGuage >= 1f)
					{
						button.target.color = Color.white;
						button.isEnabled = true;
					}
				}

				float value = player.skillGuage;
				if (buttonGauge != null)
                    buttonGauge.fillAmount = value;

				button.target.fillAmount = value;

				//화상진압, 숨바꼭질 다이얼로그
				if (Utility.IsActive(defense2Fireman))
					defense2Fireman.value = value;

				if (Utility.IsActive(sneakProgress))
					sneakProgress.value = value;
			}
		}

		// Input is ignored while any popup is up. clickingKey is reset to -1 every frame before
		// touches are read.
		if (_enableController && !GameManager.Get().hasPopup())
		{
			GameManager.Controller ctrl = GameManager.Get().controller;
			ctrl.clickingKey = -1;

			if (Utility.IsActive(controller) && Input.GetMouseButton(0) && !Utility.IsActive(npcDialog))
			{
				bool controllerOn = false;
				foreach (Touch touch in Input.touches)
				{
					controllerOn = handleTouchMove(touch.position);
					if (controllerOn)
						break;
				}

				// A handled touch returns from Update early, skipping the camera, zoom and tween
				// steps for that frame.
				if (controllerOn)
					return;
			}
			else
			{
				// With no active touch, the knob eases back toward the pad center until it is
				// within 0.01 units (sqrMagnitude 0.0001).
				inCircle = false;
				dpadSprite.spriteName = "dpad_none";

				if ((dpadCtrlSprite.cachedTransform.position - dpadSprite.cachedTransform.position).sqrMagnitude > 0.0001f)
					dpadCtrlSprite.cachedTransform.position = Vector3.Lerp(dpadCtrlSprite.cachedTransform.position, dpadSprite.cachedTransform.position, Time.deltaTime * 10f);
			}
		}

        // camera (forceFollowing)
        if (_isCameraWalking)
        {
            _fCameraWalkingTimePassed += Time.deltaTime;
            if (_fCameraWalkingTimePassed >= _cameraWalkingTime)
            {
                _isCameraWalking = false;
                terrain.followCamera.enabled = true;
            }
            else
            {
                // Linear walk between two points. For example, with a 2 s walk and 0.5 s passed, t
                // is 0.25 and the camera sits a quarter of the way along.
                float t = _fCameraWalkingTimePassed / _cameraWalkingTime;
                Vector3 diff = _cameraWalkingDest - _cameraWalkingFrom;
                terrain.followCamera.transform.position = _cameraWalkingFrom + (diff * t);
            }
        }

        //줌 인/아웃 풀릴 시
        if (_isZoom && isDuringEffect)
        {
            // Changes the orthographic size by `_zoomValue` per second until `_zoomDuration` runs
            // out.
            if (_zoomDuration > 0)
            {
                followCamera.GetCamera.orthographicSize += _zoomValue * Time.deltaTime;
                _zoomDuration -= Time.deltaTime;
            }
            else
            {
                _isZoom = false;
            }
        }

		// Outside effects, a player outside the camera area has the mode's default size reapplied
		// every frame, except in development mode.
		if(!isDuringEffect && player != null && !player.inCameraArea && !Constants.DEVELOPMENT_MODE)
        {
			followCamera.GetCamera.orthographicSize = room.modeManager.GetDefaultCameraSize();
		}

		if(threeHeadZombieObject != null && Utility.IsActive(threeHeadZombieObject) && !tweenStart)
        {
			// Once the object comes within the camera's ortho width plus 32 of the right map edge,
			// it tweens over 5 s to 192 short of that edge. `tweenStart` keeps the tween from
			// restarting.
			if(threeHeadZombieObject.transform.position.x >= terrain.mapBounds.xMax - followCamera.orthoWidth - 32)
            {
				threeHeadZombieObject.transform.DOMove(new Vector3(terrain.mapBounds.xMax - 192, threeHeadZombieObject.transform.position.y), 5f, false);
				tweenStart = true;
            }
        }
	}
	/* other method end */
}
