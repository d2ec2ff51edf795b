/*
 * Runs a serving race in which the local player and an opponent NPC each serve a queue of student
 * units. Init tears down any previous round, spawns the opponent paused, queues 15 students per
 * side, and builds the food tank and two restock animators. StartGame then swaps the player's
 * unit, spawns a cheering NPC and, after a 3-second countdown, launches the two update coroutines.
 * The player's loop waits on _isMyGiving, which the students' OnFinished callback clears after
 * each serve, while the opponent serves one student every 5 seconds on its own. Whoever finishes
 * all 18 students first wins, and EndGame stops both loops and records IsWin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using sylefen;
using UnityEngine;
using ProtoBuf;

public class MiniGame_MealBattle
{
    private const string MY_LINE_START_OBJ = "MY_LINE";
    private const string ENEMY_LINE_START_OBJ = "MEAL_ENEMY_LINE";
    private const string ENEMY_PLAYER_OBJ = "MEAL_ENEMY_GEN";
    private const string CHEER_UNIT_OBJ = "ANIM_POS2";

    private const string SECOND_LEFT = "second_left";
    private const int MY_PLAYER_UNIT = 1409;
    private const int ENEMY_PLAYER_UNIT = 1410;
    private const int CHEER_UNIT = 1441;
    private const int INIT_STUDENT_COUNT = 15;
    private const int CREATE_STUDENT_COUNT = 1;
    private const int WIN_ANIMATION = 1029;
    private const int LOSE_ANIMATION = 1028;

    private const float ENEMY_PLAYER_COOLTIME = 5f;
    private const float ENEMY_PLAYER_RESTORE_COOLTIME = 10f;

    /// <summary>
    /// Fixed world positions for the tank and the two restock animators; unlike the queues and
    /// NPCs, these are not read from named map objects.
    /// </summary>
    private readonly Vector2 FOOD_TANK_POS = new Vector2(2223.5f, 927.6f);
    private readonly Vector2 RESTORE_FOOD_POS = new Vector2(2081.7f, 869f);
    private readonly Vector2 ENEMY_RESTORE_FOOD_POS = new Vector2(2081.7f, 676.5f);
    private readonly Vector2 CAMERA_PIVOT = new Vector2(-0.25f, 0f);
    /// <summary>
    /// Full stock of each of the five food slots. _curFoodCounts is refilled from these values, and
    /// the tank display scales against them.
    /// </summary>
    private readonly int[] MAX_FOOD_COUNTS = new int[] {6, 6, 4, 4, 3};
    /// <summary>
    /// One value per student in serving order, 18 in all. Its length sets how many students each
    /// queue can hold and how many serves finish the game, and each player-side student receives
    /// its entry as the answer.
    /// </summary>
    private readonly int[] MEAL_ANSWERS = new int[]
        {7, 11, 31, 21, 26, 15, 27, 6, 31, 29, 13, 31, 31, 18, 15, 3, 31, 27};

    private readonly int[] MY_STUDENT_UNIT_IDS = new int[]
        {1411, 1412, 1413, 1414, 1415, 1416, 1417, 1418, 1411, 1412, 1413, 1414, 1415, 1416, 1417, 1418, 1411, 1412};

    private readonly int[] ENEMY_STUDENT_UNIT_IDS = new int[]
        {1411, 1412, 1413, 1414, 1415, 1416, 1417, 1418, 1411, 1412, 1413, 1414, 1415, 1416, 1417, 1418, 1411, 1412};

    private const string FOOD_RESTORE = "CALL";
    private const string ACTION_GIVE = "give";
    public const string ACTION_LEFT = "left";
    private const string ACTION_CHEER = "Joonbum_Cheer";

    private Vector2 myLineStartPos;
    private Vector2 enemyLineStartPos;

    private int _curMealAnswerIndex;
    private int _curMyStudentIndex;
    private int _curEnemyStudentIndex;
    private int[] _curFoodCounts = new int[5];

    private List<MealBattleUnit> _myMealBattleUnits = new List<MealBattleUnit>();
    private List<MealBattleUnit> _enemyMealBattleUnits = new List<MealBattleUnit>();

    private Coroutine _updateMyCoroutine;
    private Coroutine _updateEnemyCoroutine;
    private Coroutine _restoreFoodCoroutine;
    /// <summary>
    /// Slot whose restock coroutine was started most recently; -1 until the first restock.
    /// </summary>
    private int _restoreFoodIndex = -1;

    private MovableUnit _enemyUnit;

    private Animator _restoreFoodUnit;
    private Animator _enemyRestoreFoodUnit;
    private MealBattleFoodTank _foodTank;
    private MovableUnit _cheerUnit;

    /// <summary>
    /// Set by UpdateMy once the next student is in place and cleared by OnFinished, so the player's
    /// loop advances one student per finished serve.
    /// </summary>
    public bool _isMyGiving;
    public bool _isEnemyGiving;

    public bool IsPlaying { get; private set; }
    /// <summary>
    /// Null while the round is undecided, then true or false once EndGame runs.
    /// </summary>
    public bool? IsWin { get; private set; }

    public MiniGame_MealBattle()
    {
        Init();
    }

    public void Init()
    {
        // Destroy runs first so re-initialising removes the previous round's units, tank and
        // coroutines. It also sets IsPlaying to false, which the next line undoes.
        Destroy();
        IsPlaying = true;
        IsWin = default(bool?);

        _curMyStudentIndex = 0;
        _curEnemyStudentIndex = 0;
        _curMealAnswerIndex = 0;

        Array.Copy(MAX_FOOD_COUNTS, _curFoodCounts, MAX_FOOD_COUNTS.Length);
        _isMyGiving = false;
        _isEnemyGiving = false;

        if (_updateMyCoroutine != null)
        {
            Scene_Game.Get().StopCoroutine(_updateMyCoroutine);
        }

        if (_updateEnemyCoroutine != null)
        {
            Scene_Game.Get().StopCoroutine(_updateEnemyCoroutine);
        }

        ResourceUnit resourceUnit = ResourceManager.Get().getUnitByID(ENEMY_PLAYER_UNIT);

        // Without the opponent's resource data nothing else is built: no NPC, queues, tank or
        // restock units.
        if (resourceUnit == null)
        {
            return;
        }

        MapData.MapObject temp = Scene_Game.Get().terrain.mapData.GetObjectByName(ENEMY_PLAYER_OBJ);
        sylefen.TUnit enemyTUnit = new sylefen.TUnit();
        enemyTUnit.@base = new sylefen.TUnitBase();
        enemyTUnit.@base.dataID = ENEMY_PLAYER_UNIT;
        enemyTUnit.enemyTag = 2;
        enemyTUnit.moveSpeed = resourceUnit.moveSpeed;
        enemyTUnit.direction.Add(1f);
        enemyTUnit.direction.Add(0f);
        enemyTUnit.position.Add(temp.x);
        enemyTUnit.position.Add(temp.y);
        // The opponent is fixed facing right (1, 0) and stays paused until the countdown ends.
        enemyTUnit.useFixedDirection = true;
        enemyTUnit.fixedDirectionX = 1;
        enemyTUnit.fixedDirectionY = 0;

        _enemyUnit = Scene_Game.Get().CreateUnit(UnitType.NPC, enemyTUnit);
        (_enemyUnit as NpcUnit).PauseUpdate = true;

        MapData.MapObject myLineTemp = Scene_Game.Get().terrain.mapData.GetObjectByName(MY_LINE_START_OBJ);
        myLineStartPos = new Vector2(myLineTemp.x, myLineTemp.y);

        MapData.MapObject enemyLineTemp = Scene_Game.Get().terrain.mapData.GetObjectByName(ENEMY_LINE_START_OBJ);
        enemyLineStartPos = new Vector2(enemyLineTemp.x, enemyLineTemp.y);

        // Both queues start with 15 students. Each coroutine yields to the end of the frame
        // between spawns, so the queues fill over 15 frames.
        Scene_Game.Get().StartCoroutine(CreateMealBattleUnits(INIT_STUDENT_COUNT));
        Scene_Game.Get().StartCoroutine(CreateMealBattleUnits(INIT_STUDENT_COUNT, true));

        // 밥통 오브젝트 생성 및 초기화
        _foodTank = Scene_Game.Get().CreateMealBattleFoodTank(FOOD_TANK_POS);
        _restoreFoodUnit = Scene_Game.Get().CreateMealBattleRestoreFoodUnit(RESTORE_FOOD_POS);
        _enemyRestoreFoodUnit = Scene_Game.Get().CreateMealBattleRestoreFoodUnit(ENEMY_RESTORE_FOOD_POS);
    }

    public void Destroy()
    {
        // 밥통 오브젝트 삭제
        if (_myMealBattleUnits.Count > 0)
        {
            for (int index = 0; index < _myMealBattleUnits.Count; index++)
            {
                if (_myMealBattleUnits[index] != null && _myMealBattleUnits[index].gameObject != null)
                {
                    UnityEngine.Object.Destroy(_myMealBattleUnits[index].gameObject);
                }
            }
        }

        if (_enemyMealBattleUnits.Count > 0)
        {
            for (int index = 0; index < _enemyMealBattleUnits.Count; index++)
            {
                if (_enemyMealBattleUnits[index] != null && _enemyMealBattleUnits[index].gameObject != null)
                {
                    UnityEngine.Object.Destroy(_enemyMealBattleUnits[index].gameObject);
                }
            }
        }

        // The lists are emptied after their objects are destroyed, so the next
        // CreateMealBattleUnits places its first student at the line start again.
        _myMealBattleUnits.Clear();
        _enemyMealBattleUnits.Clear();

        if (_foodTank != null && _foodTank.gameObject != null)
        {
            UnityEngine.Object.Destroy(_foodTank.gameObject);
        }

        if (_restoreFoodUnit != null && _restoreFoodUnit.gameObject != null)
        {
            UnityEngine.Object.Destroy(_restoreFoodUnit.gameObject);
        }

        if (_enemyRestoreFoodUnit != null && _enemyRestoreFoodUnit.gameObject != null)
        {
            UnityEngine.Object.Destroy(_enemyRestoreFoodUnit.gameObject);
        }

        if (_updateMyCoroutine != null)
        {
            Scene_Game.Get().StopCoroutine(_updateMyCoroutine);
        }

        if (_updateEnemyCoroutine != null)
        {
            Scene_Game.Get().StopCoroutine(_updateEnemyCoroutine);
        }

        if (_enemyUnit != null)
        {
            (_enemyUnit as NpcUnit).PauseUpdate = true;
        }

        if (_cheerUnit != null)
        {
            _cheerUnit.destroy();
        }

        IsPlaying = false;
        Scene_Game.Get().followCamera.SetPivot(0f, 0f, false);
    }

    public void StartGame()
    {
        // The player becomes the meal battle unit, fixed facing right, with its settings cleared
        // before the skill buttons are refreshed.
        Scene_Game.Get().player.resourceUnit = MY_PLAYER_UNIT;
        Scene_Game.Get().player.SetFixedDirection(true, 1f, 0f);
        Scene_Game.Get().player.unitInfo.settings = null;
        Scene_Game.Get().RefreshSkillButtons();

        // set Joonbum Unit
        ResourceUnit resourceUnit = ResourceManager.Get().getUnitByID(CHEER_UNIT);

        if (resourceUnit == null)
        {
            // If the cheering unit's data is missing the round never starts: no countdown runs and
            // no update coroutine is launched.
            return;
        }

        MapData.MapObject temp = Scene_Game.Get().terrain.mapData.GetObjectByName(CHEER_UNIT_OBJ);
        sylefen.TUnit joonbumUnitInfo = new sylefen.TUnit();
        joonbumUnitInfo.@base = new sylefen.TUnitBase();
        joonbumUnitInfo.@base.dataID = CHEER_UNIT;
        joonbumUnitInfo.enemyTag = 2;
        joonbumUnitInfo.moveSpeed = resourceUnit.moveSpeed;
        joonbumUnitInfo.position.Add(temp.x);
        joonbumUnitInfo.position.Add(temp.y);

        _cheerUnit = Scene_Game.Get().CreateUnit(UnitType.NPC, joonbumUnitInfo);
        _cheerUnit.SetAction(ACTION_CHEER, false, false, true);

        Scene_Game.Get().followCamera.SetPivot(CAMERA_PIVOT.x, CAMERA_PIVOT.y, false);

        Scene_Game.Get().StartCoroutine(StartAfterDelay());
    }

    private IEnumerator StartAfterDelay()
    {
        // Shows 3, 2 and 1 one second apart, so play begins about three seconds after StartGame.
        for (int i = 3; i > 0; i--)
        {
            Scene_Game.Get().ShowCenterLabel(string.Format(LocalizerUtility.Localized(SECOND_LEFT), i), 37);
            yield return new WaitForSeconds(1f);
        }

        // The handles are kept so EndGame, Destroy and Init can stop these loops. The opponent NPC
        // is unpaused at the same moment.
        _updateMyCoroutine = Scene_Game.Get().StartCoroutine(UpdateMy());
        _updateEnemyCoroutine = Scene_Game.Get().StartCoroutine(UpdateEnemy());
        (_enemyUnit as NpcUnit).PauseUpdate = false;
    }

    private IEnumerator UpdateMy()
    {
        while (true)
        {
            // While a serve is in progress the loop idles one frame at a time until OnFinished
            // clears the flag.
            if (_isMyGiving)
            {
                yield return null;
                continue;
            }

            // 배식을 기다리는 학생 생성
            if (_curMealAnswerIndex % CREATE_STUDENT_COUNT == 0 &&
                (_myMealBattleUnits.Count + 1 <= MEAL_ANSWERS.Length))
            {
                // CREATE_STUDENT_COUNT is 1, so the modulo test always passes. One more student is
                // queued per pass until the queue holds 18, one per answer.
                yield return Scene_Game.Get().StartCoroutine(CreateMealBattleUnits(CREATE_STUDENT_COUNT));
            }

            // 맨 앞에 학생에게 밥 붙이기
            if (_myMealBattleUnits[_curMealAnswerIndex] == null ||
                _curMealAnswerIndex > _myMealBattleUnits.Count + 1)
            {
                yield break;
            }

            // The front student is bound to the local player, and the true flag marks the player's
            // side.
            _myMealBattleUnits[_curMealAnswerIndex].Attach(Scene_Game.Get().player, true);

            // 맨 앞에 학생부터 straight
            for (int index = _curMealAnswerIndex + 1; index < _myMealBattleUnits.Count; index++)
            {
                _myMealBattleUnits[index].MoveLeft();
            }

            // 학생 캐릭터는 이동하는 시간이 있으니 이동 후 몸을 숙임
            yield return new WaitForSeconds(0.5f);

            // The loop ends once the current student is the last in the queue, because there is no
            // next student to lower. That final serve still reaches OnFinished, which ends the
            // game.
            if (_curMealAnswerIndex >= _myMealBattleUnits.Count - 1 ||
                _myMealBattleUnits[_curMealAnswerIndex + 1] == null)
            {
                yield break;
            }

            // 다음 학생은 몸을 숙이고 있어야 함
            _myMealBattleUnits[_curMealAnswerIndex + 1].SetDown();

            // The flag is set only after the next student is lowered, so the loop pauses here
            // until the current student calls OnFinished.
            _isMyGiving = true;
        }
    }

    private IEnumerator UpdateEnemy()
    {
        // The opponent keeps its own answer index, independent of the player's
        // _curMealAnswerIndex.
        var enemyAnswerIndex = 0;
        float restoreTime = 0f;

        while (true)
        {
            // 배식을 기다리는 학생 생성
            if (enemyAnswerIndex % CREATE_STUDENT_COUNT == 0 &&
                (_enemyMealBattleUnits.Count + 1 <= MEAL_ANSWERS.Length))
            {
                yield return Scene_Game.Get()
                    .StartCoroutine(CreateMealBattleUnits(CREATE_STUDENT_COUNT, true));
            }

            // 맨 앞에 학생에게 밥 붙이기
            if (_enemyMealBattleUnits[enemyAnswerIndex] == null ||
                enemyAnswerIndex > _enemyMealBattleUnits.Count + 1)
            {
                yield break;
            }

            _enemyMealBattleUnits[enemyAnswerIndex].Attach(_enemyUnit, false);

            // 맨 앞에 학생부터 straight
            for (int index = enemyAnswerIndex + 1; index < _enemyMealBattleUnits.Count; index++)
            {
                _enemyMealBattleUnits[index].MoveLeft();
            }

            // 학생 캐릭터는 이동하는 시간이 있으니 이동 후 몸을 숙임
            yield return new WaitForSeconds(0.5f);

            // 다음 학생은 몸을 숙이고 있어야 함
            if (enemyAnswerIndex + 1 < _enemyMealBattleUnits.Count - 1)
            {
                _enemyMealBattleUnits[enemyAnswerIndex + 1].SetDown();
            }

            // Together with the earlier 0.5 second wait, each opponent serve takes
            // ENEMY_PLAYER_COOLTIME, which is 5 seconds.
            yield return new WaitForSeconds(ENEMY_PLAYER_COOLTIME - 0.5f);

            if (_enemyMealBattleUnits[enemyAnswerIndex] == null ||
                enemyAnswerIndex > _enemyMealBattleUnits.Count + 1)
            {
                yield break;
            }

            _enemyMealBattleUnits[enemyAnswerIndex].Exit(true);

            // The post-increment compares the old index, so the game ends, with the player losing,
            // right after the 18th student (index 17) leaves.
            if (enemyAnswerIndex++ == MEAL_ANSWERS.Length - 1)
            {
                EndGame(false);
                yield break;
            }

            // Restore foods
            restoreTime += ENEMY_PLAYER_COOLTIME;

            // restoreTime grows by 5 per serve and must exceed 10. The opponent's restock
            // animation therefore plays after every third serve (5, 10, then 15), and the counter
            // resets.
            if (restoreTime > ENEMY_PLAYER_RESTORE_COOLTIME)
            {
                _enemyRestoreFoodUnit.SetTrigger(FOOD_RESTORE);
                restoreTime = 0f;
            }
        }
    }

    public void EndGame(bool isWin)
    {
        // IsPlaying drops first and IsWin is set last, after the loops are stopped, the cheering
        // unit is removed and the camera pivot is reset.
        IsPlaying = false;

        if (_updateMyCoroutine != null)
        {
            Scene_Game.Get().StopCoroutine(_updateMyCoroutine);
        }

        if (_updateEnemyCoroutine != null)
        {
            Scene_Game.Get().StopCoroutine(_updateEnemyCoroutine);
        }

        if (_enemyUnit != null)
        {
            (_enemyUnit as NpcUnit).PauseUpdate = true;
        }

        if (_cheerUnit != null)
        {
            _cheerUnit.destroy();
        }

        Scene_Game.Get().player.resourceUnit = MY_PLAYER_UNIT;
        Scene_Game.Get().player.SetFixedDirection(true, 1f, 0f);
        Scene_Game.Get().RefreshSkillButtons();
        Scene_Game.Get().followCamera.SetPivot(0f, 0f, false);

        if (isWin)
        {
            // A win is sent to the server as custom event 60 carrying the win animation ID,
            // whereas a loss plays the lose animation only on this client.
            ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT,
                new FireCustomEvent { type = 60, @params = {WIN_ANIMATION} });
        }
        else // If lose, play animation by local code
        {
            Scene_Game.Get().PlayAnimation(LOSE_ANIMATION);
        }

        IsWin = isWin;
    }

    // param: 생성할 unit 갯수
    private IEnumerator CreateMealBattleUnits(int count, bool isEnemy = false)
    {
        // Each new student is placed 32 units further along x than the last one in its line, or at
        // the line start when the line is empty. Only player-side students get an answer from
        // MEAL_ANSWERS and the OnFinished callback; opponent students get 0 and null.
        for (var i = 0; i < count; i++)
        {
            if (isEnemy)
            {
                // ENEMY_STUDENT_UNIT_IDS만큼만 생성되게 끔 처리
                if (_curEnemyStudentIndex > ENEMY_STUDENT_UNIT_IDS.Length)
                {
                    yield break;
                }

                var spos = new Vector2(enemyLineStartPos.x, enemyLineStartPos.y);

                // 제일 뒤에 있는 Unit 위치
                if (_enemyMealBattleUnits.Count > 0)
                {
                    // For example, a last student at x = 500 puts the new one at x = 532.
                    spos.x = _enemyMealBattleUnits[_enemyMealBattleUnits.Count - 1].transform.position.x + 32;
                }

                _enemyMealBattleUnits.Add(Scene_Game.Get().CreateMealBattleUnit(
                    ENEMY_STUDENT_UNIT_IDS[_curEnemyStudentIndex],
                    spos,
                    0,
                    null
                ));

                _curEnemyStudentIndex++;
            }
            else
            {
                // MY_STUDENT_UNIT_IDS만큼만 생성되게 끔 처리
                if (_curMyStudentIndex > MY_STUDENT_UNIT_IDS.Length)
                {
                    yield break;
                }

                var spos = new Vector2(myLineStartPos.x, myLineStartPos.y);

                // 제일 뒤에 있는 Unit 위치
                if (_myMealBattleUnits.Count > 0)
                {
                    spos.x = _myMealBattleUnits[_myMealBattleUnits.Count - 1].transform.position.x + 32;
                }

                _myMealBattleUnits.Add(Scene_Game.Get().CreateMealBattleUnit(
                    MY_STUDENT_UNIT_IDS[_curMyStudentIndex],
                    spos,
                    MEAL_ANSWERS[_curMyStudentIndex],
                    OnFinished
                ));

                _curMyStudentIndex++;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    private void RestoreFood(int index)
    {
        // A restock already running for the same slot is restarted. One running for a different
        // slot keeps going, though only the newest handle is kept.
        if (_restoreFoodCoroutine != null && _restoreFoodIndex == index)
        {
            Scene_Game.Get().StopCoroutine(_restoreFoodCoroutine);
        }

        _restoreFoodIndex = index;
        _restoreFoodCoroutine = Scene_Game.Get().StartCoroutine(UpdateRestoreFood(index));
    }

    private IEnumerator UpdateRestoreFood(int index)
    {
        // The slot's bell stays on for the 2-second restock. After that the count is back to full
        // and the tank display for that slot is set to 3.
        _foodTank.SetBell(index, true);
        _restoreFoodUnit.SetTrigger(FOOD_RESTORE);
        AudioController.Play("SE_SCHOOL_RICE_CART");
        yield return new WaitForSeconds(2f);
        _curFoodCounts[index] = MAX_FOOD_COUNTS[index];
        _foodTank.SetFoods(index, 3);
        _foodTank.SetBell(index, false);
    }

    private void GiveFood(int index)
    {
        // An empty slot ignores the give skill entirely: no animation and no stun.
        if (_curFoodCounts[index] == 0)
        {
            return;
        }

        Scene_Game.Get().player.SetPlayOnceAction(ACTION_GIVE, false, true);

        // The chosen slot is passed as a power of two, e.g. slot 3 as 8. A wrong food stuns the
        // player for 0.5 seconds and uses up no food.
        if (!_myMealBattleUnits[_curMealAnswerIndex].CheckAnswer((int)Math.Pow(2, index)))
        {
            Scene_Game.Get().player.SelfStun(0.5f, false);
            return;
        }

        _curFoodCounts[index]--;
        // The tank level is the remaining count divided by half the maximum (integer halving),
        // rounded up. Max 6 with 5 left gives ceil(5/3) = 2, max 3 with 2 left gives ceil(2/1) =
        // 2, and 0 left gives 0.
        var foodIndex = (int)Math.Ceiling((double) _curFoodCounts[index] / (MAX_FOOD_COUNTS[index] / 2));
        _foodTank.SetFoods(index, foodIndex);
    }

    public ResourceSkill[] GetSkills()
    {
        return new ResourceSkill[]
        {
            ResourceManager.Get().getSkillByID(3002),
            ResourceManager.Get().getSkillByID(3003),
        };
    }

    /// <summary>
    /// foodID is the food slot index. Skill 3002 serves from that slot and 3003 restocks it,
    /// matching the two skills returned by GetSkills; any other skill ID does nothing.
    /// </summary>
    public void HandleSkill(int foodID, int skillID)
    {
        if (skillID == 3002)
        {
            GiveFood(foodID);
        }
        else if (skillID == 3003)
        {
            RestoreFood(foodID);
        }
    }

    public void OnFinished()
    {
        _curMealAnswerIndex++;

        // Reaching 18 finished serves wins the game. Otherwise, clearing _isMyGiving lets UpdateMy
        // move on to the next student.
        if (_curMealAnswerIndex == MEAL_ANSWERS.Length)
        {
            EndGame(true);
            return;
        }

        _isMyGiving = false;
    }
}
