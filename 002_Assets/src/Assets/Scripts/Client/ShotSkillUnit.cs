/*
 * Runs one fired skill instance for a unit, from setup through per-frame behaviour to teardown.
 * Init registers the instance in Scene_Game.shotSkills under the sender id, replacing any earlier
 * skill of that sender. It then sets the sprite and the timers for the skill's effect type and may
 * run a first hit check. Each frame, Update moves the shot or keeps it on the sender, counts down
 * its timers and calls CheckUnits. CheckUnits collects colliders with Physics2D overlap queries,
 * GetAttackedUnits filters them, and the owning client reports hits through OnShot. Destroy sends
 * STOP_SKILL for the local sender, then OnStopSkill unregisters the instance, resets the sender's
 * flags and despawns it into the pool.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;
using sylefen;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class ShotSkillUnit : UnitBase
{
    /// <summary>
    /// The attacked unit's facing compared with the sender's facing. It is sent as an int beside
    /// each unit id in the SKILL_ATTACKED packet.
    /// </summary>
    public enum AttackDirection
    {
        Front,
        Side,
        Back
    }
    public ResourceSkill skill { get; private set; }
    /// <summary>
    /// Returns -1 when no sender is set, for example after OnSpawned has cleared a pooled instance.
    /// </summary>
    public long SenderID
    {
        get
        {
            if (_sender != null)
            {
                return _sender.id;                
            }
            else
            {
                return -1;
            }
        }
    }

    const string SPECIAL = "_special";
    const string SHOT = "shot";
    const string EFFECT = "effect";
    const string ACTION_LEFT_SPEICAL = "left_special";

    [SerializeField]
    GameSprite _sprite;
    MovableUnit _sender;

    /// <summary>
    /// Distance travelled so far by moving shots. THROW and EXPLODE_MISSILE despawn once it passes
    /// shotDistance, and EXPLODE stops moving at that point.
    /// </summary>
    ObscuredTypes.ObscuredFloat _distance = (ObscuredTypes.ObscuredFloat)0f;
    /// <summary>
    /// World position taken at the end of Init. The EXPLODE blast area is measured from here, not
    /// from where the shot is now.
    /// </summary>
    Vector3 _initPosition;

    /// <summary>
    /// Time.time when an EXPLODE shot was fired. The blast check starts once explodingTime seconds
    /// have passed since then.
    /// </summary>
    float _shotTime = 0f;
    float _dashTimer = -1;
    float _buffTimer = -1;
    float _effectTimer = -1f;
    float _checkPeriodTimer = -1f;
    float _pressingEffectTimer = -1f;
    float _pressingSoundTimer = -1f;

    /// <summary>
    /// Seconds left for a PRESSING skill. Init starts it at the skill's coolTime, so holding the
    /// press can't outlast that value.
    /// </summary>
    float _totalRemainPressTimer = 0f;
    float _durationTimer = -1f;
    bool _skinHasDirection = false;

    /// <summary>
    /// True only when the sender is the local player's unit. Only then are hits reported and buff
    /// or cancel skills fired, so each hit is sent once, by its shooter.
    /// </summary>
    bool _ownership = false;
    /// <summary>
    /// Holds the requested special variant. For directional skins it stays true only when the
    /// sprite also has the left_special action.
    /// </summary>
    bool _special = false;

    /// <summary>
    /// Units already hit by this shot. It is used only for penetrating and dash skills, so a unit
    /// is counted once per shot even though the check repeats every frame.
    /// </summary>
    System.Collections.Generic.List<MovableUnit> _hitList = new System.Collections.Generic.List<MovableUnit>();
    /// <summary>
    /// Colliders currently inside a BUFF area. CheckUnits compares each new overlap against this
    /// list to find who entered and who left.
    /// </summary>
    System.Collections.Generic.List<Collider2D> _buffTargetList = new System.Collections.Generic.List<Collider2D>();
    /// <summary>
    /// Effect transforms tied to this skill. DespawnAllEffects returns them to the SkillEffect
    /// pool, and ExitBuffArea removes the one a leaving unit carries.
    /// </summary>
    public System.Collections.Generic.List<Transform> effects = new System.Collections.Generic.List<Transform>();

    /// <summary>
    /// Pool hook that clears the previous use. Because _sprite is nulled here, Init finds the
    /// GameSprite again with GetComponentInChildren.
    /// </summary>
    public void OnSpawned()
    {
        skill = null;
        _sprite = null;
        _sender = null;
        _distance = (ObscuredTypes.ObscuredFloat)0f;
        _skinHasDirection = false;
        _ownership = false;
    }

    public void OnDespawned()
    {
        // Clears the sprite so a reused instance doesn't briefly show the previous skin.
        if (_sprite != null && _sprite.spriteRenderer != null)
        {
            _sprite.spriteRenderer.sprite = null;
            _sprite.resourceSprite = null;
        }
    }

    public void Init(MovableUnit sender,
        ResourceSkill skill, 
        Vector2 gamePosition, 
        Vector2 gameDirection,
        ResourceSprite arrowSprite = null,
        bool special = false)
    {
        this.skill = skill;
        this._sender = sender;
        isFreeMove = true;
        _special = special;

        // Ownership is decided once per shot, by reference, against the local player's unit.
        _ownership = (sender == GameManager.Get().myPlayerUnit);

        // A sender keeps at most one registered skill. The old one is torn down first, and its key
        // is removed before Add, because Dictionary.Add throws on a duplicate key.
        if (Scene_Game.Get().shotSkills.ContainsKey(sender.id))
        {
            var other = Scene_Game.Get().shotSkills[sender.id];
            other.Destroy();
            Scene_Game.Get().shotSkills.Remove(sender.id);
        }
        Scene_Game.Get().shotSkills.Add(sender.id, this);

        _hitList.Clear();
        _buffTargetList.Clear();

        // Calls Unity's Object.Destroy with an argument, not the parameterless Destroy of this
        // class. Hits are found with overlap queries, so this object keeps no box collider of its
        // own.
        BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
        if (boxCollider != null)
        {
            Destroy(boxCollider);
        }

        if (_sprite == null)
        {
            _sprite = GetComponentInChildren<GameSprite>();
        }
        // Starts from the skill's sprite for this sender. An arrow skin replaces it unless the
        // room mode forces arrow skins and the room has started or is a booth mode.
        _sprite.resourceSprite = skill.GetSprite(sender);

        if (arrowSprite != null)
        {
            if(Scene_Game.Get() != null && Scene_Game.Get().room != null
                   && Constants.Mode.ArrowSkinForce(Scene_Game.Get().room.mode)
                   && (Scene_Game.Get().room.isStarted || Constants.Mode.IsBoothMode(Scene_Game.Get().room.mode)))
            {
                // Pass
            }
            else
            {
                _sprite.resourceSprite = arrowSprite;
            }
        }

        if (skill.effectType == ResourceSkill.EffectType.NONE)
        {
            _sprite.spriteRenderer.enabled = false;
        }
        else if (skill.effectType == ResourceSkill.EffectType.THROW 
            || skill.effectType == ResourceSkill.EffectType.EXPLODE_MISSILE)
        {
            _sprite.spriteRenderer.enabled = true;

            // A skin counts as directional when it has a left action; otherwise the single shot
            // action is played.
            _skinHasDirection = _sprite.resourceSprite.HasAction(ACTION_LEFT);
            if (_skinHasDirection)
            {
                if(_special)
                {
                    _special = _sprite.resourceSprite.HasAction(ACTION_LEFT_SPEICAL);
                }

                string actionName = string.Empty;

                // Horizontal direction wins over vertical. Negative y picks the up action and
                // positive y picks down. A zero vector leaves the name empty, so only the special
                // suffix, if any, is used.
                if (gameDirection.x < 0)
                {
                    actionName = ACTION_LEFT;
                }
                else if (gameDirection.x > 0)
                {
                    actionName = ACTION_RIGHT;
                }
                else if (gameDirection.y < 0)
                {
                    actionName = ACTION_UP;                    
                }
                else if (gameDirection.y > 0)
                {
                    actionName = ACTION_DOWN;
                }

                // A skin without a right action reuses the left one mirrored. For example,
                // direction (1,0) with only left and left_special gives the left action plus
                // _special, with flipX true.
                if(actionName == ACTION_RIGHT && !_sprite.resourceSprite.HasAction(ACTION_RIGHT))
                {
                    actionName = ACTION_LEFT;
                    _sprite.spriteRenderer.flipX = true;
                }
                else
                {
                    _sprite.spriteRenderer.flipX = false;
                }

                _sprite.actionName = string.Format("{0}{1}", actionName, _special ? SPECIAL : string.Empty);
            }
            else
            {
                _sprite.actionName = SHOT;
            }

            _sprite.Play();
        }
        else if(skill.effectType == ResourceSkill.EffectType.PRESSING)
        {
            _sprite.spriteRenderer.enabled = false;
            // A press lasts up to coolTime seconds. Hits and effects repeat every checkPeriod, and
            // the looping sound every eight periods, so a checkPeriod of 0.25 restarts the sound
            // every 2 seconds.
            _totalRemainPressTimer = skill.coolTime;
            _checkPeriodTimer = skill.checkPeriod;
            _pressingEffectTimer = skill.checkPeriod;
            _pressingSoundTimer = skill.checkPeriod * 8;
            // Parented to the sender so the pressing effect moves with the unit.
            transform.SetParent(sender.transform);
        }
        else if(skill.effectType == ResourceSkill.EffectType.EXPLODE)
        {
            _sprite.spriteRenderer.enabled = false;
            _shotTime = Time.time;
        }
        else if(skill.effectType == ResourceSkill.EffectType.WITCH
            || skill.effectType == ResourceSkill.EffectType.EP3_BOSS)
        {
            _sprite.spriteRenderer.enabled = false;
            // The effect runs one second longer than effectTime. Update then ends it through
            // OnStopSkill, which sends no STOP_SKILL packet.
            _effectTimer = skill.effectTime + 1;
        }
        else if(skill.effectType == ResourceSkill.EffectType.DASH_ATTACK)
        {
            _sprite.spriteRenderer.enabled = false;
            // Dash values are written into the skill object itself. Speed scales with the sender's
            // move speed, and the distance covers dashRange plus one cells.
            skill.shotSpeed = (ObscuredTypes.ObscuredFloat)(skill.dashSpeed * sender.unitInfo.moveSpeed);
            skill.shotDistance = (skill.dashRange + 1) * Constants.Game.BASE_UNIT_MOVE_PIXEL;
            // Dash time is distance over speed. With dashRange 2 the distance is 3 cells, so a
            // speed of 3 cells per second gives a 1-second dash.
            _dashTimer = (float)skill.shotDistance / (float)skill.shotSpeed;
        }
        else if(skill.effectType == ResourceSkill.EffectType.BUFF)
        {
            _sprite.spriteRenderer.enabled = false;
            _buffTimer = skill.buffDuration;
        }
        else if (skill.effectType == ResourceSkill.EffectType.PUSH)
        {
            _sprite.spriteRenderer.enabled = false;
        }
        else if(skill.effectType == ResourceSkill.EffectType.SHAKE_MY_PLAYER)
        {
            _sprite.spriteRenderer.enabled = false;

            var room = Scene_Game.Get().room;
            if(room != null && room.modeManager != null)
            {
                // Only the food-fight booth manager reacts to this effect. Other managers fail the
                // cast and are skipped.
                var mm = room.modeManager as Mode52Manager_BOOTH_MODE_FOODFIGHT;
                if(mm != null)
                {
                    mm.OnEat();
                }
            }

            sender.Shake();
        }
        else if (skill.effectType == ResourceSkill.EffectType.DURATION)
        {
            _durationTimer = skill.duration;
            _checkPeriodTimer = skill.checkPeriod;
            // These sender flags are cleared again in OnStopSkill, and Update watches them to end
            // the skill early.
            _sender.duringDurationSkill = true;
            _sender.durationSkillID = skill.id;
            _sprite.spriteRenderer.enabled = false;
        }
        else if (skill.effectType == ResourceSkill.EffectType.ON_OFF)
        {
            // For the local sender, firing an ON_OFF skill toggles it. If one is already on, the
            // id is reset and Init returns early: no position, no effect and no first check. On
            // the next frame Update sees skillOnID at or below zero and destroys this instance.
            if (_sender.isMe)
            {
                if (_sender.skillOnID > 0)
                {
                    _sender.skillOnID = -1;
                    return;
                }
                else
                {
                    _sender.skillOnID = skill.id;
                }
            }
            _checkPeriodTimer = skill.checkPeriod;
            _sprite.spriteRenderer.enabled = false;
        }

        // _initPosition is read from transform.position only after the game position is set, and
        // EXPLODE depends on that order.
        this.gamePosition = gamePosition;
        this.gameDirection = gameDirection;
        _initPosition = transform.position;

        // Area and continuous skills hit right away on the firing frame. After that, their
        // checkPeriod timers in Update pace the checks.
        if (skill.effectType == ResourceSkill.EffectType.PRESSING
            || skill.effectType == ResourceSkill.EffectType.PUSH
            || skill.effectType == ResourceSkill.EffectType.DURATION
            || skill.effectType == ResourceSkill.EffectType.ON_OFF)
        {
            CheckUnits();
        }
    
        // NONE skills resolve instantly with one check, and CheckUnits then destroys them. In
        // plaza contents modes this check is skipped.
        if (skill.effectType == ResourceSkill.EffectType.NONE)
        {
            if (!(Scene_Game.Get() != null && Scene_Game.Get().room != null
                   && Constants.Mode.IsPlazaContentsMode(Scene_Game.Get().room.mode)))
            {
                CheckUnits();
            }
        }

        if (Scene_Game.Get() != null)
        {
            Scene_Game.Get().ShowEffect(skill, sender, this);
        }
    }

    /// <summary>
    /// The two lists run in parallel: each attacked unit's id goes with the direction at the same
    /// index. With mustAttack the lists can be empty, and the packet then carries only the skill
    /// id.
    /// </summary>
    void OnShot(System.Collections.Generic.List<MovableUnit> attackedUnits,
        System.Collections.Generic.List<AttackDirection> attackDirection)
    {
        // The local mode manager hears of each hit before the report is sent.
        for (int i = 0; i < attackedUnits.Count; ++i)
        {
            Scene_Game.Get().room.modeManager.HandleUnitAttacked(_sender, attackedUnits[i], skill.id);
        }

        Packet packet = new Packet();
        packet.type = Packet.Type.SKILL_ATTACKED;
        var attackedUnitsInfo = new SkillAttacked();
        attackedUnitsInfo.skillID = skill.id;
        for (int i = 0; i < attackedUnits.Count; ++i)
        {
            attackedUnitsInfo.unitIDs.Add(attackedUnits[i].id);
            attackedUnitsInfo.directions.Add((int)attackDirection[i]);
        }
        Utility.AppendValue(packet, attackedUnitsInfo);
        ClientManager.SendPacket(packet);
    }

    public void Update()
    {
        // Nothing runs until Init has set a skill, so pooled instances that have only been spawned
        // stay idle.
        if(skill == null)
        {
            return;   
        }

        // Projectiles move each frame. For example, shotSpeed 400 and shotDistance 800 last about
        // 2 seconds.
        if (skill.effectType == ResourceSkill.EffectType.THROW
            || skill.effectType == ResourceSkill.EffectType.EXPLODE_MISSILE)
        {
            gamePosition += gameDirection * skill.shotSpeed * Time.deltaTime;
            _distance += skill.shotSpeed * Time.deltaTime;
            if (_distance > skill.shotDistance)
            {
                Destroy();
            }
            else
            {
                // onlyOwner is false here, so every client checks projectile hits. A
                // non-penetrating shot then ends on all screens, while only the owner reports the
                // hit through OnShot.
                CheckUnits(false);
            }
        }
        else if (skill.effectType == ResourceSkill.EffectType.PRESSING)
        {
            // Only the sender's own client ends the press on input or state changes. It stops on
            // death, stun or bind, on disabled skill buttons, or on an inactive first skill button
            // unless BJModeLevel1 is set. Other clients run only on the timers below.
            if (_sender.isMe)
            {
                if (_sender.duringPress)
                {
                    gameDirection = _sender.gameDirection;
                    if (_sender.Contains(UnitState.DEAD) || _sender.Contains(UnitState.STUN) || _sender.Contains(UnitState.BIND)
                        || (Scene_Game.Get().enableSkillBtn == false) || ((Scene_Game.Get().skillButtons[0].isActiveAndEnabled == false) && GameManager.Get().BJModeLevel1 == false))
                    {
                        Destroy();
                        _sender.duringPress = false;
                        return;
                    }
                }
                else
                {
                    Destroy();
                    return;
                }
            }

            _totalRemainPressTimer -= Time.deltaTime;
            _checkPeriodTimer -= Time.deltaTime;

            // The total time is checked before the period check, so an expired press does no final
            // hit check.
            if (_totalRemainPressTimer <= 0)
            {
                Destroy();
                return;
            }

            if (_checkPeriodTimer <= 0)
            {
                CheckUnits();
                _checkPeriodTimer = skill.checkPeriod;
            }

            _pressingEffectTimer -= Time.deltaTime;
            if (_pressingEffectTimer <= 0)
            {
                Scene_Game.Get().ShowEffect(skill, _sender, this, null, !skill.soundPlayOnce);
                _pressingEffectTimer = skill.checkPeriod;
            }

            _pressingSoundTimer -= Time.deltaTime;
            if (_pressingSoundTimer <= 0)
            {
                // Stop then Play restarts the looping shot sound on each sound period. Skills with
                // soundPlayOnce are left alone.
                if (skill.shotSound != null && skill.soundPlayOnce == false)
                {
                    AudioController.Stop(skill.shotSound);
                    AudioController.Play(skill.shotSound);
                }

                _pressingSoundTimer = skill.checkPeriod * 8;
            }
        }
        else if (skill.effectType == ResourceSkill.EffectType.WITCH
            || skill.effectType == ResourceSkill.EffectType.EP3_BOSS)
        {
            // The timer is checked before it is decremented, so the skill ends on the first frame
            // after it reaches zero.
            if (_effectTimer <= 0)
            {
                OnStopSkill();
                return;
            }

            _effectTimer -= Time.deltaTime;
        }
        else if (skill.effectType == ResourceSkill.EffectType.EXPLODE)
        {
            // The bomb travels until shotDistance and then rests there. Once explodingTime has
            // passed, CheckUnits hits the area and destroys the skill on the owning client.
            _distance += (ObscuredTypes.ObscuredFloat)(skill.shotSpeed * Time.deltaTime);
            if ((float)_distance < (float)skill.shotDistance)
            {
                gamePosition += (ObscuredTypes.ObscuredVector2)(gameDirection * skill.shotSpeed * Time.deltaTime);
            }

            if (skill.explodingTime < Time.time - _shotTime)
            {
                CheckUnits();
            }
        }
        else if (skill.effectType == ResourceSkill.EffectType.DASH_ATTACK)
        {
            // The dash follows the sender, half a cell below its game position. A hit check runs
            // every frame, and _hitList keeps each unit to one hit.
            var myPos = _sender.gamePosition;
            myPos.y -= Constants.Game.BASE_UNIT_MOVE_PIXEL / 2;

            gamePosition = myPos;
            if (_dashTimer <= 0)
            {
                Destroy();
                return;
            }

            _dashTimer -= Time.deltaTime;
            CheckUnits();
        }
        else if (skill.effectType == ResourceSkill.EffectType.BUFF)
        {
            gamePosition = _sender.gamePosition;
            gameDirection = _sender.gameDirection;
            // Expiry is checked before the death check, so a buff that expires on the frame its
            // sender dies is cleaned up by Destroy without DespawnAllEffects.
            if ((float)_buffTimer <= 0.0f)
            {
                Destroy();
                return;
            }
            _buffTimer -= Time.deltaTime;
            if (_sender.Contains(UnitState.DEAD))
            {
                DespawnAllEffects();
                Destroy();
                return;
            }
            // Cheerleader buff skills clear the sender's special-action flag on every frame they
            // run.
            if (skill.id.IsCheerLeaderBuffSkill())
                _sender.duringSpecialAction = false;

            // CheckUnits also works out which allies entered or left the buff area since the last
            // frame, on the owning client only.
            CheckUnits();
        }
        else if (skill.effectType == ResourceSkill.EffectType.DURATION)
        {
            // Same early-exit rules as PRESSING, applied to the duration flag. Other clients end
            // only when the duration timer runs out.
            if (_sender.isMe)
            {
                if (_sender.duringDurationSkill)
                {
                    if (_sender.Contains(UnitState.DEAD) || _sender.Contains(UnitState.STUN) || _sender.Contains(UnitState.BIND)                        
                        || (Scene_Game.Get().enableSkillBtn == false) || ((Scene_Game.Get().skillButtons[0].isActiveAndEnabled == false) && GameManager.Get().BJModeLevel1 == false))
                    {
                        Destroy();
                        _sender.duringDurationSkill = false;
                        return;
                    }
                }
                else
                {
                    Destroy();
                    return;
                }
            }

            var myPos = _sender.gamePosition;
            myPos.y -= Constants.Game.BASE_UNIT_MOVE_PIXEL / 2;
            gamePosition = myPos;
            gameDirection = _sender.gameDirection;

            _durationTimer -= Time.deltaTime;
            if (_durationTimer <= 0)
            {
                Destroy();
                return;
            }

            _checkPeriodTimer -= Time.deltaTime;
            if (_checkPeriodTimer <= 0)
            {
                CheckUnits();
                _checkPeriodTimer = skill.checkPeriod;
            }
        }
        else if (skill.effectType == ResourceSkill.EffectType.ON_OFF)
        {
            // The skill lives while the sender's skillOnID stays positive. The toggle in Init sets
            // it to -1 to switch the skill off.
            if (_sender.skillOnID <= 0)
            {
                Destroy();
                return;
            }

            var myPos = _sender.gamePosition;
            myPos.y -= Constants.Game.BASE_UNIT_MOVE_PIXEL / 2;
            gamePosition = myPos;
            gameDirection = _sender.gameDirection;
   
            _checkPeriodTimer -= Time.deltaTime;
            if (_checkPeriodTimer <= 0)
            {
                CheckUnits();
                _checkPeriodTimer = skill.checkPeriod;
            }
        }
    }

    /// <summary>
    /// Each effect is unparented before it goes back to the SkillEffect pool. Entries the pool no
    /// longer has spawned are skipped. The list itself is not cleared.
    /// </summary>
    void DespawnAllEffects()
    {
        var skillEffectPool = PathologicalGames.PoolManager.Pools["SkillEffect"];

        for (int i = 0; i < effects.Count; ++i)
        {
            var effect = effects[i];
            if(effect != null)
            {
                effect.SetParent(null);
                if(skillEffectPool.IsSpawned(effect))
                {
                    skillEffectPool.Despawn(effect);
                }
            }
        }
    }

    void SendStopSkill()
    {
        // Offline rooms have no server to notify.
        if (Constants.Mode.IsOfflineMode(Scene_Game.Get().room.mode))
        {
            return;
        }

        StopSkill ss = new StopSkill();
        ss.skillID = skill.id;
        ss.unitID = _sender.id;
        ClientManager.SendPacket(Packet.Type.STOP_SKILL, ss);
    }

    /// <summary>
    /// Runs on every client for a local stop. It removes whatever is registered under the sender
    /// id, which Init keeps as this instance.
    /// </summary>
    public void OnStopSkill()
    {
        Scene_Game.Get().shotSkills.Remove(_sender.id);
        if (skill.effectType == ResourceSkill.EffectType.PRESSING)
        {
            _sender.duringPress = false;
            _sender.HandlePressEffectEnd(_sender, skill);
        }

        if (skill.effectType == ResourceSkill.EffectType.DURATION)
        {
            _sender.duringDurationSkill = false;
            _sender.RemoveSkillEffect(skill.id);
        }

        if(skill.effectType == ResourceSkill.EffectType.ON_OFF)
        {
            _sender.RemoveSkillEffect(skill.id);
        }

        // Firman skills stop their shot sound at once. The next check also stops it with a 0.5
        // fade, as it does for cheerleader buffs.
        if (skill.id.IsFirmanSkill() && skill.shotSound != null && string.IsNullOrEmpty(skill.shotSound) == false)
        {
            AudioController.Stop(skill.shotSound);
        }

        if (skill.id.IsFirmanSkill() || skill.id.IsCheerLeaderBuffSkill())
            if (!string.IsNullOrEmpty(skill.shotSound))
                AudioController.Stop(skill.shotSound, 0.5f);

        if (transform != null)
        {
            var c = GetComponent<BoxCollider2D>();
            if (c != null && c.transform != null)
            {
                Destroy(c);
            }
            // Only returns the object to the shot pool if the pool still has it spawned, so a
            // second stop call doesn't despawn it twice.
            if (Scene_Game.Get() != null 
            && Scene_Game.Get().poolShotSkillUnit != null  
            && Scene_Game.Get().poolShotSkillUnit.IsSpawned(transform))
            {
                Scene_Game.Get().poolShotSkillUnit.Despawn(transform, true);
            }
        }
    }

    /// <summary>
    /// Full teardown. The local sender also tells the server, and a BUFF runs its exit logic for
    /// every ally still inside, after the pool despawn.
    /// </summary>
    void Destroy()
    {
        if (_sender.isMe)
        {
            SendStopSkill();
        }

        OnStopSkill();

        if (skill.effectType == ResourceSkill.EffectType.BUFF)
        {
            OnBuffFinished();
        }
    }

    /// <summary>
    /// onlyOwner lets area and timed skills run hit logic only on the owner's client, while
    /// projectiles pass false. With noAttackSkill nothing runs, including the destroy at the end.
    /// </summary>
    void CheckUnits(bool onlyOwner = true)
    {
        if(skill.noAttackSkill)
        {
            return;
        }

        if(onlyOwner && !_ownership)
        {
            return;
        }

        System.Collections.Generic.List<GameObject> hitGameObjects = new System.Collections.Generic.List<GameObject>();
        if (skill.effectType == ResourceSkill.EffectType.THROW)
        {
            // A projectile hitting an object named NOT_PENET_AREA stops at once. The fade
            // coroutine runs on Scene_Game so it isn't tied to this pooled object, which Destroy
            // despawns.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, skill.shotRange);
            for(int i = 0; i < cols.Length; ++i)
            {
                var obj = cols[i].gameObject;
                hitGameObjects.Add(obj);

                if(obj.name.Equals("NOT_PENET_AREA"))
                {
                    Scene_Game.Get().StartCoroutine(ArrowNotPenetEffect());
                    Destroy();
                    return;
                }
            }
        }
        else if (skill.effectType == ResourceSkill.EffectType.EXPLODE)
        {
            // The blast square is centred shotDistance ahead of the start point, with y
            // subtracted. For example, start (100,200), direction (1,0), distance 64 and range 48
            // give a centre of (164,200) and a box from (116,152) to (212,248).
            var addVector = gameDirection * skill.shotDistance;
            var bottomCenter = new Vector2(_initPosition.x + addVector.x, _initPosition.y - addVector.y);

            var bottomLeft = new Vector2(bottomCenter.x - (float)skill.explodingRange, bottomCenter.y - (float)skill.explodingRange);
            var upperRight = new Vector2(bottomCenter.x + (float)skill.explodingRange, bottomCenter.y + (float)skill.explodingRange);

            Collider2D[] cols = Physics2D.OverlapAreaAll(bottomLeft, upperRight);
            for(int i = 0; i < cols.Length; ++i)
            {
                hitGameObjects.Add(cols[i].gameObject);
            }
        }
        else if(skill.effectType == ResourceSkill.EffectType.DASH_ATTACK)
        {
            Vector3 off1;
            Vector3 off2;
            // A horizontal dash checks two circles 32 units above and below the path; a vertical
            // dash checks 32 units left and right.
            if (gameDirection.x != 0)
            {
                off1 = transform.position + Vector3.up * 32;
                off2 = transform.position + Vector3.down * 32;
            }
            else
            {
                off1 = transform.position + Vector3.left * 32;
                off2 = transform.position + Vector3.right * 32;
            }

            var list = Physics2D.OverlapCircleAll(off1, skill.shotRange);
            var list2 = Physics2D.OverlapCircleAll(off2, skill.shotRange);

            for(int i = 0; i < list.Length; i++)
            {
                hitGameObjects.Add(list[i].gameObject);
            }
            
            for(int i = 0; i < list2.Length; i++)
            {
                hitGameObjects.Add(list2[i].gameObject);
            }
        }
        else if (skill.effectType == ResourceSkill.EffectType.BUFF)
        {
            // A rectangle of shotAreaWidth by shotAreaHeight cells, each 32 units, centred on the
            // shot. Width 3 and height 3 give ±48 on both axes.
            Vector2 leftBottomPos = new Vector2(transform.position.x - skill.shotAreaWidth * 32 / 2, transform.position.y - 
        (int)skill.shotAreaHeight * 32 / 2);
            Vector2 rightUpperPos = new Vector2(transform.position.x + skill.shotAreaWidth * 32 / 2, transform.position.y + 
        (int)skill.shotAreaHeight * 32 / 2);
            var list = Physics2D.OverlapAreaAll(leftBottomPos, rightUpperPos);

            for (int i = 0; i < list.Length; i++)
            {
                Collider2D col = list[i];
                // New colliders run the enter logic. Colliders that left the overlap run the exit
                // logic in the next loop.
                if (!_buffTargetList.Contains(col))
                {
                    EnterBuffArea(col);
                }
            }

            //바깥에 잇는 놈들은 
            for(int i = 0; i < _buffTargetList.Count; i ++)
            {
                var col = _buffTargetList[i];
                if(!list.Contains(col))
                {
                    ExitBuffArea(col);
                }
            }
        }
        else if (skill.effectType == ResourceSkill.EffectType.EXPLODE_MISSILE)
        {
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, skill.shotRange);
            for (int i = 0; i < cols.Length; ++i)
            {
                var obj = cols[i].gameObject;
                hitGameObjects.Add(obj);

                if (obj.name.Equals("NOT_PENET_AREA"))
                {
                    Scene_Game.Get().StartCoroutine(ArrowNotPenetEffect());
                    Destroy();
                    return;
                }
            }
            
            // The cross blast only happens when the missile first touches an attackable unit. With
            // no such unit, the hit list is emptied so nothing is reported.
            var attackedUnitsExplodeMissile = GetAttackedUnits(hitGameObjects);
            if (attackedUnitsExplodeMissile.Count > 0)
            {
                hitGameObjects.Clear();
                // Snaps to the centre of the cell the missile is in; the int cast truncates toward
                // zero. With a cell size of 32, x 70 gives (2 + 0.5) × 32 = 80.
                var bottomCenter = new Vector2((((int)(transform.position.x / Constants.Game.BASE_UNIT_MOVE_PIXEL) + 0.5f)) * Constants.Game.BASE_UNIT_MOVE_PIXEL,
                (((int)(transform.position.y / Constants.Game.BASE_UNIT_MOVE_PIXEL) + 0.5f)) * Constants.Game.BASE_UNIT_MOVE_PIXEL);
                

                // Two rectangles make a cross: a horizontal bar explodingRange to each side and
                // one cell tall, and a vertical bar one cell wide and explodingRange up and down.
                var bottomLeft = new Vector2(bottomCenter.x - skill.explodingRange, bottomCenter.y - Constants.Game.BASE_UNIT_MOVE_PIXEL / 2);
                var upperRight = new Vector2(bottomCenter.x + skill.explodingRange, bottomCenter.y + Constants.Game.BASE_UNIT_MOVE_PIXEL / 2);

                var cols2 = Physics2D.OverlapAreaAll(bottomLeft, upperRight);
                for (int i = 0; i < cols2.Length; ++i)
                {
                    hitGameObjects.Add(cols2[i].gameObject);
                }

               var bottomLeft2 = new Vector2(bottomCenter.x - Constants.Game.BASE_UNIT_MOVE_PIXEL / 2, bottomCenter.y - skill.explodingRange);
                var upperRight2 = new Vector2(bottomCenter.x + Constants.Game.BASE_UNIT_MOVE_PIXEL / 2, bottomCenter.y + skill.explodingRange);

                var cols3 = Physics2D.OverlapAreaAll(bottomLeft2, upperRight2);
                for (int i = 0; i < cols3.Length; ++i)
                {
                    hitGameObjects.Add(cols3[i].gameObject);
                }

                // The missile is moved to the snapped centre so the extra effect skill plays where
                // the blast happened.
                transform.localPosition = bottomCenter;
                ResourceSkill resourceSkill = ResourceManager.Get().getSkillByID(skill.extraEffectSkill);
                Scene_Game.Get().ShowEffect(resourceSkill, _sender, this);
            }
            else
            {
                hitGameObjects.Clear();
            }
        }
        else
        {
            //진행방향에 있으면 ㄱㄱ
            Vector3 hitPosBase = transform.position;
            //y축 방향
            int halfW = ((int)skill.shotAreaWidth - 1) / 2;
            // Columns are centred on the shot and rows run from shotAreaStartPos for
            // shotAreaHeight cells. Width 3, height 2 and start 1 give i from -1 to 1 and j from 1
            // to 2.
            int iMin = -halfW;
            int iMax = halfW;
            int jMin = skill.shotAreaStartPos;
            int jMax = skill.shotAreaStartPos + (int)skill.shotAreaHeight - 1;

            // A zero direction has x of 0 and y not below 0, so it takes the up branch.
            if (gameDirection.x == 0)
            {
                //up or down
                //기준쪽으로 설정
                if (gameDirection.y < 0)
                {
                    //down
                }
                else
                {
                    //up
                    jMin = skill.shotAreaStartPos;
                    // Up mirrors the rows to negative offsets, so j 1..2 becomes -2..-1.
                    jMin = -jMax;
                    jMax = -skill.shotAreaStartPos;
                }

                if (skill.isCrossShotArea)
                {
                    hitGameObjects = CheckCrossHitGameObjects(hitPosBase, iMin, iMax, jMin, jMax);
                }
                else
                {
                    hitGameObjects = CheckHitGameObjects(hitPosBase, iMin, iMax, jMin, jMax);
                }
            }
            else
            {
                //left or right
                if (gameDirection.x > 0)
                {
                    //right
                }
                else
                {
                    jMin = skill.shotAreaStartPos;
                    // Left mirrors the same way. The calls below then swap the ranges so the rows
                    // lie along x and the columns along y.
                    jMin = -jMax;
                    jMax = -skill.shotAreaStartPos;
                }

                if (skill.isCrossShotArea)
                {
                    hitGameObjects = CheckCrossHitGameObjects(hitPosBase, jMin, jMax, iMin, iMax);
                }
                else
                {
                    hitGameObjects = CheckHitGameObjects(hitPosBase, jMin, jMax, iMin, iMax);
                }
            }
        }

        var attackedUnits = GetAttackedUnits(hitGameObjects);
        var attackedDirections = new System.Collections.Generic.List<AttackDirection>();
        for (int i = 0; i < attackedUnits.Count; ++i)
        {
            var attackedUnit = attackedUnits[i];
            // Unity's Vector2 equality is approximate. If the sender faces (1,0) and the target
            // also faces (1,0), the hit is from behind; a target facing (-1,0) is hit from the
            // front.
            if (_sender.gameDirection == attackedUnit.gameDirection)
            {
                attackedDirections.Add(AttackDirection.Back);
            }
            else if(_sender.gameDirection == -attackedUnit.gameDirection)
            {
                attackedDirections.Add(AttackDirection.Front);
            }
            else
            {
                attackedDirections.Add(AttackDirection.Side);
            }
        }

        if (attackedUnits.Count > 0)
        {
            if (_ownership)
            {
                OnShot(attackedUnits, attackedDirections);
            }

            // Only non-penetrating projectile-like and one-shot skills end on their first hit.
            // Continuous, dash and buff skills keep running.
            if (skill.penetration == false 
            && skill.effectType != ResourceSkill.EffectType.PRESSING 
            && skill.effectType != ResourceSkill.EffectType.DURATION
            && skill.effectType != ResourceSkill.EffectType.ON_OFF
            && skill.effectType != ResourceSkill.EffectType.DASH_ATTACK
            && skill.effectType != ResourceSkill.EffectType.BUFF)
            {
                Destroy();
                return;
            }
        }
        else 
        {
            if(attackedUnits.Count == 0)
            {
                // mustAttack skills report even when nothing was hit, sending an empty unit list.
                if(skill.mustAttack && _ownership)
                {
                    OnShot(attackedUnits, attackedDirections);
                }
            }
        }

        // These types resolve in a single check, so they end even when nothing was hit.
        if(skill.effectType == ResourceSkill.EffectType.NONE
        || skill.effectType == ResourceSkill.EffectType.EXPLODE
        || skill.effectType == ResourceSkill.EffectType.PUSH)
        {
            Destroy();
        }

        return;
    }

    /// <summary>
    /// Checks a plus shape of circles: the first range steps along x at the shot's y, the second
    /// along y at its x. For iMin -1, iMax 1, jMin 1, jMax 2 that makes five probes, each 32 units
    /// apart.
    /// </summary>
    System.Collections.Generic.List<GameObject> CheckCrossHitGameObjects(Vector3 tPos, int iMin, int iMax, int jMin, int jMax)
    {
        System.Collections.Generic.List<GameObject> hitGameObjects = new System.Collections.Generic.List<GameObject>();
        for (int i = iMin; i <= iMax; ++i)
        {
            Vector3 offset = new Vector3(tPos.x + (i * 32), tPos.y, tPos.z);

            Collider2D[] cols = Physics2D.OverlapCircleAll(offset, skill.shotRange);
            foreach (var col in cols)
            {
                // Removes duplicates by game object, because neighbouring circles often overlap
                // the same collider.
                if (!hitGameObjects.Contains(col.gameObject))
                {
                    hitGameObjects.Add(col.gameObject);
                }
            }
        }


        for (int j = jMin; j <= jMax; ++j)
        {
            Vector3 offset = new Vector3(tPos.x, tPos.y + (j * 32), tPos.z);
            Collider2D[] cols = Physics2D.OverlapCircleAll(offset, skill.shotRange);
            foreach (var col in cols)
            {
                if (!hitGameObjects.Contains(col.gameObject))
                {
                    hitGameObjects.Add(col.gameObject);
                }
            }
        }

        return hitGameObjects;
    }

    /// <summary>
    /// Fills the whole rectangle with probes, one circle per cell, so a 3 by 2 area makes six
    /// overlap queries.
    /// </summary>
    System.Collections.Generic.List<GameObject> CheckHitGameObjects(Vector3 tPos, int iMin, int iMax, int jMin, int jMax)
    {
        System.Collections.Generic.List<GameObject> hitGameObjects = new System.Collections.Generic.List<GameObject>();
        for (int i = iMin; i <= iMax; ++i)
        {
            for (int j = jMin; j <= jMax; ++j)
            {
                Vector3 offset = new Vector3(tPos.x + (i * 32), tPos.y + (j * 32), tPos.z);

                Collider2D[] cols = Physics2D.OverlapCircleAll(offset, skill.shotRange);
                foreach (var col in cols)
                {
                    if (!hitGameObjects.Contains(col.gameObject))
                    {
                        hitGameObjects.Add(col.gameObject);
                    }
                }
            }
        }

            return hitGameObjects;
    }

    /// <summary>
    /// Keeps units that have a collider component, a unit and an attackable resource entry, that
    /// are not the sender or already listed, and that are not invincible or disabled players. The
    /// mode manager then decides whether the sender may hit each one.
    /// </summary>
    System.Collections.Generic.List<MovableUnit> GetAttackedUnits(System.Collections.Generic.List<GameObject> hitGameObjects)
    {
        System.Collections.Generic.List<MovableUnit> attackedUnits = new System.Collections.Generic.List<MovableUnit>();
        Room room = Scene_Game.Get().room;
        for (int i = 0; i < hitGameObjects.Count; ++i)
        {
            var unitColliderComponent = hitGameObjects[i].GetComponent<UnitColliderComponent>();
            if (unitColliderComponent == null)
            {
                continue;
            }
            MovableUnit unitComponent = unitColliderComponent.GetUnit();
            if (unitComponent == null)
            {
                continue;
            }

            if (unitComponent == _sender)
            {
                continue;
            }

            if( attackedUnits.Contains(unitComponent))
            {
                continue;
            }

            ResourceUnit unitResource = ResourceManager.Get().getUnitByID(unitComponent.resourceUnit);
            if (unitResource == null)
            {
                continue;
            }

            if(!unitResource.attackable)
            {
                continue;
            }

            if(unitComponent is PlayerUnit)
            {
                PlayerUnit playerUnit = unitComponent as PlayerUnit;                
                if(playerUnit.Contains(UnitState.INVINCIBLE) || playerUnit.Contains(UnitState.DISABLED))
                {
                    continue;
                }
            }

            // The unit goes into _hitList before the mode check. A unit refused by the mode
            // manager is therefore still marked and not rechecked for the rest of this shot.
            if (skill.penetration || skill.effectType == ResourceSkill.EffectType.DASH_ATTACK)
            {
                if (_hitList.Contains(unitComponent))
                {
                    continue;
                }
                _hitList.Add(unitComponent);
            }

            if (room.modeManager.IsSkillAttackable(_sender, unitComponent))
            {
                attackedUnits.Add(unitComponent);
            }
            else if (skill.isRespawn)
            {
                if (unitComponent.Contains(UnitState.DEAD))
                {
                    attackedUnits.Add(unitComponent);
                }
            }
        }

        return attackedUnits;
    }

    /// <summary>
    /// Only allies with the same enemyTag are buffed, and never the sender or dead units. Those are
    /// not added to the list, so they are tested again on every check.
    /// </summary>
    public void EnterBuffArea(Collider2D c)
    {
        if (c == null)
            return;
        MovableUnit comp = null;
        var colComponent = c.GetComponent<UnitColliderComponent>();
        if (colComponent != null)
        {
            comp = colComponent.GetUnit();
        }

        if (comp == null)
        {
            return;
        }

        if (comp.unitInfo.enemyTag == _sender.unitInfo.enemyTag)
        {
            if (_buffTargetList.Contains(c))
                return;

            if (!comp.Contains(UnitState.DEAD) && comp != _sender)
            {
                ResourceSkill resourceSkill = ResourceManager.Get().getSkillByID(skill.extraEffectSkill);

                Scene_Game.Get().ShowEffect(resourceSkill, comp, this);
                _buffTargetList.Add(c);
                // Only the owner fires the buff skill at the ally's player id, so the buff is
                // applied once across all clients.
                if (_ownership)
                {
                    GameManager.Get().myPlayerUnit.ShootSkill((ObscuredTypes.ObscuredInt)skill.buffSkill, comp.unitInfo.playerID, Vector2.zero, Vector2.zero);
                }
            }
        }
    }

    public void ExitBuffArea(Collider2D c)
    {
        if (c == null)
            return;
        MovableUnit comp = null;
        var colComponent = c.GetComponent<UnitColliderComponent>();
        if (colComponent != null)
        {
            comp = colComponent.GetUnit();
        }

        if (comp == null)
        {
            return;
        }

        if (comp.unitInfo.enemyTag != _sender.unitInfo.enemyTag)
        {
            return;
        }

        if(!_buffTargetList.Contains(c))
        {
            return;
        }

        // Removes only the first effect from this skill that the leaving unit carries. The loop
        // breaks right after the removal, so the list isn't walked further once changed.
        for (int i = 0; i < effects.Count; i++)
        {
            var effect = effects[i];

            if (comp.HasSkillEffect(effect))
            {
                comp.RemoveSkillEffect(effect);
                effects.Remove(effect);
                break;
            }
        }

        // The owner fires the cancel skill so the ally's buff is also removed through the server.
        if (_ownership)
        {
            GameManager.Get().myPlayerUnit.ShootSkill((ObscuredTypes.ObscuredInt)skill.buffCancelSkill, comp.unitInfo.playerID, Vector2.zero, Vector2.zero);
        }

        _buffTargetList.Remove(c);
    }

    public void OnBuffFinished()
    {
        if (skill.effectType != ResourceSkill.EffectType.BUFF)
        {
            return;
        }

        // Works on a copy because ExitBuffArea removes entries from _buffTargetList while the loop
        // runs.
        Collider2D[] copied = new Collider2D[_buffTargetList.Count];
        _buffTargetList.CopyTo(copied);

        for (int i = 0; i < copied.Length; i++)
        {
            ExitBuffArea(copied[i]);
        }
    }

    System.Collections.IEnumerator ArrowNotPenetEffect()
    {
        // Builds a throwaway sprite of the stopped projectile. It slides 16 units back against its
        // direction, with y flipped to match game coordinates, fades over 0.8 seconds, and after 1
        // second is removed with Unity's Object.Destroy.
        GameObject obj = new GameObject();
        SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
        Transform tr = obj.transform;
        sr.sprite = _sprite.sprite;
        tr.position = transform.position;
        tr.DOMove(tr.position - (new Vector3(gameDirection.x, gameDirection.y > 0 ? -1f : 1f) * 16), 0.5f);
        sr.DOFade(0, 0.8f);

        yield return new WaitForSeconds(1);
        Destroy(obj);
    }
}
