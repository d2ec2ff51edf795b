/*
 * Draws the rider's human sprites on a ride prefab and drives its Animator from the master
 * PlayerUnit's facing and movement. Init and InitInGame first Clear state, bind the master or unit
 * resource, choose the human sprites and cache the child SpriteRenderers; LateUpdate then sends
 * direction triggers only when the state changes. Dead, stopped and invincible flags pause
 * direction updates until Reset, MakeStop(false) or ReviveEnd. partners holds riders sharing the
 * ride, and a partner's own copy is left idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using sylefen;

public class RideUnit : MonoBehaviour
{
    protected const string DOWN_IDLE = "DOWN_IDLE";
    protected const string LEFT_IDLE = "LEFT_IDLE";
    protected const string RIGHT_IDLE = "RIGHT_IDLE";
    protected const string UP_IDLE = "UP_IDLE";
    protected const string DOWN = "DOWN";
    protected const string LEFT = "LEFT";
    protected const string RIGHT = "RIGHT";
    protected const string UP = "UP";
    protected const string DIE = "DIE";
    protected const string STOP = "STOP";
    protected const string REVIVE = "REVIVE";
    protected const string INVINCIBLE = "INVINCIBLE";
    
    /// <summary>
    /// Cache behind the transform property, filled on first access.
    /// </summary>
    private Transform _transform;

    protected PlayerUnit master;

    private string nowActionName;

    public SpriteRendererAdjustAlpha adjustAlpha;
   
    [HideInInspector]
    public int id;
    [SerializeField]
    protected Animator rideAnimator;

    /// <summary>
    /// Last trigger sent; comparing against it avoids re-triggering each frame, and the empty
    /// string after Reset forces the next update.
    /// </summary>
    protected string beforeStatus;
    [SerializeField]
    protected SpriteRenderer humanSprite_Down_Renderer;
    [SerializeField]
    protected SpriteRenderer humanSprite_Up_Renderer;
    [SerializeField]
    protected SpriteRenderer humanSprite_Side_Renderer;
    /// <summary>
    /// PlayerUnit.height returns this instead of its own value while mounted.
    /// </summary>
    [SerializeField]
    public float upperUI_localHeight; //해당 라이드의 UI 높이

    /// <summary>
    /// Riders sharing this ride; emptied by Clear and dismounted one by one by PlayerUnit.OffRide.
    /// </summary>
    public List<PlayerUnit> partners = new List<PlayerUnit>();

    /// <summary>
    /// True for a passenger's copy of the ride; SetPlayerSprite and LateUpdate then do nothing.
    /// </summary>
    public bool isPartner = false;

    protected bool isDead = false;
    protected bool isStop = false;
    protected bool isInvincible = false;

    public Transform transform
    {
        get
        {
            if (this._transform == null)
            {
                this._transform = this.GetComponent<Transform>();
            }
            return this._transform;
        }
    }
    public bool IsDead
    {
        get
        {
            return this.isDead;
        }
    }
    public virtual void Start()
    {
    }

    /// <summary>
    /// Includes inactive children; filled by Init or InitInGame and read by SetSpritesColor.
    /// </summary>
    private SpriteRenderer[] _spriteRenderers;

    protected bool HasMaster()
    {
        return this.master != null;
    }

    public void Clear()
    {
        this.partners.Clear();
        this.Reset();
        this.master = null;
        this.isPartner = false;
    }

    /// <summary>
    /// The new master's skin is applied; passing null keeps the current sprites.
    /// </summary>
    public void SetMaster(PlayerUnit unit)
    {
        this.master = unit;

        if (unit != null)
        {
            this.SetPlayerSprite(unit.sprite.resourceSprite);
        }
    }

    /// <summary>
    /// Takes the human skin from the unit resource masterUnitId rather than a live master, and can
    /// wrap the renderers for NGUI.
    /// </summary>
    public void Init(int id, int masterUnitId, bool makeNGUI = false, int NGUIDepthBase = -1)
    {
        this.Clear();
        this.id = id;
        ResourceUnit unitByID = ResourceManager.Get().getUnitByID(masterUnitId);
        ResourceSprite sprite = unitByID.sprite;
        this.isPartner = false;
        this.beforeStatus = string.Empty;
        this.SetPlayerSprite(sprite);
        this.SetTriggerDown();

        _spriteRenderers = this.GetComponentsInChildren<SpriteRenderer>(true);

        if (makeNGUI)
        {
            this.MakeNGUI(NGUIDepthBase);
        }
    }

    /// <summary>
    /// A null master hides the human renderers. With isTransParent, a SpriteRendererAdjustAlpha is
    /// added if missing and initialised with 1 and .3.
    /// </summary>
    public virtual void InitInGame(int id, PlayerUnit master, bool isTransParent)
    {
        this.Clear();
        this.id = id;
        this.master = master;
        this.isPartner = false;
        this.beforeStatus = string.Empty;

        if (master != null)
        {
            this.SetPlayerSprite(master.sprite.resourceSprite);
        }
        else
        {
            this.SetPlayerSprite(null);
        }

        this.SetTriggerDown();
        _spriteRenderers = this.GetComponentsInChildren<SpriteRenderer>(true);
        if (isTransParent)
        {
            if (this.adjustAlpha == null)
            {
                this.adjustAlpha = gameObject.AddComponent<SpriteRendererAdjustAlpha>();
            }
            if (this.adjustAlpha != null)
            {
                this.adjustAlpha.Initialize(1f, .3f);
            }
        }
    }

    protected virtual void RefreshPartners()
    {
    }

    private bool isRenderNull()
    {
        return this.humanSprite_Down_Renderer == null || this.humanSprite_Up_Renderer == null || this.humanSprite_Side_Renderer == null;
    }

    protected void SetTriggerDown()
    {
        this.rideAnimator.SetTrigger(RideUnit.DOWN_IDLE);
    }

    public void SetPartner(bool isPartner)
    {
        this.isPartner = isPartner;
    }

    /// <summary>
    /// Missing sprite data or any missing renderer hides all three human renderers; the side
    /// renderer uses the left sprite.
    /// </summary>
    protected void SetPlayerSprite(ResourceSprite playerSprite)
    {
        if (this.isPartner)
        {
            return;
        }

        if (playerSprite == null || playerSprite.rideSprite == null || isRenderNull())
        {
            SetPartnerSpriteRenderer(false);
            return;
        }

        SetPartnerSpriteRenderer(true);
        this.humanSprite_Down_Renderer.sprite = playerSprite.rideSprite.humanDownSprite;
        this.humanSprite_Up_Renderer.sprite = playerSprite.rideSprite.humanUpSprite;
        this.humanSprite_Side_Renderer.sprite = playerSprite.rideSprite.humanLeftSprite;
    }

    private void SetPartnerSpriteRenderer(bool set)
    {
        if (this.humanSprite_Down_Renderer != null) this.humanSprite_Down_Renderer.gameObject.SetActive(set);
        if (this.humanSprite_Up_Renderer != null) this.humanSprite_Up_Renderer.gameObject.SetActive(set);
        if (this.humanSprite_Side_Renderer != null) this.humanSprite_Side_Renderer.gameObject.SetActive(set);
    }

    public virtual void RefreshHumanSkin()
    {
        if (this.master != null)
        {
            SetPlayerSprite(this.master.sprite.resourceSprite);
        }
    }

    public virtual void LateUpdate()
    {
        if (!this.HasMaster() || this.isRenderNull() || this.rideAnimator == null || !Utility.IsActive(this) || this.isPartner)
        {
            return;
        }
        if (this.isDead)
        {
            return;
        }
        if (this.isStop)
        {
            return;
        }
        if (this.isInvincible)
        {
            return;
        }

        // Buff 27 or FlipSpriteDirection reverses the direction. Negative y maps to UP and
        // positive y to DOWN. Example: (0,-1) while idle gives UP_IDLE. Moving with (0.3,0.3)
        // matches no branch and keeps DOWN_IDLE. Idle states are not set during isMovingDelay.
        Vector2 direction = this.master.gameDirection;

        if (this.master.HasBuff(27) || GameManager.Get().FlipSpriteDirection) //마구마구 버프
        {
            direction *= -1f;
        }

        string text = RideUnit.DOWN_IDLE;

        if (!this.master.isMoving)
        {
            if (direction.y < -0.5f)
            {
                text = RideUnit.UP_IDLE;
            }
            else if (direction.y > 0.5f)
            {
                text = RideUnit.DOWN_IDLE;
            }
            else if (direction.x < -0.5f)
            {
                text = RideUnit.LEFT_IDLE;
            }
            else if (direction.x > 0.5f)
            {
                text = RideUnit.RIGHT_IDLE;
            }
            if (this.beforeStatus != text && !this.master.isMovingDelay)
            {
                this.SetState(text);
            }
        }
        if (this.master.isMoving)
        {
            if (direction.y < -0.5f)
            {
                text = RideUnit.UP;
            }
            else if (direction.y > 0.5f)
            {
                text = RideUnit.DOWN;
            }
            else if (direction.x < -0.5f)
            {
                text = RideUnit.LEFT;
            }
            else if (direction.x > 0.5f)
            {
                text = RideUnit.RIGHT;
            }
            if (this.beforeStatus != text)
            {
                this.SetState(text);
            }
        }
    }

    private void SetState(string nowStatus)
    {

        this.rideAnimator.SetTrigger(nowStatus);
        this.beforeStatus = nowStatus;
    }

    /// <summary>
    /// Only active child renderers get a UI2DSprite and CloneSpriteRenderer; depth is base plus
    /// sibling index, e.g. base 10 and third child gives 12. The object is turned off and back on a
    /// frame later.
    /// </summary>
    protected void MakeNGUI(int depthBase)
    {
        SpriteRenderer[] componentsInChildren = this.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            UI2DSprite uI2DSprite = componentsInChildren[i].gameObject.AddComponent<UI2DSprite>();
            componentsInChildren[i].gameObject.AddComponent<CloneSpriteRenderer>();
            uI2DSprite.depth = depthBase + componentsInChildren[i].transform.GetSiblingIndex();
        }
        base.gameObject.SetActive(false);
        Utility.SetActiveAfterFrame(base.gameObject, true);
    }

    public virtual void MakeDead()
    {
        this.isDead = true;
        this.InvokeTrigger(RideUnit.DIE);
    }

    /// <summary>
    /// Any exception is swallowed, and beforeStatus then stays unchanged.
    /// </summary>
    private void InvokeTrigger(string triggerName)
    {
        try
        {
            this.rideAnimator.SetTrigger(triggerName);
            this.beforeStatus = triggerName;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Reset clears dead and stop; invincibility then blocks LateUpdate until ReviveEnd.
    /// </summary>
    public virtual void MakeRevive()
    {
        this.Reset();
        this.isInvincible = true;
        this.InvokeTrigger(RideUnit.REVIVE);
    }

    public virtual void ReviveEnd()
    {
        this.isInvincible = false;
    }

    /// <summary>
    /// STOP fires only on the change into stopped; clearing sends no trigger and lets LateUpdate
    /// resume.
    /// </summary>
    public virtual void MakeStop(bool set)
    {
        if (!this.isStop && set)
        {
            this.rideAnimator.SetTrigger(RideUnit.STOP);
        }
        this.isStop = set;
    }

    public void Reset()
    {
        this.isDead = false;
        this.isStop = false;
        this.beforeStatus = string.Empty;
        this.isInvincible = false;
    }

    /// <summary>
    /// Each renderer keeps its own alpha and is written only when its colour differs.
    /// </summary>
    public void SetSpritesColor(Color color)
    {
        for (int i = 0; i < _spriteRenderers.Length; ++i)
        {
            if (_spriteRenderers[i] == null)
            {
                continue;
            }
            color.a = _spriteRenderers[i].color.a; // 투명도 유지
            if (_spriteRenderers[i].color != color)
            {
                _spriteRenderers[i].color = color;
            }
        }
    }

    public int GetMasterState()
    {
        if (this.master != null)
        {
            return this.master.GetState();
        }
        // -1 means no master.
        return -1;
    }

    public PlayerUnit GetMaster()
    {
        return master;
    }

    /// <summary>
    /// Removes the partner from the master's ride list and returns whether it was there.
    /// </summary>
    public virtual bool HandleLeftPartner(PlayerUnit partner)
    {
        return master.vehicle.partners.Remove(partner);
    }}
