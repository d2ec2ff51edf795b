/*
 * Runs the locally controlled player unit: each frame it reads the controller, applies buff and
 * mode limits, moves or pushes item tiles, detects touches with other units and item tiles, and
 * reports each action to the server as a packet after the room's mode manager has handled it
 * locally. Update runs its steps in a fixed order: timer tick, collider and item-tile checks,
 * position validation, movement, slipping, then the state check, so validation sees the position
 * before CheckMove applies this frame's input. ShootSkill may schedule chain skills and a
 * self-stun on the shared Timer that Update advances. Awake registers the unit for game events,
 * handleEvent receives them, and OnDestroy unregisters it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class MyPlayerUnit : PlayerUnit
{
    /// <summary>
    /// Fixed timer job IDs. SELF_STUN is 0, and GetNotDuplicateID only hands out negative IDs, so
    /// the two never collide.
    /// </summary>
    private class JobID
    {
        public const int SELF_STUN = 0;
    }

    /// <summary>
    /// Shared job timer, advanced in Update by the frame time. It drives the self-stun release and
    /// the delayed chain skills.
    /// </summary>
    private Timer _timer = new Timer();

    /// <summary>
    /// Floating text shown above the unit when custom event 18 arrives.
    /// </summary>
    [SerializeField] private GetTextUnit _bonusMineral;

    /// <summary>
    /// Last position in pixels where the unit did not collide with the terrain. (-1, -1) means none
    /// is recorded, and AdjustPosition then falls back to the map's start position.
    /// </summary>
    private Vector2 _lastValidPosition = new Vector2(-1, -1);

    private Vector2 _oldDirection;

    /// <summary>
    /// Arrow skin sent with every shot. The flag below is true when that skin's sprite has a
    /// "left_special" action, which makes special shots possible.
    /// </summary>
    private int _arrowSkinId;
    private bool _specialArrowSkin;

    /// <summary>
    /// Item tile that last fired a touch. It stops the same tile from firing every frame while the
    /// unit stays on it.
    /// </summary>
    private ItemTile _lastActivatedTile;

    /// <summary>
    /// Time.time of the last attack that counted toward the delay, not a length of time.
    /// CheckColliders allows a new attack only 0.5 seconds after it, unless the room is in BOOST.
    /// </summary>
    private float _attackDelay;

    public bool duringPushing
    {
        get { return isPushing; }
    }

    public bool inTentArea = false;

    public bool inCameraArea = false;

    public bool isStartCalled { get; private set; }

    private int _lastState;

    /// <summary>
    /// Stores the value XORed with a fixed key, never as plain text. CheckStateHack XORs again with
    /// the same key to get the plain state back.
    /// </summary>
    public int lastState
    {
        set { _lastState = MakeXor(value); }
    }

    /// <summary>
    /// Set once a watched state bit changes, after which CheckStateHack reports nothing more for
    /// this unit.
    /// </summary>
    private bool _stateHackChecked = false;

    [HideInInspector]
    public RideUnit transparentVehicle;

    /// <summary>
    /// Counts down from -1 until it finds an ID the timer does not yet hold. Example: if -1 and -2
    /// are registered, it returns -3. These IDs let several chain-skill jobs be pending at once.
    /// </summary>
    private int GetNotDuplicateID()
    {
        int _id = 0;
        while (true)
        {
            if(!_timer.Has(--_id))
            {
                return _id;
            }
        }
    }

    /// <summary>
    /// XOR with a constant undoes itself, so MakeXor(MakeXor(x)) == x. The lastState setter encodes
    /// with it and CheckStateHack decodes with it.
    /// </summary>
    private int MakeXor(int input)
    {
        var key = 932335975;
        return input ^ key;
    }
    
    public override void Awake()
    {
        base.Awake();

        // Marks this unit as the local player and registers it for game events, which handleEvent
        // then receives.
        _isMe = true;
        GameManager.Get().addListener(this);

        // Tutorial rooms always use arrow skin 500; other rooms use the arrow avatar from the
        // local player's public profile.
        HandleArrowSkin(Constants.Mode.IsTutorialMode(Scene_Game.Get().room.mode) ? 500 : GameManager.Get().myPlayer.tplayer.@public.arrowAvatarID);
    }

    public override void Start()
    {
        base.Start();

        // Gives the see-through copies of the body and wing a fixed alpha and their own sorting
        // layer, so they draw apart from the normal sprites.
        if (_transparentSprite != null && _transparentSprite.spriteRenderer != null)
        {
            _transparentSprite.color = new Color(1f, 1f, 1f, TRANSPARENT_ALPHA);
            _transparentSprite.spriteRenderer.sortingLayerName = "TransparentUnit";
        }
        if (_transparentWing != null && _transparentWing.spriteRenderer != null)
        {
            _transparentWing.color = new Color(1f, 1f, 1f, TRANSPARENT_ALPHA);
            _transparentWing.spriteRenderer.sortingLayerName = "TransparentUnit";
        }

        // Lets other code tell whether Start has finished for this unit.
        isStartCalled = true;
    }

    public override void HandleTUnit(sylefen.TUnit unit, bool applyPosition = true)
    {
        base.HandleTUnit(unit, applyPosition);

        // Tells listeners the local unit changed after every server unit update.
        GameManager.Get().dispatchEvent(new GameEvent(GameEventType.MY_PLAYER_UNIT_UPDATED, null, null));
    }

    public void OnDestroy()
    {
        GameManager.Get().removeListener(this);
    }

    private void HandleArrowSkin(int arrowSkinId)
    {
        _arrowSkinId = arrowSkinId;
        // Looks the skin up as an item and checks its sprite for a "left_special" action.
        // ShootSkill reads this flag to decide whether a special shot can roll.
        _specialArrowSkin = ResourceManager.Get().getItemByID(_arrowSkinId).sprite.HasAction("left_special");
    }

    public override void Update()
    {
        // Stops the per-frame logic from running in the editor when play mode is off.
        if (!Application.isPlaying)
        {
            return;
        }

        // While this flag is set, the body, see-through copy, shadow, aura and wings are hidden
        // again on every frame before the base update runs.
        if (GameManager.Get().BJModeLevel3)
        {
            sprite.color = new Color(1f, 1f, 1f, 0);
            transparentSprite.color = new Color(1f, 1f, 1f, 0);
            _shadowSprite.SetActive(false);
            
            if (_aura != null) _aura.SetActive(false);
            if (_wing != null) Utility.SetActive(_wing, false);
            Utility.SetActive(_transparentWing, false);
        }
        
        base.Update();
            
        // Advancing the timer here is what fires pending self-stun releases and chain skills.
        _timer.Update(Time.deltaTime);

        CheckColliders();
        CheckItemTiles();

        // A non-colliding grid cell becomes the new fallback position. A colliding one snaps the
        // unit back to the last fallback.
        if (IsValidPosition())
        {
            _lastValidPosition = gamePosition;
        }
        else
        {
            AdjustPosition();
        }

        CheckMove();
        CheckSliping();
        CheckStateHack();
    }

    private void CheckColliders()
    {
        Room room = Scene_Game.Get().room;
        // No touches are handled while the room is starting, ending or shut down.
        if (room.state == Room.State.start || room.state == Room.State.end || room.state == Room.State.shutdown)
        {
            return;
        }

        /* 어택 되었을때는 시야가 가려지는데 계속 이벤트를 받는 현상(왜..?) */
        if (isAttackedIn && !Constants.Mode.ZombieAttackableDuringAttackedIn(room.mode))
        {
            return;
        }
        
        if (Scene_Game.Get().isDuringEffect)
        {
            return;
        }

        // Walks every collider currently touching this unit. Entries that are null or not linked
        // to a MovableUnit are skipped.
        for (int i = 0; i < _colliders.Count; i++)
        {
            Collider2D other = _colliders[i];
            if (other == null)
            {
                continue;
            }

            MovableUnit target = null;
            var colliderComponent = other.GetComponent<UnitColliderComponent>();
            if(colliderComponent != null)
            {
                target = colliderComponent.GetUnit();
            }

            if (target == null)
            {
                continue;
            }
            
            // The mode manager is told about every touching unit, even one that is too far away to
            // attack.
            room.modeManager.HandleUnitTouched(target);

            // Compares the two units at half their height, not at their transform origins. Pairs
            // farther apart than movableUnitAttackDist get no attack and no self-attack.
            var myPos = transform.localPosition - new Vector3(0, height / 2);
            var targetPos = target.transform.localPosition - new Vector3(0, target.height / 2);
            if (Vector2.Distance(myPos, targetPos) > GameData.Get().movableUnitAttackDist)
            {
                continue;
            }

            bool checkIsAttackable = IsAttackable(target);
            // An attack goes out if the target can be attacked or the mode manager calls it
            // touchable, but only 0.5 s after the last counted attack, or at any time during
            // BOOST.
            if (checkIsAttackable || true == room.modeManager.IsTouchable(this, target))
            {
                if (Time.time - _attackDelay > 0.5f || room.state == Room.State.BOOST)
                {
                    // In box-skill modes a target in the BOX state is skipped entirely, which also
                    // skips the self-attack check below for that target.
                    if (Constants.Mode.IsBoxSkillMode(room.mode) && (target.unitInfo.state & (int)UnitState.BOX) != 0)
                    {
                        continue;
                    }

                    // The delay timestamp is only updated in modes that use an attack delay. In
                    // other modes attacks can repeat on every frame.
                    if (Constants.Mode.IsUseAttackDelay(room.mode))
                    {
                        _attackDelay = Time.time;
                    }

                    SendAttack(target);
                }
            }
            
            // In self-attack modes, touching an enemy-tagged unit whose resource allows attacks
            // reports this unit as hit by it. That only happens when this unit is not attacked-in,
            // invincible, disabled or untouchable.
            var targetResourceUnit = ResourceManager.Get().getUnitByID(target.resourceUnit);
            var selfDmg = 200; //해당 정보가 없어서 200 하드코딩..
            if (
                Constants.Mode.IsSelfAttackMode(Scene_Game.Get().room.mode)
                && target.unitInfo.enemyTag == Constants.EnemyTag.ENEMY
                && targetResourceUnit != null
                && !targetResourceUnit.isNoAttack
                && !this.isAttackedIn
                && !this.Contains(UnitState.INVINCIBLE)
                && !this.Contains(UnitState.DISABLED)
                && !this.Contains(UnitState.UNTOUCHABLE)
            )
            {
                // The value 200 is passed as the skill ID argument of SendSelfAttacked.
                this.SendSelfAttacked(target, selfDmg);
            }
        }
    }
    
    /// <summary>
    /// Three separate cases make a target attackable: this unit is tagged enemy and the target is a
    /// human in an attackable state; the target's resource is an item unit; or this unit's dataID
    /// lies in 4000–4999 and the two units carry different enemy tags.
    /// </summary>
    private bool IsAttackable(MovableUnit target)
    {
        var targetResourceUnit = ResourceManager.Get().getUnitByID(target.resourceUnit);
        bool IsAttackable = 
            (
                unitInfo.enemyTag == Constants.EnemyTag.ENEMY 
                && Constants.EnemyTag.IsHuman(target.unitInfo.enemyTag)
                && IsAttackableState(target)
            )
            || (targetResourceUnit != null && targetResourceUnit.isItemUnit)
            || (
                unitInfo.@base.dataID >= 4000 
                && unitInfo.@base.dataID < 5000 
                && unitInfo.enemyTag != target.unitInfo.enemyTag
            )
        ;
        return IsAttackable;
    }
    
    /// <summary>
    /// A target cannot be attacked while it holds any of these six states.
    /// </summary>
    private bool IsAttackableState(MovableUnit target)
    {
        return 
            !(target.Contains(UnitState.INVINCIBLE)
            || target.Contains(UnitState.CLEARED)
            || target.Contains(UnitState.DISABLED)
            || target.Contains(UnitState.SHADOW)
            || target.Contains(UnitState.ICE)
            || target.Contains(UnitState.RETIRED)
            )
        ;
    }
    
    private void CheckItemTiles()
    {
        var terrain = Scene_Game.Get().terrain;
        var room    = Scene_Game.Get().room;

        // The tile is looked up before the guards, but _lastActivatedTile is only cleared once
        // every guard has passed. A blocked frame keeps the old tile.
        ItemTile itemTile = terrain.CollideItemTile(gamePosition);

        if (isAttackedIn)
        {
            return;
        }
        if (Contains(UnitState.DEAD) || Contains(UnitState.SHADOW) || Contains(UnitState.RETIRED))
        {
            return;
        }
        // Tiles only work in SKYWAR, in booth modes, or while the room is in the turn or BOOST
        // state.
        if (!(room.mode == Room.Mode.SKYWAR || Constants.Mode.IsBoothMode(room.mode) || room.state == Room.State.turn || room.state == Room.State.BOOST))
        {
            return;
        }
        if (!room.troom.enableItemTile)
        {
            return;
        }
        // Stepping off all tiles clears the memory, so the same tile can fire again. Example: on
        // tile A it fires once; staying on A does nothing; stepping off and back on fires again.
        if (itemTile == null)
        {
            _lastActivatedTile = null;
            return;
        }
        if (!itemTile.data.activatable)
        {
            return;
        }
        if (_lastActivatedTile == itemTile)
        {
            return;
        }

        _lastActivatedTile = itemTile;

        // Only units not tagged enemy hear the tile's sound, but the touch is sent either way.
        if (unitInfo.enemyTag != Constants.EnemyTag.ENEMY && itemTile.data.activeSound != null)
        {
            AudioController.Play(itemTile.data.activeSound);
        }

        SendTouchItemTile(itemTile);
    }

    private void CheckMove()
    {
        /**
         * UI모드에서 방향만 왔다갔다 할수있는 컨트롤러 문제를 해결하기 위해 enableController 제어 구문 추가함 
         */
        if (false == Scene_Game.Get().enableController)
        {
            return;
        }
        
        // Input is ignored while a scene effect plays, an NPC dialog is open, or the block select
        // panel is showing.
        if (Scene_Game.Get().isDuringEffect || Scene_Game.Get().npcDialog.isActiveAndEnabled || (Scene_Game.Get().selectBlockPanel != null && Scene_Game.Get().selectBlockPanel.isActiveAndEnabled))
        {
            return;
        }

        if (isPushing || isDashing)
        {
            return;
        }

        // A charging skill blocks movement unless it allows moving while charging.
        if (duringCharge && !chargeSkill.canMoveDuringCharge)
        {
            return;
        }

        if (_isMovingByOther)
        {
            return;
        }

        Vector2 dir = GetControlDir();
        if (dir == Vector2.zero)
        {
            stop();
            return;
        }

        Terrain2D terrain = Scene_Game.Get().terrain;

        // When the terrain has the WATER flag, the unit stops instead of walking.
        if (terrain.HasFlags(MapData.Flag.WATER))
        {
            stop();
            return;
        }

        if (Math.Abs(dir.x) < 0.01f && Math.Abs(dir.y) < 0.01f)
        {
            return;
        }

        if (!Scene_Game.Get().room.troom.enableItemTile)
        {
            go(dir);
            return;
        }

        // Looks one tile ahead, at 32 pixels per grid cell, for a movable item tile in the input
        // direction.
        ItemTile itemTile = Scene_Game.Get().terrain.GetItemTile(gamePosition + dir * 32f);
        if (itemTile != null && itemTile.renderer != null && itemTile.data.isMovableTile)
        {
            // 가고자 하는 방향에 ItemTile이 있고, 그것이 이동가능할 경우
            if (itemTile.renderer.IsPushable(dir) && !_inSlipingArea && go(dir))
            {
                itemTile.MakePush(this, itemTile.renderer.gamePosition, dir, unitInfo.moveSpeed - itemTile.data.moveMinusSpeed);
                PushItemTileRequest(itemTile.renderer, dir);
            }
        }
        else
        {
            go(dir);
        }
    }

    private void CheckSliping()
    {
        /** slipping check*/
        if (Scene_Game.Get().room.modeManager is Mode39Manager_SINGLE_STORY && (Scene_Game.Get().room.modeManager as Mode39Manager_SINGLE_STORY).isExistCrow)
        {
            return;
        }

        // On a slipping area, input is cut off as soon as the unit moves or is pushed. After that
        // the unit keeps sliding in its current direction until something stops it.
        if (_inSlipingArea)
        {
            // _inSlipingArea is not working whith terrain.IsCollideWith(this, gameDirection)
            if (isMoving || isPushing)
            {
                if (Scene_Game.Get().enableController)
                {
                    Scene_Game.Get().SetController(false);
                    return;
                }
            }
            if (!isPushing && !Scene_Game.Get().enableController)
            {
                Vector2 gameDir = gameDirection;

                // 이전 방향으로 움직이길 원하는게 아니라, 아이템타일을 Push 하려고 하는 것인지 체크
                ItemTile itemTile = Scene_Game.Get().terrain.GetItemTile(gamePosition + gameDir * 32f);
                // A movable item tile ahead ends the slide and gives control back. This way the
                // player can push that tile next.
                if (itemTile != null && itemTile.renderer != null && itemTile.data.isMovableTile)
                {
                    Scene_Game.Get().SetController(true);
                    stop();
                }
                else if (Scene_Game.Get().terrain.IsMovable(this, gameDir) && !isPushing)
                {
                    // The slide only continues, one tile at 1.5 times move speed, when the map
                    // object at the current position is named SLIPINGAREA. A blocked direction
                    // gives control back.
                    MapData.MapObject checkMapObject = Scene_Game.Get().terrain.mapData.GetObjectByPosition(gamePosition);
                    if (checkMapObject != null && checkMapObject.name.Equals("SLIPINGAREA"))
                    {
                        Push(gameDir, unitInfo.moveSpeed * 1.5f, 1, false);
                    }
                }
                else
                {
                    Scene_Game.Get().SetController(true);
                }
            }
        }
    }

    public Vector2 GetControlDir()
    {
        // Input is only accepted when it exactly matches one of the scene's available moves. Any
        // other input, or an active closet effect, counts as no input.
        Vector2 dir = GameManager.Get().controller.GetDirection();

        Vector2[] availableMove = Scene_Game.Get().GetAvailableMove();
        bool isAvailableMove = false;
        for (int i = 0; i < availableMove.Length; i++)
        {
            if (availableMove[i] == dir)
            {
                isAvailableMove = true;
                break;
            }
        }

        if (!isAvailableMove || (closetEffect != null && Utility.IsActive(closetEffect)))
        {
            dir = Vector2.zero;
        }

        if (dir != Vector2.zero && !isMoving)
        {
            // Notifies the mode manager when a new movement starts. This happens before any buff
            // changes the direction.
            Scene_Game.Get().room.modeManager.HandleClickUI(0);
        }

        //피로감 구현
        if (HasBuff((int)BuffDataID.REVERSE_CONTROL))
        {
            return -dir;
        }
        
        //아이스버프 예외적용
        if (HasBuff((int)BuffDataID.AUTO_MOVE))
        {
            // With AUTO_MOVE, the buff's direction is returned for no input, for the same or the
            // opposite direction, or when the terrain blocks the input. Only a free sideways input
            // is kept.
            var auto = GetBuff((int)BuffDataID.AUTO_MOVE) as Buff22_AutoMove;
            if(dir == auto.direction)
            {
                return auto.direction;
            } 
            else if (dir == Vector2.zero || dir == -auto.direction)
            {
                return auto.direction;
            }
            
            if (Scene_Game.Get().terrain.IsMovable(this, dir) == false)
            {
                return auto.direction;
            }
        }
        else if (HasBuff((int)BuffDataID.CONFUSION)) //혼돈 뷰프 예외적용
        {
            // With CONFUSION, no input or reversing keeps the current facing. A blocked input
            // stops the unit, but that input is still returned.
            if (dir == Vector2.zero || dir == -gameDirection)
            {
                return gameDirection;
            }
            
            if (Scene_Game.Get().terrain.IsMovable(this, dir) == false)
            {
                stop();
            }
        }
        
        return dir;
    }

    private bool IsValidPosition()
    {
        // Checks collision at the unit's current grid cell.
        return (Scene_Game.Get().terrain.IsCollideWith(this, (int)gridPos.x, (int)gridPos.y) == false);
    }

    private void AdjustPosition()
    {
        if (Scene_Game.Get().isDuringEffect || Scene_Game.Get().ObserverMode) // 포탭, 수영 등에 적용
        {
            return;
        }

        // Converts the stored pixel position to a grid cell by dividing by 32. If that cell now
        // collides as well, the unit is left where it is and no move is sent.
        if (_lastValidPosition != new Vector2(-1, -1))
        {
            if (Scene_Game.Get().terrain.IsCollideWith(this, (int)_lastValidPosition.x / 32, (int)_lastValidPosition.y / 32))
            {
                return;
            }

            gamePosition = _lastValidPosition;
        }
        else
        {
            // With no fallback recorded, for example after ClearValidPosition, the unit goes to
            // the map's start position if there is one.
            MapData.MapObject startPosObj = Scene_Game.Get().terrain.mapData.GetStartPosition();
            if (startPosObj != null)
            {
                gamePosition = new Vector2(startPosObj.x, startPosObj.y);
            }
        }

        // The corrected position is reported unless another unit is moving this one.
        if (_isMovingByOther == false)
        {
            SendMove();
        }
    }

    private void CheckStateHack()
    {
        if (Constants.Mode.IsOfflineMode(Scene_Game.Get().room.mode))
        {
            return;
        }

        // A stored zero means the field was never set. Storing the encoded zero makes the first
        // decode give 0.
        if (_lastState == 0)
        {
            lastState = 0;
        }

        if (_stateHackChecked)
        {
            return;
        }

        // Decodes the last reported state and XORs it with the current one, so changedState has a
        // 1 in every bit that differs. Only a fixed set of bits triggers the one-time custom event
        // 83 carrying that mask.
        int previousState = MakeXor(_lastState);
        if (state != previousState)
        {
            int changedState = state ^ previousState;
            if ((changedState & 1024) != 0
                || (changedState & 64) != 0
                || (changedState & 128) != 0
                || (changedState & 512) != 0
                || (changedState & 16) != 0
                || (changedState & 1048576) != 0
                || (changedState & 131072) != 0
                || (changedState & 2) != 0
                || (changedState & 4194304) != 0)
            {
                _stateHackChecked = true;

                Packet packet = new Packet();
                packet.type = Packet.Type.FIRE_CUSTOM_EVENT;

                FireCustomEvent customEvent = new FireCustomEvent();
                customEvent.type = 83;
                customEvent.@params.Add(changedState);

                Utility.AppendValue(packet, customEvent);
                ClientManager.SendPacket(packet, true);
            }

            // The new state is stored again, encoded, after any change, whether or not a report
            // went out.
            lastState = state;
        }
    }

    public override void handleEvent(GameEvent e)
    {
        base.handleEvent(e);

        if (e.type == GameEventType.FIELD_JOINED)
        {
            // Joining a new field drops the colliders left from the old one and stops the unit.
            _colliders.Clear();
            stop();
        }
        else if (e.type == GameEventType.STURN_ENDED)
        {
            SendMove();
        }
        else if (e.type == GameEventType.SOCKET_GOT_PACKET)
        {
            sylefen.Packet packet = e.args[0] as sylefen.Packet;
            if (packet == null)
            {
                return;
            }

            switch (packet.type)
            {
                case Packet.Type.MOVE:
                    // move by other
                    GameManager.Get().dispatchEvent(new GameEvent(GameEventType.MY_PLAYER_UNIT_UPDATED, null, null));
                    break;
                
                case Packet.Type.FIRE_CUSTOM_EVENT:
                    var customEvent = Utility.GetExtensible<sylefen.FireCustomEvent>(packet);
                    // Custom event 5 replaces the arrow skin with its first parameter, and custom
                    // event 18 shows its first parameter as floating text.
                    switch(customEvent.type)
                    {
                        case 5:
                            // OC:: 내 화살 스킨 바꿀 때 
                            HandleArrowSkin(customEvent.@params[0]);
                            break;
                        case 18:
                            ShowTextUnit(customEvent.@params[0]);
                            break;
                    }
                    break;
            }
        }
    }

    public override bool go(Vector2 dir)
    {
        if (GameManager.Get().isLocked)
        {
            return false;
        }
        
        var room = GameManager.Get().room;
        // Each mode has its own states that block walking: BOX, ICE, STUN or BIND,
        // STUN/DEAD/SHADOW, or, in SINGLE_STORY, HIDE unless the controller points up. These
        // checks run before base.go, so a blocked unit does not move.
        if (Constants.Mode.IsBoxSkillMode(room.mode))
        {
            if (Contains(UnitState.BOX))
            {
                return false;
            }
        }
        else if (room.mode == Room.Mode.MIDDLE_WINTER_WONDERLAND)
        {
            if (Contains(UnitState.ICE))
            {
                return false;
            }
        }
        else if (room.mode == Room.Mode.SVSV || room.mode == Room.Mode.SURVIVORS || room.mode == Room.Mode.SKYWAR2 || room.mode == Room.Mode.ALONE)
        {
            if (Contains(UnitState.STUN) || Contains(UnitState.BIND))
            {
                return false;
            }
        }
        else if (room.mode == Room.Mode.BATTLEROYAL_OUTBREAK)
        {
            if (Contains(UnitState.STUN) || Contains(UnitState.DEAD) || Contains(UnitState.SHADOW))
            {
                return false;
            }
        }
        else if (room.mode == Room.Mode.SINGLE_STORY)
        { 
            if (Contains(UnitState.HIDE) && GameManager.Get().controller.GetDirection() != Vector2.up)
            {
                return false;
            }
        }
        
        if (!base.go(dir))
        {
            return false;
        }

        // Walking out of the BOX state turns the unit back into its normal sprite and shows the
        // name label again.
        if (Contains(UnitState.BOX))
        {
            AudioController.Play("SE_CHANGE_HUMAN");

            Remove(UnitState.BOX);

            _sprite.resourceSprite = _resourceUnit.sprite;
            // CODE::2019.09.19:: 캐릭터 변경시 업데이트 안댐 [현재는 박스->현대인만 있어서 괜찮]
            updateLayout(forceUpdate:false, updateLabels:false);

            if (_transparentSprite != null)
            {
                _transparentSprite.resourceSprite = _resourceUnit.sprite;
            }

            Utility.SetActive(_nameLabel, true);
        }

        // A successful move is reported to the server unless another unit is driving this one.
        if (_isMovingByOther == false)
        {
            SendMove();
        }

        return true;
    }

    public override void stop()
    {
        // While the unit is still moving, stop() does nothing, not even the stop packet.
        if (isMoving)
        {
            return;
        }

        // if previous was not a move action, display idle image
        if (!Contains(UnitState.MOVING))
        {
            string name = _sprite.actionName;
            // Action names ending in IDLE_ACTION_NAME, or sprites that have ACTION_DOWN_IDLE,
            // replay the current action. Other sprites are frozen, unless a special action other
            // than ACTION_DOWN is running.
            if (name.Length >= 4 && name.Substring(name.Length - 4, 4).Equals(IDLE_ACTION_NAME))
            {
                if (_sprite != null)
                {
                    _sprite.Play(-1);
                }

                if (_transparentSprite != null)
                {
                    _transparentSprite.Play(-1);
                }
            }
            else if (unitAnimator != null)
            {
            }
            else if (_sprite.resourceSprite != null && _sprite.resourceSprite.HasAction(ACTION_DOWN_IDLE))
            {
                if (_sprite != null)
                {
                    _sprite.Play(-1);
                }

                if (_transparentSprite != null)
                {
                    _transparentSprite.Play(-1);
                }
            }
            else
            {
                if (_sprite != null && !isDashing)
                {
                    //터닝 모션이 있는 유닛만 Stop하게 한다.
                    if (!duringSpecialAction || _specialActionName == ACTION_DOWN)
                    {
                        _sprite.Stop();
                        if (_transparentSprite != null)
                        {
                            _transparentSprite.Stop();
                        }
                    }
                }
            }

            return;
        }

        // Only when the last action was a move does the base stop run and the server get the stop
        // position.
        base.stop();
        SendMove();
    }

    public override void Push(Vector2 dir, float pushSpeed, int pushLength, bool setDirection = true)
    {
        // A new push is ignored while a push or dash is already running.
        if (isPushing || isDashing)
        {
            return;
        }

        base.Push(dir, pushSpeed, pushLength, setDirection);
        // Calls the local stop after starting the push.
        stop();
    }

    public bool ShootSkill(int skillId, long targetPlayerId, Vector2 position = default(Vector2), Vector2 direction = default(Vector2))
    {
        if (GameManager.Get().isLocked)
        {
            return false;
        }
        
        // Shadowed, stunned or retired units cannot shoot.
        if (Contains(UnitState.SHADOW) || Contains(UnitState.STUN) || Contains(UnitState.RETIRED))
        {
            return false;
        }

        ResourceSkill resourceSkill = ResourceManager.Get().getSkillByID(skillId);
        // Some skills turn the player to a set direction before firing.
        if (resourceSkill != null && resourceSkill.setPlayerDirection != Vector2.zero)
        {
            go(resourceSkill.setPlayerDirection);
        }

        /** position, direction 파라미터가 없다면, 의도할 때 방향으로 스킬을 사용하도록*/
        Vector2 pos = (position == default(Vector2)) ? gamePosition.GetDecrypted() : position;
        // Moves the shot origin 16 pixels lower on the y axis. When no position or direction is
        // given, the unit's own position and facing are used.
        pos.y -= 16f;
        Vector2 dir = (direction == default(Vector2)) ? gameDirection : direction;

        // Random.Range with integer bounds returns 0–5, so a skin with a special action fires a
        // special shot one time in six.
        bool shootSpecial = _specialArrowSkin && UnityEngine.Random.Range(0, 6) == 3;
        if (!base.ShootSkill(skillId, new Vector3(pos.x, pos.y, 0), new Vector3(dir.x, dir.y, 0), _arrowSkinId, shootSpecial))
        {
            return false;
        }

        // An INTERACTION skill only counts when a map object or an item tile in front of the unit
        // can take the interaction. Otherwise the method returns false, even though the base shot
        // has already run.
        if (resourceSkill != null && resourceSkill.effectType == ResourceSkill.EffectType.INTERACTION)
        {
            //해당 위치에 MapObject가 있는지 체크하여 있을 경우에만 스킬을 사용하도록
            if (!CheckInteractableObject(resourceSkill) && !CheckInteractableItemTile(resourceSkill))
            {
                return false;
            }
        }

        // Skill 500 places the selected item tile where the unit stands, if the mode allows it. It
        // then returns before the shot is sent or any follow-up runs.
        if (skillId == 500)
        {
            if (Scene_Game.Get().room.modeManager.ItemtilePutable())
            {
                Scene_Game.Get().PutItemTile(gamePosition, Scene_Game.Get().createItemTileID);
                return true;
            }
        }
        else if (skillId == 501 || skillId == 502)
        {
            // The block select panel is made once and reused. Picking a block stores its ID as the
            // tile to place and refreshes the skill buttons.
            if (Scene_Game.Get().selectBlockPanel == null)
            {
                Scene_Game.Get().selectBlockPanel = GameManager.Get().showCustomAlert("Panel_SelectBlock_Alert", null, delegate (Panel_Alert parent, int result) {
                    Scene_Game.Get().createItemTileID = result;
                    Scene_Game.Get().RefreshSkillButtons();
                }) as Panel_SelectBlock_Alert;
            }

            Scene_Game.Get().selectBlockPanel.select(Scene_Game.Get().createItemTileID);

            return true;
        }
        else if (skillId == 201 || skillId == 202)
        {
            AudioController.Play("SE_CHANGE_BARREL");
        }

        if (resourceSkill.selfStunTime > 0)
        {
            SelfStun(resourceSkill.selfStunTime);
        }

        // The mode manager may cancel the shot packet, but influence and chain skills below still
        // run.
        SendShotSkill(skillId, targetPlayerId, pos, dir, shootSpecial);

        if (resourceSkill.influenceSkill > 0)
        {
            // Fires the skill's animator trigger on every active skill effect whose ID matches.
            for (int i = 0; i < _skillEffects.Count; i++)
            {
                SkillEffect skillEffect = _skillEffects[i];
                if (skillEffect.id == resourceSkill.influenceSkill)
                {
                    skillEffect.SetAnimatorTrigger(resourceSkill.influenceTrigger);
                }
            }
        }

        if (resourceSkill.chainSkills != null)
        {
            for (int i = 0; i < resourceSkill.chainSkills.Count; i++)
            {
                ResourceSkill.ChainSkill chainSkill = resourceSkill.chainSkills[i];
                // Each chain skill gets its own negative timer ID, so several can wait at once.
                // When its delay ends, it is shot at the first shot's position and direction, or
                // from the current position.
                _timer.Regist(GetNotDuplicateID(), false, chainSkill.delay, () =>
                    {
                        if (chainSkill.atUsingPos)
                        {
                            ShootSkill(chainSkill.id, unitInfo.playerID, pos, dir);
                        }
                        else
                        {
                            ShootSkill(chainSkill.id, unitInfo.playerID);
                        }
                    }
                );
            }
        }

        return true;
    }

    public void SelfStun(float stunTime, bool sendToServer = false)
    {
        // The stun is added at once, and the timer removes it stunTime seconds later.
        Add(UnitState.STUN, sendToServer);

        _timer.Regist(JobID.SELF_STUN, false, stunTime, () => {
            Remove(UnitState.STUN);
        });
    }

    private bool CheckInteractableObject(ResourceSkill skill)
    {
        // A skill with an interactable-tile list never targets map objects; only the item-tile
        // check applies.
        if (skill.interactableTile != null && skill.interactableTile.Count > 0)
        {
            return false;
        }

        MapData mapData = Scene_Game.Get().terrain.mapData;
        MapData.MapObject targetObject = null;

        if (mapData == null)
        {
            return false;
        }

        int nCheckSize = skill.checkSize;
        // Standing still, one cell less is checked. Example: checkSize 3 checks offsets 0 and 1
        // when standing and 0, 1 and 2 when moving; sizes below 2 are used as they are.
        nCheckSize = nCheckSize < 2 || isMoving == true ? nCheckSize : nCheckSize - 1;

        for(int i = 0; i < nCheckSize; ++i)
        {
            if (targetObject != null)
            {
                break;
            }

            // Walks from the unit's position along its facing in 32-pixel steps. Objects named
            // ITEMTILE_ are skipped, and only the four name prefixes below are kept.
            targetObject = mapData.GetObjectByPosition(gamePosition + (gameDirection * 32f * i));
            if (targetObject != null && targetObject.name.StartsWith("ITEMTILE_"))
            {
                targetObject = null;
            }

            if (targetObject == null ||
                (!targetObject.name.StartsWith("TREASUREBOX") &&
                 !targetObject.name.StartsWith("DIALOG") &&
                 !targetObject.name.StartsWith("MIS_OBJ_") &&
                 !targetObject.name.StartsWith("FOOD_")))
            {
                targetObject = null;
            }

            // A colliding cell ends the scan, after its own object has already been checked.
            // Objects behind a wall are never reached.
            var checkPos = gridPos + (gameDirection * i);
            if (Scene_Game.Get().terrain.IsCollideWith(this, (int)checkPos.x, (int)checkPos.y))
            {
                break;
            }
        }
        
        bool ret = targetObject != null ? true : false;
        if (ret == true)
        {
            Scene_Game.Get().room.modeManager.HandleMapObjectTouched(targetObject, skill);        
        }

        return ret;
    }

    private bool CheckInteractableItemTile(ResourceSkill skill)
    {
        Terrain2D terrain = Scene_Game.Get().terrain;
        ItemTile targetItemTile = null;

        if (terrain == null)
        {
            return false;
        }

        int nChekSize = skill.checkSize;
        nChekSize = nChekSize < 2 || isMoving == true ? nChekSize : nChekSize - 1;

        for (int i = 0; i < nChekSize; ++i)
        {
            if (targetItemTile != null)
            {
                break;
            }
            targetItemTile = terrain.GetItemTile(gamePosition + (gameDirection * 32f * i));

            var checkMapObject = terrain.mapData.GetObjectByPosition(gamePosition + (gameDirection * 32f * i));
            // An item tile that shares its position with a map object of type SPRITE is ignored.
            if (targetItemTile != null && checkMapObject != null
                                       && checkMapObject.sourceType == MapData.ObjectType.SPRITE)
            {
                targetItemTile = null;
            }

            if (targetItemTile != null && skill.interactableTile != null && skill.interactableTile.Count > 0 && !skill.interactableTile.Contains(targetItemTile.data.id))
            {
                targetItemTile = null;
            }

            // When a tile lists allowed directions, the unit's facing must match one of them
            // exactly.
            if (targetItemTile != null && targetItemTile.data.interactableDirection != null && targetItemTile.data.interactableDirection.Count > 0)
            {
                bool isInteractable = false;
                for (int j = 0; j < targetItemTile.data.interactableDirection.Count; j++)
                {
                    Vector2 direction = targetItemTile.data.interactableDirection[j];
                    if ((direction - gameDirection).Equals(Vector2.zero))
                    {
                        isInteractable = true; 
                        break;
                    }
                }

                if (!isInteractable)
                {
                    targetItemTile = null;
                }
            }

            var checkPos = gridPos + (gameDirection * i);
            if (Scene_Game.Get().terrain.IsCollideWith(this, (int)checkPos.x, (int)checkPos.y))
            {
                break;
            }
        }

        bool ret = targetItemTile != null ? true : false;
        if (ret == true)
        {
            Scene_Game.Get().room.modeManager.HandleItemTileTouched(targetItemTile);
        }

        return ret;
    }

    public void OnExitCameraArea()
    {
        inCameraArea = false;

        // Leaving the camera area resets the follow camera's pivot to zero.
        Scene_Game.Get().followCamera.SetPivot(0, 0, true);
    }

    public override void SetTransparent(bool set, bool setLabels = false)
    {
        base.SetTransparent(set, setLabels);

        if (_transparentSprite != null)
        {
            string previousName = _transparentSprite.actionName;
            // Setting the action name to empty and then back to the old name means the setter sees
            // a changed value. This happens even though the name ends up the same.
            _transparentSprite.actionName = _sprite.actionName = String.Empty;
            _transparentSprite.actionName = _sprite.actionName = previousName;
        }
        if (_wing != null && _transparentWing != null)
        {
            string previousName = _transparentWing.actionName;
            _wing.actionName = _transparentWing.actionName = String.Empty;
            _wing.actionName = _transparentWing.actionName = previousName;
        }
    }

    private void ShowTextUnit(int value)
    {
        // Places the text 14 pixels above half the unit's height before starting it with the
        // value.
        _bonusMineral.transform.localPosition = new Vector3(0, height / 2 + 14); // CODE::2019.07.10:: 약간의 보정값
        _bonusMineral.Init(value);
    }

    public void ClearValidPosition()
    {
        // Puts back the "no fallback" marker, so the next invalid position goes to the start
        // position.
        _lastValidPosition = new Vector2(-1, -1);
    }

    public override void OnRide(int vehicleId, long masterID = -1)
    {
        base.OnRide(vehicleId, masterID);

        // Makes a see-through copy of the vehicle. It is shown only while the unit itself is
        // transparent.
        MakeRidePrefab(ref transparentVehicle, vehicleId, masterID, true);
        Utility.SetActive(transparentVehicle, isTransparent);

        updateLayout(false, false);
    }

    public override void OffRide()
    {
        base.OffRide();

        // Getting off a vehicle always gives movement control back to this unit.
        _isMovingByOther = false;

        DestroyRidePrefab(ref transparentVehicle);
    }

    private void PushItemTileRequest(ItemTileUnit tile, Vector2 dir)
    {
        Packet packet = new Packet();
        packet.type = Packet.Type.MOVE_ITEMTILE_REQUEST;

        MoveItemtileRequest req = new MoveItemtileRequest();
        // Sends the tile's pixel position and the push direction, each as an x and y pair.
        req.position.Add(tile.gamePosition.x);
        req.position.Add(tile.gamePosition.y);
        req.direction.Add(dir.x);
        req.direction.Add(dir.y);

        Utility.AppendValue(packet, req);

        ClientManager.SendPacket(packet, true);
    }

    public void SendMove()
    {
        // Offline modes never send moves.
        if (Constants.Mode.IsOfflineMode(Scene_Game.Get().room.mode))
        {
            return;
        }

        Packet packet = new Packet()
        {
            type = Packet.Type.MOVE,
            move = Utility.MakeMovePacket(Scene_Game.Get().terrain.mapData.isSmallMap, id, gamePosition.x, gamePosition.y, originDirection.x, originDirection.y, Scene_Game.Get().terrain.fieldID, state, unitInfo.moveSpeed)
        };
        // The only send in this class that passes false as the second argument.
        ClientManager.SendPacket(packet, false);
    }

    public void SendAttack(MovableUnit attacked)
    {
        // Handled locally first, then sent as skill 200 hitting the one attacked unit.
        Scene_Game.Get().room.modeManager.HandleUnitAttacked(this, attacked, 200);

        Packet packet = new Packet();
        packet.type = Packet.Type.SKILL_ATTACKED;

        SkillAttacked skillAttacked = new SkillAttacked();
        skillAttacked.skillID = 200;
        skillAttacked.unitIDs.Add(attacked.id);

        Utility.AppendValue(packet, skillAttacked);
        ClientManager.SendPacket(packet, true);
    }

    public void SendSelfAttacked(MovableUnit attacker = null, int skillID = 200)
    {
        // With no attacker given, the unit counts as attacking itself.
        if (attacker == null)
        {
            attacker = this;
        }
        Scene_Game.Get().room.modeManager.HandleUnitAttacked(attacker, this, skillID);

        var tmpPacket = new Packet();
        {
            tmpPacket.type = Packet.Type.ON_SELF_ATTACKED;

            var customEvent = new SelfAttacked();
            customEvent.skillID = skillID;
            customEvent.AttackedID = this.id;
            customEvent.AttackerID = attacker.id;

            Utility.AppendValue(tmpPacket, customEvent);
        }
        
        ClientManager.SendPacket(tmpPacket, true);
    }

    public void SendUnitAttacked(int skillId, bool knockback)
    {
        Scene_Game.Get().room.modeManager.HandleUnitAttacked(null, this, skillId);

        Packet packet = new Packet();
        packet.type = Packet.Type.UNIT_ATTACKED;

        UnitAttacked unitAttacked = new UnitAttacked();
        // An attacker ID of -1 means no attacking unit; the mode manager also gets null as the
        // attacker.
        unitAttacked.attackerID = -1;
        unitAttacked.skillID = skillId;
        unitAttacked.knockback = knockback;
        unitAttacked.position.Add(gamePosition.x);
        unitAttacked.position.Add(gamePosition.y);

        Utility.AppendValue(packet, unitAttacked);
        ClientManager.SendPacket(packet, true);
    }

    private void SendTouchItemTile(ItemTile itemTile)
    {
        Scene_Game.Get().room.modeManager.HandleItemTileTouched(itemTile);

        Packet packet = new Packet();
        packet.type = Packet.Type.EVENT_TOUCHED;

        EventTouched eventTouched = new EventTouched();
        // The event name is "ITEMTILE_" followed by the tile's data ID. The same prefix marks
        // item-tile objects that CheckInteractableObject skips.
        eventTouched.name = string.Format("ITEMTILE_{0}", itemTile.data.id);
        eventTouched.position.Add(gamePosition.x);
        eventTouched.position.Add(gamePosition.y);
        eventTouched.fieldID = Scene_Game.Get().terrain.fieldID;

        Utility.AppendValue(packet, eventTouched);
        ClientManager.SendPacket(packet, true);
    }

    public void SendTouchMapObject(Vector3 pos, MapData.MapObject mapObject)
    {
        Scene_Game.Get().room.modeManager.HandleMapObjectTouched(mapObject, null);

        Packet packet = new Packet();
        packet.type = Packet.Type.EVENT_TOUCHED;

        EventTouched eventTouched = new EventTouched();
        eventTouched.name = mapObject.name;
        eventTouched.position.Add(mapObject.x);
        eventTouched.position.Add(mapObject.y);
        eventTouched.fieldID = Scene_Game.Get().terrain.fieldID;

        Utility.AppendValue(packet, eventTouched);
        ClientManager.SendPacket(packet, true);
    }

    private void SendShotSkill(int skillId, long targetPlayerId, Vector3 pos, Vector3 dir, bool shootSpecial)
    {
        // The mode manager can take over the shot and stop the packet.
        if (!Scene_Game.Get().room.modeManager.HandleShootSkill(skillId, targetPlayerId, pos, dir, shootSpecial))
        {
            return;
        }

        Packet packet = new Packet();
        packet.type = Packet.Type.SHOT_SKILL;

        ShotSkill shotSkill = new ShotSkill();
        shotSkill.unitID = targetPlayerId;
        shotSkill.skillID = skillId;
        shotSkill.direction.Add(dir.x);
        shotSkill.direction.Add(dir.y);

        shotSkill.position.Add(pos.x);
        shotSkill.position.Add(pos.y);

        shotSkill.arrowSkinID = _arrowSkinId;
        if (shootSpecial)
        {
            shotSkill.special = true;
        }

        Utility.AppendValue(packet, shotSkill);
        ClientManager.SendPacket(packet, true);
    }

    public void SendRequestItemTileAction(ItemTile itemTile)
    {
        if (!Scene_Game.Get().room.modeManager.HandleRequestItemTileAction(itemTile))
        {
            return;
        }

        Packet packet = new Packet();
        packet.type = Packet.Type.REQUEST_ITEMTILE_ACTION;

        RequestItemTileAction action = new RequestItemTileAction();

        action.name = string.Format("ITEMTILE_{0}", itemTile.data.id);
        // Converts the tile's grid coordinates to pixels with 32 per cell, and also sends the
        // player's own pixel position.
        action.position.Add(itemTile.posX * 32);
        action.position.Add(itemTile.posY * 32);
        action.playerPosition.Add(gamePosition.x);
        action.playerPosition.Add(gamePosition.y);


        Utility.AppendValue(packet, action);
        ClientManager.SendPacket(packet, true);
    }

    public void SetMinusSpeed(int value, float time)
    {
        _minusSpeed = value;

        // Only the newest timer is kept. Example: SetMinusSpeed(5, 3) and then SetMinusSpeed(2, 3)
        // one second later keeps 2 until four seconds after the first call.
        if (_minusSpeedCoroutine != null)
        {
            StopCoroutine(_minusSpeedCoroutine);
        }

        _minusSpeedCoroutine = StartCoroutine(RevertMinusSpeedDelay(time));
    }

    private IEnumerator RevertMinusSpeedDelay(float time)
    {
        yield return new WaitForSeconds(time);

        _minusSpeed = 0;
    }
}
