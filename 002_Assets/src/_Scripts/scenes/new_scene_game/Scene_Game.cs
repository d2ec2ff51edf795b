/*
 * Runs the scripted Heroes episode 1 ending, which loads an animation, moves, shakes and zooms the
 * camera on a timeline, then shows the ending object and calls OnDefense2OutroEnd. Screen fades go
 * through one coroutine that tweens the alpha of the shared black widget. A grid of warning
 * animators, one per map tile, is built by InitWarnings and pulsed by the ice-wall and
 * boss-pattern coroutines. Button handlers send custom-map and start packets through
 * ClientManager. Refresh recomputes the visibility of most panels from room mode, room state and
 * observer flags, and it sets some widgets before later lines read their active state.
 */
using sylefen;
using PathologicalGames;
using System;
using System.Collections;
using UnityEngine;

public partial class Scene_Game : Scene_Base
{

	private IEnumerator HeroesEp1Outro()
	{
		// Set before anything else, and this coroutine never clears it; OnDefense2OutroEnd is
		// reached only after the whole 14-second timeline (2.5+2.5+0.5+0.5+0.5+1+3.5+3).
		_isDuringDefense2Outro = true;
		Vector3 directingPos = new Vector3(2416f, 1360f);
		// The animation's z comes from its y, so the z must be computed after x and y are fixed.
		directingPos.z = Utility.GetZPos(directingPos.y);
		GameObject introPrefab = Resources.Load("Animations/Defense2/HeroesEp1_Ending", typeof(GameObject)) as GameObject;
		IntroAnim = NGUITools.AddChild(worldCanvas.gameObject, introPrefab).GetComponent<Animator>();
		IntroAnim.transform.localPosition = directingPos;
		// z is forced to -2000 only after the animation is placed, so every effect and camera
		// target derived from directingPos uses -2000. For example, the effect point is (2416+224,
		// 1360+128-10, -2000) = (2640, 1478, -2000).
		directingPos.z = -2000f;
		SetEffectStart(directingPos + new Vector3(7f, 4f) * 32f + new Vector3(0f, -10f), notUseGrayscale: false);
		followCamera.GetCamera.orthographicSize = 166f;
		HidePlayers();
		yield return new WaitForSeconds(2.5f);
		// This is 11 tiles up plus 16, at (2640, 1728). The camera then snaps back to the effect
		// point (2640, 1478) and ends at 10 tiles up plus 16, (2640, 1696).
		Vector3 targetPos = directingPos + new Vector3(7f, 11f) * 32f + new Vector3(0f, 16f);
		followCamera.SetFix(set: true, targetPos);
		yield return new WaitForSeconds(2.5f);
		ShakeCamera.Shake(5f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		targetPos = directingPos + new Vector3(7f, 4f) * 32f + new Vector3(0f, -10f);
		followCamera.SetFix(set: true, targetPos);
		yield return new WaitForSeconds(0.5f);
		ShakeCamera.Shake(5f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		targetPos = directingPos + new Vector3(7f, 10f) * 32f + new Vector3(0f, 16f);
		// The walk and the zoom both run over 3 s, but SetFix pins the camera on the final target
		// after only 1 s.
		CameraWalking(followCamera.transform.localPosition, targetPos, 3f);
		CameraZoom(211f, 3f);
		yield return new WaitForSeconds(1f);
		followCamera.SetFix(set: true, targetPos);
		yield return new WaitForSeconds(3.5f);
		Utility.SetActive(defense2_ending, active: true);
		yield return new WaitForSeconds(3f);
		Utility.SetActive(defense2_ending, active: false);
		OnDefense2OutroEnd(broken: false);
	}

	/// <summary>
	/// Goes opaque at once without a tween, unlike FadeOut.
	/// </summary>
	public void BlackOut()
	{
		black.alpha = 1f;
		Utility.SetActive(black, active: true);
		Utility.SetActive(poolChatBalloons, active: true);
	}

	/// <summary>
	/// Alpha runs 0 to 1, so the screen ends fully covered; FadeIn is the reverse.
	/// </summary>
	public void FadeOut(float time, Action action = null)
	{
		StartCoroutine(FadeInner(0f, 1f, time, action));
	}

	public void FadeIn(float time, Action action = null)
	{
		StartCoroutine(FadeInner(1f, 0f, time, action));
	}

	private IEnumerator FadeInner(float from, float to, float time, Action action)
	{
		// The start alpha is applied and the widget shown before the one-frame wait, so the first
		// visible frame already has the starting opacity.
		black.alpha = from;
		Utility.SetActive(black, active: true);
		yield return new WaitForEndOfFrame();
		TweenAlpha ta = black.GetComponent<TweenAlpha>();
		ta.from = from;
		ta.to = to;
		ta.duration = time;
		// The reset makes the tween restart from 'from' even if an earlier fade left it part-way.
		ta.ResetToBeginning();
		ta.PlayForward();
		// The callback is timed by WaitForSeconds rather than tied to the tween's finish, and
		// black is left active even when alpha reaches 0.
		yield return new WaitForSeconds(time);
		if (action != null)
		{
			action();
		}
	}

	private IEnumerator ShowIceWallWarning(int level)
	{
		if (_warnings == null)
		{
			yield break;
		}
		// Each level trims two tiles from every side. With a 20x20 grid and level 2, start=2 and
		// iEnd=jEnd=18, and only cells where i or j is 2, 3, 16 or 17 fire, which is a ring two
		// tiles wide.
		int excludeSize = (level - 1) * 2;
		int start = excludeSize;
		int iEnd = _warnings.GetLength(0) - excludeSize;
		int jEnd = _warnings.GetLength(1) - excludeSize;
		// Three pulses one second apart. If level is so large that start >= iEnd, nothing fires
		// but the 3 s of waits still run.
		for (int k = 0; k < 3; k++)
		{
			for (int i = start; i < iEnd; i++)
			{
				for (int j = start; j < jEnd; j++)
				{
					if (i <= start + 1 || i >= iEnd - 2 || j <= start + 1 || j >= jEnd - 2)
					{
						// The trigger name must match the animator parameter exactly as spelled
						// here.
						_warnings[i, j].SetTrigger("Waring");
					}
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	// 타일마다 경고 애님을 깐다: (i, j) 는 origin 에서 오른쪽으로 i, 아래로 j 타일
	public void InitWarnings(Vector2 origin, int width, int height)
	{
		// Clearing first stops any running _beforeWarn coroutine and destroys the old grid before
		// a new one is built.
		DestroyWarning();
		Animator prefab = Resources.Load<Animator>("Animations/Warning");
		if (prefab == null)
		{
			// With no prefab, _warnings stays null, so the show coroutines exit at once.
			return;
		}
		_warnings = new Animator[width, height];
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Animator warning = UnityEngine.Object.Instantiate(prefab, worldCanvas.transform);
				// Rows go down 32 units per j. For origin (0, 640), cell (2, 3) sits at (64, 544)
				// with z from y+16 = 560.
				float y = origin.y - j * 32f;
				warning.transform.localPosition = new Vector3(origin.x + i * 32f, y, Utility.GetZPos(y + 16f));
				warning.transform.localScale = Vector3.one;
				_warnings[i, j] = warning;
			}
		}
	}

	public void DestroyWarning()
	{
		if (_beforeWarn != null)
		{
			StopCoroutine(_beforeWarn);
			_beforeWarn = null;
		}
		if (_warnings == null)
		{
			return;
		}
		// foreach over a 2D array visits every cell; cells already destroyed compare equal to null
		// and are skipped.
		foreach (Animator warning in _warnings)
		{
			if (warning != null)
			{
				UnityEngine.Object.Destroy(warning.gameObject);
			}
		}
		_warnings = null;
	}

	// EP2 보스 공격 예고: 패턴의 경고 묶음을 차례로 띄운다
	private IEnumerator ShowBossAttackRoute(int patternID)
	{
		// The pattern is looked up even when the grid is null; either missing makes the coroutine
		// end without effect.
		ResourcePattern pattern = ResourceManager.Get().GetPatternById(patternID);
		if (_warnings == null || pattern == null)
		{
			yield break;
		}
		for (int k = 0; k < pattern.warningList.Count; k++)
		{
			var points = pattern.warningList[k];
			for (int i = 0; i < points.Count; i++)
			{
				// Points are truncated to int, and any point outside the grid or on an empty cell
				// is ignored rather than throwing.
				int x = (int)points[i].x;
				int y = (int)points[i].y;
				if (x >= 0 && y >= 0 && x < _warnings.GetLength(0) && y < _warnings.GetLength(1) && _warnings[x, y] != null)
				{
					_warnings[x, y].SetTrigger("Waring");
				}
			}
			// Each warning group fires, then waits pattern.delay. With a delay of 0 or less, all
			// groups fire in the same frame.
			if (pattern.delay > 0f)
			{
				yield return new WaitForSeconds(pattern.delay);
			}
		}
	}

	private IEnumerator ShowBombEffect(int x, int y, int id)
	{
		GameObject effectobject = (GameObject)UnityEngine.Object.Instantiate(bombEffectPrefab);
		effectobject.transform.SetParent(worldCanvas.transform);
		effectobject.SetActive(value: true);
		GameSprite sprite = effectobject.GetComponent<GameSprite>();
		// Only id 1 assigns and plays a sprite; any other id shows the prefab as it is for its 0.2
		// s life.
		if (id == 1)
		{
			sprite.resourceSprite = ResourceManager.Get().GetSprite("boom.txt");
			sprite.actionName = "anim";
			sprite.Play();
		}
		// Tile y counts down from the map top, so it is flipped against the map height. Tile (3,
		// 2) on a 640-high map gives (112, 640-80) = (112, 560).
		sprite.SetOriginPosition(new Vector3(x * 32 + 16, (float)terrain.mapBounds.height - ((float)(y * 32) + 16f)));
		yield return new WaitForSeconds(0.2f);
		UnityEngine.Object.Destroy(effectobject);
	}

	public void PutItemTile(Vector2 position, int tileID, bool sendPacket = true, int scaleX = -1, int scaleY = -1)
	{
		// The terrain changes locally in every case; with sendPacket false, nothing is sent.
		terrain.PutItemTile(position, tileID, forceUpdate: true, scaleX, scaleY);
		if (sendPacket)
		{
			Packet packet = new Packet();
			packet.type = Packet.Type.PUT_ITEM_TILE;
			PutItemTile value = new PutItemTile
			{
				x = (int)position.x / 32,
				y = (int)position.y / 32,
				tileID = tileID
			};
			packet.AppendValue(value);
			ClientManager.SendPacket(packet);
		}
	}

	public void onClickCustom1()
	{
		// The three buttons map to zero-based indices 0 to 2.
		OnClickCustom(0);
	}

	public void onClickCustom2()
	{
		OnClickCustom(1);
	}

	public void onClickCustom3()
	{
		OnClickCustom(2);
	}

	private void OnClickCustom(int idx)
	{
		Packet packet = new Packet();
		packet.type = Packet.Type.CM_SELECT_CUSTOM_MAP;
		SelectCustomMap value = new SelectCustomMap
		{
			idx = idx
		};
		packet.AppendValue(value);
		ClientManager.SendPacket(packet);
	}

	public void OnClickCustomSetting()
	{
		customSettingPanel = UnityEngine.Object.Instantiate(customSettingPanelPrefab, commonPanel.transform);
		customSettingPanel.Show(room);
	}

	public void OnCustomSizeDecrease()
	{
		Packet packet = new Packet();
		// Decrease reuses the increase packet type with increase=false.
		packet.type = Packet.Type.CM_INCREASE_CUSTOM_MAP_SIZE;
		IncreaseCustomMapSize value = new IncreaseCustomMapSize
		{
			increase = false
		};
		packet.AppendValue(value);
		ClientManager.SendPacket(packet);
	}

	public void OnCustomSizeIncrease()
	{
		Packet packet = new Packet();
		packet.type = Packet.Type.CM_INCREASE_CUSTOM_MAP_SIZE;
		IncreaseCustomMapSize value = new IncreaseCustomMapSize
		{
			increase = true
		};
		packet.AppendValue(value);
		ClientManager.SendPacket(packet);
	}

	public void OnCustomClickStartGame()
	{
		Panel_Input_Alert panel_Input_Alert = GameManager.Get().showAlert(LocalizerUtility.Localized("AlertMapName"), Panel_Alert.ButtonType.INPUT, delegate(Panel_Alert sender, int result)
		{
			// The callback runs later, when the alert closes. Only result 1 sends, and the field
			// name is whatever text the input then holds.
			if (result == 1)
			{
				Panel_Input_Alert panel_Input_Alert2 = sender as Panel_Input_Alert;
				Packet packet = new Packet();
				packet.type = Packet.Type.START_GAME;
				StartGame value = new StartGame
				{
					fieldName = panel_Input_Alert2.text
				};
				packet.AppendValue(value);
				ClientManager.SendPacket(packet);
			}
		}) as Panel_Input_Alert;
		// Title and prefilled room name are set after showAlert returns, before the user can
		// answer.
		panel_Input_Alert.title = LocalizerUtility.Localized("AlertMapNameTitle");
		panel_Input_Alert.text = room.name;
	}

	public GameObject skipCreditBtn => _skipCreditsBtn;

	public bool enableController => _enableController;

	public bool enableSkillBtn => _enableSkillBtn;

	public ResourceSkill[] oneshotSkill
	{
		get;
		private set;
	}

	public bool isDuringEffect
	{
		get
		{
			return _isDuringEffect;
		}
		set
		{
			_isDuringEffect = value;
		}
	}

	public bool duringCredits => _duringCredits;

	public bool mustLeaveAtResult => _mustLeaveAtResult;

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so _showGrayscale alone makes this true. Otherwise it
	/// needs a started room in mode 19, 25 or 40, a SHADOW player and no observer mode.
	/// </summary>
	public bool showGrayscale => room.isStarted && ((room.mode == 19 || room.mode == 25 || room.mode == 40) && player.Contains(UnitState.SHADOW) && !ObserverMode) || _showGrayscale;

	public bool _observeAtDead
	{
		get
		{
			// Only room state 3 can give true.
			if (room.state != 3)
			{
				return false;
			}
			if (Constants.Mode.IsMedicRespawnMode(room.mode))
			{
				// In medic-respawn modes an existing dead player is required. In modes 34 and 37 a
				// null player also counts, and every other mode gives false.
				if (player != null && player.unitInfo != null && player.Contains(UnitState.DEAD))
				{
					return true;
				}
				return false;
			}
			if (room.mode == 34)
			{
				if ((player != null && player.unitInfo != null && player.Contains(UnitState.DEAD)) || player == null)
				{
					return true;
				}
				return false;
			}
			if (room.mode == 37)
			{
				if ((player != null && player.unitInfo != null && player.Contains(UnitState.DEAD)) || player == null)
				{
					return true;
				}
				return false;
			}
			return false;
		}
	}

	private bool _plazaUIPanelOn
	{
		get
		{
			// True when any of the four panels exists and is active.
			if ((!(_partyTentPanel != null) || !Utility.IsActive(_partyTentPanel)) && (!(_selectPetPanel != null) || !Utility.IsActive(_selectPetPanel)) && (!(_selectRidePanel != null) || !Utility.IsActive(_selectRidePanel)))
			{
				if (_selectClosetPanel != null)
				{
					return Utility.IsActive(_selectClosetPanel);
				}
				return false;
			}
			return true;
		}
	}

	public bool redPanelToggle => _redPanelToggle;

	public void InitControllerSettings()
	{
		// Index-aligned with the Panel_ControllerSetting key and default arrays: 0 is the
		// controller, 1 and 2 are the two skill buttons.
		GameObject[] array = new GameObject[3] { controller, skillButtons[0].gameObject, skillButtons[1].gameObject };
		for (int i = 0; i < 3; i++)
		{
			array[i].transform.localPosition = new Vector3(PlayerPrefs.GetFloat(Panel_ControllerSetting.keyPosX[i], Panel_ControllerSetting.posDefault[i].x), PlayerPrefs.GetFloat(Panel_ControllerSetting.keyPosY[i], Panel_ControllerSetting.posDefault[i].y));
			// A saved value overrides the default. Scale is uniform in x and y, with z kept at 1.
			float @float = PlayerPrefs.GetFloat(Panel_ControllerSetting.keyScale[i], Panel_ControllerSetting.scaleDefault[i]);
			array[i].transform.localScale = new Vector3(@float, @float, 1f);
		}
	}

	public void Refresh()
	{
		MyPlayer myPlayer = GameManager.Get().myPlayer;
		// flag is false only in mode 18; it gates inGamePanel, RefreshPlayerList and refreshPings
		// below.
		bool flag = room.mode != 18;
		Utility.SetActive(rpgPanel, room.mode == 18 && !GameManager.Get().BJModeLevel1);
		controllerCircle.SetActive(GameManager.Get().ControllerCenterCircleEnabled);
		Utility.SetActive(gameTopPanelSprite, !Constants.Mode.IsTimerIncreaseMode(room.mode));
		Utility.SetActive(roundLabel, !Constants.Mode.IsTimerIncreaseMode(room.mode));
		if (singleStoryStartPanel != null)
		{
			Utility.SetActive(singleStoryStartPanel, active: false);
		}
		if (singleStoryModeSelectPanel != null)
		{
			Utility.SetActive(singleStoryModeSelectPanel, active: false);
		}
		inventoryPanel.SetActive(value: false);
		Utility.SetActive(singleStoryMenuButton, room.mode == 39);
		if (Constants.Mode.IsBoothMode(room.mode))
		{
			BoothModeManagerBase boothModeManagerBase = room.modeManager as BoothModeManagerBase;
			if (boothModeManagerBase != null)
			{
				Utility.SetActive(boothTimeLabel, boothModeManagerBase.state == 2);
			}
			else
			{
				Utility.SetActive(boothTimeLabel, active: false);
			}
		}
		else
		{
			Utility.SetActive(boothTimeLabel, active: false);
		}
		if (room.state == 0 && zombieAttackSprite != null)
		{
			Utility.SetActive(zombieAttackSprite, active: false);
		}
		if (room.state == 1)
		{
			CloseGameResult();
		}
		if (room.state == 5 || room.state == 6)
		{
			InactivePanelMedicSuccess();
			ShowRespawnSuccessUI(set: false);
		}
		Utility.SetActive(inGamePanel, flag && !isDuringEffect && !_duringCredits && !GameManager.Get().BJModeLevel1);
		Utility.SetActive(commonPanel, !Utility.IsActive(npcDialog) && !isDuringEffect && !GameManager.Get().BJModeLevel1);
		if (isDuringEffect)
		{
			InactiveFrontUI();
		}
		if (room.state == 0 && room.mode != 11 && !Constants.Mode.IsBoothMode(room.mode))
		{
			nameLabel.text = $"[{LocalizerUtility.Localized("Waiting")}] {room.name}";
		}
		else
		{
			nameLabel.text = room.name;
		}
		if (!string.IsNullOrEmpty(room.troom.secret))
		{
			nameLabel.text += $" [FFFF00]{LocalizerUtility.Localized("SecretRoom")} {room.troom.secret}[-]";
		}
		if (room.mode == 18)
		{
			plazaMapInfoLabel.text = $"{room.name} ({room.troom.curPlayersCount}/{room.troom.maxPlayers})";
		}
		modeLabel.text = $"{Localizer.GetModeName(room.mode)} {room.troom.curPlayersCount}/{room.troom.maxPlayers}";
		// This must follow the modeLabel text update because it reads the label width. A width of
		// 200 gives x = -105-200-69 = -374.
		makePublicButton.transform.localPosition = new Vector3((float)(-105 - modeLabel.width) - 69f, -32f);
		if (flag)
		{
			RefreshPlayerList(sortPlayers: true);
		}
		if (sneakProgress != null)
		{
			Utility.SetActive(sneakProgress, active: false);
		}
		// ?. makes a null game compare unequal to both roles, so .game is non-null inside this
		// branch.
		if (room.myTPlayer.game?.role == 4 || (room.myTPlayer.game?.role == 15 && !GameManager.Get().BJModeLevel1 && room.mode != 41 && room.mode != 57 && room.mode != 58))
		{
			Utility.SetActive(defense2Fireman, active: true);
			defense2Fireman.value = 1f;
			if (room.myTPlayer.game.role == 15)
			{
				defense2Fireman.backgroundWidget.GetComponent<UISprite>().spriteName = "Energy_Background";
			}
			else
			{
				defense2Fireman.backgroundWidget.GetComponent<UISprite>().spriteName = "Fireman_Background";
			}
		}
		else
		{
			Utility.SetActive(defense2Fireman, active: false);
		}
		// The observer-mode flag shows the exit button in any state; otherwise it needs state 3
		// with mode 13 or 43.
		customExitButton.SetActive(room.state == 3 && (room.mode == 13 || room.mode == 43) || _observerMode);
		if (startGameButton != null)
		{
			startGameButton.SetActive(room.state == 0 && room.troom.masterPlayerID == myPlayer.id && room.mode != 11 && room.mode != 12 && !Constants.Mode.IsBoothMode(room.mode));
		}
		if (secondStartButton != null)
		{
			secondStartButton.SetActive(room.mode == 12);
		}
		if (inviteGameButton != null)
		{
			// Reads startGameButton's state set just above, so these lines must stay after it.
			inviteGameButton.SetActive(Utility.IsActive(startGameButton));
		}
		if (makePublicButton != null)
		{
			makePublicButton.SetActive(Utility.IsActive(startGameButton) && !string.IsNullOrEmpty(room.troom.secret));
		}
		if (titlePanel != null)
		{
			titlePanel.SetActive(room.state == 0 || room.state == 7 || room.state == 11);
		}
		if (exitButton != null)
		{
			// Both this and mapNameLabel depend on titlePanel's activeSelf assigned above.
			exitButton.SetActive(titlePanel.gameObject.activeSelf && room.state != 7 && !Constants.Mode.IsBoothMode(room.mode));
		}
		if (mapNameLabel != null)
		{
			Utility.SetActive(mapNameLabel, !titlePanel.gameObject.activeSelf);
		}
		if (gameTopPanel != null)
		{
			gameTopPanel.SetActive(room.isStarted);
		}
		if (recordLabel != null)
		{
			Utility.SetActive(recordLabel, !(room.mode == 22 || room.mode == 37 || room.mode == 41 || room.mode == 43 || room.mode == 39 || room.mode == 57 || room.mode == 58));
		}
		if (playersPanel != null)
		{
			Utility.SetActive(playersPanel, !(room.mode == 12 || room.mode == 11 || room.mode == 43 || Constants.Mode.IsBoothMode(room.mode)));
		}
		if (playersPanelParentBoxCollider != null)
		{
			playersPanelParentBoxCollider.enabled = room.mode != 12;
		}
		if (room.state == 0)
		{
			// Observer mode is cleared in the waiting state before it feeds SetInGameObserver and
			// flag2.
			_observerMode = false;
		}
		SetInGameObserver((_observerMode || _observeAtDead) && !LadderObserve);
		bool flag2 = !(_observerMode || _observeAtDead || _plazaUIPanelOn);
		controller.SetActive(flag2);
		for (int i = 0; i < skillButtons.Length; i++)
		{
			Utility.SetActive(skillButtons[i], flag2);
		}
		// Overrides the loop for the second skill button, which is hidden in single mode.
		Utility.SetActive(skillButtons[1], flag2 && !Constants.SINGLEMODE);
		if (Constants.SINGLEMODE && !Constants.DEVELOPMENT_MODE)
		{
			Utility.SetActive(chattingManager, active: false);
		}
		else
		{
			// macroPanel below reads chattingManager's active state, so this must come first.
			Utility.SetActive(chattingManager, !(_observerMode || _plazaUIPanelOn || isDuringEffect || GameManager.Get().BJModeLevel1 || Utility.IsActive(npcDialog)));
		}
		if (macroPanel != null)
		{
			macroPanel.SetActive(room.mode != 12 && room.mode != 18 && room.mode != 43 && !Constants.Mode.IsBoothMode(room.mode) && !GameManager.Get().BJModeLevel1 && !_observerMode && !_duringCredits && Utility.IsActive(chattingManager));
		}
		if (BGMPanel != null)
		{
			Utility.SetActive(BGMPanel, room.mode == 43 && room.isStarted);
		}
		if (DrawingPanel != null)
		{
			Utility.SetActive(DrawingPanel, room.mode == 43 && room.isStarted && room.troom.masterPlayerID == GameManager.Get().myPlayer.id);
		}
		// The buff panel y is 0 by default and 70 in mode 18. An active missionPanel overrides
		// both with -120, and missionPanel is forced off first when the room is not started.
		float localPosY = 0f;
		if (room.mode == 18)
		{
			localPosY = 70f;
		}
		if (!room.isStarted)
		{
			Utility.SetActive(missionPanel, active: false);
		}
		if (Utility.IsActive(missionPanel))
		{
			localPosY = -120f;
		}
		if (_buffPanel != null)
		{
			_buffPanel.transform.localPosition = new Vector3(_buffPanel.transform.localPosition.x, localPosY);
		}
		if (Constants.Mode.IsPlazaContentsMode(room.mode))
		{
			// The contents button and the plaza UI panel are created lazily in plaza-contents
			// modes and destroyed when the mode changes.
			if (_plazaContentsButton == null)
			{
				_plazaContentsButton = UnityEngine.Object.Instantiate(_plazaContentsButtonPrefab, _commonBottomRight);
			}
			Utility.SetActive(_plazaContentsButton, !(_plazaContentsButton != null && _plazaUIPanelOn));
		}
		else if (_plazaContentsButton != null)
		{
			UnityEngine.Object.Destroy(_plazaContentsButton.gameObject);
		}
		if (_plazaUIPanel == null && Constants.Mode.IsPlazaContentsMode(room.mode))
		{
			_plazaUIPanel = UnityEngine.Object.Instantiate(_plazaUIPanelPrefab, _commonBottomRight);
		}
		if (_plazaUIPanel != null && !Constants.Mode.IsPlazaContentsMode(room.mode))
		{
			UnityEngine.Object.Destroy(_plazaUIPanel.gameObject);
		}
		// While another plaza panel is open, the plaza UI panel and its button are reset and the
		// panel hidden.
		if (_plazaUIPanel != null && Utility.IsActive(_plazaUIPanel) && _plazaUIPanelOn)
		{
			_plazaUIPanel.Reset();
			_plazaContentsButton.Reset();
			Utility.SetActive(_plazaUIPanel, active: false);
		}
		if (selectMapPanel != null)
		{
			selectMapPanel.SetActive(room.mode == 12);
		}
		if (customMapPanel != null)
		{
			customMapPanel.SetActive(room.mode == 12);
		}
		if (flag)
		{
			refreshPings();
		}
		UpdateGameSetting();
		if (observationPanel != null)
		{
			observationPanel.Reload();
			Utility.SetActive(observationPanel, room.state == 0 && !Constants.Mode.IsPlazaContentsMode(room.mode) && room.mode != 12 && !Constants.Mode.IsBoothMode(room.mode));
		}
		if (ingameObserverCountLabel != null)
		{
			ingameObserverCountLabel.text = $"{room.observerList.Count}{LocalizerUtility.Localized("People")}";
		}
		// Uses Unity's object-to-bool conversion, which is false for a missing or destroyed
		// object.
		if ((bool)ingameObserverCountPanel)
		{
			ingameObserverCountPanel.SetActive(!LadderObserve && room.state >= 2 && room.observerList.Count > 0);
		}
		if (rankingPanel != null)
		{
			rankingPanel.SetActive(room.mode == 26 && room.isStarted);
		}
		if (_skipCreditsBtn != null)
		{
			_skipCreditsBtn.SetActive(_duringCredits || room.modeManager.EnableSkipBtn());
		}
		if (_switchPointPanel != null)
		{
			if (LadderObserve)
			{
				Utility.SetActive(_switchPointPanel, active: true);
				// During ladder observing, state 6 resets the switch-point panel and state 4 ends
				// its round.
				if (room.state == 6)
				{
					_switchPointPanel.Reset();
				}
				else if (room.state == 4)
				{
					_switchPointPanel.RoundEnd();
				}
			}
			else
			{
				Utility.SetActive(_switchPointPanel, active: false);
			}
		}
		if ((room.mode == 3 || room.mode == 33) && room.state != 7 && matchingTimer != null)
		{
			UnityEngine.Object.Destroy(matchingTimer);
		}
		if (warningPanel != null)
		{
			warningPanel.refresh(room);
		}
		// The mode manager refreshes last, after the shared UI is settled.
		room.modeManager.RefreshGUI();
	}
}
