/*
 * Runs the scripted boss cutscenes of the defense mode: coroutines that move and zoom the follow
 * camera, fire Animator triggers, show numbered NPC dialog lines on timers and then hand control
 * back. StartDefense2BossIntro and StartDefense2BossOutro pick a coroutine by map id, or else fall
 * back to PlayAnimation with the map's effect id. Each coroutine first calls SetEffectStart to fix
 * the camera and lock input, and ends through OnDefense2IntroEnd or OnDefense2OutroEnd, which stop
 * the stored coroutine and call SetEffectEnd. The intro/outro flags, the IntroAnim, IntroAnim2,
 * OutroAnim and Stage4Bg animators and the cached boss-skill animators are shared between these
 * methods. DF2EP3DirectingClear destroys those objects and resets the caches, and the episode 3
 * intros call it before building new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Global;
using UnityEngine;
using PathologicalGames;

public partial class Scene_Game : Scene_Base
{
    #region DJBossSkill 數位清除

    /// <summary>
    /// Removes the DJ boss skill object if one exists; DF2EP3DirectingClear calls this along with
    /// the stage 3 and stage 4 cleanups.
    /// </summary>
    void ClearEP3Stage2Directing()
    {
        if (DJBossSkill != null)
            NGUITools.Destroy(DJBossSkill.gameObject);
    }

    /// <summary>
    /// Plays the DJ boss skill. It hides the boss and points the camera at the skill object. Living
    /// units then spin or dance. The camera returns to the player or observed target, and finally
    /// the boss reappears and input comes back. With no unit for bossID it ends before touching
    /// anything. The steps take about 4 seconds plus a frame.
    /// </summary>
    IEnumerator ShowDJBossSKill(int bossID, int time)
    {
        MovableUnit boss = GetUnitByID(bossID);
        if (boss == null)
            yield break;

        // The flag is cleared again before the camera is handed back, so it covers only the
        // close-up part.
        _duringCameraMoveEffect = true;
        SetController(false);
        SetSkillBtn(false);
        followCamera.SetTarget(DJBossSkill.gameObject);
        followCamera.GetCamera.orthographicSize = 150;

        // The boss is hidden for the length of the skill; the same three settings are undone near
        // the end.
        Utility.SetActive(boss.sprite, false);
        boss.showShadow = false;
        boss.updateLayout(false, false);
        DJBossSkill.SetTrigger("Skill");
        
        yield return new WaitForSeconds(0.5f);
        
        // Dead or non-MovableUnit entries are skipped. Units whose enemy tag counts as human spin
        // for 3, while all others play the "dance" action.
        for (int i = 0; i < units.Count; i++)
        {
            MovableUnit unit = units[i].GetComponent<MovableUnit>();

            if (unit == null || unit.Contains(UnitState.DEAD))
                continue;
			
			if (Constants.EnemyTag.IsHuman(unit.unitInfo.enemyTag) == true)
			{
	            unit.Spin(3);
			}
			else
			{
	            unit.SetAction("dance");
			}
        }

        // The local player is handled separately; it is skipped when absent, for example in
        // observer mode.
        if (player != null)
            player.Spin(3);

        yield return new WaitForSeconds(1.0f);

        ShowPlayersEmoticon("music", 3);
        ShakeCamera.Shake(12, 0.5f);
        
        yield return new WaitForSeconds(0.5f);
        _duringCameraMoveEffect = false;

        // Observers and players watching after death go back to their chosen target; everyone else
        // goes back to the local player.
        if (ObserverMode || _observeAtDead)
            SetCameraToTarget();
        else
            followCamera.SetTarget(player.gameObject);
        followCamera.GetCamera.orthographicSize = 200;

        // Waits for the end of the frame so the new target and the size of 200 are in place before
        // the second, longer shake starts.
        yield return new WaitForEndOfFrame();
        ShakeCamera.Shake(12, 1);

        yield return new WaitForSeconds(2.0f);

        Utility.SetActive(boss.sprite, true);
        boss.showShadow = true;
        boss.updateLayout(false, false);
        
        // "Timer" moves the skill animator on after the show; input and skill buttons come back in
        // the same step.
        DJBossSkill.SetTrigger("Timer");
        SetController(true);
        SetSkillBtn(true);
    }

    #endregion DJBossSkill 數位清除

    #region Intro / Outro

    //------------------------------------------------------------------EP3_Stage3 Directing------------------------------------------------------------------------

    IEnumerator Defense2Ep3Stage3Intro()
    {
        // Set first, because OnDefense2IntroEnd returns at once unless this flag is true.
        _isDuringDefense2Intro = true;

        // Clears any earlier episode 3 objects before Init creates new ones. Without this, the
        // IntroAnim fields would be overwritten and the old objects would stay under the canvas.
        this.DF2EP3DirectingClear();
        this.InitEP3Stage3Directing();

        // x 656 is the midpoint of the two animators placed at 624 and 688 by
        // InitEP3Stage3Directing.
        SetEffectStart(new Vector3(656, 720, -2000));

        if (IntroAnim != null)
            IntroAnim.SetTrigger("Start");

        if (IntroAnim2 != null)
            IntroAnim2.SetTrigger("Start");

        // Waits one frame so the animators have started before the black cover is removed.
        yield return new WaitForEndOfFrame();

        Utility.SetActive(black, false);

        yield return new WaitForSeconds(2);
        npcDialog.ShowClientDialog(22);

        // Each dialog line waits 4 seconds for INTERNATIONAL and TAIWAN and 6 for USA. For any
        // other nation timeForWait stays 0, so the next line follows at once.
        Nations nation = GlobalManager.Get().nation;
        float timeForWait = 0;

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);
        npcDialog.ShowClientDialog(23);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);
        npcDialog.ShowClientDialog(24);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);
        npcDialog.ShowClientDialog(25);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);

        Utility.SetActive(npcDialog, false);
        yield return new WaitForSeconds(1);

        if (IntroAnim != null)
            IntroAnim.SetTrigger("Change");

        if (IntroAnim2 != null)
            IntroAnim2.SetTrigger("Change");

        yield return new WaitForSeconds(4.5f);
        this.OnDefense2IntroEnd();
    }

    /// <summary>
    /// Ending for episode 3 stage 3: the skill pool is dropped, the ending prefab is played for
    /// 11.5 seconds, then the screen blacks out and the outro end handler runs.
    /// </summary>
    IEnumerator Defense2Ep3Stage3Outro()
    {
        _isDuringDefense2Outro = true;

        this.ClearEP3Stage3Directing();

        ///------------------------------------------------------stage3_e ending------------------------------------------------------------------------
        GameObject outroPrefab = Resources.Load("Animations/Defense2/Ep3_Stage3_Ending") as GameObject;
        // The ending prefab is parented to the world canvas; OnDefense2OutroEnd only destroys it
        // when called with broken.
        OutroAnim = NGUITools.AddChild(worldCanvas.gameObject, outroPrefab).GetComponent<Animator>();

        OutroAnim.transform.localPosition = new Vector3(656, 830);
        OutroAnim.SetTrigger("Start");
        SetEffectStart(new Vector3(656, 830, -2000));

        yield return new WaitForSeconds(11.5f);
        // BlackOut is followed by a frame wait so the black screen is drawn before the outro is
        // closed.
        this.BlackOut();
        yield return new WaitForEndOfFrame();

        this.OnDefense2OutroEnd();
    }

    /// <summary>
    /// Builds the stage 3 objects: two intro animators 32 units to each side of x 656, and the boss
    /// skill effect pool if none exists yet.
    /// </summary>
    void InitEP3Stage3Directing()
    {
        //------------------------------------------------------Intro------------------------------------------------------------------------
        GameObject introPrefab = Resources.Load("Animations/Defense2/Ep3_Stage3_Queen") as GameObject;
        IntroAnim = NGUITools.AddChild(worldCanvas.gameObject, introPrefab).GetComponent<Animator>();

        IntroAnim.transform.localPosition = new Vector3(624, 784);

        introPrefab = Resources.Load("Animations/Defense2/Ep3_Stage3_Joker") as GameObject;
        IntroAnim2 = NGUITools.AddChild(worldCanvas.gameObject, introPrefab).GetComponent<Animator>();

        IntroAnim2.transform.localPosition = new Vector3(688, 784);

        // Relies on the pool prefab's SpawnPool registering itself under "Ep3BossSkillEffect". The
        // same key is checked here and destroyed in the stage cleanups, so only one copy exists at
        // a time.
        if (!PoolManager.Pools.ContainsKey("Ep3BossSkillEffect"))
        {
            GameObject poolPrefab = Resources.Load("Animations/Defense2/Pool_Ep3BossSkill") as GameObject;
            NGUITools.AddChild(worldCanvas.gameObject, poolPrefab).GetComponent<SpawnPool>();
        }

        // Cleared again by DF2EP3DirectingClear.
        _stageInited = true;
    }

    void ClearEP3Stage3Directing()
    {
        if (PoolManager.Pools.ContainsKey("Ep3BossSkillEffect"))
            PoolManager.Pools.Destroy("Ep3BossSkillEffect");
    }

    /// <summary>
    /// Fires a skill trigger on the stage 3 boss's Animator. The Animator is found once among the
    /// unit's children and cached in _harleyQuinnSkill. A missing unit, Animator, skill resource or
    /// trigger name ends the call with no effect.
    /// </summary>
    void UseHarleyQuinnSkill(int unitId, int skillId)
    {
        MovableUnit movableUnit = this.GetUnitByID(unitId);
        if (movableUnit == null)
            return;

        // A cached Animator that is no longer active and enabled is destroyed and forgotten, so a
        // fresh search runs below.
        if (_harleyQuinnSkill != null && !_harleyQuinnSkill.isActiveAndEnabled)
        {
            Destroy(_harleyQuinnSkill.gameObject);
            _harleyQuinnSkill = null;
        }

        if (_harleyQuinnSkill == null)
        {
            Animator[] animators = movableUnit.GetComponentsInChildren<Animator>();
            Animator animator = null;
            // Stops at the first child whose name starts with "Ep3_Stage3_Queen". If none matches,
            // the loop ends with animator holding the last array element, and that one is cached.
            // An empty array leaves it null.
            for (int i = 0; i < animators.Length; i++)
            {
                animator = animators[i];
                if (animator == null)
                    continue;

                if (animator.name.StartsWith("Ep3_Stage3_Queen"))
                    break;
            }

            if (animator != null)
                _harleyQuinnSkill = animator;
        }

        if (_harleyQuinnSkill == null)
            return;

        // The trigger name comes from the skill resource's effectTrigger, so the Animator must
        // have a trigger with that exact name.
        ResourceSkill resourceSkill = ResourceManager.Get().getSkillByID(skillId);
        if (resourceSkill == null)
            return;

        string effectTrigger = resourceSkill.effectTrigger;
        if (Utility.IsNullOrEmpty(effectTrigger))
            return;

        _harleyQuinnSkill.SetTrigger(effectTrigger);
    }
    
    //------------------------------------------------------------------EP3_Stage4 Directing------------------------------------------------------------------------

    IEnumerator Defense2Ep3Stage4Intro()
    {
        _isDuringDefense2Intro = true;

        DF2EP3DirectingClear();
        InitEP3Stage4Directing();

        // The camera starts 192 units below the animator and walks up to it over 3 seconds.
        Vector3 targetPos = IntroAnim.transform.position - new Vector3(0, 192.0f);
        targetPos.z = -2000;
        SetEffectStart(targetPos);
        // Calls the camera's LateUpdate directly so it runs once now with the new fixed position,
        // before the trigger and the frame wait.
        followCamera.LateUpdate();
        IntroAnim.SetTrigger("Start");

        yield return new WaitForEndOfFrame();
        Utility.SetActive(black, false);

        // Subtracting a zero vector leaves the animator's own position; only z is changed to
        // -2000.
        targetPos = IntroAnim.transform.position - new Vector3(0, 0);
        targetPos.z = -2000;
        CameraWalking(followCamera.transform.position, targetPos, 3);
        followCamera.SetFix(true, targetPos);

        yield return new WaitForSeconds(1.5f);
        // The stage music starts 1.5 seconds into the 3-second camera walk.
        AudioController.PlayMusic("BGM_EP3_STAGE4");
        yield return new WaitForSeconds(2.5f);
        // From here the camera follows the animator at size 150 instead of the fixed point.
        followCamera.GetCamera.orthographicSize = 150;
        followCamera.SetTarget(IntroAnim.gameObject);
        npcDialog.ShowClientDialog(26);

        Global.Nations nation = Global.GlobalManager.Get().nation;
        float timeForWait = 0;

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);
        npcDialog.ShowClientDialog(27);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);
        npcDialog.ShowClientDialog(28);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);
        Utility.SetActive(npcDialog, false);
        // The camera is fixed 32 units above the animator's local position for the 15.5-second
        // "Doping" part, then 32 below it at size 200.
        IntroAnim.SetTrigger("Doping");
        targetPos = IntroAnim.transform.localPosition + new Vector3(0, 32);
        targetPos.z = -2000;
        followCamera.SetFix(true, targetPos);

        yield return new WaitForSeconds(15.5f);
        targetPos = IntroAnim.transform.localPosition - new Vector3(0, 32);
        targetPos.z = -2000;
        followCamera.SetFix(true, targetPos);
        followCamera.GetCamera.orthographicSize = 200;

        yield return new WaitForEndOfFrame();
        ShakeCamera.Shake(5, 1.5f);
        // Stage4Bg was created inactive under the camera by InitEP3Stage4Directing and is only
        // revealed at this point.
        Stage4Bg.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        npcDialog.ShowClientDialog(29);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);
        Utility.SetActive(npcDialog, false);
        yield return new WaitForSeconds(2);
        // "Clean" fires 2 seconds after the last dialog is hidden. The shake and the emoticons
        // follow 2 seconds later, and the intro ends 2.5 seconds after that.
        IntroAnim.SetTrigger("Clean");
        yield return new WaitForSeconds(2);
        ShakeCamera.Shake(10, 0.5f);
        ShowPlayersEmoticon("shock_long", 3);
        yield return new WaitForSeconds(2.5f);
        followCamera.GetCamera.orthographicSize = 200;
        this.OnDefense2IntroEnd();
    }

    IEnumerator Defense2Ep3Stage4Outro()
    {
        // _mustLeaveAtResult is set only by this ending.
        _isDuringDefense2Outro = true;
        _mustLeaveAtResult = true;

        //------------------------------------------------------Outro------------------------------------------------------------------------
        GameObject outroPrefab = Resources.Load("Animations/Defense2/Ep3_Stage4_Ending") as GameObject;
        OutroAnim = NGUITools.AddChild(worldCanvas.gameObject, outroPrefab).GetComponent<Animator>();

        // ep3_stage4 z軸有偏移
        OutroAnim.transform.localPosition = new Vector3(368, 1936, -212.8571f);
        OutroAnim.SetTrigger("Start");
        // The camera is fixed on the ending animator's local position, keeping x and y and setting
        // z to -2000.
        Vector3 targetPos = OutroAnim.transform.localPosition;
        targetPos.z = -2000;
        SetEffectStart(targetPos);

        yield return new WaitForSeconds(2);
        npcDialog.ShowClientDialog(30);

        Global.Nations nation = Global.GlobalManager.Get().nation;
        float timeForWait = 0;
        // This first wait is 5.5 seconds for INTERNATIONAL and TAIWAN, and the next is 2, unlike
        // the 4 used elsewhere; USA stays at 6.
        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 5.5f;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);
        Utility.SetActive(npcDialog, false);
        OutroAnim.SetTrigger("Skill");

        yield return new WaitForSeconds(5.5f);
        npcDialog.ShowClientDialog(31);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 2;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }
        AudioController.PlayMusic("BGM_EP3_ENDING");
        yield return new WaitForSeconds(timeForWait);
        Utility.SetActive(npcDialog, false);
        OutroAnim.SetTrigger("Enter");

        yield return new WaitForSeconds(6);
        npcDialog.ShowClientDialog(32);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);
        Utility.SetActive(npcDialog, false);
        OutroAnim.SetTrigger("Fight");

        // After "Fight" the four shakes land 2.3, 4.3, 6.5 and 10.2 seconds in, and "Fin" comes at
        // 13.0 seconds.
        yield return new WaitForSeconds(2.3f);
        ShakeCamera.Shake(3, 0.5f);

        yield return new WaitForSeconds(2f);
        ShakeCamera.Shake(3, 0.5f);

        yield return new WaitForSeconds(2.2f);
        ShakeCamera.Shake(3, 0.5f);

        yield return new WaitForSeconds(3.7f);
        ShakeCamera.Shake(3, 0.5f);

        yield return new WaitForSeconds(2.8f);
        OutroAnim.SetTrigger("Fin");
        // Stage4Bg is created by InitEP3Stage4Directing during the stage 4 intro.
        Stage4Bg.SetTrigger("White");

        yield return new WaitForSeconds(5);
        // The camera drifts 64 units up over 5 seconds and stays fixed there.
        targetPos = followCamera.transform.localPosition + new Vector3(0, 64);
        CameraWalking(followCamera.transform.localPosition, targetPos, 5);
        followCamera.SetFix(true, targetPos);
        yield return new WaitForSeconds(5.5f);

        // defense2_ending is hidden again by OnDefense2OutroEnd.
        Utility.SetActive(defense2_ending, true);
        yield return new WaitForSeconds(4.5f);
        this.OnDefense2OutroEnd();
    }

    /// <summary>
    /// Builds the stage 4 objects: the intro animator on the world canvas, and the background
    /// animator under the camera object so it moves with the view. The skill pool is added only
    /// when missing.
    /// </summary>
    void InitEP3Stage4Directing()
    {
        //------------------------------------------------------Intro------------------------------------------------------------------------
        GameObject introPrefab = Resources.Load("Animations/Defense2/Ep3_Stage4_Intro") as GameObject;
        IntroAnim = NGUITools.AddChild(worldCanvas.gameObject, introPrefab).GetComponent<Animator>();

        // ep3_stage4 z軸有偏移
        IntroAnim.transform.localPosition = new Vector3(368, 1936, -212.8571f);

        GameObject stage4BgPrefab = Resources.Load("Animations/Defense2/Ep3_Stage4_Bg") as GameObject;
        // Parented to the camera and deactivated, so it is hidden until the intro turns it on.
        Stage4Bg = NGUITools.AddChild(followCamera.gameObject, stage4BgPrefab).GetComponent<Animator>();
        Stage4Bg.gameObject.SetActive(false);

        if (!PoolManager.Pools.ContainsKey("Ep3BossSkillEffect"))
        {
            GameObject poolPrefab = Resources.Load("Animations/Defense2/Pool_Ep3BossSkill") as GameObject;
            NGUITools.AddChild(worldCanvas.gameObject, poolPrefab).GetComponent<SpawnPool>();
        }

        _stageInited = true;
    }

    /// <summary>
    /// Removes the stage 4 background and the shared skill effect pool; it has no effect when
    /// neither exists.
    /// </summary>
    void ClearEP3Stage4Directing()
    {
        if (Stage4Bg != null)
            NGUITools.Destroy(Stage4Bg.gameObject);

        if (PoolManager.Pools.ContainsKey("Ep3BossSkillEffect"))
            PoolManager.Pools.Destroy("Ep3BossSkillEffect");
    }

    /// <summary>
    /// Same lookup as UseHarleyQuinnSkill, but matching names that start with "Ep3_Stage4_Boss".
    /// The cached Animator is not re-checked here; only DF2EP3DirectingClear drops it. With no
    /// match, the last child Animator is cached.
    /// </summary>
    void UseSamuelSkill(int unitId, int skillId)
    {
        MovableUnit movableUnit = this.GetUnitByID(unitId);
        if (movableUnit == null)
            return;

        if (_samuelSkill == null)
        {
            Animator[] animators = movableUnit.GetComponentsInChildren<Animator>();
            Animator animator = null;
            for (int i = 0; i < animators.Length; i++)
            {
                animator = animators[i];
                if (animator == null)
                    continue;

                if (animator.name.StartsWith("Ep3_Stage4_Boss"))
                    break;
            }

            if (animator != null)
                _samuelSkill = animator;
        }

        if (_samuelSkill == null)
            return;

        ResourceSkill resourceSkill = ResourceManager.Get().getSkillByID(skillId);
        if (resourceSkill == null)
            return;

        string effectTrigger = resourceSkill.effectTrigger;
        if (Utility.IsNullOrEmpty(effectTrigger))
            return;

        _samuelSkill.SetTrigger(effectTrigger);
    }
    #endregion Intro / Outro

    #region Credits

    /// <summary>
    /// Plays the ending credits for the fixed time of the chosen prefab, then calls
    /// OnClickSkipCredits. Heroes episode 4 maps get their own prefab, music, 127 seconds, camera
    /// size 320 and sorting order 3. All other maps run 70 seconds at sorting order -3.
    /// </summary>
    IEnumerator ShowCredits()
    {
        _duringCredits = true;
        _duringCameraMoveEffect = true;

        string creditPrefabPath = StoryModeConstants.IsHeroesEp4(terrain.dataID) == true ? "Animations/Defense2/HeroesEp4_Credit" : "Animations/Defense2/Ep3_Ending";
        GameObject creditPrefab = Resources.Load(creditPrefabPath) as GameObject;
        EndingCredits = NGUITools.AddChild(worldCanvas.gameObject, creditPrefab).GetComponent<Animator>();
        // The added Canvas overrides sorting so the credits draw at their own order, 3 or -3,
        // rather than the world canvas's.
        Canvas creditCanvas = EndingCredits.gameObject.AddComponent<Canvas>();
        creditCanvas.overrideSorting = true;
        float time;
        Vector3 creditPos;
        if (StoryModeConstants.IsHeroesEp4(terrain.dataID) == true)
        {
            AudioController.PlayMusic("BGM_HEROES_CREDITS");
            time = 127f;
            creditPos = new Vector3(3950, 850, 0);
            followCamera.GetCamera.orthographicSize = 320;
            creditCanvas.sortingOrder = 3;
        }
        else
        {
            AudioController.PlayMusic("BGM_CREDITS");
            time = 70f;
            creditPos = new Vector3(368, 2018, 0);
            creditCanvas.sortingOrder = -3;
        }

        EndingCredits.transform.localPosition = creditPos;
        // The camera follows the credits object at the position chosen above.
        followCamera.SetTarget(EndingCredits.gameObject);

        yield return new WaitForSeconds(time);
        this.OnClickSkipCredits();
    }

    /// <summary>
    /// Ends the credits: destroys the credits object, stops the music and puts the camera size back
    /// to the mode default.
    /// </summary>
    public void ClearCredits()
    {
        _duringCredits = false;
        if (EndingCredits != null)
            NGUITools.Destroy(EndingCredits.gameObject);
        AudioController.StopMusic();
        followCamera.GetCamera.orthographicSize = room.modeManager.GetDefaultCameraSize();
    }

     #endregion Credits

    #region Hero4Ep1

    IEnumerator HeroesEp1Intro()
    {
        _isDuringDefense2Intro = true;
        HidePlayers();

        Vector3 directingPos = new Vector3(2416, 1360);
        // The animator's z comes from its y through Utility.GetZPos; the camera points below use z
        // -2000 instead.
        directingPos.z = Utility.GetZPos(directingPos.y);
        GameObject introPrefab = Resources.Load("Animations/Defense2/HeroesEp1_Intro") as GameObject;
        IntroAnim = NGUITools.AddChild(worldCanvas.gameObject, introPrefab).GetComponent<Animator>();
        IntroAnim.transform.localPosition = directingPos;

        directingPos.z = -2000;
        // With directingPos (2416, 1360, -2000), the offset (7, 14) * 32 = (224, 448) gives (2640,
        // 1808). The camera then walks one step of 32 down to (2640, 1776) over 1 second.
        SetEffectStart(directingPos + new Vector3(7, 14) * 32);
        AudioController.PlayMusic("BGM_EXTRA1_BOSS");
        Vector3 targetPos = directingPos + new Vector3(7, 13) * 32;
        CameraWalking(directingPos + new Vector3(7, 14) * 32, targetPos, 1);
        followCamera.SetFix(true, targetPos);

        yield return new WaitForSeconds(2.4f);
        // (7, 1) * 32 + (0, 11) puts this low shot at (2640, 1403). The camera drops onto it from
        // 5 units above in 0.5 seconds.
        targetPos = directingPos + new Vector3(7, 1) * 32 + new Vector3(0.0f, 11.0f);
        CameraWalking(targetPos + new Vector3(0.0f, 5.0f), targetPos, 0.5f);
        followCamera.SetFix(true, targetPos);

        yield return new WaitForSeconds(2.4f);
        // (7, 11) * 32 + (0, 10) is the high shot at (2640, 1722); the dialog below keeps
        // switching between this point and the low shot.
        targetPos = directingPos + new Vector3(7, 11) * 32 + new Vector3(0.0f, 10.0f);
        followCamera.SetFix(true, targetPos);

        yield return new WaitForSeconds(0.7f);
        targetPos = directingPos + new Vector3(7, 11) * 32 + new Vector3(0.0f, -4.0f);
        CameraWalking(followCamera.transform.localPosition, targetPos, 0.3f);
        followCamera.SetFix(true, targetPos);
        // Zooms in to 171 with a short move, then further to 143 over 1.1 seconds, before snapping
        // back to 200.
        CameraZoom(171, 0.3f);

        yield return new WaitForSeconds(0.3f);
        targetPos = directingPos + new Vector3(7, 10) * 32 + new Vector3(0.0f, 10.0f);
        CameraWalking(followCamera.transform.localPosition, targetPos, 1.1f);
        followCamera.SetFix(true, targetPos);
        CameraZoom(143, 1.1f);

        yield return new WaitForSeconds(1.2f);
        targetPos = directingPos + new Vector3(7, 11) * 32 + new Vector3(0.0f, 10.0f);
        followCamera.SetFix(true, targetPos);
        followCamera.GetCamera.orthographicSize = 200;

        yield return new WaitForSeconds(1.0f);
        npcDialog.ShowClientDialog(33);

        Nations nation = GlobalManager.Get().nation;
        float timeForWait = 0;

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 2;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(34);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 2;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(35);
        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 1;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(36);
        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        targetPos = directingPos + new Vector3(7, 1) * 32 + new Vector3(0.0f, 11.0f);
        followCamera.SetFix(true, targetPos);

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(37);
        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 1.5f;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }
        targetPos = directingPos + new Vector3(7, 11) * 32 + new Vector3(0.0f, 10.0f);
        followCamera.SetFix(true, targetPos);

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(38);

        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 2;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(39);
        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 3.5f;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        targetPos = directingPos + new Vector3(7, 1) * 32 + new Vector3(0.0f, 11.0f);
        followCamera.SetFix(true, targetPos);
        // "SWEAT" and later "ANGRY" fire together with a cut to the low shot, so they play in
        // view.
        IntroAnim.SetTrigger("SWEAT");

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(40);
        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        targetPos = directingPos + new Vector3(7, 1) * 32 + new Vector3(0.0f, 11.0f);
        followCamera.SetFix(true, targetPos);

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(41);
        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 4;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        targetPos = directingPos + new Vector3(7, 11) * 32 + new Vector3(0.0f, 10.0f);
        followCamera.SetFix(true, targetPos);

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(42);
        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 5.5f;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        targetPos = directingPos + new Vector3(7, 1) * 32 + new Vector3(0.0f, 11.0f);
        followCamera.SetFix(true, targetPos);
        IntroAnim.SetTrigger("ANGRY");

        yield return new WaitForSeconds(timeForWait);

        npcDialog.ShowClientDialog(43);
        if (nation == Nations.INTERNATIONAL || nation == Nations.TAIWAN)
        {
            timeForWait = 5f;
        }
        else if (nation == Nations.USA)
        {
            timeForWait = 6;
        }

        IntroAnim.SetTrigger("ANGRY");

        yield return new WaitForSeconds(timeForWait);
        Utility.SetActive(npcDialog, false);
        // After "TRANSFORM" the camera eases out to 190 over 2.4 seconds. It then snaps to 166
        // with a shake, and one and a half seconds later settles at 200.
        IntroAnim.SetTrigger("TRANSFORM");

        yield return new WaitForSeconds(3.5f);
        CameraZoom(190, 2.4f);

        yield return new WaitForSeconds(2.5f);
        followCamera.GetCamera.orthographicSize = 166;
        ShakeCamera.Shake(3, 0.5f);

        yield return new WaitForSeconds(1.5f);
        followCamera.GetCamera.orthographicSize = 200;

        // Unlike the episode 3 stages, this stage marks itself initialised only once the intro has
        // finished.
        _stageInited = true;
        this.OnDefense2IntroEnd();
    }
    #endregion Hero4Ep1

    #region Defense2 Directing

    // 라운드 첫 시작: 맵의 보스 등장 연출
    public void StartDefense2BossIntro()
    {
        // Without a map resource for the terrain, no intro runs and the intro flag stays false.
        ResourceMap map = ResourceManager.Get().getMapByID(terrain.dataID);
        if (map == null)
            return;

        // EP2 보스는 맵 타일마다 공격 경고를 띄운다 (서버 좌표 = 타일 인덱스)
        if (StoryModeConstants.IsDF2EP2Stage5(map.id))
            InitWarnings(new Vector2(16, terrain.mapBounds.height - 16), (int)(terrain.mapBounds.width / 32), (int)(terrain.mapBounds.height / 32));

        // Stops any intro that is still running, so two intro coroutines never run together.
        if (defense2Intro != null)
            StopCoroutine(defense2Intro);
        defense2Intro = null;

        // Maps with a scripted coroutine take priority; otherwise introEffectID and then
        // introEffectTime decide, and a map with none of these has no intro.
        if (StoryModeConstants.IsDF2EP3Stage3(map.id))
        {
            defense2Intro = StartCoroutine(Defense2Ep3Stage3Intro());
        }
        else if (StoryModeConstants.IsDF2EP3Stage4(map.id))
        {
            defense2Intro = StartCoroutine(Defense2Ep3Stage4Intro());
        }
        else if (StoryModeConstants.IsHeroesEP1Stage3(map.id))
        {
            defense2Intro = StartCoroutine(HeroesEp1Intro());
        }
        else if (map.introEffectID > 0)
        {
            // Animation-only intros set the flag but have no coroutine, so the intro ends only
            // when OnDefense2IntroEnd is called from elsewhere.
            _isDuringDefense2Intro = true;
            PlayAnimation(map.introEffectID);
        }
        else if (map.introEffectTime > 0)
        {
            // 연출 애님 없이 연출 시간만 있는 맵: 서버 이벤트 23 까지 조작을 막아 둔 채 기다린다
            _isDuringDefense2Intro = true;
            _defense2EffectStartTime = Time.time;
        }
    }

    // 보스를 쓰러뜨림 (서버 이벤트 22): 맵의 엔딩 연출
    public void StartDefense2BossOutro()
    {
        ResourceMap map = ResourceManager.Get().getMapByID(terrain.dataID);
        if (map == null)
            return;

        // An intro still running is closed first, so its cleanup and camera reset happen before
        // the outro starts.
        if (_isDuringDefense2Intro)
            OnDefense2IntroEnd();

        if (defense2Outro != null)
            StopCoroutine(defense2Outro);
        defense2Outro = null;

        // Same choice as the intro, except there is no time-only branch; a map without an outro
        // coroutine or outroEffectID plays no ending.
        if (StoryModeConstants.IsDF2EP3Stage3(map.id))
        {
            defense2Outro = StartCoroutine(Defense2Ep3Stage3Outro());
        }
        else if (StoryModeConstants.IsDF2EP3Stage4(map.id))
        {
            defense2Outro = StartCoroutine(Defense2Ep3Stage4Outro());
        }
        else if (StoryModeConstants.IsHeroesEP1Stage3(map.id))
        {
            defense2Outro = StartCoroutine(HeroesEp1Outro());
        }
        else if (map.outroEffectID > 0)
        {
            _isDuringDefense2Outro = true;
            PlayAnimation(map.outroEffectID);
        }
    }

    // 연출 시작: 카메라를 연출 위치에 고정하고 조작과 UI 를 막는다.
    // notUseGrayscale: 부상 흑백 화면을 끄고 연출을 보인다.
    public void SetEffectStart(Vector3 cameraPos, bool notUseGrayscale = false)
    {
        // The start time is reset on every call, including the time-only intro path, which sets it
        // without calling this method.
        isDuringEffect = true;
        _defense2EffectStartTime = Time.time;

        SetController(false);
        // Skill buttons are only changed when a local player exists.
        if (player != null)
            SetSkillBtn(false);

        // Grayscale is only ever switched off here, never on.
        if (notUseGrayscale)
            SetGrayscale(false);

        // The camera stays fixed at cameraPos until a coroutine moves it or SetEffectEnd retargets
        // it.
        followCamera.SetFix(true, cameraPos);
        InactiveFrontUI();
        Refresh();
    }

    // 연출 끝: 조작, 플레이어, UI 와 카메라를 되돌린다
    void SetEffectEnd(bool resetCamera)
    {
        isDuringEffect = false;
        // Resets the zoom flag together with the effect flag, so a zoom left over from a cutscene
        // doesn't carry on.
        _isZoom = false;

        SetController(true);
        if (player != null)
            SetSkillBtn(true);

        ShowPlayers();
        Utility.SetActive(npcDialog, false);

        // Views fixed by the mode keep their camera; otherwise size returns to the mode default
        // and the target is the observed unit or the local player.
        if (resetCamera && room.modeManager.IsFixedView() == false)
        {
            followCamera.GetCamera.orthographicSize = room.modeManager.GetDefaultCameraSize();
            if (ObserverMode || _observeAtDead)
                SetCameraToTarget();
            else if (player != null)
                followCamera.SetTarget(player.gameObject);
        }

        Refresh();
    }

    // 보스 등장 연출 끝 (연출 코루틴, 서버 이벤트 23).
    // broken: 앱이 멈춘 사이 연출 시간이 지나 연출이 도중에 끊겼다 (멈춘 자리의 연출 오브젝트를 치운다).
    public void OnDefense2IntroEnd(bool broken = false)
    {
        // A repeated call returns here, so the coroutine's last step and the server event can both
        // end the same intro.
        if (_isDuringDefense2Intro == false)
            return;

        _isDuringDefense2Intro = false;

        // When this is called as the coroutine's own last step, stopping it cuts nothing off. When
        // called from outside, the coroutine stops wherever it was waiting.
        if (defense2Intro != null)
        {
            StopCoroutine(defense2Intro);
            defense2Intro = null;
        }

        // Only an interrupted intro has its animators destroyed; after a normal end they remain
        // until DF2EP3DirectingClear removes them.
        if (broken)
        {
            if (IntroAnim != null)
                NGUITools.Destroy(IntroAnim.gameObject);
            if (IntroAnim2 != null)
                NGUITools.Destroy(IntroAnim2.gameObject);
            IntroAnim = null;
            IntroAnim2 = null;
        }

        EndAnimation(false);
        SetEffectEnd(true);
    }

    // 엔딩 연출 끝 (연출 코루틴, 서버 이벤트 24). broken 은 OnDefense2IntroEnd 와 같다.
    public void OnDefense2OutroEnd(bool broken = false)
    {
        // Same guard as the intro end: only the first call after an outro starts does any work.
        if (_isDuringDefense2Outro == false)
            return;

        _isDuringDefense2Outro = false;

        if (defense2Outro != null)
        {
            StopCoroutine(defense2Outro);
            defense2Outro = null;
        }

        // Only an interrupted outro destroys its animator here.
        if (broken && OutroAnim != null)
        {
            NGUITools.Destroy(OutroAnim.gameObject);
            OutroAnim = null;
        }

        // Hides the closing screen that the stage 4 ending switches on.
        Utility.SetActive(defense2_ending, false);
        EndAnimation(false);
        SetEffectEnd(true);
    }

    // 에피소드3 연출 오브젝트를 모두 치운다
    public void DF2EP3DirectingClear()
    {
        // Destroys every intro and outro animator, stops a running DJ skill coroutine and runs all
        // three stage cleanups. It then drops the cached boss Animators so the next skill use
        // searches again, and clears _stageInited.
        if (IntroAnim != null)
            NGUITools.Destroy(IntroAnim.gameObject);
        if (IntroAnim2 != null)
            NGUITools.Destroy(IntroAnim2.gameObject);
        if (OutroAnim != null)
            NGUITools.Destroy(OutroAnim.gameObject);
        IntroAnim = null;
        IntroAnim2 = null;
        OutroAnim = null;

        if (_djSkillCoroutine != null)
        {
            StopCoroutine(_djSkillCoroutine);
            _djSkillCoroutine = null;
        }

        ClearEP3Stage2Directing();
        ClearEP3Stage3Directing();
        ClearEP3Stage4Directing();

        _harleyQuinnSkill = null;
        _samuelSkill = null;
        _stageInited = false;
    }

    // DF2 EP3 스테이지1 보스 등장 (서버 이벤트 35): 세 머리 좀비를 보이고 카메라를 받은 위치에 고정한다
    void OnDefense2Ep3Stage1CameraSetting(int x, int y)
    {
        // The server coordinates are converted with Utility.ToClientPos before the camera is fixed
        // there.
        followCamera.SetFix(true, Utility.ToClientPos(new Vector3(x, y)));

        if (threeHeadZombieObject != null)
        {
            // tweenStart is reset just before the zombie object is shown.
            tweenStart = false;
            threeHeadZombieObject.SetActive(true);
        }
    }

    // 방의 플레이어 유닛들 (나 포함, NPC 제외)
    List<PlayerUnit> GetPlayerUnits()
    {
        // The local player goes in first. The loop then adds every other PlayerUnit with a player
        // id above 0, and skipping the local player keeps it from being listed twice.
        List<PlayerUnit> players = new List<PlayerUnit>();
        if (player != null)
            players.Add(player);

        for (int i = 0; i < units.Count; i++)
        {
            PlayerUnit unit = units[i] as PlayerUnit;
            if (unit != null && unit != player && unit.unitInfo != null && unit.unitInfo.playerID > 0)
                players.Add(unit);
        }
        return players;
    }

    // 연출 중에는 플레이어를 감춘다 (몸, 탈것, 그림자, 이름표)
    public void HidePlayers()
    {
        SetPlayersVisible(false);
    }

    public void ShowPlayers()
    {
        SetPlayersVisible(true);
    }

    /// <summary>
    /// Shared body of HidePlayers and ShowPlayers.
    /// </summary>
    void SetPlayersVisible(bool visible)
    {
        List<PlayerUnit> players = GetPlayerUnits();
        for (int i = 0; i < players.Count; i++)
        {
            PlayerUnit unit = players[i];
            // A unit's body is shown only when it has no vehicle and is neither transparent nor a
            // corpse. A vehicle is shown unless it is a partner or the unit is transparent.
            Utility.SetActive(unit.sprite, visible && unit.vehicle == null && !unit.isTransparent && !unit.isCorpse);
            if (unit.vehicle != null)
                Utility.SetActive(unit.vehicle, visible && !unit.vehicle.isPartner && !unit.isTransparent);

            unit.showShadow = visible;
            unit.updateLayout(false, true);
            // Labels are switched off only when hiding; showing leaves them untouched here.
            if (!visible)
                unit.SetLabels(false);
        }
    }

    /// <summary>
    /// Plays the emoticon on the local player and every other player unit, passing roopTime through
    /// unchanged.
    /// </summary>
    public void ShowPlayersEmoticon(string actionName, int roopTime)
    {
        List<PlayerUnit> players = GetPlayerUnits();
        for (int i = 0; i < players.Count; i++)
        {
            players[i].Emoticon(actionName, roopTime);
        }
    }

    #endregion Defense2 Directing

}
