/*
 * Holds a unit's state bitmask, game position and facing direction, and turns the position into
 * the Unity transform's position. The state is kept in an ObscuredInt when isMe is true and in a
 * plain int otherwise. Each write through the state setter refreshes one cached boolean per
 * UnitState flag, and CachedContains reads only those booleans. Setting gamePosition snaps to a
 * 32-unit grid unless isFreeMove is set. When the scene has a terrain, it then places the
 * transform using map height, moveRatio, direction and the offsets.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UnitBase : MonoBehaviour
{
    /// <summary>
    /// Action names; GetIdleAction maps each move or idle name to its idle name and returns null
    /// for the slide names.
    /// </summary>
    public const string ACTION_UP = "up";
    public const string ACTION_DOWN = "down";
    public const string ACTION_LEFT = "left";
    public const string ACTION_RIGHT = "right";
    public const string ACTION_UP_IDLE = "up_idle";
    public const string ACTION_DOWN_IDLE = "down_idle";
    public const string ACTION_LEFT_IDLE = "left_idle";
    public const string ACTION_RIGHT_IDLE = "right_idle";
    public const string ACTION_UP_SLIDE = "up_slide";
    public const string ACTION_DOWN_SLIDE = "down_slide";
    public const string ACTION_LEFT_SLIDE = "left_slide";
    public const string ACTION_RIGHT_SLIDE = "right_slide";

    protected Transform _transform;
    /// <summary>
    /// Only the state property should touch _mpuState and _state, since it picks between them by
    /// isMe and keeps the cached flags in step.
    /// </summary>
    private ObscuredInt _mpuState;
    private int _state;
    private Vector2 _direction = Vector2.zero;
    /// <summary>
    /// Kept on multiples of 32 unless isFreeMove is set; only the gamePosition setter writes it.
    /// </summary>
    private ObscuredVector2 _position;

    protected float xOffset;
    protected float yOffset;
    protected float zOffset;
    protected bool _isMe;
    /// <summary>
    /// Fraction of a 32-unit step added along the direction when placing the transform, e.g. 0.5
    /// with direction (1,0) adds 16 to x.
    /// </summary>
    protected float moveRatio;
    [HideInInspector]
    public bool isMoving;
    [HideInInspector]
    public bool isMovingDelay;
    protected bool isFreeMove;
    protected bool isPushing;
    protected Vector2 pushingDirection;
    protected float pushSpeed;
    protected int pushRemain;
    /// <summary>
    /// Returned by gameDirection only while _useFixedDirection is set and this is non-zero.
    /// </summary>
    protected Vector2 _fixedDirection = Vector2.zero;
    protected bool _useFixedDirection;
    protected bool _destroyed;

    protected bool _useMasterState;

    /// <summary>
    /// One cached flag per UnitState bit, filled by CacheUnitState from state.
    /// </summary>
    protected bool _isInMoving;
    protected bool _isInDisabled;
    protected bool _isInDead;
    protected bool _isInShadow;
    protected bool _isInBox;
    protected bool _isInSlow;
    protected bool _isInCloaking;
    protected bool _isInIce;
    protected bool _isInReset;
    protected bool _isInHide;
    protected bool _isInInvincible;
    protected bool _isInStun;
    protected bool _isInSnowman;
    protected bool _isInSnowSlow;
    protected bool _isInCaStun;
    protected bool _isInSkillSealed;
    protected bool _isInAISlow;
    protected bool _isInCleared;
    protected bool _isInSpeedUp;
    protected bool _isInBind;
    protected bool _isInRetired;
    protected bool _isInMovableAtDead;
    protected bool _isInUnTouchable;
    protected bool _isInNoDamage;
    protected bool _isInCharm;

    /// <summary>
    /// Anything not listed, including the slide names and null, falls through to null.
    /// </summary>
    protected static string GetIdleAction(string action)
    {
        switch (action)
        {
            case ACTION_UP:
            case ACTION_UP_IDLE:
                return ACTION_UP_IDLE;
            case ACTION_DOWN:
            case ACTION_DOWN_IDLE:
                return ACTION_DOWN_IDLE;
            case ACTION_LEFT:
            case ACTION_LEFT_IDLE:
                return ACTION_LEFT_IDLE;
            case ACTION_RIGHT:
            case ACTION_RIGHT_IDLE:
                return ACTION_RIGHT_IDLE;
        }
        return null;
    }

    /// <summary>
    /// If _isMe changes after a write, the getter reads the other backing field and no longer sees
    /// that value.
    /// </summary>
    protected int state
    {
        get
        {
            if (isMe)
                return _mpuState;
            return _state;
        }
        set
        {
            if (isMe)
                _mpuState = (ObscuredInt)value;
            else
                _state = value;

            // CacheUnitState reads state back through the getter, so the value must be stored
            // first.
            CacheUnitState();
        }
    }

    public bool isMe
    {
        get { return _isMe; }
    }

    public int GetState()
    {
        return state;
    }

    /// <summary>
    /// Caches the Transform on first use; after destroy, CacheTransform skips caching and this
    /// returns null.
    /// </summary>
    public Transform transform
    {
        get
        {
            if (_transform == null)
                CacheTransform();
            return _transform;
        }
    }

    public virtual ObscuredVector2 gamePosition
    {
        get { return _position; }
        set
        {
            // Scene_Game's terrain is read on every set; without one, only _position changes.
            Terrain2D t = Scene_Game.Get().terrain;
            Vector2 p = _position;
            // Truncation snaps toward zero, e.g. (70, 40) becomes (64, 32) and -10 becomes 0.
            if (p.x != value.x || p.y != value.y)
            {
                if (!isFreeMove)
                {
                    p.x = ((int)(value.x / 32f)) * 32;
                    p.y = ((int)(value.y / 32f)) * 32;
                }
                else
                {
                    p.x = value.x;
                    p.y = value.y;
                }
                _position = p;
            }

            // The transform is updated even when the position is unchanged, so reassigning the
            // same value applies new offsets or moveRatio.
            if (t != null)
            {
                float mapHeight = t.mapHeight;
                // A map height under 32 is replaced with float.MaxValue, which makes currentYPos,
                // and with it the depth term, nearly zero.
                if (mapHeight < 32f)
                    mapHeight = float.MaxValue;
                // Uses the raw direction, not gameDirection, so _fixedDirection never moves the
                // drawn unit.
                Vector2 direction = isPushing ? pushingDirection : originDirection;
                double currentYPos = (double)p.y / mapHeight;
                // The condition reduces to direction.y == 1, adding the partial step so depth
                // follows the row being entered. E.g. mapHeight 640, p.y 320, moveRatio 0.5 gives
                // 0.5 + 16/640 = 0.525.
                if (isMoving && (int)direction.y != -1 && (int)direction.y == 1)
                {
                    currentYPos += (double)(32f * moveRatio) / mapHeight;
                }
                // x is offset by half a cell, y is flipped against mapHeight, and z runs from -200
                // toward -300 as p.y grows. isMe shifts z by 0.01 so this unit never ties in depth
                // with others on its row.
                transform.position = new Vector3(p.x + 16f + moveRatio * direction.x * 32f + xOffset,
                    mapHeight - p.y + height / 2 - 32f - moveRatio * direction.y * 32f + yOffset,
                    -200f - (float)(100d * currentYPos) + zOffset - (isMe ? 0.01f : 0f));
            }
        }
    }

    /// <summary>
    /// Cell indices, e.g. gamePosition (64, 32) gives (2, 1).
    /// </summary>
    public Vector2 gridPos
    {
        get
        {
            Vector2 gp = gamePosition;
            return new Vector2((int)(gp.x / 32f), (int)(gp.y / 32f));
        }
    }

    public Vector2 gameDirection
    {
        get
        {
            if (_useFixedDirection && _fixedDirection != Vector2.zero)
                return _fixedDirection;

            return _direction;
        }
        set
        {
            // A new Vector2 is stored, and the fixed-direction override is left as it is.
            _direction = new Vector2(value.x, value.y);
        }
    }

    protected Vector2 originDirection 
    {
        get{ return _direction;}
    }

    /// <summary>
    /// Used by the gamePosition setter as a vertical offset of height / 2; 0 unless overridden.
    /// </summary>
    public virtual float height
    {
        get { return 0; }
    }

    public virtual void destroy()
    {
        // Set before Destroy so that CacheTransform stops fetching the Transform of the destroyed
        // object.
        _destroyed = true;
        Destroy(gameObject);
    }

    public void CacheTransform()
    {
        if (!_destroyed && gameObject != null)
            _transform = gameObject.GetComponent<Transform>();
    }

    /// <summary>
    /// Reads state once and tests each UnitState bit; overriders should keep these fields filled
    /// for CachedContains.
    /// </summary>
    protected virtual void CacheUnitState()
    {
        int s = state;
        _isInMoving = ((s & (int)UnitState.MOVING) != 0);
        _isInDisabled = ((s & (int)UnitState.DISABLED) != 0);
        _isInDead = ((s & (int)UnitState.DEAD) != 0);
        _isInShadow = ((s & (int)UnitState.SHADOW) != 0);
        _isInBox = ((s & (int)UnitState.BOX) != 0);
        _isInSlow = ((s & (int)UnitState.SLOW) != 0);
        _isInCloaking = ((s & (int)UnitState.CLOAKING) != 0);
        _isInIce = ((s & (int)UnitState.ICE) != 0);
        _isInReset = ((s & (int)UnitState.RESET) != 0);
        _isInHide = ((s & (int)UnitState.HIDE) != 0);
        _isInInvincible = ((s & (int)UnitState.INVINCIBLE) != 0);
        _isInStun = ((s & (int)UnitState.STUN) != 0);
        _isInSnowman = ((s & (int)UnitState.SNOWMAN) != 0);
        _isInSnowSlow = ((s & (int)UnitState.SNOW_SLOW) != 0);
        _isInCaStun = ((s & (int)UnitState.CA_STUN) != 0);
        _isInSkillSealed = ((s & (int)UnitState.SKILL_SEALED) != 0);
        _isInAISlow = ((s & (int)UnitState.AI_SLOW) != 0);
        _isInCleared = ((s & (int)UnitState.CLEARED) != 0);
        _isInSpeedUp = ((s & (int)UnitState.SPEED_UP) != 0);
        _isInBind = ((s & (int)UnitState.BIND) != 0);
        _isInRetired = ((s & (int)UnitState.RETIRED) != 0);
        _isInMovableAtDead = ((s & (int)UnitState.MOVABLE_AT_DEAD) != 0);
        _isInUnTouchable = ((s & (int)UnitState.UNTOUCHABLE) != 0);
        _isInNoDamage = ((s & (int)UnitState.NODAMAGE) != 0);
        _isInCharm = ((s & (int)UnitState.CHARM) != 0);
    }

    /// <summary>
    /// Matches with ==, so only a single-flag value is found; a combined mask returns false.
    /// </summary>
    protected bool CachedContains(UnitState stateToFind)
    {
        if (stateToFind == UnitState.MOVING) return _isInMoving;
        if (stateToFind == UnitState.DISABLED) return _isInDisabled;
        if (stateToFind == UnitState.DEAD) return _isInDead;
        if (stateToFind == UnitState.SHADOW) return _isInShadow;
        if (stateToFind == UnitState.BOX) return _isInBox;
        if (stateToFind == UnitState.SLOW) return _isInSlow;
        if (stateToFind == UnitState.CLOAKING) return _isInCloaking;
        if (stateToFind == UnitState.ICE) return _isInIce;
        if (stateToFind == UnitState.RESET) return _isInReset;
        if (stateToFind == UnitState.HIDE) return _isInHide;
        if (stateToFind == UnitState.INVINCIBLE) return _isInInvincible;
        if (stateToFind == UnitState.STUN) return _isInStun;
        if (stateToFind == UnitState.SNOWMAN) return _isInSnowman;
        if (stateToFind == UnitState.SNOW_SLOW) return _isInSnowSlow;
        if (stateToFind == UnitState.CA_STUN) return _isInCaStun;
        if (stateToFind == UnitState.SKILL_SEALED) return _isInSkillSealed;
        if (stateToFind == UnitState.AI_SLOW) return _isInAISlow;
        if (stateToFind == UnitState.CLEARED) return _isInCleared;
        if (stateToFind == UnitState.SPEED_UP) return _isInSpeedUp;
        if (stateToFind == UnitState.BIND) return _isInBind;
        if (stateToFind == UnitState.RETIRED) return _isInRetired;
        if (stateToFind == UnitState.MOVABLE_AT_DEAD) return _isInMovableAtDead;
        if (stateToFind == UnitState.UNTOUCHABLE) return _isInUnTouchable;
        if (stateToFind == UnitState.NODAMAGE) return _isInNoDamage;
        if (stateToFind == UnitState.CHARM) return _isInCharm;
        return false;
    }
}
