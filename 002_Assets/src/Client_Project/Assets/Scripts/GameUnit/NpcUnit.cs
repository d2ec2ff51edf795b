/*
 * Runs a simple local wander routine for NPCs whose resource data has a positive clientAI value,
 * and only while the unit's position lies inside the game scene's current camera rectangle.
 * HandleTUnit decides whether the unit is client-driven and creates the shared Timer.
 * UpdateClientAI advances that timer and picks random one-step moves. MakeStun sets the Stunned
 * state bit and registers a STUN timer job whose callback clears it. The timer advances only from
 * Update, so stun countdowns pause while the unit is off camera or PauseUpdate is set.
 */
using UnityEngine;
using sylefen;
using CodeStage.AntiCheat.ObscuredTypes;

public class NpcUnit : MovableUnit
{

    /// <summary>
    /// Job identifiers passed to Timer.Regist; within this class only STUN is used, by MakeStun.
    /// </summary>
    public class TimerJobID
    {
        public const int STUN = 1;
        public const int RESPAWN = 2;
        public const int SUMMON = 3;
        public const int BOMB = 4;
        public const int SKILL = 5;
        public const int SKILL2 = 6;
        public const int SKILL3 = 7;
        public const int HOLD = 8;
        public const int PUSHED = 9;
        public const int SLOWED = 10;
        public const int CHASE = 11;
        public const int CANNOTMOVE = 12;
    }

    private enum AIType
    {
        Random = 1, // 몬스터
        MealBattle = 2, // 식사개통
    }

    #region 변수

    private bool                _isClientAI;
    public bool                 isClientAI { get { return _isClientAI; } }

    private Coroutine           _stunCoroutine;

    public bool                 PauseUpdate { get; set; }

    private Timer               _timer;

    /// <summary>
    /// Cooldown in seconds for the MealBattle routine, counted down by dt every frame.
    /// </summary>
    private float               _actionCoolTime;

    #endregion

    #region 초기화

    public override void Awake()
    {
        base.Awake();

        if (_boxCollider != null)
            _boxCollider.isTrigger = true;
    }

    /// <summary>
    /// Re-runs Awake so that a spawned unit gets its box collider set as a trigger again.
    /// </summary>
    public void OnSpawned()
    {
        Awake();
    }

    #endregion

    #region 업데이트

    public override void Update()
    {
        // 카메라가 보고 있는 몬스터만 ai작업을 수행한다
        if (isClientAI && !(Scene_Game.Get().curCameraRect.Contains(transform.position)))
            return;

        if (PauseUpdate) return;
        
        base.Update();

        var dt = Time.deltaTime;

        UpdateClientAI(dt);
    }

    public override void LateUpdate()
    {
        if (isClientAI && !(Scene_Game.Get().curCameraRect.Contains(transform.position)))
            return;

        base.LateUpdate();
    }

    public override void HandleTUnit(TUnit unit, bool applyPosition = true)
    {
        base.HandleTUnit(unit, applyPosition);

        // Re-evaluated on every HandleTUnit call, including the two calls MakeStun makes; the
        // timer is created only once and then kept.
        _isClientAI = _resourceUnit.clientAI > 0;
        if (_isClientAI && _timer == null)
            _timer = new Timer();
    }
    
    #endregion

    #region AI

    void UpdateClientAI(float dt)
    {
        if (!isClientAI) return;

        // Advanced before the null check below, so registered jobs such as stun expiry still run.
        _timer.Update(dt);

        if (_resourceUnit == null) return;

        // Value 1 equals AIType.Random: when the unit is standing and alive, it picks one of four
        // directions and moves only if the terrain allows it.
        if (_resourceUnit.clientAI == 1)
        {
            if (isMoving)
                return;

            if (unitInfo.hp <= 0) return;

            Vector2 dir = Vector2.zero;
            // The integer overload of Range excludes the upper bound, so 0 to 3 each map to a
            // direction and dir is never left at zero.
            int randomDir = UnityEngine.Random.Range(0, 4);
            if (randomDir == 0)
                dir = Vector2.up;
            else if (randomDir == 1)
                dir = Vector2.down;
            else if (randomDir == 2)
                dir = Vector2.left;
            else if (randomDir == 3)
                dir = Vector2.right;

            if(Scene_Game.Get().terrain.IsMovable(this, dir))
                go(dir);
        }
        else if (_resourceUnit.clientAI == (int) AIType.MealBattle)
        {
            _actionCoolTime -= dt;

            // While walking, each time the cooldown drops below zero the "give" action plays once
            // and the 1-second cooldown restarts.
            if (isMoving)
            {
                if (_actionCoolTime < 0.0f)
                {
                    SetPlayOnceAction("give", false, true);
                    _actionCoolTime = 1.0f;
                }

                return;
            }

            // After stopping, the unit waits out the remaining cooldown; for example, 0.4 s left
            // means 0.4 s of standing before the next move.
            if (_actionCoolTime > 0.0f)
                return;

            Vector2 dir = Vector2.zero;
            int randomDir = UnityEngine.Random.Range(0, 4);
            if (randomDir == 0)
                dir = Vector2.up;
            else if (randomDir == 1)
                dir = Vector2.down;
            else if (randomDir == 2)
                dir = Vector2.left;
            else if (randomDir == 3)
                dir = Vector2.right;

            // A blocked direction gives a 0.5 s stun instead of a retry on the next frame.
            if (Scene_Game.Get().terrain.IsMovable(this, dir))
                go(dir);
            else
                MakeStun(0.5f);
        }
    }

    public void MakeStun(float time)
    {
        if (!_isClientAI)
            return;

        if (!_resourceUnit.canBeStunned)
            return;

        // The unit info is reapplied with applyPosition false, so the state change is pushed
        // without moving the unit.
        unitInfo.state |= (int) TUnit.State.Stunned; 
        HandleTUnit(unitInfo, false);

        // The callback clears only the Stunned bit and leaves any other state bits set.
        _timer.Regist(TimerJobID.STUN, true, time,
            () =>
            {
                unitInfo.state &= ~(int) TUnit.State.Stunned;
                HandleTUnit(unitInfo, false);
            });
    }

    #endregion
}
