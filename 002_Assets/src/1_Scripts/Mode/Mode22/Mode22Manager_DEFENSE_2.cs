/*
 * Runs the client side of a story-based cooperative defense mode. It reacts to room state changes
 * and unit updates, and it picks background music, camera, mask, movement and skill buttons for
 * each story stage by testing the terrain's data ID. In the lobby it also sets the animation of
 * the role marker units from the players' chosen roles. Role markers are recounted on Start, on
 * every unit update and on every room state change. Many choices are ordered if/else chains in
 * which a single-stage check comes before a whole-episode check, so the order decides which branch
 * wins. The role-select panel is created on first show, and the calls that forward selection
 * events do nothing until it exists.
 */
using UnityEngine;
using sylefen;
using System.Collections.Generic;
using DG.Tweening;

public class Mode22Manager_DEFENSE_2 : ModeManagerBase
{
    /// <summary>
    /// These animation names go on the role markers: down_idle means no player has the role,
    /// selected means one player has it (or any number when there is no limit), and over means two
    /// or more players have it under the limit.
    /// </summary>
    private const string NOT_SELECTED = "down_idle";
    private const string SELECTED = "selected";
    private const string DUPLICATED = "over";

    /// <summary>
    /// Integer codes for the role-select custom events: role list, select, deselect and ready.
    /// </summary>
    public static class CustomEventType
    {
        public const int ROLE_LIST = 0;
        public const int SELECT_ROLE = 1;
        public const int DESELECT_ROLE = 2;
        public const int READY = 3;
    }


    /// <summary>
    /// True when the room's maximum player count is anything but 4. In that case markers only show
    /// taken or free, and duplicate picks are not flagged.
    /// </summary>
    private bool _isNolimit = false;
    private Panel_EP4RoleSelect _ep4RoleSelectPanel;

    public Mode22Manager_DEFENSE_2(Room room) : base(room)
	{
        // For example, maxPlayers 4 gives false (limited roles), and 6 gives true.
        _isNolimit = (room.troom.maxPlayers != 4);
    }

    public bool isNolimit
    {
        get
        {
            return _isNolimit;
        }
    }

	public override void Start ()
	{
		// Markers are refreshed at once; the progress UI is loaded only the first time, and later
		// starts reuse the same panel.
		UpdateRoleInfo ();

		if (scene.progressPanel == null)
		{
			scene.progressPanel = scene.LoadNGUIPrefab<Panel_Progress> ("ProgressUI");
		}
	}

    public override void HandleUnitUpdated(UnitUpdated p)
    {
		// Any unit change may be a role pick, so the markers are recounted. UpdateRoleInfo returns
		// early outside the in-room states.
		UpdateRoleInfo();
	}

    public override void HandleRoomStateChanged(TRoom p)
    {
		UpdateRoleInfo();

		//Data
		if (!GameManager.Get().BJModeLevel1)
        {
			// The score shown is the first entry of the room's score list, or 0 when the list is
			// empty, so an empty list never throws here.
			scene.defense2Score.SetScore(room.isStarted, p.scores.Count != 0 ? p.scores[0] : 0);

			// The medic panel is refreshed only when the local player's unit is absent or not
			// dead; while the player is dead, the panel is left as it is.
			bool medicPanelVisible = false;
			MyPlayerUnit player = scene.player;
			if (player != null)
			{
				MovableUnit playerUnit = scene.GetUnitByID(player.id);
				if (playerUnit != null && playerUnit.Contains(UnitState.DEAD, true))
				{
					medicPanelVisible = true;
				}
			}

			if (!medicPanelVisible)
			{
				scene.RefreshMedicPanel();
			}
		}
    }

    public override Vector2[] GetAvailableMove ()
	{
		Terrain2D terrain = scene.terrain;

		if (terrain != null)
		{
			// Heroes EP2 stages 1 and 2 limit movement to up and down. Any other map, or a missing
			// terrain, allows all directions.
			if (StoryModeConstants.IsHeroesEP2Stage1(terrain.dataID) || StoryModeConstants.IsHeroesEP2Stage2(terrain.dataID))
			{
				return DIRECTION_UP_DOWN;
			}
		}
		return DIRECTION_ALL;

	}

	public override void HandleBeginState (int state)
	{
		// The base class handles the state first; each branch below then adjusts UI, camera and
		// audio for the current stage.
		base.HandleBeginState (state);

		if (state == TRoom.State.READY_IN_GAME_BEGIN)
		{
			//Intro clear
			scene.DF2EP3DirectingClear ();
			scene.ClearCredits ();

			scene.defense2Stage.ShowStage (true, room.troom.round);

			ResourceMap map = ResourceManager.Get ().getMapByID (scene.terrain.dataID);

			// Controls are turned off only when the map gives a positive intro effect time; in
			// this class they are switched back on only in the credit state.
			if (map.introEffectTime > 0)
			{
				scene.SetController (false);
				scene.SetSkillBtn (false);
			}

			Utility.SetActive (scene.npcDialog, false);
			Utility.SetActive (scene.commonPanel, true);
			Utility.SetActive (scene.progressPanel, false);

			// Stage 0 maps start blacked out. Three stages play a numbered background and pin the
			// camera to the ANIM_POS map object. All other maps end the background and follow the
			// player.
			if (StoryModeConstants.IsHeroesEP2Stage0(map.id) ||
				StoryModeConstants.IsHeroesEP3Stage0(map.id) ||
				StoryModeConstants.IsHeroesEP4Stage0(map.id))
			{
				scene.BlackOut();
			}
			else if (StoryModeConstants.IsHeroesEP2Stage1(map.id))
			{
				scene.PlayBackground (1024);

				GameObject obj = scene.terrain.GetMapObjectByName ("ANIM_POS");
				scene.followCamera.SetFix (true, obj.transform.localPosition);
			}
			else if (StoryModeConstants.IsHeroesEP2Stage2(map.id))
			{
				scene.PlayBackground (1025);

				GameObject obj = scene.terrain.GetMapObjectByName ("ANIM_POS");
				scene.followCamera.SetFix (true, obj.transform.localPosition);
			}
			else if (StoryModeConstants.IsHeroesEP3Stage4(map.id))
			{
				scene.PlayBackground (1026);

				GameObject obj = scene.terrain.GetMapObjectByName("ANIM_POS");
				scene.followCamera.SetFix(true, obj.transform.localPosition);
			}
			else
			{
				scene.EndBackground ();
				scene.followCamera.SetTarget (scene.player.gameObject);
			}

			// Only the final stages set an ending sprite name; a null name leaves the ending text
			// sprite untouched.
			string dataName = null;

			if (StoryModeConstants.IsDF2EP1Stage4(map.id) || StoryModeConstants.IsHeroesEP1Stage3(map.id)) 
			{
				dataName = "Defense2_Episode_1";
			
			}
			else if(StoryModeConstants.IsDF2EP2Stage5(map.id) || StoryModeConstants.IsHeroesEP2Stage5(map.id))
			{
				dataName = "Defense2_Episode_2";
			}
			else if(StoryModeConstants.IsDF2EP3Stage4(map.id))
			{
				dataName = "Defense2_Episode_3";
			}
			else if (StoryModeConstants.IsHeroesEP3Stage4(map.id))
			{
				dataName = "Heroes_Episode_3";
			}
			else if (StoryModeConstants.IsHeroesEP4Stage5(map.id))
			{
				dataName = "Heroes_Episode_4";
			}

			if (dataName != null)
			{
				// The sprite switches to the story-ending atlas entry and is resized to its native
				// pixel size.
				UISprite spr = scene.df2endingText;
				spr.atlas = DataManager.get ().StoryModeEnding;
				spr.spriteName = dataName;
				spr.MakePixelPerfect ();
			}

		}
		else if (state == TRoom.State.READY_IN_GAME)
		{
			// Once the round is in game, role selection is over, so a select panel that is still
			// visible is hidden.
			if(_ep4RoleSelectPanel!= null && Utility.IsActive(_ep4RoleSelectPanel))
            {
				Utility.SetActive(_ep4RoleSelectPanel, false);
			}

			scene.tweenStart = false;
			scene.RefreshSkillButtons();
			scene.defense2Stage.ShowStage (false, 0);

			if (!GameManager.Get().BJModeLevel1)
				scene.defense2Score.SetScore(true, 0);

			//스테이지5에는 미션 x, 관전모드에도 x
			if (!GameManager.Get().BJModeLevel1 && !scene.ObserverMode)
			{
				Utility.SetActive(scene.missionPanel, true);
			}
			//에피소드3의 스테이지1일때 강제 비활성화
			if(StoryModeConstants.IsDF2EP3Stage1(scene.terrain.dataID))
			{
				// This runs after the show step above, so on this stage the mission panel ends up
				// hidden whatever the earlier checks decided.
				Utility.SetActive(scene.missionPanel, false);
			}

			//스테이지가 바뀌었다면 미션 새로 쓰기
			//클라이언트 체킹용 데이터에 설정해둔 값이 맵에서 res한 번호와 일치하는 경우 갱신
			ResourceMap r = ResourceManager.Get().getMapByID(scene.terrain.dataID);
			// The mission text comes from the map resource's description. If the map is missing,
			// the update is skipped and the old text stays.
			if (r != null)
			{
				scene.missionPanel.SetMission(r.desc);
			}

			if (room.lastState != TRoom.State.READY_IN_GAME_WAIT)
			{ //첫 번째 라운드의 시작이라면 게임 시작 알림 메세지
				scene.StartDefense2BossIntro ();
			}

			scene.RefreshMedicPanel();
			scene.RefreshFixPanel ();

			if (StoryModeConstants.IsDF2EP2Stage3(scene.terrain.dataID))
				scene.ClearEp2Stage2Directing();

			if (StoryModeConstants.IsDF2EP3Stage1(scene.terrain.dataID))
			{
				scene.threeHeadZombieObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(100, 0, 0);
			}

			if (StoryModeConstants.IsHeroesEP2Stage1(scene.terrain.dataID))
			{
				// Heroes EP2 stage 1 has a timed crash progress bar; its timer starts from the
				// map's time value here, and RefreshGUI and Update keep it current.
				ResourceMap map = ResourceManager.Get().getMapByID(scene.terrain.dataID);
				scene.progressPanel.SetTimer(map.time);
				scene.progressPanel.Set(true, (int)Panel_Progress.SettingType.CRASH);
			}
		}
		else if (state == TRoom.State.READY_IN_GAME_END)
		{
			// Round end: the background stops and the camera goes back to the player, except on
			// DF2 EP3 stage 1, where the camera target is left unchanged.
			scene.EndBackground();

			MyPlayerUnit player = scene.player;
			if (player != null && !StoryModeConstants.IsDF2EP3Stage1(scene.terrain.dataID))
			{
				scene.followCamera.SetTarget(player.gameObject);
			}
			
			Utility.SetActive (scene.progressPanel, false);
		}
		else if (state == TRoom.State.READY)
		{
			// Back in the lobby state, all audio stops and the camera drops its target.
			AudioController.StopMusic ();
			AudioController.StopAll ();
			scene.followCamera.SetTarget (null);
		}
		else if (state == TRoom.State.READY_IN_GAME_AFTER)
		{
			// After a round, the boss HP bars hide and the medic and fix panels refresh.
			Utility.SetActive(scene.BossHP, false);

			Utility.SetActive(scene.BossHPPair[0], false);
			Utility.SetActive(scene.BossHPPair[1], false);

			scene.RefreshMedicPanel();
			scene.RefreshFixPanel();

			// DOTween tweens on the zombie object's transform are paused before the object is
			// deactivated.
			scene.threeHeadZombieObject.transform.DOPause();
			scene.threeHeadZombieObject.SetActive(false);
		}
		else if (state == TRoom.State.READY_IN_GAME_CREDIT)
		{
			// A repeated READY_IN_GAME_CREDIT while credits are already running returns here, so
			// the clearing below runs only when credits are not under way.
			if (scene.duringCredits)
				return;

			//Intro clear
			scene.DF2EP2DirectingClear ();
			scene.DF2EP3DirectingClear ();

			scene.DestroyWarning ();

			if (scene.roundResultPanel != null)
			{
				scene.roundResultPanel.Hide ();
			}

			// Unreferenced assets are released after the directing objects have been cleared
			// above.
			Resources.UnloadUnusedAssets ();
			scene.EndBackground ();

			// This turns controls back on, undoing the freeze set in the intro state.
			scene.SetController(true);
			scene.followCamera.SetTarget (null);
		}
	}

	public override void RefreshGUI ()
	{
		base.RefreshGUI ();
		// On Heroes EP2 stage 1, the crash bar shows only while the room is RUNNING and no effect
		// is playing, so it stays hidden during an effect.
		if (StoryModeConstants.IsHeroesEP2Stage1(scene.terrain.dataID))
		{
			ResourceMap map = ResourceManager.Get().getMapByID(scene.terrain.dataID);
			scene.progressPanel.SetTimer(map.time);
			scene.progressPanel.Set(!scene.isDuringEffect && room.state == (int)TRoom.State.RUNNING, (int)Panel_Progress.SettingType.CRASH);
		}
	}

	public override void Update (float dt)
	{
		base.Update (dt);

		// While a started round has no effect playing, the Heroes stages listed here pin the
		// camera to ANIM_POS every frame.
		if (scene.isDuringEffect == false && room.isStarted == true)
		{
			if (StoryModeConstants.IsHeroesEP2Stage1(scene.terrain.dataID) || StoryModeConstants.IsHeroesEP2Stage2(scene.terrain.dataID) ||
				StoryModeConstants.IsHeroesEP2Stage5(scene.terrain.dataID) || StoryModeConstants.IsHeroesEP3Stage4(scene.terrain.dataID))
			{
				GameObject obj = scene.terrain.GetMapObjectByName("ANIM_POS");
				scene.followCamera.SetFix(true, obj.transform.localPosition);
			}
		}

		if (StoryModeConstants.IsHeroesEP2Stage1(scene.terrain.dataID))
		{
			// A negative room timer is clamped to 0; for example, -0.4 shows as 0.
			scene.progressPanel.UpdateProgress(Mathf.Max(0f, room.timer));
		}
	}

	public override string GetModeMusic (bool nearZombie)
	{
		//BGM
		string music = null;

		// The result is a BGM id chosen by stage. It stays null when no branch sets it or when the
		// terrain is missing, and some branches return string.Empty as a separate value.
		AudioObject currentMusic = AudioController.GetCurrentMusic();
		bool isDuringEffect = scene.isDuringEffect;
		Terrain2D terrain = scene.terrain;
		if (terrain == null)
			return null;

		// RUNNING branch. Several stages keep their track only if it is already the current music
		// or no effect is playing. For example, on DF2 EP3 stage 1 during an effect,
		// BGM_EP3_STAGE1 comes back only if it is already current; otherwise the result is
		// string.Empty.
		if (room.state == (int)TRoom.State.RUNNING)
		{

			if (StoryModeConstants.IsDF2EP1Stage4(terrain.dataID) && isDuringEffect == false)
			{
				//BOSS MAP Sound
				music = "BGM_BOSS";
			}
			else if (StoryModeConstants.IsDF2EP2Stage5(terrain.dataID))
			{
				//Boss Music

				if (scene.ep2BossMode != null && scene.ep2BossMode == "Start")
				{
					music = "BGM_CLUB_CHASE";
				}
				else if (scene.ep2BossMode != null && scene.ep2BossMode == "Enter")
				{
					music = "BGM_EP2_BOSS_SLOW";
				}
				else if (scene.ep2BossMode != null && scene.ep2BossMode == "Berserk")
				{
					music = "BGM_EP2_BOSS_FAST";
				}
			}
			else if (StoryModeConstants.IsDF2EP3Stage1(terrain.dataID))
			{
				if ((currentMusic != null && currentMusic.audioID == "BGM_EP3_STAGE1") || isDuringEffect == false)
				{
					music = "BGM_EP3_STAGE1";
				}
				else
				{
					music = string.Empty;
				}

			}
			else if (StoryModeConstants.IsDF2EP3Stage2(terrain.dataID))
			{
				if ((currentMusic != null && currentMusic.audioID == "BGM_EP3_STAGE2") || isDuringEffect == false)
				{
					music = "BGM_EP3_STAGE2";
				}
				else
				{
					music = string.Empty;
				}

			}
			else if (StoryModeConstants.IsDF2EP3Stage3(terrain.dataID))
			{
				if ((currentMusic != null && currentMusic.audioID == "BGM_EP3_STAGE3") || isDuringEffect == false)
				{
					music = "BGM_EP3_STAGE3";
				}
			}
			else if (StoryModeConstants.IsDF2EP3Stage4(terrain.dataID))
			{
				if ((currentMusic != null && currentMusic.audioID == "BGM_EP3_STAGE4") || isDuringEffect == false)
				{
					music = "BGM_EP3_STAGE4";
				}
				else
				{
					music = string.Empty;
				}

			}
			else if (StoryModeConstants.IsHeroesEP1Stage0(terrain.dataID) || StoryModeConstants.IsHeroesEP1Stage1(terrain.dataID) || StoryModeConstants.IsHeroesEP1Stage2(terrain.dataID))
			{
				music = "BGM_EXTRA1_STAGE";
			}
			else if (StoryModeConstants.IsHeroesEP1Stage3(terrain.dataID))
			{
				if ((currentMusic != null && currentMusic.audioID == "BGM_EXTRA1_BOSS") || isDuringEffect == false)
				{
					music = "BGM_EXTRA1_BOSS";
				}
				else
				{
					music = string.Empty;
				}
			}
			else if (StoryModeConstants.IsHeroesEP2Stage1(terrain.dataID))
			{
				music = "BGM_HEROES_EP2_STAGE1";
			}
			else if (StoryModeConstants.IsHeroesEP2Stage2(terrain.dataID))
			{
				music = "BGM_HEROES_EP2_STAGE2";
			}

			else if (StoryModeConstants.IsHeroesEP2Stage3(terrain.dataID) || StoryModeConstants.IsHeroesEP2Stage4(terrain.dataID))
			{
				music = "BGM_EXTRA1_STAGE";
			}
			else if (StoryModeConstants.IsHeroesEP2Stage5(terrain.dataID))
			{
				// Stage 5 plays the intro track while an effect runs and the stage track
				// otherwise.
				if (isDuringEffect)
				{
					music = "BGM_HEROSE_EP2_BOSS_INTRO";
				}
				else
                {
					music = "BGM_HEROES_EP2_STAGE5";
				}
			}
			else if (StoryModeConstants.IsHeroesEp3(terrain.dataID))
			{
				// This check covers the whole Heroes EP3 episode with the shared track, and stage
				// 4 then overrides it with its own.
				music = "BGM_EXTRA1_STAGE";

				if (StoryModeConstants.IsHeroesEP3Stage4(terrain.dataID))
				{
					music = "BGM_HEROES_EP3_STAGE4"; //유니크
				}
			}
			else if (StoryModeConstants.IsHeroesEP4Stage0(terrain.dataID))
			{
				music = "BGM_EXTRA1_STAGE";
			}
			else if (StoryModeConstants.IsHeroesEP4Stage1(terrain.dataID))
			{
				music = "BGM_HEROES_EP4_STAGE1";
			}
			else if (StoryModeConstants.IsHeroesEP4Stage2(terrain.dataID))
			{
				music = "BGM_HEROES_EP4_STAGE2";
			}
			else if (StoryModeConstants.IsHeroesEP4Stage3(terrain.dataID) || StoryModeConstants.IsHeroesEP4Stage4(terrain.dataID))
			{
				music = "BGM_HEROES_EP4_STAGE3";
			}
			else if (StoryModeConstants.IsHeroesEP4Stage5(terrain.dataID))
			{
				music = "BGM_HEROES_EP4_STAGE5";
			}
		}
		else
		{
			//state가 RUNNING이 아닌 다른 상태일 때

			if (StoryModeConstants.IsDF2EP3Stage1(terrain.dataID) || StoryModeConstants.IsDF2EP3Stage2(terrain.dataID)
				|| StoryModeConstants.IsDF2EP3Stage4(terrain.dataID) || StoryModeConstants.IsHeroesEp1(terrain.dataID))
			{
				// Outside RUNNING, these stages only keep a track that is already playing: bgm is
				// returned if it matches the current music, otherwise string.Empty. For example,
				// Heroes EP1 stage 3 with BGM_EXTRA1_BOSS current returns that id.
				string bgm = string.Empty;

				if (StoryModeConstants.IsDF2EP3Stage1(terrain.dataID))
				{
					bgm = "BGM_EP3_STAGE1";
				}
				else if (StoryModeConstants.IsDF2EP3Stage2(terrain.dataID))
				{
					bgm = "BGM_EP3_STAGE2";
				}
				else if (StoryModeConstants.IsDF2EP3Stage4(terrain.dataID))
				{
					bgm = "BGM_EP3_STAGE4";
				}
				else if (StoryModeConstants.IsHeroesEP1Stage0(terrain.dataID) || StoryModeConstants.IsHeroesEP1Stage1(terrain.dataID) || StoryModeConstants.IsHeroesEP1Stage2(terrain.dataID))
				{
					bgm = "BGM_EXTRA1_STAGE";
				}
				else if (StoryModeConstants.IsHeroesEP1Stage3(terrain.dataID))
				{
					bgm = "BGM_EXTRA1_BOSS";
				}

				music = ((currentMusic != null && currentMusic.audioID == bgm)) ? bgm : string.Empty;
			}
			else if (StoryModeConstants.IsHeroesEP2Stage0(terrain.dataID))
			{
				// On stage 0, READY_IN_GAME gives string.Empty, and the countdown starts the next
				// stage's track early; any other non-running state leaves music null.
				if (room.state == (int)TRoom.State.READY_IN_GAME)
				{
					music = string.Empty;
				}
				else if(room.state == (int)TRoom.State.READY_IN_GAME_COUNTDOWN)
				{
					music = "BGM_HEROES_EP2_STAGE1"; //스테이지1의 BGM
				}
			}
			else if (StoryModeConstants.IsHeroesEP2Stage1(terrain.dataID))
			{
				music = "BGM_HEROES_EP2_STAGE1";
			}
			else if (StoryModeConstants.IsHeroesEP2Stage2(terrain.dataID))
			{
				if (room.state == (int)TRoom.State.READY_IN_GAME)
				{
					music = string.Empty;
				}
				else if (room.state == (int)TRoom.State.READY_IN_GAME_COUNTDOWN)
				{
					music = "BGM_HEROES_EP2_STAGE2"; //스테이지2의 BGM
				}
			}
			else if (StoryModeConstants.IsHeroesEP2Stage3(terrain.dataID))
			{
				if (room.state == (int)TRoom.State.READY_IN_GAME)
				{
					music = string.Empty;
				}
				else if (room.state == (int)TRoom.State.READY_IN_GAME_COUNTDOWN)
				{
					music = "BGM_EXTRA1_STAGE"; //스테이지3의 BGM
				}
			}
			else if (StoryModeConstants.IsHeroesEP2Stage4(terrain.dataID))
			{
				if (room.state == (int)TRoom.State.READY_IN_GAME)
				{
					music = "BGM_EXTRA1_STAGE"; //스테이지3의 BGM
				}
				else if (room.state == (int)TRoom.State.READY_IN_GAME_COUNTDOWN)
				{
					music = "BGM_INFECTION";
				}
			}
			else if (StoryModeConstants.IsHeroesEP2Stage5(terrain.dataID))
			{
				music = string.Empty;
			}
			else if (StoryModeConstants.IsHeroesEP3Stage0(terrain.dataID))
			{
				music = "BGM_EXTRA1_STAGE";
			}
			else if (StoryModeConstants.IsHeroesEP3Stage1(terrain.dataID))
			{
				if (room.state == (int)TRoom.State.READY_IN_GAME)
				{
					music = "BGM_EXTRA1_STAGE";
				}
				else if (room.state == (int)TRoom.State.READY_IN_GAME_COUNTDOWN)
				{
					music = string.Empty;
				}
			}
			else if (StoryModeConstants.IsHeroesEp3(terrain.dataID))
			{
				// Only Heroes EP3 maps that the stage 0 and stage 1 checks above did not catch
				// reach this branch.
				music = string.Empty;
			}
			else if (StoryModeConstants.IsHeroesEP4Stage0(terrain.dataID))
			{
				music = "BGM_EXTRA1_STAGE";
			}
			else if (StoryModeConstants.IsHeroesEP4Stage1(terrain.dataID))
			{
				music = "BGM_HEROES_EP4_STAGE1";
			}
			else if (StoryModeConstants.IsHeroesEP4Stage2(terrain.dataID))
			{
				// Stage 2 plays its own track during READY_IN_GAME and the shared stage track in
				// every other non-running state.
				if (room.state == (int)TRoom.State.READY_IN_GAME)
				{
					music = "BGM_HEROES_EP4_STAGE2";
				}
				else
					music = "BGM_EXTRA1_STAGE";
			}
			else if (StoryModeConstants.IsHeroesEP4Stage3(terrain.dataID) || StoryModeConstants.IsHeroesEP4Stage4(terrain.dataID))
			{
				music = "BGM_HEROES_EP4_STAGE3";
			}
			else if (StoryModeConstants.IsHeroesEP4Stage5(terrain.dataID))
			{
				music = "BGM_HEROES_EP4_STAGE5";
			}
			else if (StoryModeConstants.IsHeroesEp4(terrain.dataID))
			{
				// Only Heroes EP4 maps that none of the stage checks above matched reach this
				// branch.
				music = string.Empty;
			}
		}
		return music;
	}

	public override void PlayBGMNotStarted ()
	{
		Terrain2D terrain2D = scene.terrain;
		// The infection track plays during an effect outside the credits, except on the five
		// stages listed in this condition.
		if (!scene.duringCredits && scene.isDuringEffect &&
			!StoryModeConstants.IsDF2EP3Stage4(terrain2D.dataID) && !StoryModeConstants.IsHeroesEP1Stage3(terrain2D.dataID) 
			&& !StoryModeConstants.IsHeroesEP2Stage5(terrain2D.dataID) && !StoryModeConstants.IsHeroesEP3Stage4(terrain2D.dataID)
			&& !StoryModeConstants.IsHeroesEP4Stage5(terrain2D.dataID))
		{
			AudioController.PlayMusic("BGM_INFECTION");
		}

	}
		
	public override bool NearZombie (MovableUnit unit)
	{
		// Always false, so this mode never reports a unit as near a zombie.
		return false;
	}

	public override bool EnableSkipBtn ()
	{
		// The skip button is allowed only while an effect plays, and never in observer mode.
		if (scene.isDuringEffect == false)
			return false;

		if (scene.ObserverMode)
			return false;

		return true;
	}

	public override void OnClickSkipBtn ()
	{
		base.OnClickSkipBtn ();

	
		// In the credit state with credits not yet running, the animation ends locally. In any
		// other case a SKIP_ANIM custom event goes to the server. The credit skip button is hidden
		// either way.
		if (room.state == TRoom.State.READY_IN_GAME_CREDIT && !scene.duringCredits)
		{
			scene.EndAnimation(false);
		}
		else
		{
			ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
			{
				type = (int)CustomEventType_Room.SKIP_ANIM,
			});
		}

		scene.skipCreditBtn.SetActive (false);
	}

	public override void GetMaskInfo (ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		// Base values are applied first, then overridden.
		base.GetMaskInfo (ref range, ref maskType, ref showQuad, ref enableMask);
		int dataID = scene.terrain.dataID;

		// The range is -1 for DF2 EP3, Heroes EP2, Heroes EP3 and DF2 EP2 stage 5, and 0.8 for
		// every other map.
		range = (StoryModeConstants.IsDF2EP3 (dataID) ||
			StoryModeConstants.IsHeroesEp2 (dataID) ||
			StoryModeConstants.IsHeroesEp3(dataID) ||
			StoryModeConstants.IsDF2EP2Stage5(dataID)) ? -1 : 0.8f;
		// The mask is turned off for all Heroes EP3 and EP4 maps and for Heroes EP2 maps except
		// stage 5; other maps keep the base setting.
		if ((StoryModeConstants.IsHeroesEp2(dataID) && !StoryModeConstants.IsHeroesEP2Stage5(dataID)) ||
			(StoryModeConstants.IsHeroesEp3(dataID)) || (StoryModeConstants.IsHeroesEp4(dataID)))

		{
			enableMask = false;
		}
	}
	  
	public override bool IsFixedView ()
	{
		// The Heroes stages in this list are the ones Update pins to ANIM_POS; DF2 EP3 stage 1 is
		// listed here but not pinned there.
		return StoryModeConstants.IsDF2EP3Stage1 (scene.terrain.dataID) 
			|| StoryModeConstants.IsHeroesEP2Stage1 (scene.terrain.dataID)
			|| StoryModeConstants.IsHeroesEP2Stage2 (scene.terrain.dataID)
			|| StoryModeConstants.IsHeroesEP2Stage5 (scene.terrain.dataID)
			|| StoryModeConstants.IsHeroesEP3Stage4 (scene.terrain.dataID);
	}

	public override float GetDefaultCameraSize ()
	{
		bool isHeroeEp4 = StoryModeConstants.IsHeroesEp4(scene.terrain.dataID);
		// For example, a Heroes EP4 map during credits gives 320; every other case gives 200.
		return isHeroeEp4 && scene.duringCredits == true ? 320 : 200;
	}

	private void UpdateRoleInfo()
	{
		// Markers are only updated in the lobby states READY_IN_ROOM and READY_IN_ROOM_OUT_CREDIT.
		if (room.state != (int)TRoom.State.READY_IN_ROOM && room.state != (int)TRoom.State.READY_IN_ROOM_OUT_CREDIT)
			return;

		if (room == null || room.troom == null)
			return;

		// roles[r] counts the players on role r. Out-of-range roles are counted as role 0, so the
		// index always stays in bounds.
		int[] roles = new int[Constants.DF2_Role_Select_DataID.NUM_ROLE];
		List<TPlayer> playerList = room.playerList;
		for (int i = 0; i < playerList.Count; i++)
		{
			TPlayer p = playerList[i];

			int role = p.game.role;
			if (role < 0 || role >= Constants.DF2_Role_Select_DataID.NUM_ROLE)
				role = 0;

			roles[role]++;
		}

		if (scene == null)
			return;

		var units = scene.units;
		for (int i = 0; i < units.Count; i++)
		{
			var u = units[i];
			if (u == null)
				continue;

			// Only object units that are role markers are changed; UnitIDToRole maps each marker
			// to the index counted above.
			if (u.unitInfo.type == ResourceUnit.Type.Object &&
				Constants.DF2_Role_Select_DataID.IsDF2RoleUnit(u.resourceUnit))
			{
				int role = Constants.DF2_Role_Select_DataID.UnitIDToRole(u.resourceUnit);
				int playerCount = roles[role];
				// Example: players on roles 2, 2 and 5. With the limit, marker 2 gets over, marker
				// 5 gets selected and all others get down_idle. Without the limit, both 2 and 5
				// get selected.
				if (_isNolimit)
				{
					if ((playerCount == 0))
						u.SetAction(NOT_SELECTED, false, false, true);
					else
						u.SetAction(SELECTED, false, false, true);
				}
				else
				{
					if (playerCount <= 0)
						u.SetAction(NOT_SELECTED, false, false, true);
					else if (playerCount == 1)
						u.SetAction(SELECTED, false, false, true);
					else if (playerCount >= 2)
						u.SetAction(DUPLICATED, false, false, true);
				}
			}
		}
	}

	public void HarinTargetActive ()
	{
		// If a unit with this data ID exists, the panel is created once under inGamePanel and then
		// reset so that it tracks only that unit.
		MovableUnit harin = scene.GetUnitByDataID (2658);
		if (harin != null)
		{
			if (scene.panelHarin == null)
			{
				scene.panelHarin = GameObject.Instantiate (scene.panelHarinPrefab, scene.inGamePanel.transform);
			}

			scene.panelHarin.ClearTarget ();
			scene.panelHarin.AddTarget (harin.id);

			Utility.SetActive (scene.panelHarin, true);
		}
	}


	public void HarinTargetInActive ()
	{
		// If the panel was never created, nothing happens; otherwise its targets are cleared
		// before it hides.
		if (scene.panelHarin != null)
		{
			scene.panelHarin.ClearTarget ();

			Utility.SetActive (scene.panelHarin, false);
		}
	}

	public override ResourceSkill[] GetSkills ()
	{
		// During a round, a vehicle with any partners empties both skill slots; otherwise the
		// skills come from the player's role. Before the round, both slots use the pre-start pair.
		if (room.isStarted)
        {
			if(scene.player != null && scene.player.vehicle != null && scene.player.vehicle.partners.Count > 0)
            {
				return new ResourceSkill[2] { null, null };
            }
			else
				return GetSkills(room.myTPlayer.game.role);
		}
		else
		{
			return new ResourceSkill[2]
			{
				ResourceManager.Get().getSkillByID(100),
				scene.oneshotSkill[1]
			};
		}
	}

	private ResourceSkill[] GetSkills(int role)
	{
		// Each role gets a two-slot array. The second slot can depend on the map being a Heroes
		// map and on whether the map forbids move skills. For example, SNIPER on a Heroes map
		// outside EP1 and EP2 gets 1021 and 1023; elsewhere its second slot is null.
		bool isHeroesEP1 = StoryModeConstants.IsHeroesEp1(scene.terrain.dataID);
		bool isHeroes = StoryModeConstants.IsHeroes(scene.terrain.dataID);
		bool isHeroesEP2 = StoryModeConstants.IsHeroesEp2(scene.terrain.dataID);
		switch (role)
		{
			case Constants.DF2_Role_Select_DataID.SOLDIER:
				// 해당 직업놈의 스킬 설정
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1000),
					(isHeroes && !StoryModeConstants.CannotUseMoveSkill(scene.terrain.dataID)) ? ResourceManager.Get().getSkillByID(1001) : null
				};
			case Constants.DF2_Role_Select_DataID.ENGINEER:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1010),
					null
				};
			case Constants.DF2_Role_Select_DataID.SNIPER:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1021),
					(isHeroes && !isHeroesEP1 && !isHeroesEP2) ? ResourceManager.Get().getSkillByID(1023) : null
				};
			case Constants.DF2_Role_Select_DataID.MECHANIC:  /////간호사
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1030),
					null
				};
			case Constants.DF2_Role_Select_DataID.BERSERKER:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1040),
					null
				};
			case Constants.DF2_Role_Select_DataID.MAGICIAN:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1050),
					StoryModeConstants.CannotUseMoveSkill (scene.terrain.dataID) ? null : ResourceManager.Get().getSkillByID(1052)
				};
			case Constants.DF2_Role_Select_DataID.INVINCIBLE:
				return new ResourceSkill[2]
				{
					StoryModeConstants.IsHeroesEP2Stage0(scene.terrain.dataID) ? null : ResourceManager.Get().getSkillByID(1060),
					null
				};
			case Constants.DF2_Role_Select_DataID.SWAT:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1071),
					ResourceManager.Get().getSkillByID(1070)
				};
			// DOCTOR has no first-slot skill. Its second slot is 1094 on Heroes maps outside EP1
			// and 1090 on all other maps.
			case Constants.DF2_Role_Select_DataID.DOCTOR:
				return new ResourceSkill[2]
				{
					null,
					(isHeroes && !isHeroesEP1) ? ResourceManager.Get().getSkillByID(1094) : ResourceManager.Get().getSkillByID(1090)  //의료 배낭 버튼으로 변경
				};
			case Constants.DF2_Role_Select_DataID.SUMMONER:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1080),
					null
				};
			case Constants.DF2_Role_Select_DataID.BROKEN_SWORD:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1152),
					ResourceManager.Get().getSkillByID(1151)
				};
			case Constants.DF2_Role_Select_DataID.BROKEN_SWORD_WITH_SHIELD:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1154),
					StoryModeConstants.CannotUseMoveSkill(scene.terrain.dataID) ? null : ResourceManager.Get().getSkillByID(1153)
				};
			case Constants.DF2_Role_Select_DataID.BROKEN_SWORD_WITH_DUAL_SHIELD:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1155),
					null
				};
			case Constants.DF2_Role_Select_DataID.BROKEN_SWORD_WITH_DUAL_SHIELD_AND_PANTLER:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1163),
					null
				};
			case Constants.DF2_Role_Select_DataID.BROKEN_SWORD_WITH_PANTLER:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(1161),
					null
				};
			// Unknown roles fall back to the same pair used before a round starts.
			default:
				return new ResourceSkill[2]
				{
					ResourceManager.Get().getSkillByID(100),
					scene.oneshotSkill[1]
				};
		}
	}

	public void ShowSelectPanel()
    {
		// The prefab is loaded from Resources and instantiated only once; later calls run Init
		// again and show the same instance.
		if (_ep4RoleSelectPanel == null)
		{
			var rolrSelectPanel = Resources.Load<GameObject>("Panel_SelectRole");
			_ep4RoleSelectPanel = GameObject.Instantiate(rolrSelectPanel).GetComponent<Panel_EP4RoleSelect>();
			var panelTrans = _ep4RoleSelectPanel.transform;
			// SetParent keeps the world transform by default, so local position and scale are
			// reset to put the panel at the root's origin at unit scale.
			panelTrans.SetParent(GameManager.Get().root.transform);
			panelTrans.localPosition = Vector3.zero;
			panelTrans.localScale = Vector3.one;
		}

		_ep4RoleSelectPanel.Init();
		Utility.SetActive(_ep4RoleSelectPanel, true);
	}

    public void SetSelected(int role,int id)
    {
		// Calls made before ShowSelectPanel has created the panel are dropped, and the same
		// applies to the deselect and ready forwards below.
		if(_ep4RoleSelectPanel != null)
        {
			_ep4RoleSelectPanel.SetRoleSelect(role, id);
        }
    }

	public void SetDeselected(int role)
    {
		if (_ep4RoleSelectPanel != null)
		{
			_ep4RoleSelectPanel.SetRoleDeselect(role);
		}
	}

	public void SetReady(int role)
    {
		if (_ep4RoleSelectPanel != null)
		{
			_ep4RoleSelectPanel.SetRoleReady(role);
		}
	}
}
