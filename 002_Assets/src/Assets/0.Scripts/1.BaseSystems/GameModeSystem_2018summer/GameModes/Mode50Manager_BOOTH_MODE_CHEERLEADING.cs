/*
 * Runs a cheerleading timing game on the playing client. A coroutine repeatedly picks jump or
 * stand at random, plays it on two NPC cheerleaders half a second apart, and arms one of two
 * countdown slots that the player's matching skill must hit. Update ticks both slots and reports a
 * miss once either runs 0.3 s past zero; HandleShootSkill grades a press against the slot nearest
 * its deadline and sends the result and action in a custom event packet. Other clients pass that
 * pair to HandleResult and replay a matching sequence, while _fail stops all checking and dancing
 * until GameStart clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using sylefen;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// 응원단(자기 차례): [점프] [가만히]
/// 돌이(자기 차례 아님): [점프] [동작]
/// [우아하게] 7점
/// </summary>
public class Mode50Manager_BOOTH_MODE_CHEERLEADING : BoothModeManagerBase
{
    private const int UNITID_CHEERLEADER1 = 2709; // 응원단1
    private const int UNITID_CHEERLEADER2 = 2710; // 응원단2

    private const int JUMP_SKILL = 1115; // 점프스킬
    private const int STAND_SKILL = 1116; // 가만히 스킬

    private const int JUMP_SKILL_EFFECT = 1131; // 점프 이펙트
    private const int STAND_SKILL_EFFECT = 1132; // 가만히 이펙트

    /// <summary>
    /// Event type for every FIRE_CUSTOM_EVENT packet this mode sends; its params are either
    /// {result, action} or {END_CHEERLEADING}.
    /// </summary>
    private const int CUSTOM_EVENT_TYPE = 77;
    
    /// <summary>
    /// Values match what Random.Range(0, 2) returns in StartCheerLeading, so 0 means jump and 1
    /// means stand.
    /// </summary>
    public class ActionType
    {
        public const int JUMP = 0;
        public const int STAND = 1;

        public const int COUNT = 2;
    }
    
    /// <summary>
    /// Codes 1 to 6 grade the timing when the pressed skill matches the action; adding 10 gives the
    /// same grade with a mismatched skill, so 11 to 16 pair with 1 to 6.
    /// </summary>
    private class ResultType
    {
        public const int SAME_SKILL_CORRECT = 1;
        public const int SAME_SKILL_PLAYER_NOT = 2;
        public const int SAME_SKILL_PLAYER_ONLY = 3;
        public const int SAME_SKILL_PLAYER_LATE = 4;
        public const int SAME_SKILL_PLAYER_FAST_1 = 5; // 조금
        public const int SAME_SKILL_PLAYER_FAST_2 = 6; // 많이

        public const int DIFFERENT_ACTION_CORRECT = 11;
        public const int DIFFERENT_ACTION_PLAYER_NOT = 12;
        public const int DIFFERENT_ACTION_PLAYER_ONLY = 13;
        public const int DIFFERENT_ACTION_PLAYER_LATE = 14;
        public const int DIFFERENT_ACTION_PLAYER_FAST_1 = 15; // 조금
        public const int DIFFERENT_ACTION_PLAYER_FAST_2 = 16; // 많이

        public const int END_CHEERLEADING = 100;
        
        /// <summary>
        /// Also true for END_CHEERLEADING, since 100 is above 10.
        /// </summary>
        public static bool SkillDifferent(int result)
        {
            return result > 10;
        }
    }

    private const float DANCE_TERM = 0.5f; // 응원단 시작 스킬 시간
    /// <summary>
    /// Each armed slot starts at 1.2 s. A press is graded against it as: above 1.2 player only, 0.7
    /// to 1.2 slightly early, 0.3 to 0.7 very early, -0.1 to 0.3 correct, below -0.1 late.
    /// </summary>
    private const float TOTAL_DANCE_TIME = 0.5f + 0.5f + 0.2f; // 응원단 시작 스킬 시간 체크

    /// <summary>
    /// Prefab loaded once in the constructor; the instance parented to the playing player is kept
    /// in _curCheerLeadingAnimator and destroyed in GameReset.
    /// </summary>
    private Animator _cheerLeadingAnimator;
    private Animator _curCheerLeadingAnimator;

    /// <summary>
    /// Actions of the two overlapping rounds; -1 means the slot has not been armed since
    /// StartCheerLeading began.
    /// </summary>
    private int _curAction1;
    private int _curAction2;

    /// <summary>
    /// Kept so GameReset can undo the UI offset and body position on the same unit even if
    /// _nowPlayingPlayer has since changed.
    /// </summary>
    private MovableUnit _lastPlayingPlayer;

    private List<MovableUnit> cheerLeaders = new List<MovableUnit>();

    /// <summary>
    /// Countdowns paired with _curAction1 and _curAction2; float.MaxValue marks an idle slot, and
    /// subtracting dt leaves it effectively unchanged.
    /// </summary>
    private float _remainTime;
    private float _remainTime2;

    /// <summary>
    /// Latched by the first wrong or missed result; it stops Update, the dance coroutines and
    /// grading.
    /// </summary>
    private bool _fail;
    private int _curResult;

    public Mode50Manager_BOOTH_MODE_CHEERLEADING(Room room) : base(room)
    {
        _cheerLeadingAnimator = Resources.Load<Animator>("Animations/EventMode/4thAnniv_Cheer");
    }

    public override void GameReady()
    {
        base.GameReady();
        // Only the playing client loses its controller and gets a camera fixed on the GEN_B
        // marker.
        if (isMePlaying)
        {
            scene.SetController(false);
            Vector3 pos = scene.terrain.GetObjectPos("GEN_B");
            scene.followCamera.SetFix(true, pos);
        }

        if (_nowPlayingPlayer == null)
            return;
        
        // Remembered before the effect is made so GameReset can restore this unit later.
        _lastPlayingPlayer = _nowPlayingPlayer;
        MakePlayingPlayerEffect();
    }

    public override void GameReset()
    {
        base.GameReset();
        // Removes the animator object that MakePlayingPlayerEffect attached as a skill effect.
        if (_curCheerLeadingAnimator != null)
            Object.DestroyImmediate(_curCheerLeadingAnimator.gameObject);
        if (_lastPlayingPlayer != null)
        {
            // Undoes the upper UI offset from MakePlayingPlayerEffect and any body height left by
            // the Jump tween.
            _lastPlayingPlayer.SetUpperUiPos(Vector3.zero);
            _lastPlayingPlayer.bodyObject.transform.localPosition = Vector3.zero;
            _lastPlayingPlayer = null;
        }
    }

    public override void HandlePlayerJoined()
    {
        if (_nowPlayingPlayer == null)
            return;
        
        // A joining client rebuilds the player effect and cheerleader list only while round 1 is
        // starting or running.
        if (state == BoothStateType.State1Start || state == BoothStateType.State1Run)
        {
            MakePlayingPlayerEffect();
            CacheCheerLeaders();
        }
    }

    private void MakePlayingPlayerEffect()
    {
        // Creates a new copy of the prefab and adds it as a skill effect on the playing player,
        // placed half the player's height below its origin, with the upper UI raised 20 units.
        _curCheerLeadingAnimator = Object.Instantiate(_cheerLeadingAnimator);
        _nowPlayingPlayer.AddSkillEffect(_curCheerLeadingAnimator.transform, null);
        _curCheerLeadingAnimator.transform.localPosition = new Vector3(0 , -_nowPlayingPlayer.height * 0.5f);
        _curCheerLeadingAnimator.transform.localScale = Vector3.one;
        _nowPlayingPlayer.SetUpperUiPos(new Vector3(0, 20, 0));
    }

    public override void Update(float dt)
    {
        base.Update(dt);

        // Timing is judged only on the playing client and only while round 1 runs.
        if (!isMePlaying || _state != BoothStateType.State1Run) // 응원단 Run일때만 체크
        {
            return;
        }

        if (_fail)
        {
            return;
        }

        // Both slots tick every frame; an idle slot stays at float.MaxValue.
        _remainTime -= dt;
        _remainTime2 -= dt;

        // 어느정도 지연 받아줌
        if (_remainTime < -0.3f || _remainTime2 < -0.3f)
        {
            // A slot reached -0.3 s with no press, so a miss is sent with the expired slot's
            // action, preferring slot 1 when both expired. Presses between -0.1 and -0.3 are
            // graded late in HandleShootSkill instead.
            ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
            {
                type = CUSTOM_EVENT_TYPE,
                @params = { ResultType.SAME_SKILL_PLAYER_NOT, _remainTime < -0.3f ? _curAction1 : _curAction2 }
            });
            // On a miss the camera follows the player at size 150 and the cheerleaders turn right
            // one second later.
            SetFollowCamera(_nowPlayingPlayer.gameObject, 150);

            CheerLeadersTurnRight();
            _fail = true;
        }
    }

    public override void GameStart()
    {
        base.GameStart();
        // Clears the failure latch from the last game; the cheerleaders are cached on every client
        // because HandleResult replays use them too.
        _fail = false;
        CacheCheerLeaders();

        if (isMePlaying)
        {
            StartCoroutine(StartCheerLeading());
        }
    }

    private void CacheCheerLeaders()
    {
        // Keeps only units with either cheerleader resource ID whose playerID is -1, sorted by x
        // so index 0 is the leftmost and dances first.
        cheerLeaders.Clear();
        for (int i = 0; i < scene.units.Count; i++)
        {
            if (scene.units[i].resourceUnit != UNITID_CHEERLEADER1 && scene.units[i].resourceUnit != UNITID_CHEERLEADER2)
                continue;
            
            if (scene.units[i].unitInfo.playerID == -1)
                cheerLeaders.Add(scene.units[i]);
        }
        cheerLeaders.Sort((a,b) => a.gamePosition.x.CompareTo(b.gamePosition.x));
    }

    private IEnumerator StartCheerLeading()
    {
        // Both slots start idle so neither can expire or be graded before the first round.
        _remainTime = float.MaxValue;
        _remainTime2 = float.MaxValue;
        _curAction1 = -1;
        _curAction2 = -1;
        
        yield return new WaitForSeconds(1.5f);

        while (_state == BoothStateType.State1Run)
        {
            if (_fail)
                yield break;
            
            // Stops issuing rounds once gameTimer is under 1.5; leaving the loop here or through a
            // state change sends END_CHEERLEADING, but a failure exits earlier without sending it.
            if (gameTimer < 1.5f)
                break;
            
            int curAction = Random.Range(0, 2);

            // 선 처리. 
            if (_remainTime > TOTAL_DANCE_TIME)
            {
                _remainTime = TOTAL_DANCE_TIME;
                _curAction1 = curAction;
            }
            else
            {
                _remainTime2 = TOTAL_DANCE_TIME;
                _curAction2 = curAction;
            }

            if (curAction == ActionType.JUMP)
                StartCoroutine(JumpSequence());
            else if (curAction == ActionType.STAND)
                StartCoroutine(StandSequence());

            // Rounds come every 1.5 s while gameTimer is above 10 and every 1 s after that.
            float time = gameTimer > 10f ? 1.5f : 1f;
            yield return new WaitForSeconds(time);
        }

        ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
        {
            type = CUSTOM_EVENT_TYPE,
            @params = { ResultType.END_CHEERLEADING }
        });
    }

    /// <summary>
    /// The leftmost cheerleader jumps, then the next one 0.5 s later unless a failure happened in
    /// between.
    /// </summary>
    private IEnumerator JumpSequence()
    {
        if (cheerLeaders.Count == 0)
            yield break;
        
        StartCoroutine(Jump(cheerLeaders[0]));

        yield return new WaitForSeconds(DANCE_TERM);
        if (_fail)
            yield break;
        
        if (cheerLeaders.Count == 0)
            yield break;
        
        StartCoroutine(Jump(cheerLeaders[1]));
    }

    /// <summary>
    /// Same pattern as JumpSequence, using the stand action.
    /// </summary>
    private IEnumerator StandSequence()
    {
        if (cheerLeaders.Count == 0)
            yield break;
        
        StartCoroutine(Stand(cheerLeaders[0]));

        yield return new WaitForSeconds(DANCE_TERM);
        if (_fail)
            yield break;
        
        if (cheerLeaders.Count == 0)
            yield break;
        
        StartCoroutine(Stand(cheerLeaders[1]));
    }
    
    /// <summary>
    /// Outside round 1's run a jump or stand skill only plays its animation and returns true;
    /// during the run it is graded and the method returns false.
    /// </summary>
    public override bool HandleShootSkill(int skillID, long targetPlayerId, Vector3 pos, Vector3 dir, bool shootSpecial)
    {
        base.HandleShootSkill(skillID, targetPlayerId, pos, dir, shootSpecial);

        if (!isMePlaying)
            return false;

        if (state != BoothStateType.State1Run)
        {
            if (skillID == JUMP_SKILL)
                StartCoroutine(Jump(_nowPlayingPlayer));
            else if (skillID == STAND_SKILL)
                StartCoroutine(Stand(_nowPlayingPlayer));
            
            return true;
        }
        
        if (_fail)
            return false;

        int result;

        float time;
        int action;
        // Grades against the slot with less time left. When both are idle they are equal, slot 2
        // is used, and a time of float.MaxValue with action -1 gives SAME_SKILL_PLAYER_ONLY.
        if (_remainTime < _remainTime2)
        {
            time = _remainTime;
            action = _curAction1;
        }
        else
        {
            time = _remainTime2;
            action = _curAction2;
        }
        Utility.Log(time);
        
        // Example: a press 1.0 s after a round was armed leaves 0.2, which is at most 0.3, so it
        // is correct; a press after 0.3 s leaves 0.9, so it is slightly early.
        if (time < -0.1f)
            result = ResultType.SAME_SKILL_PLAYER_LATE;
        else if (time > TOTAL_DANCE_TIME)
            result = ResultType.SAME_SKILL_PLAYER_ONLY;
        else if (time > TOTAL_DANCE_TIME - DANCE_TERM)
            result = ResultType.SAME_SKILL_PLAYER_FAST_1;
        else if (time > DANCE_TERM * 0.6f)
            result = ResultType.SAME_SKILL_PLAYER_FAST_2;
        else
            result = ResultType.SAME_SKILL_CORRECT;
        // Adds 10 when the round's action is known and the pressed skill does not match it; any
        // skill ID other than the two checked also counts as a mismatch.
        if (action != -1)
        {
            if (skillID != JUMP_SKILL || action != ActionType.JUMP)
            {
                if (skillID != STAND_SKILL || action != ActionType.STAND)
                    result += 10;
            }
        }
        
        
        // A correct press frees its slot by the same comparison used to pick it, so the next round
        // can arm slot 1 again.
        if (result == ResultType.SAME_SKILL_CORRECT)
        {
            if (_remainTime < _remainTime2)
                _remainTime = float.MaxValue;
            else
                _remainTime2 = float.MaxValue;
        }
        
        // Any result other than correct, including a mismatched correct (11), latches failure.
        _fail = result != ResultType.SAME_SKILL_CORRECT;
            
        if (_fail)
        {
            SetFollowCamera(_nowPlayingPlayer.gameObject, 150);

            CheerLeadersTurnRight();
        }

        // Viewers receive this pair in HandleResult to replay the same outcome.
        ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
        {
            type = CUSTOM_EVENT_TYPE,
            @params = { result, action }
        });

        // The local player's animation carries the success effect only on a correct result.
        if (skillID == JUMP_SKILL)
            StartCoroutine(Jump(_nowPlayingPlayer, result == ResultType.SAME_SKILL_CORRECT));
        else if(skillID == STAND_SKILL)
            StartCoroutine(Stand(_nowPlayingPlayer, result == ResultType.SAME_SKILL_CORRECT));
        
        return false;
    }
    
    /// <summary>
    /// Replays on spectator clients. func1 is the round's action for the cheerleaders and func2 is
    /// what the player actually did, the opposite when the result is above 10.
    /// </summary>
    public void HandleResult(int result, int action)
    {
        if (isMePlaying)
            return;

        Func<MovableUnit, bool, IEnumerator> func1, func2;

        if (action == ActionType.JUMP)
        {
            func1 = Jump;
            if (ResultType.SkillDifferent(result))
                func2 = Stand;
            else
                func2 = Jump;
        }
        else if (action == ActionType.STAND)
        {
            func1 = Stand;
            if (ResultType.SkillDifferent(result))
                func2 = Jump;
            else
                func2 = Stand;
        }
        else
            return;
            
        // Strips the mismatch offset so both ranges share one set of sequences. Example: 13 with
        // JUMP gives func2 Stand and case 3, PlayerOnlySequence; END_CHEERLEADING becomes 90 and
        // matches no case.
        switch (ResultType.SkillDifferent(result) ? result - 10 : result)
        {
            case ResultType.SAME_SKILL_CORRECT:	
                // Result 11 also lands here, but with success false the player shows no effect and
                // the cheerleaders turn right.
                StartCoroutine(SuccessSequence(result == ResultType.SAME_SKILL_CORRECT, func1, func2));
                break;
            
            case ResultType.SAME_SKILL_PLAYER_NOT:
                StartCoroutine(PlayerNotSequence(func1, func2));
                break;

            case ResultType.SAME_SKILL_PLAYER_ONLY:
                StartCoroutine(PlayerOnlySequence(func1, func2));
                break;

            case ResultType.SAME_SKILL_PLAYER_LATE:
                StartCoroutine(PlayerLateSequence(func1, func2));
                break;

            case ResultType.SAME_SKILL_PLAYER_FAST_1:
                StartCoroutine(PlayerFast1Sequence(func1, func2));
                break;

            case ResultType.SAME_SKILL_PLAYER_FAST_2:
                StartCoroutine(PlayerFast2Sequence(func1, func2));
                break;
        }
    }

    /// <summary>
    /// The player acts 0.3 to 0.7 s after the second cheerleader, about one dance term after it.
    /// </summary>
    private IEnumerator SuccessSequence(bool success, Func<MovableUnit, bool, IEnumerator> npcFunc, Func<MovableUnit, bool, IEnumerator> playerFunc)
    {
        StartCoroutine(npcFunc(cheerLeaders[0], false));
        
        yield return new WaitForSeconds(DANCE_TERM);
        
        StartCoroutine(npcFunc(cheerLeaders[1], false));
        
        yield return new WaitForSeconds(DANCE_TERM + Random.Range(-0.2f, 0.2f));
        
        StartCoroutine(playerFunc(_nowPlayingPlayer, success));

        if (!success)
            CheerLeadersTurnRight();
    }

    /// <summary>
    /// Only the cheerleaders dance and the player stays still.
    /// </summary>
    private IEnumerator PlayerNotSequence(Func<MovableUnit, bool, IEnumerator> func, Func<MovableUnit, bool, IEnumerator> playerFunc)
    {
        StartCoroutine(func(cheerLeaders[0], false));
        
        yield return new WaitForSeconds(DANCE_TERM);
        
        StartCoroutine(func(cheerLeaders[1], false));
        
        CheerLeadersTurnRight();
    }

    /// <summary>
    /// Only the player acts, with no cheerleader dance.
    /// </summary>
    private IEnumerator PlayerOnlySequence(Func<MovableUnit, bool, IEnumerator> func, Func<MovableUnit, bool, IEnumerator> playerFunc)
    {
        StartCoroutine(playerFunc(_nowPlayingPlayer, false));
        
        CheerLeadersTurnRight();

        yield break;
    }

    /// <summary>
    /// The player acts 0.9 to 1.1 s after the second cheerleader, later than in SuccessSequence.
    /// </summary>
    private IEnumerator PlayerLateSequence(Func<MovableUnit, bool, IEnumerator> func, Func<MovableUnit, bool, IEnumerator> playerFunc)
    {
        StartCoroutine(func(cheerLeaders[0], false));
        
        yield return new WaitForSeconds(DANCE_TERM);
        
        StartCoroutine(func(cheerLeaders[1], false));
        
        yield return new WaitForSeconds(DANCE_TERM + Random.Range(0.4f, 0.6f));
        
        StartCoroutine(playerFunc(_nowPlayingPlayer, false));
        
        CheerLeadersTurnRight();
    }

    /// <summary>
    /// The computed delay is -0.5 to -0.1 s, so the player follows the second cheerleader with no
    /// added wait.
    /// </summary>
    private IEnumerator PlayerFast1Sequence(Func<MovableUnit, bool, IEnumerator> func, Func<MovableUnit, bool, IEnumerator> playerFunc)
    {
        StartCoroutine(func(cheerLeaders[0], false));
        
        yield return new WaitForSeconds(DANCE_TERM);
        
        StartCoroutine(func(cheerLeaders[1], false));
        
        yield return new WaitForSeconds(DANCE_TERM + Random.Range(-1f, -0.6f));
        
        StartCoroutine(playerFunc(_nowPlayingPlayer, false));
        
        CheerLeadersTurnRight();
    }

    /// <summary>
    /// The computed delay is -0.1 to 0.3 s, so the player acts at most 0.3 s after the second
    /// cheerleader.
    /// </summary>
    private IEnumerator PlayerFast2Sequence(Func<MovableUnit, bool, IEnumerator> func, Func<MovableUnit, bool, IEnumerator> playerFunc)
    {
        StartCoroutine(func(cheerLeaders[0], false));
        
        yield return new WaitForSeconds(DANCE_TERM);
        
        StartCoroutine(func(cheerLeaders[1], false));
        
        yield return new WaitForSeconds(DANCE_TERM + Random.Range(-0.6f, -0.2f));
        
        StartCoroutine(playerFunc(_nowPlayingPlayer, false));
        
        CheerLeadersTurnRight();
    }

    /// <summary>
    /// A cached cheerleader gets a one-shot jump action and the jump effect; any other unit
    /// argument makes the playing player jump instead.
    /// </summary>
    private IEnumerator Jump(MovableUnit unit, bool success = false)
    {
        if (cheerLeaders.Count >= 2)
        {
            // Cheerleaders are recognised only when at least two are cached.
            if (unit == cheerLeaders[0] || unit == cheerLeaders[1])
            {
                if (unit == null)
                    yield break;
                
                unit.SetPlayOnceAction("jump");
                unit.ShootSkill(JUMP_SKILL_EFFECT, (Vector2)unit.gamePosition, (Vector2)unit.gameDirection, -1);

                yield break;
            }
        }
        
        if (_curCheerLeadingAnimator != null)
            _curCheerLeadingAnimator.SetTrigger("JUMP");
        
        if (_nowPlayingPlayer == null)
            yield break;

        if (success)
            _nowPlayingPlayer.ShootSkill(JUMP_SKILL_EFFECT, (Vector2)_nowPlayingPlayer.gamePosition, (Vector2)_nowPlayingPlayer.gameDirection, -1);

        // DOTween moves the body's local Y to 20, 21 and 18 in 0.1 s steps, then back to 0 over
        // 0.2 s, about 0.5 s in all.
        _nowPlayingPlayer.bodyObject.transform.DOLocalMoveY(20, 0.1f);
        yield return new WaitForSeconds(0.1f);
        _nowPlayingPlayer.bodyObject.transform.DOLocalMoveY(21, 0.1f);
        yield return new WaitForSeconds(0.1f);
        _nowPlayingPlayer.bodyObject.transform.DOLocalMoveY(18, 0.1f);
        yield return new WaitForSeconds(0.1f);
        _nowPlayingPlayer.bodyObject.transform.DOLocalMoveY(0, 0.2f);
    }

    /// <summary>
    /// Same split as Jump: cheerleaders shake with the stand effect, while any other unit triggers
    /// the playing player's animator and optional effect.
    /// </summary>
    private IEnumerator Stand(MovableUnit unit, bool success = false)
    {
        if (cheerLeaders.Count >= 2)
        {
            if (unit == cheerLeaders[0] || unit == cheerLeaders[1])
            {
                unit.SetPlayOnceAction("shake");
                unit.ShootSkill(STAND_SKILL_EFFECT, (Vector2)unit.gamePosition, (Vector2)unit.gameDirection, -1);

                yield break;
            }
        }
        
        if (_curCheerLeadingAnimator != null)
            _curCheerLeadingAnimator.SetTrigger("SHAKE");

        if (success)
            _nowPlayingPlayer.ShootSkill(STAND_SKILL_EFFECT, (Vector2)_nowPlayingPlayer.gamePosition, (Vector2)_nowPlayingPlayer.gameDirection, -1);
    }

    /// <summary>
    /// Runs one second later through Utility.DoAfterSecond and does nothing if the list is empty by
    /// then.
    /// </summary>
    private void CheerLeadersTurnRight()
    {
        Utility.DoAfterSecond(() =>
        {
            if (cheerLeaders.Count == 0)
                return;

            cheerLeaders[0].gameDirection = Vector2.right;
            cheerLeaders[1].gameDirection = Vector2.right;
        }, 1f);
    }

    protected override void ShowSuccessAction()
    {
        StartCoroutine(Success());
    }

    /// <summary>
    /// Plays four bursts one second apart, each with left cheerleader, player and right cheerleader
    /// 0.2 s apart, so the last jump starts 3.4 s in.
    /// </summary>
    IEnumerator Success()
    {
        StartCoroutine(Jump(cheerLeaders[0]));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(Jump(_nowPlayingPlayer));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(Jump(cheerLeaders[1]));
        
        yield return new WaitForSeconds(0.6f);
        StartCoroutine(Jump(cheerLeaders[0]));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(Jump(_nowPlayingPlayer));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(Jump(cheerLeaders[1]));
        
        yield return new WaitForSeconds(0.6f);
        StartCoroutine(Jump(cheerLeaders[0]));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(Jump(_nowPlayingPlayer));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(Jump(cheerLeaders[1]));
        
        yield return new WaitForSeconds(0.6f);
        StartCoroutine(Jump(cheerLeaders[0]));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(Jump(_nowPlayingPlayer));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(Jump(cheerLeaders[1]));
    }
}
