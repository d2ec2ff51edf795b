/*
 * Runs the in-game scene each frame and builds, finds and lays out its units. LateUpdate pads the
 * follow camera's view into curCameraRect, sets each unit's visibility from the local player's
 * CanSee, and measures the distance to units the mode manager flags as near-zombie. That distance
 * drives the warning panel and the choice of background music; LateUpdate then updates couple
 * hearts, the circle mask and a sight overlay before ticking the room, and the room ticks even
 * when there is no player. The second part covers the singleton lifecycle, D-pad touch mapping,
 * game-event dispatch on room state changes, and unit creation and lookup. The local player is
 * kept in player apart from the units list and dicUnits, so some lookups check it first, and room
 * is read from GameManager on every access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using sylefen;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using ProtoBuf;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class Scene_Game : Scene_Base
{
	#region Overrides

	public override void LateUpdate()
	{
		base.LateUpdate();

		// With Rect semantics, setting xMin or yMin keeps the opposite edge fixed, so the view
		// grows 128 to the left, 512 to the right, 256 down and 256 up; an orthoRect of
		// (0,0,1000,600) becomes x -128..1512 and y -256..856.
		curCameraRect = followCamera.orthoRect;
        curCameraRect.xMin -= 128;
        curCameraRect.yMin -= 256;
        curCameraRect.width += 512;
        curCameraRect.height += 256;
		
		if(player != null)
		{
		    bool nearZombie = false;
            float nearZombieDistance = float.MaxValue;

			// While an effect plays, or in offline modes, the local player's own visibility is
			// left as it is.
			if (!isDuringEffect)
			{
			    if (!Constants.Mode.IsOfflineMode(room.mode))
			    {
			        Utility.SetActive(player, player.CanSee(player));
			    }
			}

			for(int i = 0; i < units.Count; i++)
			{
				MovableUnit unit = units[i];

				// Units that are null or have a negative resourceUnit are skipped for both the
				// zombie distance and the visibility update.
				if(unit == null || unit.resourceUnit < 0) { continue; }
				
				if (room.modeManager.NearZombie(unit))
				{
                    Vector3 diff = player.transform.localPosition - unit.transform.localPosition;
					diff.z = 0;
					
					// 422500 is 650 squared, so only units within 650 world units (z ignored)
					// count. The square root is taken only for those, and the smallest distance is
					// kept.
					if(diff.sqrMagnitude < 422500f)
					{
						nearZombieDistance = Mathf.Min(nearZombieDistance, diff.magnitude);
						nearZombie = true;
					}
				}
				// Visibility is set for every unit that passed the check above, whether or not it
				// is a zombie.
				Utility.SetActive(unit, player.CanSee(unit));
			}

			// If the player itself is flagged, or forceHasAooni is set, the distance becomes 0,
			// the strongest warning.
			if (room.modeManager.NearZombie(player) || forceHasAooni)
			{
				nearZombie = true;
			    nearZombieDistance = 0;
			}

            // The warning only shows once the room has started, even if a zombie is near before
            // that.
            warningPanel.SetWarn(room.isStarted && nearZombie, nearZombieDistance, Constants.Mode.IsOutRangeDisableMode(room.mode));
			
			if(room.isStarted)
			{
                // Music choice: each step below can replace the one before, so the last that
                // applies wins. The order is map or theme default, mode 44 override, near-zombie
                // track, mode manager track, forcePlayMusic, state 10 bonus, and finally the BGM
                // panel's selection.
                ResourceMap map = ResourceManager.Get().getMapByID(terrain.dataID);

				string defaultMusic = map.defaultMusic ?? Constants.Theme.GetThemeMusic(map.theme);

                if (room.mode == 44)
                {

                    defaultMusic = "BGM_INFECTION_HORROR";
                    
                }

                string aooniMusic = map.nearZombieMusic ?? Constants.Theme.GetAooniMusic(map.theme);
                
                if (room.mode == 44)
					aooniMusic = "BGM_INFECTION_HORROR_ZOMBIE";

                // A player whose enemyTag is 1 never gets the near-zombie track from this step,
                // even with the warning up.
                bool playAooniMusic = warningPanel.IsWarnActive() && player.unitInfo.enemyTag != 1;

				var music = playAooniMusic ? aooniMusic : defaultMusic;
				var musicFromMode = room.modeManager.GetModeMusic(playAooniMusic);

				if (musicFromMode != null)
				{
					music = musicFromMode;
				}

                if (forcePlayMusic != null)
				{
                    music = forcePlayMusic;
                }

				if(room.state == 10)
				{
					music = "BGM_BONUS";
				}

				if(BGMPanel != null && Utility.IsActive(BGMPanel) && BGMPanel.GetSelectedBGM() != null)
				{
					music = BGMPanel.GetSelectedBGM();
				}

				AudioObject currentMusic = AudioController.GetCurrentMusic();
				if(music != null)
				{
					// Acts only when the wanted track differs from the one playing, so the same
					// track is not restarted every frame.
					if(currentMusic == null || currentMusic.audioID != music)
					{
						// Switching to any non-default track stores the position of the track
						// being left. If the default was at 42s when a warning began, returning to
						// it passes bgmTime 42 to PlayMusic.
						if(music != defaultMusic && currentMusic != null)
						{
							bgmTime = currentMusic.audioTime;
						}

						// A null music was already excluded above, so this branch handles an empty
						// string by stopping the music.
						if(Utility.IsNullOrEmpty(music))
						{
							AudioController.StopMusic(1f);
						}
						else if(music == defaultMusic)
						{
							AudioController.PlayMusic(music, 1f, 0f, bgmTime);
						}
						else
						{
							AudioController.PlayMusic(music);
						}
					}
				}
			}
			else
			{
				// Before the start, party modes other than booth modes stay silent; every other
				// mode lets the mode manager pick its pre-start music.
				if (Constants.Mode.IsPartyMode(room.mode) && !Constants.Mode.IsBoothMode(room.mode))
				{
					AudioController.StopMusic();
				}
				else
				{
					room.modeManager.PlayBGMNotStarted();
				}
			}
			
			if (room.isStarted && !isDuringEffect)
			{
				// In mode 22, npcDialog is hidden once play is underway, except on the stage 0
				// terrain.
				if (room.mode == 22)
				{
					if (StoryModeConstants.IsStage0(terrain.dataID) == false)
						Utility.SetActive(npcDialog, false);
				}
			}

            // Grayscale is reapplied from showGrayscale every frame, so setting the flag is enough
            // to toggle it.
            grayscale.enabled = showGrayscale;

			UpdateCoupleEffect();
			UpdateCircleMask();
            UpdateSSEp2Sight();
		}

		// The room is ticked with the frame's deltaTime whether or not a player exists.
		room.Update(UnityEngine.Time.deltaTime);
	}

    /// <summary>
    /// Returns true when any unit with enemyTag 1 and bit 8 of its state clear lies within 200
    /// units of the given player in x and y. The 650-unit squared check passes first, so 200 is the
    /// limit that decides.
    /// </summary>
    bool PlayerHasZombie(PlayerUnit player)
    {
        for (int i = 0; i < units.Count; ++i)
        {
            MovableUnit unit = units[i];
            if (unit == null) continue;
            if (unit.unitInfo.enemyTag == 1 && ((unit.unitInfo.state & 8) == 0))
            {
                Vector3 diff = player.transform.localPosition - unit.transform.localPosition;
                diff.z = 0;
                if (diff.sqrMagnitude < 422500f && diff.magnitude < 200f)
                    return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Chooses the sight circle's range and type from the player's side and buffs, lets the mode
	/// manager adjust them, then applies state-based overrides before positioning the mask.
	/// </summary>
	void UpdateCircleMask()
	{
        if (player == null || player.unitInfo == null || this.room == null || circleMask == null) return;

		var room = this.room;
        float range = -1;
		CircleMask.Type type = CircleMask.Type.NORMAL;

		if (Constants.EnemyTag.IsHuman(player.unitInfo.enemyTag))
		{
            // For humans, zombieLight gives the tightest range (0.005), buff 13 widens it to 0.8,
            // and 0.5 is the default.
            if (zombieLight)
            {
                range = 0.005f;
            }
			else	
			if(player.HasBuff(13))
			{
				range = 0.8f;
			}
			else
			{
				range = 0.5f;
			}
		}
		else
		{
			// For non-humans, buff 13 gives 0.16, ladder modes and mode 1 use the CATCH_VIEW type
			// at 0.8, and other modes get -1.
			if(player.HasBuff(13))
			{
				range = 0.16f;
			}
			else if(Constants.Mode.IsLadderMode(room.mode) || room.mode == 1)
			{
				type = CircleMask.Type.CATCH_VIEW;
				range = 0.8f;
			}
			else
			{
				range = -1;
			}
		}

		bool show = true;
		bool showQuad = true;

        // The mode manager receives all four values by ref and may replace any of them before the
        // checks below.
        room.modeManager.GetMaskInfo(ref range, ref type, ref showQuad, ref show);

		if(!Constants.Mode.UseAlwaysCircleMask(room.mode))
		{
			if(!room.isStarted)
			{
				showQuad = false;
				show = false;
			}
		}

		// && binds tighter than ||, so range becomes -1 in four cases. These are a not-yet-started
		// room in a mode without the always-on mask, observer mode, a running effect, or room
		// state 10.
		if (Constants.Mode.UseAlwaysCircleMask(room.mode) == false && room.isStarted == false || _observerMode || isDuringEffect || room.state == 10)
		{
			range = -1;
		}

        // The mask shows only when show holds and either the mode always uses it or neither of
        // these applies: a party mode that hasn't started, or ladder observing.
        bool circleVisible = show && (Constants.Mode.UseAlwaysCircleMask(room.mode) || 
            !(Constants.Mode.IsPartyMode(room.mode) && !room.isStarted || LadderObserve));
        Utility.SetActive(circleMask, circleVisible);
		circleMask.showQuad = (showQuad && !(room.state == 10 || isDuringEffect));
        circleMask.showFanShaped = ShowFanShaped();
        circleMask.showSoundCollider = ShowSoundCollider();

	    if (room.mode == 44)
	    {
	        circleMask.mWidth = 0.2f;
	    }
        
		// Buff 17 is applied after every reset above, so its 0.1 range wins even where the range
		// was set to -1.
		if (player.HasBuff(17))
		{
			range = 0.1f;
		}

		circleMask.type = type;
        circleMask.range = range;

		Vector3 mp = Vector3.zero;
		// When observing, dead, in a camera move, inside a camera area or with a fixed camera, the
		// mask centres on the camera rather than on the player.
		if (_observerMode || _observeAtDead || _duringCameraMoveEffect || player.inCameraArea || followCamera.isFixed)
		{
            if (terrain != null)
            {
                mp = terrain.followCamera.transform.localPosition;
            }
		}
		else if (Constants.Mode.UseColliderCenterMode(room.mode) && player.UnitColliderComponent != null )
		{
			mp = player.UnitColliderComponent.transform.position;
		}
		else
		{
			mp = player.transform.localPosition;
		}
		// The mask keeps its own z, so only x and y follow the target and its depth in the scene
		// does not change.
		mp.z = circleMask.transform.localPosition.z;
	    circleMask.transform.localPosition = mp;
	}

    /// <summary>
    /// Shows the ssEp2Sight overlay only in the Mode39Manager_SINGLE_STORY mode while the player
    /// has the HIDE state, and keeps it on the player's x and y.
    /// </summary>
    void UpdateSSEp2Sight()
    {
        if (ssEp2Sight != null)
        {
            bool activate = room.modeManager is Mode39Manager_SINGLE_STORY && player.Contains(UnitState.HIDE);

            ssEp2Sight.SetActive(activate);

            if (!activate) return;

            Vector3 pos = player.transform.localPosition;
            pos.z = ssEp2Sight.transform.localPosition.z;
            ssEp2Sight.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Only room states 2 and 3 can show the fan shape. Mode 37 shows it to non-humans in either
    /// state, mode 44 only to humans in state 3, and all other modes never show it.
    /// </summary>
    bool ShowFanShaped()
    {
        bool result = false;
        if (room.state == 2 || room.state == 3)
        {
            if (room.mode == 37)
            {
                result = !Constants.EnemyTag.IsHuman(player.unitInfo.enemyTag);
            }
            else if (room.mode == 44)
            {
                result = room.state == 3 && Constants.EnemyTag.IsHuman(player.unitInfo.enemyTag);
            }
        }
        return result;
    }

    /// <summary>
    /// Only mode 44 shows the sound collider, and only to humans in room state 3.
    /// </summary>
    bool ShowSoundCollider()
    {
        bool result = false;
        if (room.state == 2 || room.state == 3)
        {
            if (room.mode == 44)
            {
                result = room.state == 3 && Constants.EnemyTag.IsHuman(player.unitInfo.enemyTag);
            }
        }
        return result;
    }

    /// <summary>
    /// Stores a rate of size change per unit of time. Going from size 8 to 5 over 2 gives -1.5.
    /// Calls are ignored while _isZoom is set, and this method only ever sets it to true.
    /// </summary>
    public void CameraZoom(float size, float duration)
    {
        if (_isZoom)
            return;
        _isZoom = true;
        float diff = followCamera.GetCamera.orthographicSize;
        _zoomValue = (size - diff) / duration;
        _zoomDuration = duration;
    }

    public void CameraWalking(Vector3 from, Vector3 to, float time)
    {
        if (_isCameraWalking)
            return;
        // The follow camera is disabled so it does not fight the scripted walk from 'from' to
        // 'to'.
        terrain.followCamera.enabled = false;
        _isCameraWalking = true;
        _fCameraWalkingTimePassed = 0f;
        _cameraWalkingFrom = from;
        _cameraWalkingDest = to;
        _cameraWalkingTime = time;
    }


	/// <summary>
	/// Keeps each couple's heart effect in step with the two units: it spawns the effect when they
	/// stand close before the start, moves it to their midpoint, and removes it when they part or a
	/// unit is gone.
	/// </summary>
	void UpdateCoupleEffect()
	{
		for(int i = 0; i < coupleList.Count; i++)
		{
			MovableUnit one = coupleList[i].player1;
			MovableUnit other = coupleList[i].player2;
			GameObject effect = coupleList[i].effect;

			// When either unit is gone, the remaining hearts are destroyed and the entry is
			// removed. The method then returns, so at most one broken couple is cleaned up per
			// call.
			if(one == null || other == null)
			{
				if(one != null && one.HeartEffect != null)
				{
					NGUITools.Destroy(one.HeartEffect.gameObject);
				}
				if (other != null && other.HeartEffect != null)
				{
					NGUITools.Destroy(other.HeartEffect.gameObject);
				}
				if(effect != null)
				{
					StartCoroutine(DispawnHeart(effect.GetComponent<Animator>()));
					effect = null;
				}
				coupleList.RemoveAt(i);
				return;
			}
			else
			{
				Vector3 posOne = one.transform.localPosition;
				Vector3 posOther = other.transform.localPosition;

				// Distance uses x and y only and is rounded, so 80.4 counts as close and 80.6 does
				// not; buff 16 on either unit blocks the effect.
				if(!room.isStarted && Mathf.Round(Vector2.Distance(posOne, posOther)) <= 80 && !one.HasBuff(16) && !other.HasBuff(16))
				{
					if(effect == null)
					{
						effect = poolAnimator.Spawn("Fx_Couple").gameObject;
						Animator ani = effect.GetComponent<Animator>();

						ani.SetTrigger("In");

						one.HeartEffect = (GameObject)Instantiate(heartParticle);
						other.HeartEffect = (GameObject)Instantiate(heartParticle);
						one.HeartEffect.transform.SetParent(one.transform);
						other.HeartEffect.transform.SetParent(other.transform);
						one.HeartEffect.SetActive(true);
						other.HeartEffect.SetActive(true);

						// The entry is rebuilt at the same index so that the spawned effect is
						// stored in the list and reused next frame instead of being spawned again.
						coupleList.RemoveAt(i);
						coupleList.Insert(i, new Couple(one, other, effect));
					}

					// The effect sits at the midpoint of the two units, and each heart is moved
					// onto its own unit every frame.
					Vector3 effectPos = new Vector3((posOne.x + posOther.x) / 2f, (posOne.y + posOther.y) / 2f);
					one.HeartEffect.transform.position = one.transform.position;
					other.HeartEffect.transform.position = other.transform.position;
					effect.transform.position = effectPos;
				}
				else if(effect != null)
				{
					Animator ani = effect.GetComponent<Animator>();
					StartCoroutine(DispawnHeart(ani));
					effect = null;

					if(one != null && one.HeartEffect != null)
					{
                        NGUITools.Destroy(one.HeartEffect.gameObject);
					}
					if (other != null && other.HeartEffect != null)
					{
                        NGUITools.Destroy(other.HeartEffect.gameObject);
					}

					// The entry is stored again with a null effect, so the couple can get a new
					// effect if they come close once more.
					coupleList.RemoveAt(i);
					coupleList.Insert(i, new Couple(one, other, effect));
				}
			}
		}
	}
    /// <summary>
    /// Plays the "Out" animation and waits 0.5 seconds so it can finish, then returns the effect to
    /// poolAnimator.
    /// </summary>
    IEnumerator DispawnHeart(Animator animator)
    {
        animator.SetTrigger("Out");
        yield return new WaitForSeconds(0.5f);
        
        poolAnimator.Despawn(animator.transform, true);
    }

	#endregion
}

public partial class Scene_Game
{

    /// <summary>
    /// Returns the instance stored in Awake; it is null before that and after OnDestroy.
    /// </summary>
    public static Scene_Game Get()
    {
        return _singleton;
    }

    public  Room room
    {
        get { return GameManager.Get().room; }
    }

	public bool ObserverMode
	{
		get { return _observerMode; }
	}

	public bool LadderObserve
	{
		// True only when watching as an observer in mode 3.
		get { return ObserverMode && room.mode == 3; }
	}

    public RoomResultData LastRoomResultData { get; private set; }

    public void Win()
    {
        // A direct cast, so this throws InvalidCastException unless the room runs
        // Mode39Manager_SINGLE_STORY.
        Mode39Manager_SINGLE_STORY manager = (Mode39Manager_SINGLE_STORY)GameManager.Get().room.modeManager;
        manager.Win();
    }

    public override void Awake()
    {
        // If Scene_Init has not run, it is loaded and Awake stops here, before base.Awake and
        // before the singleton is set.
        if (GameManager.Get().isSceneInitLoaded == false)
        {
            SceneManager.LoadScene("Scene_Init");
            return;
        }

        base.Awake();

        _singleton = this;

        // The prefabs are deactivated so they act only as inactive templates.
        playerPrefab.SetActive(false);
        myPlayerPrefab.SetActive(false);
        npcPrefab.SetActive(false);
        
        ResourceSkill skill = ResourceManager.Get().getSkillByID(100);
        // The shot delay comes from the cool time of skill 100.
        shotDelay = skill.coolTime;
        oneshotSkill = new ResourceSkill[2];

        // The last macro slot is restored from PlayerPrefs, with slot 0 when none is saved, and
        // MacroSlotChange is skipped in SINGLEMODE.
        lastMacroSlot = PlayerPrefs.GetInt("LAST_MACRO_SLOT", 0);
        macroPushedAts = new float[3];
        
        if (!Constants.SINGLEMODE)
        {
            MacroSlotChange();
        }

        InitControllerSettings();

        Singleton<TapjoyVideoAdManager>.Get().Initialize();
        Singleton<AdmobVideoAdManager>.Get().Initialize();
    }

    public override void Start()
    {
        // Pools are fetched by name before base.Start, so they are ready for anything Start
        // triggers.
        poolShotSkillUnit = PathologicalGames.PoolManager.Pools["ShotSkillUnit"];
        poolSprites = PathologicalGames.PoolManager.Pools["Sprites"];
        poolChatBalloons = PathologicalGames.PoolManager.Pools["ChatBalloon"];
        poolRide = PathologicalGames.PoolManager.Pools["Ride"];
        InitChatBalloonPool(poolChatBalloons);

        if (threeHeadZombieObject != null)
        {
            // worldPositionStays is false, so the object keeps its local placement under the
            // canvas.
            threeHeadZombieObject.transform.SetParent(threeHeadZombieCanvas.transform, false);
        }

        base.Start();

        // A failure while hiding the banner ad is only logged, so the rest of Start still runs.
        try
        {
            AndroidManager.ShowBannerAd(false);
        }
        catch (Exception exception)
        {
            Utility.LogException(exception);
        }

        LocalizingIngameTexts();

        Refresh();

        // Refresh runs first, so the UI is prepared before the room's mode starts.
        room.StartMode();

        UnityIAPManager.Get().Initialize();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Clears the singleton, drops the game connection and turns off useGameServer, so a later
        // scene starts without a game server.
        _singleton = null;
        ClientManager.DisconnectGame();
        GameManager.Get().useGameServer = false;
    }

    void InitChatBalloonPool(SpawnPool pool)
    {
        // Registers the default balloon (id 0) and every item whose accType is CHAT_BALLOON; for
        // id 0 the path is ChatBalloon_0_N.prefab, and ids with no prefab are skipped.
        List<ResourceItem> items = new List<ResourceItem>(ResourceManager.Get().items.Values);
        List<int> ids = new List<int>();
        ids.Add(0); // add default
        for (int i = 0; i < items.Count; ++i)
        {
            if (items[i].accType == ResourceItem.AccType.CHAT_BALLOON)
                ids.Add(items[i].id);
        }
        for (int i = 0; i < ids.Count; ++i)
        {
            int itemID = ids[i];
            GameObject prefab = Utility.LoadResource<GameObject>(string.Format("Data/Sprites/ChatBalloon/ChatBalloon_{0}_N.prefab", itemID));
            if (prefab != null)
                pool.AddPrefabPool(prefab.transform);
        }
    }

	/// <summary>
	/// Maps a touch to a D-pad direction; it returns false when the touch is off the pad.
	/// </summary>
	bool handleTouchMove(Vector2 pt)
	{
		if(UICamera.currentCamera == null)
		{
			return false;
		}

		pt = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(pt.x, pt.y, 0f));
		
		Vector2 center = NGUIMath.CalculateAbsoluteWidgetBounds(dpadSprite.transform).center;

		// A pad 100 wide gives a radius of 90. A new touch must start inside 90, but once inCircle
		// is set, dragging up to 180 still counts.
		float radius = NGUIMath.CalculateAbsoluteWidgetBounds(dpadSprite.transform).size.x * .9f;

		if(!inCircle)
		{
			if((pt - center).magnitude >= radius)
			{
				return false;
			}
		}
		else
		{
			if((pt - center).magnitude >= radius * 2f)
			{
				return false;
			}
		}

		inCircle = true;

		Vector2 direction = (pt - center);

		GameManager.Controller controller = GameManager.Get().controller;
		// This turns atan2 into a 0..360 angle measured counter-clockwise with up at 90. Direction
		// (0,1) gives -90, then 90 (up); (0,-1) gives 270 (down); (1,0) gives 0, then 360 (right).
		int angle = (int)(Math.Atan2(-direction.y, direction.x) * Mathf.Rad2Deg);
		if (angle < 0)
			angle *= -1;
		else
			angle = 360 - angle;

		Quaternion quat = Quaternion.AngleAxis(angle, Vector3.forward);

		// The knob is pushed along the angle by sqrMagnitude times 2, capped at 60% of the radius.
		dpadCtrlSprite.cachedTransform.position = center + (Vector2)(quat * new Vector3((float)Math.Min(radius * .6f, direction.sqrMagnitude * 2), 0f));

		// Shared boundaries go to the first branch that matches: 135 and 225 map to left, 45 maps
		// to up, and 315 maps to right.
		if (angle >= 135 && angle <= 225)
		{
			controller.clickingKey = 0;
			dpadSprite.spriteName = "dpad_left";
		}
		else if (angle >= 45 && angle <= 135)
		{
			controller.clickingKey = 1;
			dpadSprite.spriteName = "dpad_up";
		}
		else if (angle <= 45 || angle >= 315)
		{
			controller.clickingKey = 2;
			dpadSprite.spriteName = "dpad_right";
		}
		else if (angle >= 225 && angle <= 315)
		{
			controller.clickingKey = 3;
			dpadSprite.spriteName = "dpad_down";
		}

        // When reversed, only the sprite is swapped; the clickingKey set above stays the same.
        if (IsDPADReversed())
        {
            if (controller.clickingKey == 0)
                dpadSprite.spriteName = "dpad_right";
            else if (controller.clickingKey == 1)
                dpadSprite.spriteName = "dpad_down";
            else if (controller.clickingKey == 2)
                dpadSprite.spriteName = "dpad_left";
            else if (controller.clickingKey == 3)
                dpadSprite.spriteName = "dpad_up";
        }

		return true;
	}

	public Vector2[] GetAvailableMove()
	{
		return room.modeManager.GetAvailableMove();
	}

	public void OnPressWayButton(int index)
	{
		GameManager.Controller controller = GameManager.Get().controller;
		controller.clickingKey = index;
		Utility.Log("OnPress: " + index);
	}

	public void OnReleaseWayButton(int index)
	{
		GameManager.Controller controller = GameManager.Get().controller;
		// Releasing any button sets clickingKey to -1, whatever the index.
		controller.clickingKey = -1;

		Utility.Log("OnRelase");
	}	

	public override void handleEvent(GameEvent e)
	{
		Room room = this.room;

		// The base, the player and the room each handle the event first; the scene's own reactions
		// come after them.
		base.handleEvent(e);

		if(player != null)
		{
			player.handleEvent(e);
		}

		room.HandleEvent(e);

        if (e.type == GameEventType.MY_PLAYER_UNIT_UPDATED)
        {
            if (player.unitInfo != null)
            {
                RefreshSkillButtons();
            }
        }
        else if (e.type == GameEventType.QUICK_SKILLS_UPDATED)
        {
            RefreshSkillButtons();
        }
		else if(e.type == GameEventType.SOCKET_GOT_PACKET)
		{
			Packet packet = e.args[0] as Packet;
			HandlePacket(packet);
		}
		else if(e.type == GameEventType.ROOM_STATE_CHANGED)
		{
			
			// State 2: modes 1, 33 and 3 load the ladder switch panel once and show it, and all
			// skill timers are set to -1.
			if(room.state == 2)
			{
				if (room.mode == 1 || room.mode == 33 || room.mode == 3)
				{
					if (_ladderSwitchPanel == null)
					{
						_ladderSwitchPanel = LoadNGUIPrefab<Panel_LadderSwitch>("LadderSwitchUI", Vector3.zero);
					}

					_ladderSwitchPanel.Show();
				}

				for(int i = 0; i < skillTimers.Length; i++)
				{
					skillTimers[i] = -1;
				}

                ResetPlayersSkillGuage();
			}
			else if(room.state == 6)
			{
                // The result snapshot is taken before the credits check, so it is saved even when
                // the credits return early. That early return also skips the skill button refresh
                // and layout update at the end.
                Get().LastRoomResultData = new RoomResultData(room);


                if (duringCredits)
                {
	                return;
                }
				
				if(popupGameResult == null)
				{
					// Mode 39 shows results only if some exp or gold was gained. Otherwise packet
					// 336 with ClosePopupResult is sent, as it is for modes without a result panel
					// or when ladder observing.
					if (room.mode == 39)
					{
						if (room.myTPlayer.gameResult.exp > 0 || room.myTPlayer.gameResult.gold > 0)
						{
							StartCoroutine(PopGameResult());
						}
						else
						{
							ClientManager.SendPacket((Packet.Type)336, new ClosePopupResult());
						}
					}
					else if (Constants.Mode.IsShowResultPanel(room.mode) && !LadderObserve)
					{
						StartCoroutine(PopGameResult());
                    }
					else
					{
						ClientManager.SendPacket((Packet.Type)336, new ClosePopupResult());
					}

					// After results, the camera follows the local player again, or nothing if
					// there is no player.
					followCamera.SetTarget(player != null ? player.gameObject : null);

					if (room.mode == 25 && _occupationPanel != null)
					{
						Utility.SetActive(_occupationPanel, false);
					}

					if (_ladderSwitchPanel != null)
					{
						_ladderSwitchPanel.Reset();
					}
				}
			}
			else if(room.state == 0)
			{
				// State 0: the room is left if mustLeaveAtResult is set, and the camera target is
				// cleared.
				if (mustLeaveAtResult)
				{
					OnClickLeaveRoom();
				}
				followCamera.SetTarget(null);
                
			}

			RefreshSkillButtons();
			UpdateUnitLayouts();
		}
        else if (e.type == GameEventType.ROOM_MODE_CHANGED)
        {
            RefreshSkillButtons();
            UpdateUnitLayouts();
        }
	}

	public Animator CreateMealBattleRestoreFoodUnit(Vector2 pos)
	{
		GameObject obj = Instantiate(mealBattleRestoreFoodPrefab);
		obj.transform.SetParent(worldCanvas.transform);
		obj.SetActive(true);
		
		// Food objects are placed at z -220 under the world canvas, with x and y from pos.
		obj.transform.localPosition = new Vector3(pos.x, pos.y, -220f);
		
		Animator foodTankAnimator = obj.GetComponent<Animator>();

		return foodTankAnimator;
	}
	
	public MealBattleFoodTank CreateMealBattleFoodTank(Vector2 pos)
	{
		GameObject obj = Instantiate(mealBattleFoodTankPrefab);
		obj.transform.SetParent(worldCanvas.transform);
		obj.SetActive(true);
		
		obj.transform.localPosition = new Vector3(pos.x, pos.y, -220f);
		
		MealBattleFoodTank foodTank = obj.GetComponent<MealBattleFoodTank>();

		return foodTank;
	}

	public MealBattleUnit CreateMealBattleUnit(int dataID, Vector2 pos, int mealAnswer = 0, Action onFinished = null)
	{
		GameObject obj = Instantiate(mealBattlePrefab);
		obj.transform.SetParent(worldCanvas.transform);
		obj.SetActive(true);
		
		MealBattleUnit mealBattle = obj.GetComponent<MealBattleUnit>();
		// onFinished == null is passed as a flag, so a unit created with a callback gets false.
		mealBattle.Init(dataID, onFinished == null, pos, mealAnswer, onFinished);

		return mealBattle;
	}

	public MannequinUnit CreateMannequinUnit(TUnitBase tUnitBase, string name, int posX, int posY)
	{
		GameObject obj = Instantiate(mannequinePrefab);
		obj.transform.SetParent(worldCanvas.transform);
		obj.SetActive(true);

		MannequinUnit mannequin = obj.GetComponent<MannequinUnit>();
		mannequin.HandleTUnitBase(tUnitBase, name, posX, posY);

		return mannequin;
	}

    /// <summary>
    /// Builds a unit from server data on one of several prefab paths, applies buffs and scale, and
    /// hands it to AddUnit.
    /// </summary>
    public MovableUnit CreateUnit(UnitType unitType, TUnit tUnit)
    {
        MovableUnit unit = null;

        switch (unitType)
        {
            case UnitType.MONSTER:
            case UnitType.NPC:
            case UnitType.OBJECT:
                // Tiny fish are instantiated fresh from their own prefab. Other NPCs, monsters and
                // objects come from the movable-unit pool, and only that path calls
                // room.HandleUnitJoined.
                if (ResourceUnit.IsTinyFish(tUnit.@base.dataID))
                {
                    var go = Instantiate(tinyFishPrefab);
                    var tinyFish = go.GetComponent<NpcUnit>();
                    go.transform.SetParent(worldCanvas.transform);
                    go.SetActive(true);
                    tinyFish.HandleTUnit(tUnit);
                    tinyFish.CacheTransform();
                    unit = tinyFish;
                }
                else
                {
                    var go = PathologicalGames.PoolManager.Pools[POOL_MOVABLEUNIT].Spawn(NPC_PREFAB).gameObject;
                    var npc = go.GetComponent<NpcUnit>();
                    npc.pooling = PoolingTag.MOVABLE;
                    go.transform.SetParent(worldCanvas.transform);
                    go.SetActive(true);
                    npc.HandleTUnit(tUnit);
                    npc.CacheTransform();
                    var room = GameManager.Get().room;
                    room.HandleUnitJoined(npc);
                    unit = npc;
                }

                break;

            case UnitType.PLAYER:
                var resourceUnit = ResourceManager.Get().getUnitByID(tUnit.@base.dataID);
                // On DF2 or Heroes terrain, a resource unit flagged useTinyUnitPrefab with
                // playerID -1 uses the tiny story pool. break skips the other player paths, and
                // this object is not re-parented to worldCanvas.
                if (StoryModeConstants.IsDF2(terrain.dataID) || StoryModeConstants.IsHeroes(terrain.dataID))
                {
                    if (resourceUnit != null && resourceUnit.useTinyUnitPrefab && tUnit.playerID == -1L)
                    {
                        var go = PathologicalGames.PoolManager.Pools[TINYSTORYMODE_PREFAB].Spawn(TINYSTORYMODE_PREFAB);
                        var tinyPlayer = go.GetComponent<PlayerUnit>();
                        tinyPlayer.pooling = PoolingTag.TINY_STORYMODE;
                        go.gameObject.SetActive(true);
                        tinyPlayer.HandleTUnit(tUnit);
                        tinyPlayer.CacheTransform();
                        unit = tinyPlayer;
                        break;
                    }
                }

                if (StoryModeConstants.IsDF2(terrain.dataID) || StoryModeConstants.IsHeroes(terrain.dataID))
                {
                    // On the same terrains, an enemyTag of 1 uses the story pool instead.
                    if (tUnit.enemyTag == 1)
                    {
                        var go = PathologicalGames.PoolManager.Pools[STORYMODE_PREFAB].Spawn(STORYMODE_PREFAB);
                        var ddd = go.GetComponent<PlayerUnit>();
                        ddd.pooling = PoolingTag.STORYMODE;
                        go.gameObject.SetActive(true);
                        ddd.HandleTUnit(tUnit);
                        ddd.CacheTransform();
                        unit = ddd;
                        break;
                    }
                }

                {
                    // All other players come from the movable-unit pool under worldCanvas. Each
                    // path sets pooling to the tag matching where the object came from.
                    GameObject go = PathologicalGames.PoolManager.Pools[POOL_MOVABLEUNIT].Spawn(PLAYER_PREFAB).gameObject;
                    PlayerUnit player = go.GetComponent<PlayerUnit>();
                    player.pooling = PoolingTag.MOVABLE;
                    go.transform.SetParent(worldCanvas.transform);
                    go.SetActive(true);
                    player.HandleTUnit(tUnit);
                    player.CacheTransform();
                    unit = player;
                }
                break;
        }

        // For any other unitType the unit stays null, and AddAditionalWorkToUnit returns at once
        // for null.
        AddAditionalWorkToUnit(unit, tUnit);
        
        AddUnit(unit);

        return unit;
    }

    /// <summary>
    /// 유닛의 타입(적군, 아군, NPC)에 상관 없이 유닛 추가시 항상 해줘야 되는 효과 처리같은 작업
    /// </summary>
    void AddAditionalWorkToUnit(MovableUnit unit, TUnit tUnit)
    {
        if (unit == null) return;

        // addScale is reset first, so only the check below can leave it non-zero.
        unit.addScale = 0;

        for (int i = 0; i < tUnit.buffs.Count; ++i)
        {
            // Each buff is applied with duration 999 and the parameter at the same index, so
            // buffParams must be at least as long as buffs.
            unit.ShootBuff(tUnit.buffs[i], 999f, tUnit.buffParams[i]);
        }
    
        if (unit.resourceUnit == 2641 
            && StoryModeConstants.IsHeroesEP2Stage2(terrain.dataID))
        {
            unit.addScale = 0.3f; // 기본 유닛보다 30퍼센트를 키운다
        }
    }

	public MovableUnit GetUnitByID(long id)
	{
		// The local player is checked first, then dicUnits; null when the id is not found.
		if(player != null && id == player.id)
		{
			return player;
		}

		MovableUnit unit = null;
		dicUnits.TryGetValue(id, out unit);
		return unit;
	}
	
	/// <summary>
	/// Scans only units and returns the first match in list order; unlike the id and player-id
	/// lookups, it never checks player.
	/// </summary>
	public MovableUnit GetUnitByDataID(long id)
	{
		for(int i = units.Count, j = 0; j < i; j++)
		{
			MovableUnit unit = units[j];

			if(unit == null)
			{
				continue;
			}
			
			if(unit.resourceUnit == id)
			{
				return unit;
			}
		}

		return null;
	}

	public MovableUnit GetUnitByPositionAndDataID(long dataID, Vector2 pos)
	{
		for(int i = units.Count, j = 0; j < i; j++)
		{
			MovableUnit unit = units[j];
			
			if(unit == null)
			{
				continue;
			}

            // Requires an exact match between the x and y of gamePosition and pos; z is dropped by
            // the cast.
            if ((Vector2)unit.gamePosition != pos)
            {
                continue;
            }
			
			if (unit.resourceUnit == dataID)
			{
				return unit;
			}
		}
		
		return null;
	}

	public MovableUnit GetUnitByPlayerID(long id)
	{
		// Matches the local player's playerID first, then the first unit in list order.
		if(player != null && id == player.unitInfo.playerID)
		{
			return player;
		}

		for(int i = units.Count, j = 0; j < i; j++)
		{
			MovableUnit unit = units[j];

			if(unit == null)
			{
				continue;
			}

			if(unit.unitInfo.playerID == id)
			{
				return unit;
			}
		}

		return null;
	}

    /// <summary>
    /// Returns the first unit whose unitInfo.tag equals tag, or null.
    /// </summary>
    public MovableUnit GetUnitByTag(int tag)
    {
        for (int i = units.Count, j = 0; j < i; j++)
        {
            MovableUnit unit = units[j];

            if (unit == null)
            {
                continue;
            }

            if (unit.unitInfo.tag == tag)
            {
                return unit;
            }
        }

        return null;
    }

	/// <summary>
	/// Skips null entries and also updates the local player, which is kept apart from units.
	/// </summary>
	public void UpdateUnitLayouts(bool forceUpdate=false, bool updateLabels=false)
	{
		for(int i = 0; i < units.Count; i++)
		{
			if(units[i] == null) { continue; }
			units[i].updateLayout(forceUpdate, updateLabels);
		}

		if(player != null)
		{
			player.updateLayout(forceUpdate, updateLabels);
		}
	}

    public void OnDetectHack()
    {
        // The client connection is closed only when the login result's turnHackDetector flag is
        // set; otherwise detection does nothing here.
        if (GameManager.Get().loginResult.turnHackDetector)
        {
            ClientManager.Close();
        }
    }
}
