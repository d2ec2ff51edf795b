/*
 * Drives one grid-based unit on a 32-unit tile map, from server data through to what is drawn on
 * screen. Server snapshots arrive through HandleTUnit and compact moves through
 * HandleUnitMoveShort. Both route state bits through ApplyState, which fires OnStateAdded and
 * OnStateRemoved for each bit that changed. Each frame Update runs CommonUpdate for tint, timers,
 * buffs, move points and skill gauge, then InCameraUpdate or the cheaper OutCameraUpdate to
 * advance steps, pushes and dashes; LateUpdate then picks the animation in HandleStatusUpdated.
 * The state bitmask, moveRatio and the isMoving, isPushing and isDashing flags are shared by all
 * of these paths. Units are recycled through destroy, InitComponent and Reset rather than rebuilt.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using sylefen;
using DG.Tweening;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class MovableUnit : UnitBase, EventListener
{
	/// <summary>
	/// Copy of unitInfo.id. It is the key for this unit in Scene_Game.shotSkills and in outgoing
	/// packets; InitComponent sets it to -1 when the unit goes back to a pool.
	/// </summary>
	[HideInInspector]
	public long id;

    /// <summary>
    /// These four states all block a Reset. OnStateRemoved resets the unit only when none of the
    /// other three is still set; for example, removing DEAD while SHADOW remains does nothing.
    /// </summary>
    private readonly List<UnitState> ResetWhenRemoved = new List<UnitState>() { UnitState.SHADOW, UnitState.RETIRED, UnitState.CLEARED, UnitState.DEAD };
    /// <summary>
    /// The getter returns the resolved resource id, or -1 while none is loaded. The setter looks
    /// the id up, clears any special action, plays the skin's spawn action and spawn sound, and
    /// then calls HandleResourceUpdated to rebuild sprite, scale and collider.
    /// </summary>
    public int resourceUnit
    {
        get { return _resourceUnit != null ? _resourceUnit.id : -1; }
        set
        {
            // HandleTUnit assigns this on every snapshot. The comparison keeps the skin, spawn
            // action and sound from being reapplied when the id is unchanged.
            if (value != resourceUnit)
            {
                _resourceUnit = ResourceManager.Get().getUnitByID(value);

                // A special action from the previous skin must not survive the swap; the new
                // skin's spawn action, if any, starts a fresh one right after.
                duringSpecialAction = false;
                if (_resourceUnit != null)
                {
                    if (_resourceUnit.spawnAction != null)
                        SetPlayOnceAction(_resourceUnit.spawnAction);

                    if (_resourceUnit.spawnSound != null)
                        AudioController.Play(_resourceUnit.spawnSound);
                }

                HandleResourceUpdated();
            }
        }
    }

    /// <summary>
    /// Returns the local y of the collider parent. The sprite's bottom is at -height/2, and half
    /// the collider height is added to it, with the collider height never taken below 32. Example:
    /// height 64 and colliderHeight 20 give -32 + 32/2 = -16. This needs _resourceUnit to be set.
    /// </summary>
    public float GetLocalYPos()
    {
        return -height / 2 + (Mathf.Max(_resourceUnit.colliderHeight, 32) / 2);
    }

    /// <summary>
    /// The resolved skin resource. Update and LateUpdate do nothing while it is null, so a unit
    /// stays inert until HandleTUnit assigns resourceUnit.
    /// </summary>
    protected ResourceUnit _resourceUnit;
    /// <summary>
    /// Fetched lazily in Dash from the pool named by DASH. DashDataReset despawns everything in
    /// that pool.
    /// </summary>
    private SpawnPool _dashPool;
    /// <summary>
    /// Action names that Emoticon can pass to the balloon sprite.
    /// </summary>
    public const string EMOTICON_SHOCK = "shock";
	public const string EMOTICON_SHOCK_LONG = "shock_long";
    public const string EMOTICON_QUESTION = "question";
    public const string EMOTICON_MUSIC = "music";
    public const string EMOTICON_HEART = "heart";
	public const string EMOTICON_ANGRY = "angry";
	public const string EMOTICON_SORRY = "sorry";
	public const string EMOTICON_WTF = "wtf";
	public const string EMOTICON_QUIET = "quiet";
	public const string EMOTICON_IDEA = "idea";
	public const string EMOTICON_SLEEP = "sleep";
	
	/// <summary>
	/// Prefab names that AddEffect spawns from Scene_Game.poolUnitEffect for the infection, hit,
	/// critical hit, die and fix effects.
	/// </summary>
	private const string INFECTION_EFFECT = "New_InfectionEffect";
	private const string HIT_EFFECT = "New_ZombieHitEffect_1";
	private const string HIT_CRITICAL_EFFECT = "New_ZombieHitEffect_3";
	private const string DIE_EFFECT = "New_ZombieDieEffect";
	private const string FIX_EFFECT = "HeroesEp4_FenceFix";

    public const string SHADOW_NAME = "Shadow";
    /// <summary>
    /// Sprite resource and action that HandleTUnit loads into _balloonSprite; HandleUnitAttacked
    /// replays that action on every hit.
    /// </summary>
    public const string BALLOON_SPRITE_NAME = "balloon.txt";
    public const string BALLOON_ACTION_NAME = "shock2";
    /// <summary>
    /// Sprite resource and action for the medic icon, loaded only in DF2 skill modes.
    /// </summary>
    public const string MEDIC_SPRITE_NAME = "help.txt";
    public const string MEDIC_ACTION_NAME = "Action";
    public const string IDLE_ACTION_NAME = "idle";
    /// <summary>
    /// Prefab name spawned from poolShotSkillUnit when ShootSkill falls through to projectile
    /// creation.
    /// </summary>
    public const string SHOT_UNIT_SKILL = "ShotSkillUnit";
    /// <summary>
    /// Marker inside NPC names that HandleTUnit replaces with a line break.
    /// </summary>
    public const string SLASH_SLASH = "//";
    public const string STR_ICON = "icon_";
    public const string STR_ORA = "ora_";
    /// <summary>
    /// DASH names the pool, BOOSTER_EFFECT the prefab spawned at the start and end of a dash, and
    /// START, STR_SIDE and STR_UPDOWN are animator triggers on that prefab.
    /// </summary>
    public const string DASH = "Dash";
    public const string BOOSTER_EFFECT = "Booster_Effect";
    public const string START = "Start";
    public const string STR_SIDE = "Side";
    public const string STR_UPDOWN = "UpDown";
    /// <summary>
    /// Pool names that destroy checks to decide whether to despawn this unit or deactivate it.
    /// </summary>
    public const string POOL_MOVABLEUNIT = "MovableUnit";
    private const string SKILL_EFFECT = "SkillEffect";
    private const string STORYMODEPREFAB = "StoryModePrefab";
    private const string TINYSTORYMODEPREFAB = "TinyStoryModePrefab";
    /// <summary>
    /// Chat balloon prefab used when no prefab exists for the unit's balloon id.
    /// </summary>
    private const string DEFAULT_CHATBALLOON = "ChatBalloon_Default";
    /// <summary>
    /// Alpha used for a shadow-state unit seen by its own player, for the transparent wing, and for
    /// a sprite left behind by a non-destroying die effect.
    /// </summary>
    protected const float TRANSPARENT_ALPHA = 0.3f;
    private const float BOMB_TIME = 2f;
    private const float SLOW_TIME = 1f;
    private const float ATTACKED_IN_TIME = 1f;
    private const float HP_BAR_TIME = 2f;
    private const float SPIN_TERM = 0.1f;
    private const float RESPAWN_TIME = 3f;
	
    /// <summary>
    /// The collider's parent transform has its scale set to the collider size and its position set
    /// at the feet, both in HandleResourceUpdated; groundPosition reads them back.
    /// </summary>
    public UnitColliderComponent UnitColliderComponent { get { return _unitColliderComponent; } }
    [SerializeField]
    protected BoxCollider2D _boxCollider;
    [SerializeField]
    private UnitColliderComponent _unitColliderComponent;
    
    /// <summary>
    /// The main body sprite. _transparentSprite is a mirrored copy: nearly every action, play, stop
    /// and effect applied to the main sprite is repeated on it when it exists.
    /// </summary>
    [SerializeField]
    protected GameSprite _sprite;
    [SerializeField]
    protected GameSprite _transparentSprite;
    /// <summary>
    /// Points at whichever shadow Awake chose. HandleStatusUpdated and HandleResourceUpdated return
    /// early while it is null.
    /// </summary>
    protected GameObject _shadowSprite;
	/// <summary>
	/// Chooses the old frame-copying shadow over the new scaled shadow. It has no serialization
	/// attribute, so it stays false unless code sets it before Awake.
	/// </summary>
	protected bool _useOldShadow;
    
	[SerializeField]
    protected SpriteRenderer _newShadowSprite;
	[SerializeField]
	protected GameSpriteRenderer _oldShadowSprite;

    /// <summary>
    /// Plays emoticons and the shock reaction on hit. InCameraUpdate hides it once it stops
    /// playing.
    /// </summary>
    [SerializeField]
    protected GameSprite _balloonSprite;
    [SerializeField]
    protected SpriteRenderer _emblem;
    [SerializeField]
    protected SpriteRenderer _clanMark;
    [SerializeField]
    protected SpriteRenderer _clanMarkBG;
	[SerializeField]
    protected GameObject _clanPlane;
    /// <summary>
    /// Healing indicator shown by SetMedicHealing and hidden by Reset and HandleTUnit.
    /// </summary>
    [SerializeField]
    protected GameSprite _medic;
    /// <summary>
    /// _nameLabel is the visible name. _nameLabel2 holds a plain-text copy whose preferredWidth
    /// sizes the _nameEmblem tag image.
    /// </summary>
    [SerializeField]
    protected GameLabel _nameLabel;
	[SerializeField]
    protected GameLabel _clanLabel;
	[SerializeField]
    protected GameLabel _loverLabel;
    [SerializeField]
    protected Image _nameEmblem;
    [SerializeField]
    protected Text _nameLabel2;
    [SerializeField]
    protected Transform _playerCanvas;

	/// <summary>
	/// Parent transform for pooled chat balloons spawned in SpawnChatBalloon.
	/// </summary>
	[SerializeField]
    protected Transform _chatBalloonCanvas;

    /// <summary>
    /// Ice block shown while the ICE state is set; HandleTUnit places it above the sprite.
    /// </summary>
    [SerializeField]
    protected GameObject _iceObject;

	[SerializeField]
	protected ChatBalloon _chatBalloon;

	/// <summary>
	/// Wing pair. The transparent copy is shown instead of the normal one while the unit is
	/// transparent.
	/// </summary>
	[SerializeField]
	protected GameSprite _wing;
	[SerializeField]
	protected GameSprite _transparentWing;
    
    /// <summary>
    /// Health bar shown for _hpBarTime seconds after a hit or heal, unless showHPBarAlways is set.
    /// </summary>
    [SerializeField]
    protected BoxBar2D _hpBar;
    /// <summary>
    /// Draws the trail during a dash. Awake gives it the scene's sprite pool.
    /// </summary>
    [SerializeField]
    protected GameSpriteTrailer _gameSpriteTrailer;

    /// <summary>
    /// Corpse sprite. updateLayout hides it whenever the shadow is active.
    /// </summary>
    [SerializeField]
    protected SpriteRenderer _corpse;
    /// <summary>
    /// Animator shown while isDefense2Die is true; updateLabelPosition places it above the head.
    /// </summary>
    [SerializeField]
    protected Animator _defense2Die;
	/// <summary>
	/// Aura instance created from an item prefab in HandleTUnit. _curAuraId remembers which aura is
	/// loaded so the prefab is rebuilt only when the id changes.
	/// </summary>
	[SerializeField]
	protected GameObject _aura;
	protected int _curAuraId;

    /// <summary>
    /// Bars used only in one room mode's branch of updateLayout: a zombie bar and two team bars,
    /// under a shared parent.
    /// </summary>
    [SerializeField]
    protected Image _civilWarHpBlue;
    [SerializeField]
    protected Image _civilWarHpRed;
    [SerializeField]
    protected Image _civilWarHpZombie;
    [SerializeField]
    protected Image _civilWarHP;
    

	//Heart
	public GameObject HeartEffect;

    /// <summary>
    /// True while the hit timer runs. _attackedIn starts at 1 second on a hit and is set to -1 when
    /// idle.
    /// </summary>
    public bool isAttackedIn
    {
        get
        {
            return _attackedIn > 0;
        }
    }
	
	/// <summary>
	/// When set, OnSuccessRespawn exits before calling Reset.
	/// </summary>
	public bool CannotSurvive
    {
        get { return this.cannotSurvive; }
        set { this.cannotSurvive = value; }
    }
	
	/// <summary>
	/// Reset moves this to the local origin without a null check, so it must be assigned on every
	/// unit.
	/// </summary>
	public GameObject bodyObject;
    /// <summary>
    /// Created on first use in SetClosetEffect. The prefab field is static, so it is loaded once
    /// and shared by all units.
    /// </summary>
    protected GameObject closetEffect;
    private static GameObject _closetPrefab;

    /// <summary>
    /// Parent of the overhead UI, moved by SetUpperUiPos and returned to the origin by Reset.
    /// </summary>
    [SerializeField]
    private GameObject _upperUis;

    //#CHURO-836 ladder-mark option
    public bool showLadderMark
    {
        // In one room mode the plaza emblem setting decides; in every other mode the mark is
        // allowed.
        get
        {
            if (GameManager.Get().room.mode == 18)
                return GameManager.Get().PlazaEmblemShowEnabled;

            return true;
        }
    }

    /// <summary>
    /// True when the owning player has an emblem id above zero. Units with no matching player, such
    /// as AI units, report false.
    /// </summary>
    private bool hasLadderMark
    {
        get
        {
            Room room = GameManager.Get().room;
            TPlayer p = room.GetTPlayerByID(unitInfo.playerID);

            if (p != null)
                return p.@public.emblemID > 0;

            return false;
        }
    }

    /// <summary>
    /// Backing field for unitInfo; the setter merges old values into a new snapshot.
    /// </summary>
    sylefen.TUnit _unitInfo;

    /// <summary>
    /// A single pending remote step, used when UseMoveQueue is off. HandleUnitMoveShort writes it,
    /// and InCameraUpdate and OutCameraUpdate consume it and reset the direction to zero.
    /// </summary>
    private Vector2 moveDirection;
    private Vector2 movePosition;
    /// <summary>
    /// Queued remote steps, used when UseMoveQueue is on. Positions and directions are always
    /// enqueued and dequeued together, so index i in each queue describes the same step.
    /// </summary>
    private Queue<Vector2> moveDirections = new Queue<Vector2>();
    private Queue<Vector2> movePositions = new Queue<Vector2>();
    /// <summary>
    /// Indexes into unitInfo.movePoints. The target position is recomputed only when the current
    /// index differs from the old one, and the -1 start forces the first computation.
    /// </summary>
    private int _oldCurMovePointsIdx = -1;
    private int _curMovePointsIdx;
    private Vector2 _curMovePointTargetPos = Vector2.zero;
    /// <summary>
    /// Makes sure the stop for an empty POINTS path runs once, not on every frame.
    /// </summary>
    private bool isCallMovePointStop;

    /// <summary>
    /// Height at the last label layout. updateLabelPosition skips repositioning when the height has
    /// not changed, unless forced.
    /// </summary>
    float _lastHeightForLabels = 0;

    protected bool _isTransparent;
    public bool isTransparent { get { return _isTransparent; } }

    protected bool _isCorpse;
    public bool isCorpse { get { return _isCorpse; } }

    protected bool _isDefense2Die;
    public bool isDefense2Die { get { return _isDefense2Die; } }

    /// <summary>
    /// Upward shift applied to the scaled sprite, equal to height * (scale factor - 1) / 2,
    /// computed in HandleResourceUpdated.
    /// </summary>
    protected float _addY;

    protected bool _isHostZombie;
    public bool isHostZombie { get { return _isHostZombie; } }

    protected bool _isDashing;
    public bool isDashing { get { return _isDashing; } }

    protected bool _isSpinning;
    public bool isSpinning { get { return _isSpinning; } }

    /// <summary>
    /// Set by slip areas. It multiplies speed by 1.5 and bypasses slows, keeps the sprite animating
    /// while pushed, and selects the slide actions.
    /// </summary>
    protected bool _inSlipingArea;
    protected bool _isOverLapSlipingArea = false;

    /// <summary>
    /// Seconds since the last hit. It drives the hit tint curve in CommonUpdate.
    /// </summary>
    private float _attackedInTempValue = 0f;
    /// <summary>
    /// Chooses the flashing hit curve and the hit effect prefab over the plain red fade.
    /// </summary>
    protected bool useHitEffect;

    /// <summary>
    /// invincibleTimer drives the blink. invincibleRemoved is a one-frame flag that restores full
    /// alpha after INVINCIBLE ends.
    /// </summary>
    private float invincibleTimer;
    private bool invincibleRemoved;
    [HideInInspector]
    public bool showHPBarAlways;
    protected bool cannotSurvive;
    protected Coroutine _minusSpeedCoroutine;
    /// <summary>
    /// Animator from the optional unit prefab loaded in HandleResourceUpdated. ShootSkill sets
    /// triggers on it, and CanSee treats its presence as making a shadow or retired unit visible.
    /// </summary>
    protected Animator unitAnimator;
    /// <summary>
    /// Schedule set by SetActionTimer: the delay before the action starts, then how long it lasts.
    /// UpdateActionTimer counts both down.
    /// </summary>
    private float _specialActionDelayTimer;
    private float _specialActionDuringTimer;
    [HideInInspector]
    public PetUnit pet;
    /// <summary>
    /// _isCoupleRingEquiped also makes updateLabelPosition place the lover label first and push the
    /// clan plane up.
    /// </summary>
    private bool _hasClan;
    private bool _isCoupleRingEquiped;
    /// <summary>
    /// Per-frame snapshots used to detect changes: the action for the shadow refresh, the facing
    /// taken before stepping, and the skin id for vehicle skin refresh.
    /// </summary>
    private string _lastSpriteAction;
    private Vector2 _lastDir;
    private int _lastResourceUnit;
    /// <summary>
    /// Bomb sequence flags. ReadyToBomb sets the ready and start flags, skill 1110 sets
    /// _endBombing, and a dead unit using effects is destroyed only once both start and end are
    /// set. _readyToBombDecrease flips the direction of the alpha pulse.
    /// </summary>
    private bool _isReadyToBomb;
    private bool _startBombing;
    private bool _endBombing;
    private bool _readyToBombDecrease;
    /// <summary>
    /// -1 means the boss camera ramp has not started; HandleDF2EP3Stage1Boss accumulates time here.
    /// </summary>
    private float speedTimer = -1f;

    /// <summary>
    /// Active buffs, updated every frame in CommonUpdate. A buff that turns invalid is destroyed
    /// and pruned there.
    /// </summary>
    public List<BuffBase> buffs = new List<BuffBase>();
    [HideInInspector]
    public bool showShadow = true;

    /// <summary>
    /// Setting this to true also sets the sprite's playOnce, so the action plays a single time.
    /// </summary>
    private bool _isPlayOnceSpecialAction;
    public bool isPlayOnceSpecialAction
    {
        get { return _isPlayOnceSpecialAction; }
        set
        {
            _isPlayOnceSpecialAction = value;
            if (_isPlayOnceSpecialAction && _sprite != null)
                _sprite.playOnce = true;
        }
    }
    /// <summary>
    /// When true, moving, shooting or a snapshot without specialActionID ends the current special
    /// action automatically.
    /// </summary>
    private bool _isDuringActionOffAutomatic = false;

    private bool _duringSpecialAction;
    /// <summary>
    /// The setter refreshes wing visibility, because showWing depends on whether a special action
    /// is running.
    /// </summary>
    public bool duringSpecialAction
    {
        get { return _duringSpecialAction; }
        set
        {
            if (_duringSpecialAction != value)
            {
                _duringSpecialAction = value;
                if (_wing != null)
                    Utility.SetActive(_wing, showWing && !isTransparent);
                if (_transparentWing != null)
                    Utility.SetActive(_transparentWing, showWing && isTransparent);
            }
        }
    }
    /// <summary>
    /// Action forced while duringSpecialAction is true. HandleStatusUpdated falls back from it when
    /// the sprite lacks that action.
    /// </summary>
    protected string _specialActionName;

    /// <summary>
    /// True during the final wait of Dash, after the last step.
    /// </summary>
    protected bool _isDashFinalDelay;
    /// <summary>
    /// While set, position is driven externally: InCameraUpdate skips speed stepping, go skips its
    /// blocked-tile test, and OutCameraUpdate applies remote steps without calling go.
    /// </summary>
    protected bool _isMovingByOther;

    Coroutine _dashCoroutine;
    Coroutine _spinCoroutine;

    /// <summary>
    /// Last seen room started flag; updateLayout refreshes the render queue when it flips.
    /// </summary>
    bool _isStarted;

    /// <summary>
    /// Game position where the latest step began, or the last server position applied.
    /// </summary>
    public Vector3 lastPos
    {
        get;
        private set;
    }
    /// <summary>
    /// Speed subtracted while a press, duration or skill-on cast is active, or while selfSlowTimer
    /// runs; ShootSkill sets it.
    /// </summary>
    protected int selfSlow = 0;

    /// <summary>
    /// Right-facing art is drawn by rotating left-facing frames 180 degrees around y. The rotation
    /// is applied by a coroutine at the end of the frame; when the component is inactive only the
    /// flag changes.
    /// </summary>
    private bool _makeRightSpriteWithLeft;
    public bool makeSpriteFlip
    {
        get
        {
            return _makeRightSpriteWithLeft;
        }

        set
        {
            if (_makeRightSpriteWithLeft == value)
                return;

            _makeRightSpriteWithLeft = value;
            if (isActiveAndEnabled)
            {
                StartCoroutine(MakeSpiteFlip(_sprite, value));
                StartCoroutine(MakeSpiteFlip(_transparentSprite, value));
            }

			if (_useOldShadow)
			{
				_oldShadowSprite.SetXFlip(true);
				if (isActiveAndEnabled)
					StartCoroutine(MakeSpiteFlip(_oldShadowSprite, value));
			}
		}
    }

    /// <summary>
    /// Same mechanism as makeSpriteFlip, for the two wing sprites.
    /// </summary>
    private bool _makeRightWingWithLeft;
    public bool makeWingFlip
    {
        get
        {
            return _makeRightWingWithLeft;
        }

        set
        {
            if (_makeRightWingWithLeft == value)
                return;

            _makeRightWingWithLeft = value;
            if (isActiveAndEnabled)
            {
                StartCoroutine(MakeSpiteFlip(_wing, value));
                StartCoroutine(MakeSpiteFlip(_transparentWing, value));
            }
        }
    }

    protected float _lastHeight;
    public GameSprite sprite { get { return _sprite; } }
    public GameSprite transparentSprite { get { return _transparentSprite; } }

    /// <summary>
    /// The sprite's height times its y scale, so scaling through SetFixedScale changes every
    /// height-based position.
    /// </summary>
    public override float height
    {
        get
        {
            return sprite.height * sprite.scaleY;
        }
    }

	/// <summary>
	/// World point at the feet: the unit's y plus the collider parent's local y minus half its
	/// scale, since that scale holds the collider size. Example: y 100, parent local y -16 and
	/// scale y 14 give 100 - 16 - 7 = 77.
	/// </summary>
	public Vector3 groundPosition
    {
        get
        {
            if (_unitColliderComponent != null)
            {
                Transform parent = _unitColliderComponent.GetParent();
                return new Vector3(transform.position.x, transform.position.y + parent.transform.localPosition.y - (parent.localScale.y / 2), transform.position.z);
            }

            return new Vector3(transform.position.x, transform.position.y, transform.position.z);
        }
    }

    public BoxBar2D hpBar { get { return _hpBar; } }

    /// <summary>
    /// Write-only switch for the dash trail.
    /// </summary>
    public bool trailEnabled
    {
        set { _gameSpriteTrailer.trailEnabled = value; }
    }

    private float _addScale = 0f;
    /// <summary>
    /// Extra scale on top of 1. Changing it reruns HandleResourceUpdated with scaleChanged true;
    /// the factor becomes 1 + addScale, except for host zombies, which use 1.5.
    /// </summary>
    public float addScale
    {
        get
        {
            return _addScale;
        }

        set
        {
            if (_addScale != value)
            {
                _addScale = value;
                HandleResourceUpdated(true);
            }
        }
    }

    /// <summary>
    /// The emblem shows only before the room starts, for a unit whose player has a ladder mark with
    /// the option enabled. It is also hidden for corpses, during scene effects and in booth modes.
    /// </summary>
    public bool isShowEmblem
    {
        get
        {
            Room room = GameManager.Get().room;
            return hasLadderMark && showLadderMark && !isCorpse && !room.isStarted && hasLadderMark && showLadderMark && !Scene_Game.Get().isDuringEffect && !Constants.Mode.IsBoothMode(room.mode);
        }
    }

    /// <summary>
    /// Ending the press also resets pressSkillID to -1. duringDurationSkill resets durationSkillID
    /// the same way.
    /// </summary>
    public bool duringPress
    {
        get { return _duringPress; }
        set
        {
            _duringPress = value;
            if (!value)
                pressSkillID = -1;
        }
    }

    public bool duringDurationSkill
    {
        get { return _duringDurationSkill; }
        set
        {
            _duringDurationSkill = value;
            if (!value)
                durationSkillID = -1;
        }
    }

    /// <summary>
    /// Every set refreshes the skill buttons. Clearing to -1 from either of the two listed skill
    /// ids also plays an off sound.
    /// </summary>
    public int skillOnID
    {
        get { return _skillOnID; }
        set
        {
            if (value == -1)
            {
                if (_skillOnID == 1163 || _skillOnID == 2029)
                    AudioController.Play("SE_SINGERSONGWRITER_LOVE_SONG_OFF");
            }
            _skillOnID = value;
            Scene_Game.Get().RefreshSkillButtons();
        }
    }

    /// <summary>
    /// Caches the Animator of _pressEffect on first use. ShootSkill clears the cache whenever it
    /// replaces the effect, so the getter fetches it again.
    /// </summary>
    private Animator pressEffect
    {
        get
        {
            if (_pressAnimator != null)
                return _pressAnimator;

            if (_pressEffect != null)
                return _pressAnimator = _pressEffect.GetComponent<Animator>();

            return null;
        }
    }

    public bool IgnoreWarning
    {
        get { return _resourceUnit != null && _resourceUnit.ignoreWarning; }
    }

    /// <summary>
    /// The setter reads value.id before any null check, so value must not be null. On every
    /// assignment after the first, fields missing from the new snapshot are copied from the
    /// previous one, so a partial packet keeps the known base, private data, assets, name and
    /// maxHP.
    /// </summary>
    public sylefen.TUnit unitInfo
	{
		get
		{
			return _unitInfo;
		}
		set
		{
			sylefen.TUnit prevUnitInfo = _unitInfo;
			_unitInfo = value;
            id = _unitInfo.id;

			if (prevUnitInfo == null || _unitInfo == null)
				return;

            //resource로 적용된 것을 situation으로 덮으려 들지 않게 하기.
            if (_unitInfo.@base == null)
                _unitInfo.@base = prevUnitInfo.@base;

            if (_unitInfo.@private == null)
                _unitInfo.@private = prevUnitInfo.@private;

            if (_unitInfo.assets == null)
                _unitInfo.assets = prevUnitInfo.assets;

            if (Utility.IsNullOrEmpty(_unitInfo.name))
                _unitInfo.name = prevUnitInfo.name;

            // A maxHP of 0 is treated as absent and does not overwrite the known value.
            if (_unitInfo.maxHP == 0)
                _unitInfo.maxHP = prevUnitInfo.maxHP;
        }
    }
				
	/// <summary>
	/// Effects attached to this unit. CommonUpdate turns them with the unit's facing,
	/// HandleResourceUpdated repositions bottom-anchored ones, and the RemoveSkillEffect methods
	/// despawn them.
	/// </summary>
	protected System.Collections.Generic.List<SkillEffect> _skillEffects = new System.Collections.Generic.List<SkillEffect>();

    /// <summary>
    /// Also runs from OnSpawned whenever a pool reuses the object, so every step here must be safe
    /// to repeat.
    /// </summary>
    public virtual void Awake()
    {
        // Forces the object active so a pooled instance comes back visible.
        gameObject.SetActive(true);

        if (_emblem != null)
            _emblem.gameObject.SetActive(false);

        if (_useOldShadow)
        {
            Utility.SetActive(_oldShadowSprite, true);
            _newShadowSprite.gameObject.SetActive(false);
            _shadowSprite = _oldShadowSprite.gameObject;
            _oldShadowSprite.color = new Color(0, 0, 0, 0.29f);
            _oldShadowSprite.SetXFlip(false);
        }
        else
        {
            _newShadowSprite.gameObject.SetActive(true);
            _shadowSprite = _newShadowSprite.gameObject;
            // The new shadow starts at zero scale and stays invisible until InCameraUpdate sizes
            // it from the sprite's shadow data.
            _newShadowSprite.transform.localScale = Vector3.zero;
        }

        if (_clanMark != null)
            _clanMark.transform.localScale = Vector3.one * 0.4f;

        if (_gameSpriteTrailer != null)
            _gameSpriteTrailer.pool = Scene_Game.Get().poolSprites;

        UpdateRenderQueue();
    }

    /// <summary>
    /// Pool spawn callback; it reruns Awake to reinitialize shadows, trailer pool and render queue.
    /// </summary>
    public void OnSpawned()
    {
        Awake();
    }

    /// <summary>
    /// Starts a push that InCameraUpdate plays out tile by tile. It is ignored while already
    /// pushing or dashing. The unit faces the opposite way unless told otherwise, and a negative
    /// length pushes the other way. The loop counts how many tiles in a row are free before the
    /// first blocked one. Example: dir (1,0), length 3, with the tile two to the right blocked,
    /// gives pushRemain 1.
    /// </summary>
    public virtual void Push(Vector2 dir, float pushSpeed, int pushLength, bool setDirection = true)
    {
        if (isPushing || isDashing)
            return;

        if (setDirection)
            gameDirection = -dir;
        // Progress restarts at zero so the first pushed tile takes its full time.
        moveRatio = 0;
        isPushing = true;

        if (pushLength < 0)
        {
            pushLength = -pushLength;
            dir = -dir;
        }

        int remain = 0;
        int posx = (int)gridPos.x;
        int posy = (int)gridPos.y;

        for (int i = 0; i < pushLength; i++)
        {
            if (dir.x > 0.5f)
            {
                if (Scene_Game.Get().terrain.IsCollideWith(this, posx + i + 1, posy))
                    break;
            }
            else if (dir.x < -0.5f)
            {
                if (Scene_Game.Get().terrain.IsCollideWith(this, posx + i - 1, posy))
                    break;
            }
            else if (dir.y > 0.5f)
            {
                if (Scene_Game.Get().terrain.IsCollideWith(this, posx, posy + i + 1))
                    break;
            }
            else if (dir.y < -0.5f)
            {
                if (Scene_Game.Get().terrain.IsCollideWith(this, posx, posy + i - 1))
                    break;
            }

            remain++;
        }

        pushingDirection = new Vector3(dir.x, dir.y, 0);
        this.pushSpeed = pushSpeed;
        pushRemain = remain;
    }

    protected float slowTimer = -1f;
    protected float selfSlowTimer = -1f;
    /// <summary>
    /// Adds SLOW and reports it to the server for the own unit. CommonUpdate counts the 1-second
    /// timer and tints the unit purple, and InCameraUpdate divides speed by 3.
    /// </summary>
    public void Slow()
    {
        if (Contains(UnitState.SLOW))
            return;

        Add(UnitState.SLOW, isMe);
        slowTimer = 1f;
    }

    /// <summary>
    /// Toggles HIDE and the player's transparency. It returns early when the unit is already in the
    /// requested state, and it expects _playerUnit to be set.
    /// </summary>
    public void Hide(bool set)
    {
        if (set)
        {
            if (Contains(UnitState.HIDE) && _isTransparent)
                return;

            Add(UnitState.HIDE, isMe);
            _playerUnit.SetTransparent(true);
        }
        else
        {
            if (!Contains(UnitState.HIDE) && !_isTransparent)
                return;

            Remove(UnitState.HIDE, isMe);
           _playerUnit.SetTransparent(false);
        }
    }

    /// <summary>
    /// Every re-enable clears transient motion, effect and buff state through Reset.
    /// </summary>
    public void OnEnable()
    {
        Reset();
    }

    public virtual void Start()
    {

    }

    /// <summary>
    /// Runs after Update has moved the unit, so the action chosen matches this frame's movement.
    /// Units marked ignoreUpdate get one pass, after which _updated stops further work.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (_resourceUnit == null || (_resourceUnit.ignoreUpdate && _updated))
            return;

        HandleStatusUpdated();
        _updated = true;
    }
		
	/// <summary>
	/// CommonUpdate runs for every active unit. Full stepping runs only when the unit is inside the
	/// camera rectangle, and off-screen units take the cheaper snapping path.
	/// </summary>
	public virtual void Update()
    {
        if (_resourceUnit == null || (_resourceUnit.ignoreUpdate && _updated))
            return;

        CommonUpdate();

        if (Scene_Game.Get().curCameraRect.Contains(transform.position))
        {
            InCameraUpdate();
        }
        else
        {
            OutCameraUpdate();
        }

        // Reassigning runs the gamePosition setter again with the same value.
        gamePosition = gamePosition;
    }

    /// <summary>
    /// Builds this frame's tint in layers: hit flash, low-HP orange, death fade, then state tints
    /// and alpha. Each layer reassigns the color, so later layers win. The same pass also runs the
    /// timers for slow, invincibility, bombing, buffs, health bar, actions, move points and skill
    /// gauge.
    /// </summary>
    private void CommonUpdate()
    {
        // Starts from white but keeps the sprite's current alpha, so fades that lerp alpha, such
        // as death and the bomb pulse, advance from frame to frame.
        Color color = _sprite.color;
        color = new Color(1, 1, 1, color.a);

        if (isAttackedIn)
        {
            _attackedIn -= Time.deltaTime;
            // When the hit timer runs out it is set to -1, the color effect is reset, and
            // STURN_ENDED is sent through handleEvent.
            if (_attackedIn <= 0)
            {
                _attackedIn = -1;
                sprite.ReserveResetFXRGB();
                color = Color.white;
                handleEvent(new GameEvent(GameEventType.STURN_ENDED));
            }
            else
            {
                _attackedInTempValue += Time.deltaTime;

                if (useHitEffect)
                {
                    // Flash curve with 7 segments per second. count is the whole part and ratio
                    // the fraction of elapsed time times 7. Example: 0.2 s gives 1.4, so count 1
                    // and ratio 0.4, giving color (1, 0.4, 0.4, 0.6). Even and odd segments after
                    // that alternate the alpha between 0.5 and 0.75.
                    int count = (int)(_attackedInTempValue * 7);
                    float ratio = _attackedInTempValue * 7 - count;
                    if (count == 0)
                        color = new Color(1, 0, 0, 1 - 0.5f * ratio);
                    else if (count == 1)
                        color = new Color(1, ratio, ratio, 0.5f + 0.25f * ratio);
                    else if (count == 2 || count == 4 || count == 6)
                        color = new Color(1, 1, 1, 0.75f - 0.25f * ratio);
                    else if (count == 3 || count == 5)
                        color = new Color(1, 1, 1, 0.5f + 0.25f * ratio);
                }
                else
                {
                    // Without hit effects the unit turns red and fades back to white over 0.4 s.
                    // Example: 0.2 s gives g = 0.5.
                    float g = _attackedInTempValue * 2.5f > 1 ? 1.0f : _attackedInTempValue * 2.5f;
                    color = new Color(1, g, g, color.a);
                }
            }
        }

        // A fast unit (moveSpeed 240 or more) owned by a player, with enemy tag 1 and at or below
        // 20% health, glows orange. Example: maxHP 100 and hp 20 qualifies.
        if (unitInfo.moveSpeed >= 240 && unitInfo.hp <= unitInfo.maxHP * 0.2f && unitInfo.playerID != -1 && unitInfo.enemyTag == 1)
        {
            color = new Color(1, 0.5f, 0, color.a);
        }

        // While dead, these two returns keep the corpse as it is and skip everything else in
        // CommonUpdate, including buffs and the health bar: in a started room for respawnable
        // tag-1 units, and in medic respawn modes for humans.
        if (Contains(UnitState.DEAD))
        {
            if (Scene_Game.Get().room.isStarted && !Scene_Game.Get().isDuringEffect && Contains(UnitFlag.CAN_RESPAWN) && unitInfo.enemyTag == 1)
            {
                return;
            }

            if (Constants.Mode.IsMedicRespawnMode(Scene_Game.Get().room.mode) && Constants.EnemyTag.IsHuman(unitInfo.enemyTag))
            {
                return;
            }

            if (_resourceUnit != null && !Utility.IsNullOrEmpty(_resourceUnit.deadSound))
                AudioController.Play(_resourceUnit.deadSound);

            // With a dead action, the action is started once and the unit is destroyed after it
            // finishes playing. The return keeps the fade and effect paths below from running.
            if (_resourceUnit != null && _resourceUnit.deadAction != null)
            {
                if (_sprite.actionName == _resourceUnit.deadAction && !_sprite.playing)
                {
                    destroy();
                }
                else if (_sprite.actionName != _resourceUnit.deadAction)
                {
                    SetPlayOnceAction(_resourceUnit.deadAction);
                }

                return;
            }

            // With hit effects, the die effect coroutine destroys the unit; it runs once because
            // of its guard flag. A bombing unit is destroyed only after _endBombing is set.
            // Without effects, alpha lerps toward 0 and the unit is destroyed below 0.1. Example:
            // at 60 fps each frame keeps about 83% of the alpha, which takes roughly 13 frames.
            bool useEffect = GameManager.Get().UseHitEffect && _resourceUnit.useUnitEffect && unitInfo.enemyTag == 1;
            color.r = color.g = color.b = 1;
            if (useEffect)
            {
                if (_startBombing)
                {
                    if (_endBombing)
                    {
                        destroy();
                        return;
                    }
                    else
                    {
                        ShowEffectDie(true);
                    }
                }
                else
                {
                    ShowEffectDie(true);
                }
            }
            else
            {
                color.a = Mathf.Lerp(color.a, 0, Time.deltaTime * 10);
                if (color.a < 0.1f)
                {
                    destroy();
                    return;
                }
            }
        }

        // Unit types 1 and 2 and pets skip the block of state tints and timers.
        if (unitInfo.type != 1 && unitInfo.type != 2 && !isPet)
        {
            // Casting is cancelled as soon as the unit is dead, stunned, sealed or bound.
            if (Contains(UnitState.DEAD) || Contains(UnitState.STUN) || Contains(UnitState.SKILL_SEALED) || Contains(UnitState.BIND))
                CancelSkillCasting();

            // The charge effect is removed once charging ends or a scene effect starts.
            if (_chargeEffect != null)
            {
                if (!duringCharge || Scene_Game.Get().isDuringEffect)
                {
                    RemoveSkillEffect(_chargeEffect);
                    _chargeEffect = null;
                }
            }

            // A cloaked unit is half visible to the local player's team and invisible to everyone
            // else.
            if (Contains(UnitState.CLOAKING))
            {
                if (unitInfo.enemyTag.Equals(GameManager.Get().myPlayerUnit.unitInfo.enemyTag))
                    color.a = 0.5f;
                else
                    color.a = 0f;
            }

            // SLOW lasts while slowTimer is positive. On expiry the state is removed locally
            // without a packet.
            if (Contains(UnitState.SLOW))
            {
                slowTimer -= Time.deltaTime;
                if (slowTimer < 0)
                {
                    slowTimer = -1;
                    Remove(UnitState.SLOW, false);
                    color = new Color(1, 1, 1, color.a);
                }
                else
                {
                    color = new Color(0.38f, 0f, 0.97f, color.a);
                }
            }

            if (Contains(UnitState.SNOW_SLOW) || Contains(UnitState.AI_SLOW))
            {
                //눈, Ai SLOW 색 고유하게 하기
                color = new Color(0.6f, 0.85f, 0.917f, color.a);
            }

            if (Contains(UnitState.STUN))
            {
                if (unitInfo.playerID != -1 && Constants.Mode.IsMedicRespawnMode(Scene_Game.Get().room.mode))
                    color = new Color(0.63f, 0.55f, 0.2f, color.a);
            }

            // Players blink while INVINCIBLE with a period of 0.25 s: alpha is 0.4 in the first
            // half and 0.75 in the second. Example: a timer of 0.3 gives 0.05 within the period,
            // so 0.4.
            if (Contains(UnitState.INVINCIBLE) && unitInfo.playerID != -1)
            {
                invincibleTimer += Time.deltaTime;
                color.a = invincibleTimer % 0.25f > 0.125f ? 0.75f : 0.4f;
            }
            else if (invincibleRemoved)
            {
                color.a = 1;
                invincibleRemoved = false;
            }

            if (Contains(UnitState.CHARM))
                color = new Color(1, 0.46f, 0.85f, color.a);

            // If this unit's shot skill in Scene_Game is a pressing skill, HandlePressEffect gets
            // the color by reference and may change it.
            if (Scene_Game.Get() != null)
            {
                Dictionary<long, ShotSkillUnit> pressSkills = Scene_Game.Get().shotSkills;
                if (pressSkills.ContainsKey(id))
                {
                    ResourceSkill skill = pressSkills[id].skill;
                    if (skill != null && skill.effectType == ResourceSkill.EffectType.PRESSING)
                    {
                        //이펙트가 달려있어야 하는데 없다면 만들어줌.
                        HandlePressEffect(this, skill, ref color);
                    }
                }

                GameObject[] bindIcons = Scene_Game.Get().bindIcons;
                GameObject[] sealIcons = Scene_Game.Get().sealIcons;

                // Bind and seal icons are handled only for the own unit, in one else-if chain. The
                // seal branch is reached only when the unit is not bound and the bind icons are
                // already hidden.
                if (Contains(UnitState.BIND))
                {
                    color = new Color(0.12f, 0.484f, 0f, color.a);
                    if (isMe && !Utility.IsActive(bindIcons[0]))
                    {
                        for (int i = 0; i < bindIcons.Length; i++)
                        {
                            bindIcons[i].SetActive(true);
                        }
                    }
                }
                else if (isMe && Utility.IsActive(bindIcons[0]))
                {
                    for (int i = 0; i < bindIcons.Length; i++)
                    {
                        bindIcons[i].SetActive(false);
                    }
                }
                else if (Contains(UnitState.SKILL_SEALED))
                {
                    color = new Color(0.12f, 0.484f, 0f, color.a);
                    if (isMe && !Utility.IsActive(sealIcons[0]))
                    {
                        for (int i = 0; i < sealIcons.Length; i++)
                        {
                            sealIcons[i].SetActive(true);
                        }
                    }
                }
                else if (isMe && Utility.IsActive(sealIcons[0]))
                {
                    for (int i = 0; i < sealIcons.Length; i++)
                    {
                        sealIcons[i].SetActive(false);
                    }
                }
            }

            if (HasBuff(18))//슬로우.
                color = new Color(0.38f, 0f, 0.97f, color.a);

            // Bomb pulse: alpha is lerped toward 0 until it drops below 0.1, then toward 1 until
            // it rises above 0.9, switching direction each time. After the 2-second timer from
            // ReadyToBomb, the color returns to white.
            if (_isReadyToBomb)
            {
                _readyToBombTimer -= Time.deltaTime;
                if (_readyToBombTimer < 0)
                {
                    _readyToBombTimer = -1;
                    _isReadyToBomb = false;
                    color = Color.white;
                }
                else if (_readyToBombDecrease)
                {
                    float a = color.a;
                    color = BOMB_TINT_COLOR;
                    color.a = Mathf.Lerp(a, 0, Time.deltaTime * 10);
                    if (color.a < 0.1f)
                    {
                        _readyToBombDecrease = false;
                    }
                }
                else
                {
                    float a = color.a;
                    color = BOMB_TINT_COLOR;
                    color.a = Mathf.Lerp(a, 1, Time.deltaTime * 10);
                    if (color.a > 0.9f)
                    {
                        _readyToBombDecrease = true;
                    }
                }
            }

            // Ice freezes animation every frame, so nothing can restart it while frozen.
            if (Contains(UnitState.ICE))
            {
                _sprite.Stop();
                if (_transparentSprite != null)
                    _transparentSprite.Stop();
            }

            // Invalid buffs are destroyed in the loop and pruned afterwards, since removing
            // entries during the loop would skip the next buff.
            if (buffs.Count > 0)
            {
                for (int i = 0; i < buffs.Count; i++)
                {
                    BuffBase b = buffs[i];
                    b.update(Time.deltaTime);
                    if (!b.isValid())
                    {
                        b.destroy();
                    }
                }
                buffs.RemoveAll((BuffBase b) => { return !b.isValid(); });
            }

            // Attached effects turn with the unit every frame.
            for (int i = 0; i < _skillEffects.Count; i++)
            {
                _skillEffects[i].SetDirection(gameDirection);
            }

            if (selfSlowTimer > 0)
            {
                selfSlowTimer -= Time.deltaTime;
            }
        }
        {
            // The computed tint is written only for skins that allow color changes. A vehicle the
            // player rides gets the same tint.
            if (_resourceUnit.colorChanged)
                _sprite.color = color;

            if (_playerUnit != null && _playerUnit.vehicle != null)
                _playerUnit.vehicle.SetSpritesColor(color);
        }
    

        // The health bar fill is hp / maxHP, skipped when maxHP is 0. The bar hides once its timer
        // falls to 0.1 s or less.
        if (_hpBar != null)
        {
            if (unitInfo.maxHP > 0)
                _hpBar.setValue((float)unitInfo.hp / unitInfo.maxHP);

            if (_hpBarTime > 0 && !showHPBarAlways)
            {
                _hpBarTime -= Time.deltaTime;
                if (_hpBarTime <= 0.1f)
                {
                    _hpBarTime = -1;
                    Utility.SetActive(_hpBar, false);
                }
            }
        }

        // Snapshot taken before stepping, so InCameraUpdate can tell whether this frame's step
        // turned the unit.
        _lastDir = gameDirection;
        UpdateActionTimer(Time.deltaTime);
        CheckMovePoints();
        UpdateSkills();

        // Resource 2603 on one story stage runs the boss logic after every other update.
        if (resourceUnit == 2603 /*PATU-P*/ &&
           StoryModeConstants.IsDF2EP3Stage1(Scene_Game.Get().terrain.dataID))
        {
            HandleDF2EP3Stage1Boss();
        }
    }

    /// <summary>
    /// Reacts to arrival at server-given waypoints; it does not move the unit. When the list is
    /// empty on a POINTS skin, the unit is stopped once, and resource 7015 schedules a scream for 1
    /// s later lasting 0.5 s. On reaching the current point the index advances, the unit stops if
    /// arriveDelay is positive, and the arrival action and sound play.
    /// </summary>
    private void CheckMovePoints()
    {
        if (unitInfo.movePoints == null || unitInfo.movePoints.Count == 0)
        {
            if (_resourceUnit.movePattern == ResourceUnit.MovePattern.POINTS && !isCallMovePointStop)
            {
                isCallMovePointStop = true;
                moveRatio = 0;
                isMoving = false;
                stop();

                if (resourceUnit == 7015)
                    SetActionTimer("scream", 1f, 0.5f);
            }
            return;
        }

        if (isCallMovePointStop)
        {
            isCallMovePointStop = false;
        }

        // An index past the end means the path is finished, and nothing happens until new points
        // arrive.
        if (unitInfo.movePoints.Count <= _curMovePointsIdx)
            return;

        TUnitMovePoint currentPoint = unitInfo.movePoints[_curMovePointsIdx];
        if (currentPoint == null)
            return;

        if (_curMovePointsIdx != _oldCurMovePointsIdx)
        {
            // The map point is converted to a game position once per index, not every frame.
            _curMovePointTargetPos = Scene_Game.Get().terrain.mapData.GetObjectPos(currentPoint.point);
            _oldCurMovePointsIdx = _curMovePointsIdx;
        }

        // Arrival needs an exact match with gamePosition, which stepping snaps to tile multiples
        // of 32.
        if (_curMovePointTargetPos == gamePosition)
        {
            _curMovePointsIdx++;

            if (currentPoint.arriveDelay > 0)
            {
                moveRatio = 0;
                isMoving = false;
                stop();
            }

            if (currentPoint.arriveAction != null && !currentPoint.arriveAction.Equals(string.Empty))
                SetAction(currentPoint.arriveAction);

            if (currentPoint.arriveSound != null && !currentPoint.arriveSound.Equals(string.Empty))
                AudioController.Play(currentPoint.arriveSound);
        }
    }

    /// <summary>
    /// The gauge drains at 1/coolTime per second while pressing and refills at 1/(coolTime *
    /// pressChargingRatio) per second otherwise, capped at 1. Example: coolTime 5 empties a full
    /// gauge in 5 s, and a ratio of 2 refills it in 10 s. Sealed or bound units freeze the gauge.
    /// </summary>
    private void UpdateSkills()
    {
        float dt = Time.deltaTime;

        if (guageSkill != null)
        {
            if (Contains(UnitState.SKILL_SEALED) || Contains(UnitState.BIND))
            {
                return;
            }

            // The cast to float guards against an integer cool time.
            float ratio = dt / (float)guageSkill.coolTime;
            if (duringPress)
            {
                skillGuage -= ratio;
                if (skillGuage <= 0)
                {
                    skillGuage = 0;
                    duringPress = false;
                }

                if (Contains(UnitState.DEAD) || Contains(UnitState.STUN))
                    duringPress = false;
            }
            else if (guageSkill.pressChargingRatio > 0)
            {
                skillGuage = Mathf.Min(1, skillGuage + ratio / guageSkill.pressChargingRatio);
            }

            if (guageSkill.id.IsPressSkill())
            {
                UpdatePressEffect();
            }
        }
    }

    /// <summary>
    /// Full per-frame stepping. Remote units start their next queued step, item tiles may push,
    /// push or walk progress advances and snaps to the next tile, vehicle partners copy the driver,
    /// height-dependent parts are repositioned, and the new shadow is refreshed when needed.
    /// </summary>
    private void InCameraUpdate()
    {
        if (!isMe)
        {
            // The remote direction comes from the queue head or the single pending step.
            // Horizontal wins over vertical, and the int cast ignores fractional components. When
            // go accepts the step, the unit snaps to that step's server position and the step is
            // consumed.
            Vector2 dir = GameManager.Get().UseMoveQueue ? (moveDirections.Count > 0 ? moveDirections.Peek() : Vector2.zero) : moveDirection;
            if ((int)dir.x != 0)
            {
                if (go(new Vector2(dir.x, 0)))
                {
                    if (GameManager.Get().UseMoveQueue)
                    {
                        gamePosition = movePositions.Dequeue();
                        moveDirections.Dequeue();
                    }
                    else
                    {
                        gamePosition = movePosition;
                        moveDirection = Vector2.zero;
                    }
                }
            }
            else if ((int)dir.y != 0)
            {
                if (go(new Vector2(0, dir.y)))
                {
                    if (GameManager.Get().UseMoveQueue)
                    {
                        gamePosition = movePositions.Dequeue();
                        moveDirections.Dequeue();
                    }
                    else
                    {
                        gamePosition = movePosition;
                        moveDirection = Vector2.zero;
                    }
                }
            }
        }

        // Once the unit moves, pushes or spins, a special action marked for automatic ending
        // stops, unless it is a play-once action still running.
        bool flag = isMoving || isPushing || isSpinning;
        if (!duringSpecialAction || !isPlayOnceSpecialAction)
        {
            if (_isDuringActionOffAutomatic)
            {
                duringSpecialAction = duringSpecialAction && !flag;
            }
        }

        // Item tiles are looked up only when the room enables them.
        ItemTile itemTile = Scene_Game.Get().room.troom.enableItemTile ? Scene_Game.Get().terrain.CollideItemTile(gamePosition) : null;
        // A moving tile whose flag is off pushes an idle player one tile along the tile's
        // direction at the tile's speed.
        if (itemTile != null && itemTile.data != null && itemTile.data.effects != null && unitInfo.playerID != -1 && !isMoving && !isPushing)
        {
            for (int i = 0; i < itemTile.data.effects.Count; i++)
            {
                ResourceItemTile.Effect effect = itemTile.data.effects[i];
                if (effect.type == ResourceItemTile.EffectType.Moving && !effect.paramBool)
                {
                    Push(effect.paramVector2, effect.paramInt, 1, false);
                    break;
                }
            }
        }

        if (isPushing)
        {
            // Push progress runs at pushSpeed/30 tiles per second. Example: pushSpeed 150 gives 5
            // tiles per second.
            moveRatio += (Time.deltaTime * pushSpeed / 30f);
            Vector3 dir = pushingDirection;

            // The body freezes while pushed, except in a slip area, where it keeps animating.
            if (!_inSlipingArea)
                _sprite.Stop();

            // A blocked push ends at once, with all remaining tiles dropped.
            if (!Scene_Game.Get().terrain.IsMovable(this, dir))
            {
                moveRatio = 0;
                isPushing = false;
                isMoving = false;
                pushRemain = 0;
                if (_transparentSprite != null)
                    _transparentSprite.Stop();
            }
            else if (moveRatio >= 1)
            {
                // The whole part of the progress is dropped and the overshoot fraction kept, then
                // the unit snaps one 32-unit tile along the push.
                moveRatio -= (int)moveRatio;
                gamePosition = new Vector2((gridPos.x + dir.x) * 32f, (gridPos.y + dir.y) * 32f);

                pushRemain--;
                if (pushRemain <= 0)
                {
                    isPushing = false;
                    stop();
                    moveDirection = Vector2.zero;
                    moveDirections.Clear();
                    movePositions.Clear();
                    moveRatio = 0;

                    // When the push ends, the own unit reports its final position. A dead one
                    // reports only in medic respawn mode, after adding MOVABLE_AT_DEAD.
                    if (isMe)
                    {
                        if (Contains(UnitState.DEAD))
                        {
                            if (Constants.Mode.IsMedicRespawnMode(Scene_Game.Get().room.mode))
                            {
                                Add(UnitState.MOVABLE_AT_DEAD);
                                Scene_Game.Get().player.SendMove();
                            }
                        }
                        else
                            Scene_Game.Get().player.SendMove();
                    }
                }

                isMoving = false;
            }
        }
        else if (isMoving)
        {
            // The empty branch suppresses walking, and isMoving stays true, so go keeps refusing
            // new steps. This holds when moved by others, stunned, bound, a remote shadow, or dead
            // (except tag-1 units in one room mode).
            if (_isMovingByOther || (Contains(UnitState.DEAD) && (Scene_Game.Get().room.mode != 20 || unitInfo.enemyTag != 1 )|| Contains(UnitState.STUN) || Contains(UnitState.CA_STUN) || Contains(UnitState.BIND) || (Contains(UnitState.SHADOW) && !isMe)))
            {
            }
            else
            {
                // Speed is built step by step: the base minus _minusSpeed, times the dash ratio,
                // then times 1.5 in a slip area, or adjusted by an item tile, or divided by slows,
                // then minus selfSlow. Example: 300 with SLOW gives 100, SNOW_SLOW as well gives
                // 50, and selfSlow 20 while casting gives 30.
                int speed = unitInfo.moveSpeed;
                bool pass = false;
                speed -= (int)_minusSpeed;

                if (isDashing)
                    speed = (int)(speed * _dashVelocityRatio);

                if (_inSlipingArea)
                {
                    speed = (int)(speed * 1.5f);
                    pass = true;
                }

                if (itemTile != null && itemTile.data != null && itemTile.data.effects != null && unitInfo.playerID != -1)
                {
                    for (int i = 0; i < itemTile.data.effects.Count; i++)
                    {
                        ResourceItemTile.Effect effect = itemTile.data.effects[i];
                        if (effect.type == ResourceItemTile.EffectType.Moving)
                        {
                            // On a moving tile, walking with the flow adds the tile's value,
                            // against it subtracts it, and sideways subtracts half of it; the
                            // result never goes below zero. Example: value 60 and speed 200
                            // sideways gives 170. Slows are then skipped.
                            if (gameDirection == effect.paramVector2)
                            {
                                speed += effect.paramInt;
                            }
                            else if (gameDirection == -effect.paramVector2)
                            {
                                speed -= effect.paramInt;
                            }
                            else
                            {
                                speed -= (int)(effect.paramInt / 2f);
                            }

                            if (speed < 0)
                            {
                                speed = 0;
                            }

                            pass = true;
                            break;
                        }
                    }
                }

                if (!pass)
                {
                    if (Contains(UnitState.SLOW))
                        speed = speed / 3;

                    if (Contains(UnitState.SNOW_SLOW))
                        speed = speed / 2;

                    if (((duringPress || duringDurationSkill || skillOnID > 0) && selfSlow > 0) || selfSlowTimer > 0)
                        speed -= selfSlow;
                }

                // SPEED_UP is set locally for the own unit whenever net speed exceeds the base
                // speed, and it is not sent to the server here.
                if (isMe)
                {
                    if (speed > unitInfo.moveSpeed)
                        Add(UnitState.SPEED_UP);
                    else
                        Remove(UnitState.SPEED_UP);
                }

                // Walking runs at speed/30 tiles per second. Example: 240 gives 8 tiles per
                // second, which is about 7.5 frames per tile at 60 fps.
                float moveAmount = Time.deltaTime * speed / 30f;
                moveRatio += moveAmount;
                // With a fixed direction, the unit walks along originDirection whatever way it
                // faces.
                Vector2 dir = _useFixedDirection ? originDirection : gameDirection;
                if (!Scene_Game.Get().terrain.IsMovable(this, dir))
                {
                    moveRatio = 0;
                    isMoving = false;
                    if (_sprite.isIdle)
                    {
                        if (_sprite != null)
                            _sprite.Play(-1);
                        if (_transparentSprite != null)
                            _transparentSprite.Play(-1);
                    }
                    else
                    {
                        stop();
                    }
                }
                else if (moveRatio >= 1)
                {
                    moveRatio -= (int)moveRatio;
                    // For the own unit, leftover progress is dropped if the controller now points
                    // elsewhere, so the next step in a new direction starts from zero.
                    if (isMe && GameManager.Get().controller.GetDirection() != gameDirection && !_isMovingByOther)
                    {
                        moveRatio = 0;
                    }
                    gamePosition = new Vector2((gridPos.x + dir.x) * 32f, (gridPos.y + dir.y) * 32f);
                    // isMoving clears after each tile. Continuous walking needs go to be called
                    // again for every tile.
                    isMoving = false;
                }
            }
        }
        else
        {
            // When idle, an idle-loop sprite keeps playing; any other sprite is stopped on its
            // frame.
            if (_sprite.isIdle)
            {
                if (_sprite != null)
                    _sprite.Play(-1);
                if (_transparentSprite != null)
                    _transparentSprite.Play(-1);
            }
            else
            {
                stop();
            }
        }

        //vehicle에 자신 복사시키기
        if (_playerUnit != null && _playerUnit.vehicle != null)
        {
            // Vehicle partners copy the driver's position, progress, facing and moving flag, so
            // they are drawn in step with the driver.
            for (int i = 0; i < _playerUnit.vehicle.partners.Count; i++)
            {
                PlayerUnit player = _playerUnit.vehicle.partners[i];
                if (player != null)
                {
                    player.moveRatio = moveRatio;
                    player.gamePosition = gamePosition;
                    player.gameDirection = originDirection;
                    player.isMoving = isMoving;
                }
            }
        }

        // A height change means the skin or scale changed, so the feet-anchored collider, aura and
        // vehicles are moved to the new bottom.
        if (_lastHeight != height)
        {
            if (_unitColliderComponent != null && _resourceUnit != null)
            {
                _unitColliderComponent.GetParent().localPosition = new Vector2(_resourceUnit.colliderPosX, GetLocalYPos() + _resourceUnit.colliderPosY);
			}
			
            if (_aura != null)
                _aura.transform.localPosition = new Vector3(0, -height / 2 + 2, 1);

            if (_playerUnit != null)
            {
                RideUnit rideUnit = _playerUnit.vehicle;
                if (rideUnit != null)
                    rideUnit.transform.localPosition = new Vector3(0, -height / 2);
            }

            //transparent vehicle
            if (this is MyPlayerUnit)
            {
                RideUnit transparentVehicle = ((MyPlayerUnit)this).transparentVehicle;
                if (transparentVehicle != null)
                    transparentVehicle.transform.localPosition = new Vector3(0, -height / 2);
            }
        }

        //#CHURO-5204 prerelease - action 타이밍에 맞춰서 balloonSprite가 꺼지지 않는 경우 발생으로 방어코드 추가
        if (_balloonSprite != null && !_balloonSprite.playing)
        {
            Utility.SetActive(_balloonSprite, false);
        }

        //rideUnit.refreshHumanSkin
        bool bResourceUnitChanged = _lastResourceUnit != resourceUnit;
        // The stored skin id is compared each frame, and vehicle skins, including the own unit's
        // transparent vehicle, are refreshed once per change.
        _lastResourceUnit = resourceUnit;

        if (bResourceUnitChanged)
        {
            if (_playerUnit != null && _playerUnit.vehicle != null)
            {
                _playerUnit.vehicle.RefreshHumanSkin();

                MyPlayerUnit myPlayer = this as MyPlayerUnit;
                if (myPlayer != null && myPlayer.transparentVehicle != null)
                {
                    myPlayer.transparentVehicle.RefreshHumanSkin();
                }
            }
        }

        // The old shadow copies the current frame. The new shadow uses per-action shadow data,
        // rebuilt only when skin, facing, action or height changes.
        if (_useOldShadow)
        {
            if (_oldShadowSprite != null)
            {
                _oldShadowSprite.sprite = _sprite.sprite;
            }
        }
        else
        {
            bool needUpdateShadow;
            if (!bResourceUnitChanged && _lastDir == gameDirection && _lastSpriteAction != null && _sprite.actionName == _lastSpriteAction)
            {
                needUpdateShadow = false;
            }
            else
            {
                _lastSpriteAction = _sprite.actionName;
                needUpdateShadow = true;
            }

            if (_lastHeight != height)
                needUpdateShadow = true;

            if (needUpdateShadow)
            {
                ResourceSprite.Shadow shadow = _sprite.GetShadow();
                if (shadow != null)
                {
                    // Host zombies scale the shadow by 1.5. The x offset is mirrored when the
                    // sprite is flipped, and world z is forced to 0 after positioning.
                    float fRatio = isHostZombie ? 1.5f : 1;
                    _newShadowSprite.transform.localScale = new Vector3(shadow.scaleX * fRatio, shadow.scaleY * fRatio);
                    _newShadowSprite.transform.localPosition = new Vector3(makeSpriteFlip ? -(shadow.offsetX * fRatio) : shadow.offsetX * fRatio, -(height / 2) - shadow.offsetY * fRatio);
                    Vector3 originalPos = _newShadowSprite.transform.position;
                    _newShadowSprite.transform.position = new Vector3(originalPos.x, originalPos.y, 0);
                }
                else
                {
                    _newShadowSprite.transform.localScale = Vector3.zero;
                }
            }
        }

        _lastHeight = height;
    }

    /// <summary>
    /// Off-screen path. Dashing, pushing and the own unit still use the full stepping; other units
    /// jump a whole tile per remote step and never keep partial progress.
    /// </summary>
    private void OutCameraUpdate()
    {
        if (isDashing || isPushing || isMe)
        {
            InCameraUpdate();
            return;
        }

        if (!isMe || _isMovingByOther)
        {
            // A remote step lands at the queued server position plus one tile in its direction,
            // unless that tile is blocked. Example: position (64,32) and direction (1,0) give
            // (96,32).
            Vector2 dir = GameManager.Get().UseMoveQueue ? (moveDirections.Count > 0 ? moveDirections.Peek() : Vector2.zero) : moveDirection;
            Vector2 pos = GameManager.Get().UseMoveQueue ? (movePositions.Count > 0 ? movePositions.Peek() : Vector2.zero) : movePosition;
            if ((int)dir.x != 0)
            {
                if (_isMovingByOther || go(new Vector2(dir.x, 0)))
                {
                    if (!Scene_Game.Get().terrain.IsCollideWith(this, (int)(gridPos.x + dir.x), (int)(gridPos.y + dir.y)))
                    {
                        gamePosition = new Vector2(pos.x + dir.x * 32f, pos.y);
                    }
                    if (GameManager.Get().UseMoveQueue)
                    {
                        moveDirections.Dequeue();
                        movePositions.Dequeue();
                    }
                    else
                        moveDirection = Vector2.zero;
                }
            }
            else if ((int)dir.y != 0)
            {
                if (_isMovingByOther || go(new Vector2(0, dir.y)))
                {
                    if (!Scene_Game.Get().terrain.IsCollideWith(this, (int)(gridPos.x + dir.x), (int)(gridPos.y + dir.y)))
                    {
                        gamePosition = new Vector2(pos.x, pos.y + dir.y * 32f);
                    }
                    if (GameManager.Get().UseMoveQueue)
                    {
                        moveDirections.Dequeue();
                        movePositions.Dequeue();
                    }
                    else
                        moveDirection = Vector2.zero;
                }
            }
        }

        // Off-screen units always end the frame with no step in progress.
        isMoving = false;
        moveRatio = 0;
    }

    /// <summary>
    /// The boss is pinned at the camera's x minus 45% of its ortho width, damages a local player
    /// who falls behind, and feeds progress. While the camera follows it, MoveRatio is speedRatio +
    /// (1 - speedRatio) * t / (speedTerm/2) until t exceeds speedTerm, then 1. Example: ratio 0.5
    /// and term 4 give 0.75 at 1 s and 1 at 2 s.
    /// </summary>
    private void HandleDF2EP3Stage1Boss()
    {
        FollowCamera followCamera = Scene_Game.Get().followCamera;
        if (followCamera != null)
        {
            gamePosition = new Vector2(followCamera.transform.position.x - followCamera.orthoWidth * 0.45f, gamePosition.y);
        }

        DF2EP3Stage1handleMyPlayer();
        Scene_Game.Get().updateProgress(gamePosition.x);

        if (followCamera != null && followCamera.IsFlow && followCamera.target == gameObject)
        {
            if (speedTimer > speedTerm)
            {
                followCamera.MoveRatio = 1f;
            }
            else
            {
                if (speedTimer == -1f)
                    speedTimer = Time.deltaTime;
                else
                    speedTimer += Time.deltaTime;

                followCamera.MoveRatio = speedRatio + (1f - speedRatio) * (speedTimer / (speedTerm * 0.5f));
            }
        }
    }

    /// <summary>
    /// A local player at or left of the boss's x takes a 200-damage self attack.
    /// </summary>
    private void DF2EP3Stage1handleMyPlayer()
    {
        MyPlayerUnit myPlayer = Scene_Game.Get().player;
        if (myPlayer != null && myPlayer.transform.position.x <= transform.position.x)
        {
            myPlayer.SendSelfAttacked(this, 200);
        }
    }

    /// <summary>
    /// Ends a pressing skill's look. Skill 960 makes the player visible again, unless it is in a
    /// hide area or is another player standing inside the fan's transparent area. Skill 961
    /// restores white color.
    /// </summary>
    public void HandlePressEffectEnd(MovableUnit unit, ResourceSkill skill)
    {
        //슈퍼스타의 경우 transparentsprite 처리해준다.
        if (skill.id == 960)
        {
            // 파닝 필드에 있을 때 걷기스킬 사용시 수정
            if (_playerUnit != null && !_playerUnit.IsInHideArea())
            {
                // FanShaped.Get may return null when no fan exists, and that case counts as
                // outside the area.
                FanShaped fanShaped = FanShaped.Get();
                if (!(_playerUnit is MyPlayerUnit) && fanShaped != null && fanShaped.isActiveAndEnabled)
                {
                    if (fanShaped.IsInTransparentArea(_playerUnit))
                    {
                        // 타유저가 파닝 필드에서 걷기 스킬 사용시 해제 불가
                        return;
                    }
                }

                _playerUnit.SetTransparent(false, true);
            }
        }
        else if (skill.id == 961)
        {
            _sprite.color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Applies one skill shot and returns whether it took effect locally. After a common setup of
    /// animator, gauge, self slow and influence triggers, most effect types return early. PRESSING,
    /// DASH_ATTACK and any unlisted type fall through and spawn a ShotSkillUnit projectile.
    /// </summary>
    public virtual bool ShootSkill(int skillID, Vector3 pos, Vector3 dir, int skinID = -1, bool special = false)
    {
        // Shooting ends a player's special action when it is marked for automatic ending.
        if(unitInfo != null && unitInfo.playerID != -1 && _isDuringActionOffAutomatic)
            duringSpecialAction = false;

        ResourceSkill r = ResourceManager.Get().getSkillByID(skillID);
        if (r == null)
            return false;

        if (r.notShowToMe && this is MyPlayerUnit)
            return false;

        if (r.senderAnimatorTrigger != null && unitAnimator != null)
            unitAnimator.SetTrigger(r.senderAnimatorTrigger);

        if (r.guageSkill > 0)
        {
            guageSkill = ResourceManager.Get().getSkillByID(r.guageSkill);
        }

        if (r.guageCost > 0)
        {
            // The gauge cost never drives the gauge below zero. Example: gauge 0.3 and cost 0.5
            // give 0.
            skillGuage = Mathf.Max(0, skillGuage - r.guageCost);
        }

        if (r.selfSlow > 0)
            selfSlow = r.selfSlow;

        if (r.selfSlowTime > 0)
            selfSlowTimer = r.selfSlowTime;

        // Find influence skills and play influence animation
        if (r.influenceSkill > 0)
        {
            for (int i = 0; i < _skillEffects.Count; i++)
            {
                SkillEffect skillEffect = _skillEffects[i];
                if (skillEffect.id == r.influenceSkill)
                {
                    skillEffect.SetAnimatorTrigger(r.influenceTrigger);
                }
            }
        }

        switch (r.effectType)
        {
            case ResourceSkill.EffectType.NONE:
                // Skills 201, 202 and 800 set state bits locally and reapply the snapshot through
                // HandleTUnit without moving the unit.
                if (skillID == 201 || skillID == 202)
                {
                    _unitInfo.state |= 0x10;
                    HandleTUnit(_unitInfo, false);
                }
                if (skillID == 800)
                {
                    _unitInfo.state |= 0x80;
                    HandleTUnit(_unitInfo, false);
                }

                // Dash skills start the dash coroutine unless the current story stage forbids
                // movement skills.
                if (r.isDash && Utility.IsActive(this))
                {
                    Terrain2D terrain = Scene_Game.Get().terrain;
                    if (terrain == null || !StoryModeConstants.CannotUseMoveSkill(terrain.dataID))
                    {
                        _dashCoroutine = StartCoroutine(Dash(r));
                    }
                }

                if (skillID == 3005)
                {
                    //#CHURO-4732 스테이지 4에서 원하는 곳으로 까마귀 Dash 요구
                    var mode39 = (Scene_Game.Get().room.modeManager as Mode39Manager_SINGLE_STORY);
                    // This assumes the room's mode manager is the single-story mode manager; the
                    // cast result is used without a null check.
                    mode39.SummonCrowEffect();
                }
                

                return true;

            case ResourceSkill.EffectType.EFFECT:
                Scene_Game.Get().ShowEffect(r, this);
                return true;

            case ResourceSkill.EffectType.CHARGE:
                duringCharge = false;
                return true;

            case ResourceSkill.EffectType.CHARGE_START:
                duringCharge = true;

                if (_chargeEffect != null)
                    RemoveSkillEffect(_chargeEffect);

                _chargeEffect = Scene_Game.Get().ShowEffect(r, this);
                return true;

            case ResourceSkill.EffectType.PRESSING:
                // A pressing skill needs at least its first cost in gauge. Example: gauge 0.2
                // against cost 0.25 returns false, and nothing is spawned.
                if (skillGuage < r.pressFirstCost)
                    return false;

                skillGuage = skillGuage - r.pressFirstCost;
                duringPress = true;
                pressSkillID = r.id;
                break;

            case ResourceSkill.EffectType.PRESSING_EFFECT:
                // The press effect is spawned again only if it is missing or no longer spawned.
                // The cached animator is cleared so pressEffect fetches the new one.
                if (_pressEffect == null || !PoolManager.Pools[SKILL_EFFECT].IsSpawned(_pressEffect))
                {
                    RemoveSkillEffect(_pressEffect);
                    _pressEffect = Scene_Game.Get().ShowEffect(r, this);
                    _pressAnimator = null;
                }
                return true;

            case ResourceSkill.EffectType.DASH_ATTACK:
                if (isActiveAndEnabled)
                {
                    Terrain2D terrain = Scene_Game.Get().terrain;
                    if (terrain == null || !StoryModeConstants.CannotUseMoveSkill(terrain.dataID))
                    {
                        _dashCoroutine = StartCoroutine(Dash(r));
                    }
                }
                break;

            case ResourceSkill.EffectType.INTERACTION:
                if (!Utility.IsNullOrEmpty(r.shotSound))
                    AudioController.Play(r.shotSound);
                return true;
        }

        // Skill 1110 marks the end of bombing, which lets a dead bomber be destroyed.
        if (skillID == 1110)
        {
            _endBombing = true;
        }

        // Spawns the projectile from the pool and hands it the shooter, skill, position, direction
        // and skin sprite. Any failure is logged and reported as false.
        try
        {
            var pool = Scene_Game.Get().poolShotSkillUnit;
            var tf = pool.Spawn(SHOT_UNIT_SKILL);
            GameObject obj = tf.gameObject;
            ShotSkillUnit su = obj.GetComponent<ShotSkillUnit>();
            ResourceItem item = ResourceManager.Get().getItemByID(skinID);
            ResourceSprite skin = item == null ? null : item.sprite;
            su.Init(this, r, pos, dir, skin, special);

            obj.SetActive(true);

            return true;
        }
        catch (System.Exception e)
        {
            Utility.LogException(e);
            return false;
        }
    }

    /// <summary>
    /// Creates and starts a buff and returns it. A unit holds at most one buff per data id because
    /// any existing one is cancelled first. The switch maps ids to buff classes; unknown ids get a
    /// default buff marked as such. Ids with haptic set play a use sound for the local player's
    /// unit.
    /// </summary>
    public virtual BuffBase ShootBuff(int dataID, float time, int param1)
    {
        BuffBase b = null;
        bool haptic = false;
        CancelBuff(dataID);

        switch (dataID)
        {
            case 1:
                haptic = true;
                b = new BuffDefault(this, dataID, time);
                break;
            case 2:
                haptic = true;
                b = new Buff2(this, dataID, time);
                break;
            case 3:
                haptic = true;
                b = new Buff3(this, dataID, time);
                break;
            case 4:
                haptic = true;
                b = new Buff4(this, dataID, time);
                break;
            case 5:
                haptic = true;
                b = new Buff5(this, dataID, time);
                break;
            case 6:
                haptic = true;
                b = new Buff6(this, dataID, time);
                break;
            case 8:
                haptic = true;
                b = new Buff8(this, dataID, time);
                break;
            case 9:
                haptic = true;
                b = new Buff9(this, dataID, time);
                break;
            case 10:
                haptic = true;
                b = new Buff10(this, dataID, time);
                break;
            case 11:
                //SlipBuff
                b = new Buff11(this, dataID, time);
                break;
            case 12:
			case 21://BuffStat
                b = new Buff12(this, dataID, time);                
                break;
            case 13:
                b = new Buff13(this, dataID, time);
                AudioController.Play("SE_ZOMBIE_SCREAM");
                break;
            case 14:
                haptic = true;
                b = new Buff14(this, dataID, time);
                break;
            case 15:
                b = new Buff15_SnowFight(this, dataID, time);
                break;
            case 16:
                b = new BuffDefault(this, dataID, time);
                break;
            case 22:
                b = new Buff22_AutoMove(this, dataID, time);
                break;
            case 23:
                b = new Buff23_ChangeSkin(this, dataID, time);
                break;
            case 24:
                b = new Buff24_ForceGoStraght(this, dataID, time);
                break;
            case 25:
                b = new Buff25_Spin(this, dataID, time);
                break;
			case 26:
				b = new Buff26_AutoMoveHelper(this, dataID, time);
				break;
			case 27:
				b = new Buff27_DirectionFlip(this, dataID, time);
				break;
			case 28:
				b = new Buff28_SizeChange(this, dataID, time);
				break;
			case 29:
				b = new Buff29_ChangeWing(this, dataID, time);
				break;
            case 30:
                b = new Buff30_UFO(this, dataID, time);
                break;
            case 31:
                b = new Buff31_FashionCurtain(this, dataID, time);
                break;
            default:
                b = new BuffDefault(this, dataID, time);
                b.isDefaultBuff = true;
                break;
        }

        // paramInt is set before start, so start can read it.
        b.paramInt = param1;

        if (haptic && GameManager.Get().myPlayerUnit == this)
        {
            if (Constants.EnemyTag.IsHuman(unitInfo.enemyTag))
            {
                AudioController.Play("SE_HUMAN_USEITEM");
            }
            else
            {
                AudioController.Play("SE_ZOMBIE_ATTACK");
            }
        }

        buffs.Add(b);
        b.start();
        return b;
    }

    /// <summary>
    /// Destroys every buff with this id, then prunes them. When asked, the own unit also tells the
    /// server with BUFF_REMOVED.
    /// </summary>
    public virtual void CancelBuff(int dataID, bool sendToServer = false)
    {
        for (int i = 0; i < buffs.Count; ++i)
        {
            BuffBase b = buffs[i];
            if ((int)b.dataID == dataID)
                b.destroy();
        }
        buffs.RemoveAll((BuffBase b) => { return (int)b.dataID == dataID; });

        if (sendToServer && isMe)
        {
            BuffRemoved send = new BuffRemoved();
            send.unitID = id;
            send.buffID = dataID;

            ClientManager.SendPacket(sylefen.Packet.Type.BUFF_REMOVED, send);
        }
    }

    /// <summary>
    /// Destroys all buffs, optionally sends one BUFF_REMOVED packet per buff for the own unit, then
    /// empties the list.
    /// </summary>
    void CancelAllBuffs(bool sendToServer = false)
    {
        for (int i = 0; i < buffs.Count; ++i)
        {
            BuffBase b = buffs[i];
            b.destroy();

            if (sendToServer && isMe)
            {
                BuffRemoved send = new BuffRemoved();
                send.unitID = id;
                send.buffID = (int)b.dataID;

                ClientManager.SendPacket(sylefen.Packet.Type.BUFF_REMOVED, send);
            }
        }
        buffs.Clear();
    }

    /// <summary>
    /// Answers from the first buff with this id. An expired buff still in the list reports false
    /// until CommonUpdate prunes it.
    /// </summary>
    public virtual bool HasBuff(int dataID)
    {
        for (int i = 0; i < buffs.Count; ++i)
        {
            BuffBase b = buffs[i];
            if ((int)b.dataID == dataID)
                return b.isValid();
        }

        return false;
    }

    /// <summary>
    /// Returns the first matching buff whether or not it is still valid.
    /// </summary>
    protected BuffBase GetBuff(int dataID)
    {
        for (int i = 0; i < buffs.Count; ++i)
        {
            BuffBase b = buffs[i];
            if ((int)b.dataID == dataID)
                return b;
        }

        return null;
    }

    /// <summary>
    /// Tries to start a one-tile step and returns true if it did; it refuses while a step is in
    /// progress. The blocked-tile test runs only when dir equals the current facing. A step in a
    /// new direction is accepted so the unit turns, and InCameraUpdate then finds the wall and
    /// stops it.
    /// </summary>
    public virtual bool go(Vector2 dir)
    {
        if (isMoving)
            return false;

        if (isPushing && !isDashing)
        {
            // Remote players already being pushed are reconciled by snapping. Moving along the
            // push before it is half done pulls the unit back one tile, and any other direction
            // moves it past the push tile. Example: pushed right with progress 0.3 and new input
            // right moves it back 32 units.
            if (unitInfo.playerID != -1 && !isMe)
            {
                isPushing = false;
                Vector3 dirPush = pushingDirection;
                if (dirPush.x == dir.x && dirPush.y == dir.y)
                {
                    if (moveRatio < 0.5f)
                    {
                        stop();
                        gamePosition -= new Vector2(dirPush.x, dirPush.y) * 32f;
                    }
                    else
                    {
                        stop();
                    }
                }
                else
                {
                    gamePosition += new Vector2(dirPush.x, dirPush.y) * 32f;
                    stop();
                }
            }
            else
                return false;
        }

        // A new step always stops spinning.
        if (_isSpinning)
            StopSpin();

        Terrain2D terrain = Scene_Game.Get().terrain;
        if (!_isMovingByOther)
        {
            if ((int)originDirection.x == dir.x)
            {
                if ((int)originDirection.y == dir.y)
                {
                    if (!terrain.IsMovable(this, dir))
                    {
                        // A blocked remote step is discarded so the queue does not stall on it.
                        if (GameManager.Get().UseMoveQueue && moveDirections.Count > 0)
                        {
                            movePositions.Dequeue();
                            moveDirections.Dequeue();
                        }
                        return false;
                    }
                }
            }
        }

        isMoving = true;
        gameDirection = dir;

        if (_sprite != null)
            _sprite.Play(-1);
        if (_transparentSprite != null)
            _transparentSprite.Play(-1);

        if (_playerUnit != null)
            _playerUnit.lastMoveTime = Time.time;

        // Records where this step began.
        lastPos = (Vector2)gamePosition;
        Add(UnitState.MOVING);
        return true;
    }

    /// <summary>
    /// Ends any step: progress is zeroed and MOVING removed. Sprites keep playing if they are idle
    /// loops or the skin has an idle version of the current action. Otherwise the frame freezes,
    /// except while dashing, in the moving delay, or during a special action other than the down
    /// action.
    /// </summary>
    public virtual void stop()
    {
        moveRatio = 0;
        Remove(UnitState.MOVING);

        if (_sprite.isIdle)
        {
            if (_sprite != null)
                _sprite.Play(-1);
            if (_transparentSprite != null)
                _transparentSprite.Play(-1);
        }
        else if (_sprite.resourceSprite != null && _sprite.resourceSprite.HasAction(GetIdleAction(_sprite.actionName)))
        {
            if (_sprite != null)
                _sprite.Play(-1);
            if (_transparentSprite != null)
                _transparentSprite.Play(-1);
        }
        else
        {
            if (_sprite != null && !isDashing && !isMovingDelay)
            {
                if (!duringSpecialAction || _specialActionName == ACTION_DOWN)
                {
                    _sprite.Stop();
                    if (_transparentSprite != null)
                        _transparentSprite.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Empty hook for subclasses; CommonUpdate sends STURN_ENDED through it.
    /// </summary>
    public virtual void handleEvent(GameEvent e)
    {
    }

	/// <summary>
	/// Picks the body and wing actions each LateUpdate. A special action takes precedence, falling
	/// back to the down idle action and then the down action when the sprite lacks it. Otherwise
	/// the facing picks the direction. Right falls back to the left art plus a flip when the skin
	/// has no right action.
	/// </summary>
	protected virtual void HandleStatusUpdated()
    {
        if (_sprite == null || _shadowSprite == null)
            return;

        PetUnit petUnit = this as PetUnit;

        // A pet standing still outside its Idle state keeps whatever action its own logic set.
        if (petUnit != null && !isMoving && petUnit.petState != PetUnit.PetState.Idle)
            return;

        // Boxed or frozen units always show the down action.
        if (Contains(UnitState.BOX) || Contains(UnitState.ICE))
        {
            SetSpriteAction(ACTION_DOWN);
            return;
        }

        bool reverseSpriteX = false;
        bool reverseWingX = false;

        if (duringSpecialAction && _specialActionName != null)
        {
            isMovingDelay = false;

            if (!sprite.HasAction(_specialActionName))
            {
                _specialActionName = ACTION_DOWN_IDLE;
            }

            if (_specialActionName.Equals(ACTION_DOWN_IDLE))
            {
                if (!sprite.HasAction(ACTION_DOWN_IDLE))
                {
                    _specialActionName = ACTION_DOWN;
                }
            }
            else
            {
                _sprite.Play(isPlayOnceSpecialAction ? 1 : -1);
                if (_transparentSprite != null)
                    _transparentSprite.Play(isPlayOnceSpecialAction ? 1 : -1);

                // A play-once special action ends once the sprite reports playOnce is no longer
                // set.
                if (isPlayOnceSpecialAction && !_sprite.playOnce)
                    duringSpecialAction = false;
            }

            SetSpriteAction(_specialActionName);

            if (_wing != null && _wing.resourceSprite != null && showWing)
            {
                setWingAction(GetActionName(_wing, ActionDirection.Down, false));
            }
        }
        else
        {
            // A zero facing counts as up. Skins with an auto-move direction swap up and down. The
            // flip buff or the global flip setting reverses the facing.
            Vector2 dir = gameDirection;

            if (dir == Vector2.zero)
                dir = Vector2.up;

            if (_resourceUnit != null && _resourceUnit.autoMoveDir.sqrMagnitude > 0)
            {
                if (_resourceUnit.autoMoveDir == Vector2.up)
                    dir = Vector2.down;
                else if (_resourceUnit.autoMoveDir == Vector2.down)
                    dir = Vector2.up;
                else if (_resourceUnit.autoMoveDir == Vector2.left)
                    dir = Vector2.left;
                else if (_resourceUnit.autoMoveDir == Vector2.right)
                    dir = Vector2.right;
            }

            if (HasBuff((int)BuffDataID.DIRECTION_FLIP) || GameManager.Get().FlipSpriteDirection)
                dir *= -1;

            // 좌표기반 액션
            if (dir.y < -0.5)
            {
                // Negative y selects the Up actions and positive y the Down actions.
                SetSpriteAction(GetActionName(_sprite, ActionDirection.Up));
                if (_wing != null && _wing.resourceSprite != null && showWing)
                {
                    setWingAction(GetActionName(_wing, ActionDirection.Up, false));
                }
            }
            else if (dir.y > 0.5)
            {
                SetSpriteAction(GetActionName(_sprite, ActionDirection.Down));
                if (_wing != null && _wing.resourceSprite != null && showWing)
                {
                    setWingAction(GetActionName(_wing, ActionDirection.Down, false));
                }
            }
            else if (dir.x < -0.5)
            {
                SetSpriteAction(GetActionName(_sprite, ActionDirection.Left));
                if (_wing != null && _wing.resourceSprite != null && showWing)
                {
                    setWingAction(GetActionName(_wing, ActionDirection.Left, false));
                }
            }
            else if (dir.x > 0.5)
            {
                if (_sprite.HasAction(ACTION_RIGHT))
                    SetSpriteAction(GetActionName(_sprite, ActionDirection.Right));
                else
                {
                    SetSpriteAction(GetActionName(_sprite, ActionDirection.Left));
                    reverseSpriteX = true;
                }

                if (_wing != null && _wing.resourceSprite != null && showWing)
                {
                    if (_wing.HasAction(ACTION_RIGHT))
                        setWingAction(GetActionName(_wing, ActionDirection.Right, false));
                    else
                    {
                        setWingAction(GetActionName(_wing, ActionDirection.Left, false));
                        reverseWingX = true;
                    }
                }
            }
        }

        // Flip flags are applied every frame; their setters start the rotation coroutines only on
        // change.
        makeSpriteFlip = reverseSpriteX;
        makeWingFlip = reverseWingX;

        if (_wing != null && _resourceUnit != null)
        {
            // Wing offset: y comes from the skin's moving or standing value, and z is -0.1 behind
            // the body for up actions and +0.1 otherwise. Front-wing items negate the whole
            // vector, y included.
            Vector3 WingOffset = new Vector3(0
                , isMoving || isMovingDelay ? _resourceUnit.wingOffsetMovingY : _resourceUnit.wingOffsetStopY
                , ACTION_UP.Equals(_wing.actionName) || ACTION_UP_IDLE.Equals(_wing.actionName) ? -0.1f : 0.1f);

            ResourceItem item = ResourceManager.Get().getItemByID(unitInfo.@base.wing);
            if (item != null && item.frontWing)
                WingOffset *= -1;

            _wing.transform.localPosition = WingOffset;
            if (_transparentWing != null)
                _transparentWing.transform.localPosition = WingOffset;
        }
    }

    /// <summary>
    /// The main sprite is updated only while active, and the transparent copy always.
    /// </summary>
    public void SetSpriteAction(string actionName)
    {
        if (Utility.IsActive(_sprite))
            _sprite.actionName = actionName;

        if (_transparentSprite != null)
            _transparentSprite.actionName = actionName;
    }

    /// <summary>
    /// Wing actions restart as loops on each call.
    /// </summary>
    protected void setWingAction(string actionName)
    {
        if (Utility.IsActive(_wing))
        {
            _wing.actionName = actionName;
            _wing.Play(-1);
        }

        if (_transparentWing != null)
        {
            _transparentWing.actionName = actionName;
            _transparentWing.Play(-1);
        }
    }

    private enum ActionDirection
    {
        Up,
        Down,
        Left,
        Right
    };

    /// <summary>
    /// Picks an idle, walking or slide action for one direction. After a step, walking stays for
    /// INTERVAL seconds so the animation does not flicker to idle between tiles. Running maps and
    /// two listed stages never idle. Under a flip effect, if the chosen action is missing, the
    /// opposite direction is used without the delay or a second flip.
    /// </summary>
    private string GetActionName(GameSprite sprite, ActionDirection dir, bool useMovingDelay = true, bool canEventFlip = true)
    {
        if (sprite == null)
            return string.Empty;

        //#CHURO-859 #CHURO-855 인간 평상시 동작 수정.
        float INTERVAL = 0.35f;
        // The grace interval is 0.1 s for the local unit and pets, 1 s for AI in delay modes, and
        // 0.35 s otherwise.
        if (isMe || isPet)
            INTERVAL = 0.1f;
        else if (Constants.Mode.IsAIActionDelayMode(Scene_Game.Get().room.mode) && unitInfo.playerID == -1)
            INTERVAL = 1f;

        // isMovingDelay is a field shared by every call, so the last call in a frame, such as a
        // wing call with useMovingDelay false, decides its value. Example: with 0.35 s, a step at
        // 10.00 keeps walking frames until 10.35.
        isMovingDelay = (Time.time - _lastMoveAt) < INTERVAL;

        if (!useMovingDelay)
            isMovingDelay = false;

        string action = null;
        // idle
        if (!isMoving)
        {
            // 기본 idle 정보

            switch (dir)
            {
                case ActionDirection.Up:
                    action = ACTION_UP_IDLE;
                    break;
                case ActionDirection.Down:
                    action = ACTION_DOWN_IDLE;
                    break;
                case ActionDirection.Left:
                    action = ACTION_LEFT_IDLE;
                    break;
                case ActionDirection.Right:
                    action = ACTION_RIGHT_IDLE;
                    break;
            }
        }

        // The current map must be found by id, since its running flag is read directly.
        bool useNoIdle = ResourceManager.Get().getMapByID(Scene_Game.Get().terrain.dataID).isRunningMap || StoryModeConstants.IsHeroesEP2Stage2(Scene_Game.Get().terrain.dataID) || StoryModeConstants.IsHeroesEP3Stage4(Scene_Game.Get().terrain.dataID);
        if (isMoving || isMovingDelay || !sprite.HasAction(action) || useNoIdle)
        {
            // The timestamp refreshes when walking is chosen outside the delay window, so
            // continuous motion renews it every interval.
            if (!isMovingDelay && useMovingDelay)
                _lastMoveAt = Time.time;

            switch (dir)
            {
                case ActionDirection.Up:
                    action = ACTION_UP;
                    break;
                case ActionDirection.Down:
                    action = ACTION_DOWN;
                    break;
                case ActionDirection.Left:
                    action = ACTION_LEFT;
                    break;
                case ActionDirection.Right:
                    action = ACTION_RIGHT;
                    break;
            }
        }

        // Slide actions replace walking in slip areas, but only for skins that have the up slide
        // action.
        if (isPushing || isMoving || isMovingDelay)
        {
            if (_inSlipingArea && sprite.HasAction(ACTION_UP_SLIDE))
            {
                switch (dir)
                {
                    case ActionDirection.Up:
                        action = ACTION_UP_SLIDE;
                        break;
                    case ActionDirection.Down:
                        action = ACTION_DOWN_SLIDE;
                        break;
                    case ActionDirection.Left:
                        action = ACTION_LEFT_SLIDE;
                        break;
                    case ActionDirection.Right:
                        action = ACTION_RIGHT_SLIDE;
                        break;
                }
            }
        }

        if (canEventFlip)
        {
            if (HasBuff((int)BuffDataID.DIRECTION_FLIP) || GameManager.Get().FlipSpriteDirection)
            {
                // 액션 반대쪽에 액션 프레임이 존재하는지 여부
                if (!sprite.HasAction(action))
                {
                    // The opposite direction's action is returned whole, so the resource 2737
                    // override below is skipped on this path.
                    ActionDirection flippedDir = ActionDirection.Down;
                    if (dir == ActionDirection.Down)
                        flippedDir = ActionDirection.Up;
                    else if (dir == ActionDirection.Up)
                        flippedDir = ActionDirection.Down;
                    else if (dir == ActionDirection.Left)
                        flippedDir = ActionDirection.Right;
                    else if (dir == ActionDirection.Right)
                        flippedDir = ActionDirection.Left;

                    return GetActionName(sprite, flippedDir, false, false);
                }
            }
        }

        //Add for CLOUD-40772 히치하이커 : idle 대기시 자연스러운 엄지손가락 모습을 보이도록 경고표시 유지
        if (resourceUnit == 2737)
        {
            action = ACTION_DOWN_IDLE;
        }

        return action;
    }

    /// <summary>
    /// Rotates the sprite 180 degrees around y for a flip, or back to 0, at the end of the frame.
    /// Each call writes its own captured value, so when toggles overlap, the coroutine that
    /// finishes last decides the result.
    /// </summary>
    IEnumerator MakeSpiteFlip(MonoBehaviour sprite, bool value)
    {
        if (sprite == null)
            yield break;
        
        yield return new WaitForEndOfFrame();

        sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, value ? 180 : 0, 0));
    }

    /// <summary>
    /// Applies the current skin: sprite resource, animation restart, collider size and position,
    /// scale factor and lift, offsets, corpse, labels, effect anchors, and the optional animator
    /// prefab. It needs both sprites and the resource.
    /// </summary>
    protected virtual void HandleResourceUpdated(bool scaleChanged = false)
    {
        if (_sprite == null || _shadowSprite == null || _resourceUnit == null)
            return;

        ResourceSprite resourceSprite = _resourceUnit.sprite;

        _sprite.resourceSprite = resourceSprite;
        if (_transparentSprite != null)
            _transparentSprite.resourceSprite = resourceSprite;

        if (_sprite.isIdle)
        {
            if (_sprite != null)
                _sprite.Play(-1);
            if (_transparentSprite != null)
                _transparentSprite.Play(-1);
        }
        else if (!Contains(UnitState.MOVING))
        {
            stop();
        }

        // Host zombies use 1.5 and ignore addScale; other units use 1 + addScale. Example:
        // addScale 0.2 gives 1.2.
        float f = isHostZombie ? 1.5f : 1 + addScale;

        if (_boxCollider != null)
            _boxCollider.isTrigger = true;

        if (_unitColliderComponent != null)
        {
            // The collider parent's scale holds the collider size divided by the square root of 2.
            // Example: width 32 gives about 22.6.
            _unitColliderComponent.GetParent().localScale = new Vector3(_resourceUnit.colliderWidth / Mathf.Sqrt(2)
                                                                          , _resourceUnit.colliderHeight / Mathf.Sqrt(2));

            _unitColliderComponent.GetParent().localPosition = new Vector2(0, -height / 2 + (Mathf.Max(_resourceUnit.colliderHeight, 32) / 2));
        }
        _sprite.transform.localScale = Vector2.one;
        // A resource scale other than 1 replaces the scale factor on the main sprite.
        _sprite.SetFixedScale(scaleChanged, new Vector3(f, f, f));
        if (_resourceUnit.scale != 1)
        {
            _sprite.SetFixedScale(true, new Vector3(_resourceUnit.scale, _resourceUnit.scale));
        }
        // The lift is half the extra height. Example: height 64 with factor 1.5 gives 16.
        _addY = height * (f - 1) / 2;
        _sprite.transform.localPosition = new Vector2(0, _addY);
        if (_transparentSprite != null)
        {
            _transparentSprite.SetFixedScale(f > 1, new Vector3(f, f, f));
            _transparentSprite.transform.localPosition = new Vector2(0, _addY);
        }

        xOffset = _resourceUnit.xOffset;
        yOffset = _resourceUnit.yOffset;
        zOffset = _resourceUnit.zOffset;

        if (_corpse != null)
        {
            _corpse.transform.position = groundPosition + new Vector3(0, 24f);
        }

        updateLabelPosition(scaleChanged);

        for (int i = 0; i < _skillEffects.Count; i++)
        {
            // Effects anchored at the unit's bottom are moved by (effectHeight - height) / 2 when
            // the height changes.
            ResourceSkill skill = ResourceManager.Get().getSkillByID(_skillEffects[i].id);
            if (skill.effectOnUnitBottom && _skillEffects[i].skillTransform != null)
                _skillEffects[i].skillTransform.localPosition = new Vector3(0, (skill.effectHeight - height) / 2);
        }

        // The previous prefab instance is destroyed before any new one loads, so skins without a
        // prefab end up with none.
        if (unitAnimator != null)
        {
            unitAnimator = null;
        }

        if (unitAnimObj != null)
        {
            Destroy(unitAnimObj);
        }

        if (_resourceUnit.prefabName != null)
        {
            // Load by new path.
            GameObject prefab = Utility.LoadResource<GameObject>(string.Format("{0}{1}", UNIT_PREFAB_PATH, _resourceUnit.prefabName), true);
            // The unit prefab folder is tried first, then the Resources root.
            if (prefab == null)
            {
                // Try Resources path.
                prefab = Resources.Load(_resourceUnit.prefabName) as GameObject;
            }
            if (prefab != null)
            {
                unitAnimObj = (GameObject)Instantiate(prefab);
                unitAnimObj.transform.SetParent(transform);
                unitAnimObj.transform.localPosition = new Vector3(0, -height / 2);
                unitAnimator = unitAnimObj.GetComponent<Animator>();
            }
        }
    }
	
	public const string UNIT_PREFAB_PATH = "Data/Sprites/UnitPrefab/";
    public const string STR_NAMETAG_PATH = "NameTag";
    public const string STR_MARK = "Mark_";
    public const string STR_BACKGROUND = "Background_";    
    public const string AURA_PATH = "Data/Sprites/Aura/";

    /// <summary>
    /// Stacks the overhead UI above a base point at half the height plus 12 plus the lift, at z
    /// -400. When the sprite is scaled above 1, the height is divided by that scale. Example:
    /// height 64, scale 1 and lift 0 give a base y of 44. Tiny fish and mannequins are skipped.
    /// </summary>
    public void updateLabelPosition(bool forceUpdate = false)
    {
        if (_resourceUnit != null)
        {
            if (ResourceUnit.IsTinyFish(_resourceUnit.id) || ResourceUnit.IsMannequin(_resourceUnit.id))
            {
                return;
            }
        }


        // Nothing moves unless the height changed or forceUpdate is set.
        if (!forceUpdate && _lastHeightForLabels == height)
            return;
       
        _lastHeightForLabels = height;

        if (_defense2Die != null)
        {
            _defense2Die.transform.localPosition = new Vector3(0, height/2 + _addY, -500f);
        }

        float myScale = _sprite.transform.localScale.y;
        Vector3 basePos = new Vector3(0, (myScale <= 1 ? height : height / myScale) / 2 + 12.0f + _addY, -400f);

        // Name, balloon, medic and chat UI are placed only for units whose pooling tag is MOVABLE
        // or NONE.
        if (pooling == PoolingTag.MOVABLE || pooling == PoolingTag.NONE)
        {
            Vector3 petPos = basePos - new Vector3(0, 12);
            if (_civilWarHP != null)
                _civilWarHP.transform.localPosition = petPos;

            Vector3 nameLabelPos = basePos;
            if (_nameLabel != null)
            {
                _nameLabel.transform.localPosition = nameLabelPos;
            }

            Vector3 nameTagPos = basePos;
            if (_nameEmblem != null)
                _nameEmblem.transform.localPosition = nameTagPos;

            // The balloon and medic icons sit 22 right of and 19 below the base.
            Vector3 balloonpos = basePos;
            balloonpos.x += 22f;
            balloonpos.y -= 19f;

            if (_balloonSprite != null)
                _balloonSprite.SetOriginPosition(balloonpos);

            if (_medic != null)
                _medic.SetOriginPosition(balloonpos);

            Vector3 otherLabelpos = basePos + new Vector3(0, 16, 0);

            // The lover label takes the first slot 16 above the base and pushes the clan plane 12
            // higher; the clan plane pushes the emblem 10 higher. Example: base 44 gives lover 60,
            // clan 72 and emblem 82. _loverLabel must be assigned when a ring is equipped.
            if (_isCoupleRingEquiped)
            {
				_loverLabel.transform.localPosition = otherLabelpos;
				otherLabelpos.y += 12;
            }

            if (_clanLabel != null && _clanLabel.text.Length != 0)
            {				
                _clanPlane.transform.localPosition = otherLabelpos;
                otherLabelpos.y += 10;
            }

            if (_emblem != null)
            {
                _emblem.transform.localPosition = otherLabelpos;
            }

            Vector3 chatBalloonPos = basePos + new Vector3(0, 13.5f, 0);
            _chatBalloonPosition = chatBalloonPos;
            if (_chatBalloon != null)
            {
                _chatBalloon.transform.localPosition = chatBalloonPos;
            }
        }

        // The health bar sits 9 below the base at z -510, in front of the labels.
        Vector3 hpBarPos = basePos - new Vector3(0, 9, 0);
        if (_hpBar != null)
        {
            _hpBar.transform.localPosition = new Vector3(hpBarPos.x, hpBarPos.y, -510);
        }

        if (_playerUnit != null)
        {
            Vector3 pos = basePos;
            pos.y += 50;

            if (_playerUnit.hostzombieEffect != null)
            {
                _playerUnit.hostzombieEffect.transform.localPosition = new Vector2(pos.x, pos.y);
            }
        }
    }

    /// <summary>
    /// Applies a full state bitmask. It compares each enum value with the current bits, without
    /// vehicle redirection, and fires the added or removed handler. Handlers run before the field
    /// changes, so inside them Contains still reports the old bits. The own unit keeps its local
    /// MOVABLE bit whatever the server sent.
    /// </summary>
    private void ApplyState(int newState)
    {
        foreach (UnitState us in System.Enum.GetValues(typeof(UnitState)))
        {
            bool flag = (newState & (int)us) != 0;
            if (flag && !Contains(us, false))
                OnStateAdded(us);
            if (!flag && Contains(us, false))
                OnStateRemoved(us);
        }

        // Always set movable if no block state.
        if (isMe)
        {
            bool f = (state & (int)UnitState.MOVABLE) != 0;
            if (f)
            {
                newState |= (int)UnitState.MOVABLE;
            }
            else
            {
                newState &= ~(int)UnitState.MOVABLE;
            }
        }
        // Apply to state.
        state = newState;
        // Mirrors the new bits to the local player record.
        if (isMe)
        {
            // 로컬 데이터에 적용한다.
            GameManager.Get().myPlayerUnit.lastState = newState;
        }
    }

    /// <summary>
    /// A rider in a vehicle with more than one partner, whose master is someone else, reads its
    /// state from the master through Contains.
    /// </summary>
    protected override void CacheUnitState()
    {
        base.CacheUnitState();

        //vehicle일 경우 Vehicle의 state만 본다.

        _useMasterState = _playerUnit != null &&
                          _playerUnit.vehicle != null &&
                          _playerUnit.vehicle.partners.Count > 1 &&
                          !_playerUnit.vehicle.GetMaster().isMe;
    }

    /// <summary>
    /// Applies a server unit snapshot. The order matters: infection is checked before unitInfo is
    /// replaced, then the merge, the state diff, names and overhead UI, skin choice, position,
    /// wing, aura, state visuals and layout, special action, and boss speed.
    /// </summary>
    public virtual void HandleTUnit(TUnit unit, bool applyPosition = true)
    {
        // Show infection effect when a human turns into a zombie
        if( (pooling == PoolingTag.MOVABLE || pooling == PoolingTag.NONE) &&
            GameManager.Get().UseHitEffect && 
            unitInfo != null && 
            _resourceUnit != null &&
            _resourceUnit.useUnitEffect)
        {
            // A human turning into tag 1 plays the infection effect; the old tag comes from the
            // previous snapshot.
            bool get_infected =  Constants.EnemyTag.IsHuman(unitInfo.enemyTag) && (1 == unit.enemyTag);
            if (get_infected)
            {
                ShowEffectInfection();
            }
        }

        // A suicide flag newly set on this snapshot may remove an AI unit.
        if (!Contains(UnitFlag.SUICIDE) && (unit.flag & (int)UnitFlag.SUICIDE) != 0)
        {
            KillAIUnit(unit.flag);
        }

        //FEV:#CHURO-72-NO2 : race condition issue해결 null 체크 제거
        unitInfo = unit;
        // The RESET state bit makes the unit run a full Reset.
        id = unitInfo.id;
        ApplyState(unitInfo.state);

        if (Contains(UnitState.RESET))
            Reset();

        base.name = LocalizerUtility.Localized(unitInfo.name);
        unitInfo.moveSpeed = unitInfo.moveSpeed;
        // Fixed direction settings come straight from the snapshot.
        _useFixedDirection = unitInfo.useFixedDirection;
        _fixedDirection = new Vector2(unitInfo.fixedDirectionX, unitInfo.fixedDirectionY);

        Room room = Scene_Game.Get().room;

        if (pooling == PoolingTag.MOVABLE || pooling == PoolingTag.NONE)
        {
            if (!string.IsNullOrEmpty(unitInfo.name))
            {
                if (_resourceUnit != null && _resourceUnit.isDFUnit && Constants.Mode.IsMedicRespawnMode(room.mode))
                {
                    //medic paramedic 모드에서 dfUnit은 노출시키지 않음.
                }
                else
                {
                    string name = unitInfo.name;
                    Color effectColor = Color.black;
                    Color color = Color.white;
                    // NPC names take their colors from the NPC's resource. They are localized,
                    // with the "//" marker turned into line breaks.
                    if (unitInfo.type == 1 || this is NpcUnit)
                    {
                        Color npcNameColor = Color.yellow;
                        Color npcNameOutlieColor = Color.black;

                        if (unitInfo.@base != null)
                        {
                            ResourceUnit npcResourceUnit = ResourceManager.Get().getUnitByID(unitInfo.@base.dataID);
                            if (npcResourceUnit != null)
                            {
                                npcNameColor = npcResourceUnit.NPCNameColor;
                                npcNameOutlieColor = npcResourceUnit.NPCNameOutlineColor;
                            }
                        }

                        color = npcNameColor;
                        effectColor = npcNameOutlieColor;
                        name = LocalizerUtility.L(unitInfo.name).Replace(SLASH_SLASH, System.Environment.NewLine);
                    }

                    TPlayer player = room.GetTPlayerByID(unitInfo.playerID);
                    // A player unit's name is drawn in the player's nick color next to its emblem.
                    // The name tag image is as wide as the plain name plus the sprite's left and
                    // right borders. Example: text 80 wide with borders of 12 each gives 104.
                    if (unitInfo.type == 0 && player != null && _emblem != null)
                    {
                        _emblem.gameObject.SetActive(isShowEmblem);
                        if (player.@public.emblemID > 0)
                        {
                            ResourceEmblem resourceEmblem = ResourceManager.Get().GetEmblemByID(player.@public.emblemID);
                            if (resourceEmblem != null)
                            {
                                Sprite emblemSprite = null;
                                ResourceManager.Get().emblemSprites.TryGetValue(resourceEmblem.imageName, out emblemSprite);

                                if (emblemSprite != null)
                                    this._emblem.sprite = emblemSprite;
                                else
                                    _emblem.gameObject.SetActive(false);
                            }
                        }

                        name = Utility.NickColor(unitInfo.name, player.@public.nameColor);

                        // In one room mode, once the room starts, the tag sprite is keyed by the
                        // base nameTag, defaulting to 100. Elsewhere, item ids from 1300 up are
                        // used, and 1300 is the default.
                        if (room.troom.mode == 25 && room.isStarted && _nameEmblem != null) //civil war
                        {
                            int nameTag = unitInfo.@base != null ? unitInfo.@base.nameTag : 100;
                            Sprite sprite = DataManager.get().GetSprite(STR_NAMETAG_PATH, string.Format("RoleNameTag_{0}.png", nameTag));
                            _nameEmblem.sprite = sprite ?? Resources.Load("Data/DefaultSprites/NameTag_Default", typeof(Sprite)) as Sprite;
                            if (_nameEmblem.sprite != null)
                            {
                                float girth = _nameEmblem.sprite.border.x + _nameEmblem.sprite.border.z;
                                _nameLabel2.text = Utility.RemoveNGUISymbols(unitInfo.name);
                                float w = _nameLabel2.preferredWidth + girth;

                                float h = _nameEmblem.sprite.rect.height;
                                _nameEmblem.rectTransform.sizeDelta = new Vector2(w, h);
                            }
                        }
                        else
                        {
                            int itemID = 1300; //1300:default

                            if (unitInfo.@base != null)
                            {
                                int nameTagId = (int)unitInfo.@base.nameTag;
                                if (nameTagId >= 1300) itemID = nameTagId;
                            }

                            var item = ResourceManager.Get().getItemByID(itemID);
                            if (item != null && _nameLabel != null && _nameLabel2 != null)
                            {
                                _nameLabel2.text = Utility.RemoveNGUISymbols(unitInfo.name);
                                Sprite sprite = DataManager.get().GetSprite(STR_NAMETAG_PATH, item.textureName);
                                _nameEmblem.sprite = sprite ?? Resources.Load("Data/DefaultSprites/NameTag_Default", typeof(Sprite)) as Sprite;
                                if (_nameEmblem.sprite != null)
                                {
                                    float girth = _nameEmblem.sprite.border.x + _nameEmblem.sprite.border.z;
                                    float w = _nameLabel2.preferredWidth + girth;
                                    float h = _nameEmblem.sprite.rect.height;
                                    _nameEmblem.rectTransform.sizeDelta = new Vector2(w, h);
                                }
                                else
                                {
                                    Utility.LogWarning("** " + item.textureName);
                                }
                            }
                        }

						//ClanAsset

						_hasClan = !string.IsNullOrEmpty(player.@public.clanName);

                        // The clan mark and background are looked up by prefixed ids, and a
                        // missing sprite hides its part. With both ids negative the label is
                        // centered; otherwise the mark sits to the left of the label.
                        if (_clanLabel != null && _clanLabel.text != null)
                        {
                            if (_hasClan)
                            {
                                _clanLabel.text = player.@public.clanName;
                                Sprite markSprite = null;
                                ResourceManager.Get().clanMarkSprites.TryGetValue(STR_MARK + player.@public.clanMark0ID, out markSprite);
                                Sprite bgSprite = null;
                                ResourceManager.Get().clanMarkSprites.TryGetValue(STR_BACKGROUND + player.@public.clanMark1ID, out bgSprite);

                                if (markSprite != null)
                                {
                                    this._clanMark.sprite = markSprite;
                                    _clanMark.color = Utility.ColorFrom(player.@public.clanMark0Color);
                                }
                                else
                                {
                                    _clanMark.gameObject.SetActive(false);
                                }

                                if (bgSprite != null)
                                {
                                    this._clanMarkBG.sprite = bgSprite;
                                    _clanMarkBG.color = Utility.ColorFrom(player.@public.clanMark1Color);
                                }
                                else
                                {
                                    _clanMarkBG.gameObject.SetActive(false);
                                }

                                if (player.@public.clanNameColor != 0)
                                {
                                    _clanLabel.color = Utility.ColorFrom(player.@public.clanNameColor);
                                }

                                if (player.@public.clanMark0ID < 0 && player.@public.clanMark1ID < 0)
                                {
                                    _clanLabel.transform.localPosition = Vector3.zero;
                                    _clanMark.gameObject.SetActive(false);
                                }
                                else
                                {
                                    _clanMark.gameObject.SetActive(true);
                                    // Example: label width 60 at scale 0.5 gives markWidth (16 +
                                    // 60) * 0.5 / 2 + 4 = 23, so the mark is at x -16 and the
                                    // label at x 7.
                                    float markWidth = (16 + _clanLabel.width) * _clanLabel.transform.localScale.x / 2 + 4;
                                    float origin = markWidth;
                                    float x = -origin + 7;

                                    _clanMark.transform.localPosition = new Vector3(x, 0, 0);
                                    x += markWidth;
                                    _clanLabel.transform.localPosition = new Vector3(x, 0, 0);
                                }
                            }
                            else
                            {
                                _clanLabel.text = null;
                                _clanMark.gameObject.SetActive(false);
                                _clanMarkBG.gameObject.SetActive(false);
                            }
                        }

                        //CoupleRing
						_isCoupleRingEquiped = unitInfo.@base.ring == 892 && !string.IsNullOrEmpty(player.@public.coupleName);
                        // The lover label appears only with ring item 892 and a couple name set.
                        if (_loverLabel != null)
                        {
                            _loverLabel.text = _isCoupleRingEquiped ? string.Format("{0}{1}", player.@public.coupleName, LocalizerUtility.Localized("Heart")) : null;
                        }

                        // Host zombie status needs both the flag and enemy tag 1.
                        if (_playerUnit != null)
                        {
                            _playerUnit.SetHostZombie(Contains(UnitFlag.HOST_ZOMBIE) && unitInfo.enemyTag == 1);

                            // In two room modes, a started room makes a transparent living player
                            // visible again when it is outside hide areas and outside the fan's
                            // transparent area.
                            if (room.troom.mode == 37 || room.troom.mode == 44)
                            {
                                if (room.isStarted && !_playerUnit.Contains(UnitState.SHADOW)
                                    && !_playerUnit.Contains(UnitState.DEAD)
                                    && _playerUnit.isTransparent
                                    && !_playerUnit.IsInHideArea())
                                {
                                    FanShaped fanShaped = FanShaped.Get();
                                    if (fanShaped != null
                                        && fanShaped.isActiveAndEnabled
                                        && !fanShaped.IsInTransparentArea(_playerUnit))
                                    {
                                        _playerUnit.SetTransparent(false, true);
                                    }
                                }
                            }
                        }

                        if (GameData.Get().skinRefreshAtLobby && room.mode != 18)
                        {
                            int hSkinID = player.@public.oniAvatarID;
                            int zSkinID = player.@public.humanAvatarID;
                            int arrowSkinID = player.@public.arrowAvatarID;
                            ResourceUnit hSkin = ResourceManager.Get().getUnitByID(hSkinID);
                            ResourceUnit zSkin = ResourceManager.Get().getUnitByID(zSkinID);
                            ResourceItem arrowSkin = ResourceManager.Get().getItemByID(arrowSkinID);
                            ResourceSprite ps;
                            if (hSkin != null)
                                ps = hSkin.sprite;
                            if (zSkin != null)
                                ps = zSkin.sprite;
                            if (arrowSkin != null)
                                ps = arrowSkin.sprite;
                        }
                    }
                    else
                    {
                        // Non-player units get a name tag only when their skin enables it; a
                        // nameTag of -1 hides it.
                        if (_emblem != null)
                        {
                            _emblem.gameObject.SetActive(false);
                        }

                        if (_nameEmblem != null)
                        {
                            if (_resourceUnit == null || !_resourceUnit.showNPCNameTag)
                            {
                                Utility.SetActive(_nameEmblem, false);
                            }
                            else
                            {
                                int itemID = 1300; //1300:default

                                if (unitInfo.@base != null)
                                {
                                    int nameTagId = (int)unitInfo.@base.nameTag;
                                    if (nameTagId == -1)
                                    {
                                        Utility.SetActive(_nameEmblem, false);
                                        itemID = nameTagId;
                                    }
                                    else if (nameTagId >= 1300)
                                    {
                                        itemID = nameTagId;
                                    }
                                }

                                var item = ResourceManager.Get().getItemByID(itemID);
                                if (item != null && _nameLabel != null && _nameLabel2 != null)
                                {
                                    _nameLabel.text = unitInfo.name;
                                    _nameLabel2.text = LocalizerUtility.L(unitInfo.name);
                                    Sprite sprite = DataManager.get().GetSprite(STR_NAMETAG_PATH, item.textureName);
                                    _nameEmblem.sprite = sprite ?? Resources.Load("Data/DefaultSprites/NameTag_Default", typeof(Sprite)) as Sprite;
                                    if (_nameEmblem.sprite != null)
                                    {
                                        float girth = _nameEmblem.sprite.border.x + _nameEmblem.sprite.border.z;
                                        float w = _nameLabel2.preferredWidth + girth;

                                        float h = _nameEmblem.sprite.rect.height;

                                        _nameEmblem.rectTransform.sizeDelta = new Vector2(w, h);
                                        Utility.SetActive(_nameEmblem, true);
                                    }
                                    else
                                    {
                                        Utility.LogWarning("** " + item.textureName);
                                    }
                                }
                            }
                        }
                    }
                    // In team modes, units without a player are colored by enemy tag: 0 red, 3
                    // blue, otherwise white.
                    if (Constants.Mode.IsTeamMode(room.mode))
                    {
                        if (player == null)
                        {
                            if (unitInfo.enemyTag == 0)
                                color = Color.red;
                            else if (unitInfo.enemyTag == 3)
                                color = Color.blue;
                            else
                                color = Color.white;
                        }
                    }
                    if (_nameLabel != null && name != null)
                    {
                        _nameLabel.text = name;
                        _nameLabel.color = color;
                        _nameLabel.effectColor = effectColor;
                    }

                }
            }
        }

        // The skin comes from the snapshot, unless a skin-change buff overrides it. Spawned units
        // keep their current skin.
        if (_resourceUnit != null && Constants.SpawnUnit.IsSpawnUnit(this.resourceUnit))
        {
            //소환된 유닛은 skin 갱신 안함.
        }
        else if (HasBuff((int)BuffDataID.CHANGESKIN))
        {
            BuffBase buff23 = GetBuff((int)BuffDataID.CHANGESKIN);
            resourceUnit = buff23.paramInt;
        }
        else
        {
            resourceUnit = unitInfo.@base.dataID;
        }

        // The balloon sprite is loaded only once per unit, and not for DF units.
        if (_resourceUnit != null && !_resourceUnit.isDFUnit && _balloonSprite != null && _balloonSprite.resourceSprite == null)
        {
            _balloonSprite.resourceSprite = ResourceManager.Get().GetSprite(BALLOON_SPRITE_NAME);
            _balloonSprite.actionName = BALLOON_ACTION_NAME;
            _balloonSprite.Stop();
        }

        // The medic sprite is loaded only in DF2 skill modes. It starts hidden either way.
        if (_medic != null && _resourceUnit != null && !_resourceUnit.isDFUnit && _medic.resourceSprite == null)
        {
            if (Scene_Game.Get() != null && Scene_Game.Get().room != null)
            {
                int _mode = Scene_Game.Get().room.mode;
                if (Constants.Mode.IsDF2SkillMode(_mode))
                {
                    _medic.resourceSprite = ResourceManager.Get().GetSprite(MEDIC_SPRITE_NAME);
                    _medic.actionName = MEDIC_ACTION_NAME;
                    _medic.Stop();
                }
            }
            Utility.SetActive(_medic, false);
        }

        // The server position is applied unless the own unit is dashing or any push is running.
        // The own unit is stopped first so local progress does not carry over. Position and
        // direction are read only when the lists hold exactly two values.
        if (applyPosition && (!isMe || !isDashing) && !isPushing)
        {
            if (isMe)
            {
                isMoving = false;
                stop();
            }
            if (unitInfo.position.Count == 2)
                gamePosition = new Vector2(unitInfo.position[0], unitInfo.position[1]);
            if (unitInfo.direction.Count == 2)
                gameDirection = new Vector2(unitInfo.direction[0], unitInfo.direction[1]);
            lastPos = (Vector2)gamePosition;
        }
        else
        {
            gamePosition = gamePosition;
        }

        // A wing-change buff overrides the base wing. Ids -1 and 0 mean no wing, and box or ice
        // states hide the wings.
        int wing = unitInfo.@base.wing;
        if (HasBuff((int)BuffDataID.CHANGE_WING))
        {
            BuffBase buff29 = GetBuff((int)BuffDataID.CHANGE_WING);
            wing = buff29.paramInt;
        }
        if (_wing != null && wing != -1 && wing != 0 && !Contains(UnitState.BOX) && !Contains(UnitState.ICE))
        {
            ResourceItem wingItem = ResourceManager.Get().getItemByID(wing);

            if (wingItem != null)
            {
                _wing.resourceSprite = wingItem.sprite;
                Utility.SetActive(_wing, true);

                if (_transparentWing != null)
                {
                    _transparentWing.resourceSprite = wingItem.sprite;
                    Utility.SetActive(_transparentWing, true);
                    if (_transparentWing.spriteRenderer != null)
                    {
                        // The transparent wing is drawn faded on the TransparentUnit sorting
                        // layer.
                        _transparentWing.color = new Color(1, 1, 1, TRANSPARENT_ALPHA);
                        _transparentWing.spriteRenderer.sortingLayerName = "TransparentUnit";
                    }
                }
            }
        }
        else
        {
            if (_wing != null)
                Utility.SetActive(_wing, false);

            if (_transparentWing != null)
                Utility.SetActive(_transparentWing, false);
        }

        if (pooling == PoolingTag.MOVABLE || pooling == PoolingTag.NONE)
        {
            int auraID = unitInfo.@base.aura;

            // The aura prefab is rebuilt only when the id changes; the same id with a new snapshot
            // leaves the instance as it is.
            if (_curAuraId != auraID)
            {
                _curAuraId = auraID;

                if (auraID != -1 && auraID != 0 && !Contains(UnitState.BOX) && !Contains(UnitState.ICE))
                {
                    if (_aura != null)
                        Destroy(_aura);

                    ResourceItem item = ResourceManager.Get().getItemByID(auraID);
                    if (item != null)
                    {
                        GameObject prefab = Utility.LoadResource<GameObject>(string.Format("{0}{1}", AURA_PATH, item.prefabName), true);
                        if (prefab != null)
                        {
                            _aura = (GameObject)Instantiate(prefab);
                            _aura.transform.SetParent(transform);
                            _aura.transform.localPosition = new Vector3(0, -height / 2 + 2, 1);
                        }
                    }
                }
                else if (_aura != null)
                {
                    Destroy(_aura);
                }
            }

            if (_iceObject != null)
            {
                _iceObject.SetActive(false);
            }
        }

        // Sprite alpha starts at full. The own unit in SHADOW is drawn faded. BOX swaps in the
        // room's box skin and hides the name, and ICE freezes the sprite and shows the block.
        Color spriteColor = _sprite.color;
        spriteColor.a = 1;

        if (Contains(UnitState.SHADOW))
        {
            if (isMe)
                spriteColor.a = TRANSPARENT_ALPHA;
        }
        else if (Contains(UnitState.BOX))
        {
            _sprite.resourceSprite = ResourceManager.Get().getUnitByID(room.boxSkinUnitID).sprite;
            _sprite.actionName = ACTION_DOWN;
            if (_transparentSprite != null)
            {
                _transparentSprite.resourceSprite = ResourceManager.Get().getUnitByID(room.boxSkinUnitID).sprite;
                _transparentSprite.actionName = ACTION_DOWN;
            }
            makeSpriteFlip = false;
            Utility.SetActive(_nameLabel, false);
        }
        else if (Contains(UnitState.ICE))
        {
            _sprite.Stop();
            if (_transparentSprite != null)
                _transparentSprite.Stop();
            // The ice block is lifted by (63 - height) / 2. Example: height 48 gives 7.5.
            float scale = (63f - height) / 2;
            if (_iceObject != null)
            {
                _iceObject.transform.localPosition = new Vector3(0, scale, -5f);
                _iceObject.SetActive(true);
            }
        }

        updateLayout(true);
        UpdateRenderQueue();
        _sprite.color = spriteColor;

        // An item special action from the snapshot plays; without one, an automatic, non-play-once
        // special action ends.
        if (unitInfo.specialActionID > 0)
        {
            // ItemTable:specialActionID에 해당하는 Action 보여줌 
            SetActionByItem(unitInfo.specialActionID);
        }
        else
        {
            // 아이템 액션은 아이템 액션이 끝나기 전까진 잠금
            // specialActionID가 없을 경우에만 duringSpecialAction false
            if (!isPlayOnceSpecialAction && _isDuringActionOffAutomatic)
                duringSpecialAction = false;
        }

        if (Constants.Mode.IsMedicRespawnMode(Scene_Game.Get().room.mode))
        {
            Scene_Game.Get().RefreshMedicPanel();
        }

        ResourceUnit curResourceUnit = ResourceManager.Get().getUnitByID(resourceUnit);
        // For resource 2603, speedRatio is computed once, using 0 as the unset value, as moveSpeed
        // / maxSpeed. Example: 150 / 300 gives 0.5.
        if (resourceUnit == 2603 /*PATU-P*/)
        {
            if (speedRatio == 0)
                speedRatio = (float)unitInfo.moveSpeed / (float)unitInfo.maxSpeed;

            speedTerm = curResourceUnit.speedTerm;
        }

        // maxSpeed is the larger of the two speeds.
        maxSpeed = (unitInfo.moveSpeed > unitInfo.maxSpeed) ? unitInfo.moveSpeed : unitInfo.maxSpeed;
        SetClosetEffect(unitInfo.duringCloset == 1);
    }

    private float speedTerm;
    private int maxSpeed;
    private float speedRatio;

    /// <summary>
    /// Compact move for remote units only. It applies the state, ignores position while dashing,
    /// keeps the box and ice visuals in sync, records the step, and refreshes the slow timer.
    /// </summary>
    public void HandleUnitMoveShort(TMove move)
    {
        if (isMe)
            return;

        ApplyState(move.state);

        // While dashing, the local dash owns movement, so only the state bits are taken.
        if (isDashing)
            return;

        if (Contains(UnitState.BOX))
        {
            Room room = Scene_Game.Get().room;
            Add(UnitState.BOX);
            _sprite.resourceSprite = ResourceManager.Get().getUnitByID(room.boxSkinUnitID).sprite;
            _sprite.actionName = ACTION_DOWN;
            if (_transparentSprite != null)
            {
                _transparentSprite.resourceSprite = ResourceManager.Get().getUnitByID(room.boxSkinUnitID).sprite;
                _transparentSprite.actionName = ACTION_DOWN;
            }
        }
        else
        {
            Remove(UnitState.BOX);
            if (_resourceUnit != null)
                _sprite.resourceSprite = _resourceUnit.sprite;

            updateLayout();

            if (_transparentSprite != null && _resourceUnit != null)
                _transparentSprite.resourceSprite = _resourceUnit.sprite;
        }

        // ICE stops both sprites and shows the block; losing it restores the skin sprites.
        if (Contains(UnitState.ICE))
        {
            Add(UnitState.ICE);
            _sprite.Stop();
            if (_transparentSprite != null)
                _transparentSprite.Stop();
            if (_iceObject != null)
                _iceObject.SetActive(true);
        }
        else
        {
            Remove(UnitState.ICE);
            if (_iceObject != null)
                _iceObject.SetActive(false);

            if (_resourceUnit != null)
            {
                _sprite.resourceSprite = _resourceUnit.sprite;
                if (_transparentSprite != null)
                    _transparentSprite.resourceSprite = _resourceUnit.sprite;
            }
        }

        // With the queue on, a backlog of more than three steps is dropped. After this has
        // happened five times, counting from zero, the move queue is switched off for everyone
        // through GameManager. Without the queue, the latest step overwrites the pending one.
        if (Contains(UnitState.MOVING))
        {
            if (GameManager.Get().UseMoveQueue)
            {
                if (movePositions.Count > 3)
                {
                    movePositions.Clear();
                    moveDirections.Clear();
                    if (GameManager.Get().moveQueueOverCount++ > 3)
                        GameManager.Get().UseMoveQueue = false;
                }
                movePositions.Enqueue(new Vector2(move.positionX, move.positionY));
                moveDirections.Enqueue(new Vector2(move.directionX, move.directionY));
            }
            else
            {
                movePosition = new Vector2(move.positionX, move.positionY);
                moveDirection = new Vector2(move.directionX, move.directionY);
            }
        }

        // Each packet with SLOW restarts the 1-second slow timer.
        if (Contains(UnitState.SLOW))
        {
            Add(UnitState.SLOW);
            slowTimer = 1f;
        }
        else
        {
            Remove(UnitState.SLOW);
            slowTimer = -1f;
        }
    }

    /// <summary>
    /// Applies one hit: health is reduced and floored at 0, raid score is updated, then hit
    /// visuals, sound, shock balloon and the 2-second health bar follow. An AI unit that reaches 0
    /// and is removed plays only the sound.
    /// </summary>
    public void HandleUnitAttacked(int skillID, int damage, bool backAttacked = false, bool isCritical = false)
    {
        unitInfo.hp = System.Math.Max(0, unitInfo.hp - damage);

        // Resources 2801 and 2808 add the damage to the raid score and show it, but only when the
        // room runs the Halloween raid manager.
        if (resourceUnit == 2801 || resourceUnit == 2808)
        {
            ModeManagerBase modeManager = Scene_Game.Get().room.modeManager;
            Mode41Manager_HALLOWEEN_RAID raidManager = modeManager as Mode41Manager_HALLOWEEN_RAID;
            if (raidManager != null)
            {
                raidManager.score += damage;
                Scene_Game.Get().defense2Score.SetScore(Scene_Game.Get().room.isStarted, raidManager.score);
                Scene_Game.Get().ShowPoint(this, damage, true);
            }
        }

        if (unitInfo.hp == 0 && KillAIUnit(unitInfo.flag))
        {
            if (!Constants.Mode.AttackedSoundOffMode(Scene_Game.Get().room.mode))
                PlayAttackedSound(skillID, backAttacked);
            return;
        }

        // In room state 10 hit visuals are suppressed, and the hit timer and flash are cleared.
        if (Scene_Game.Get().room.state == 10)
        {
            _attackedIn = -1f;
            useHitEffect = false;
        }
        else
        {
            // A hit starts the 1-second tint timer. Hit effects need the global setting, a skin
            // that uses unit effects, and a skill flagged for attacked effects.
            _attackedIn = 1f;
            ResourceSkill skill = ResourceManager.Get().getSkillByID(skillID);
            useHitEffect = GameManager.Get().UseHitEffect && _resourceUnit != null && _resourceUnit.useUnitEffect && skill != null && skill.useAttackedEffect;
            if (useHitEffect)
                ShowEffectHit(isCritical);
        }

        _attackedInTempValue = 0f;

        if (!Constants.Mode.AttackedSoundOffMode(Scene_Game.Get().room.mode))
            PlayAttackedSound(skillID, backAttacked);

        if (_balloonSprite != null && !Constants.Mode.BallonActionOffMode(Scene_Game.Get().room.mode))
        {
            Utility.SetActive(_balloonSprite, true);
            _balloonSprite.Stop();
            _balloonSprite.actionName = BALLOON_ACTION_NAME;
            _balloonSprite.Play(1);
        }

        if (_hpBar != null && !Constants.Mode.HpBarOffMode(Scene_Game.Get().room.mode))
        {
            Utility.SetActive(_hpBar, true);
            _hpBarTime = 2f;
        }

        updateLayout();
    }

    public void HandleUnitHealed()
    {
        if (_hpBar != null)
            Utility.SetActive(_hpBar, true);

        _hpBarTime = 2f;
        AudioController.Play("Target_arrow_pow");
        updateLayout();
    }

    /// <summary>
    /// Only when NotSendAILeft is set and the unit has no player: it hands the unit to
    /// HandleUnitLeft and sets isMoving so go refuses further steps. Returns whether it did.
    /// </summary>
    private bool KillAIUnit(int flag)
    {
        if (!GameManager.Get().NotSendAILeft || unitInfo.playerID != -1)
            return false;

        Scene_Game.Get().HandleUnitLeft(this, flag);
        isMoving = true;
        return true;
    }

    /// <summary>
    /// Chooses the hit sound by room and attacker. State 10 is silent. Humans outside the listed
    /// modes get a shock sound, or in one mode a catch sound in one room state; frozen humans are
    /// silent. DF2 skill modes use one sound per skill family, and everything else falls back to a
    /// default.
    /// </summary>
    private void PlayAttackedSound(int skillID, bool backAttacked)
    {
        Room room = Scene_Game.Get().room;
        if (room.state == 10)
            return;

        if (Constants.EnemyTag.IsHuman(unitInfo.enemyTag) && room.mode != 23 && room.mode != 25 && room.mode != 33 && room.mode != 3 && room.mode != 1 && room.mode != 40)
        {
            if (room.mode == 44)
            {
                if (room.state == 3)
                    AudioController.Play("SE_HORROR2_CATCHED");
            }
            else if (!Contains(UnitState.ICE))
            {
                AudioController.Play("SE_SHOCK");
            }
            return;
        }

        if (Constants.Mode.IsDF2SkillMode(room.mode))
        {
            if (ConstantExtensions.IsArcherSkill(skillID))
                AudioController.Play("Target_arrow_pow");
            else if (ConstantExtensions.IsChairmanSkill(skillID))
                AudioController.Play("Target_chair");
            else if (ConstantExtensions.IsMedicSkill(skillID))
                AudioController.Play("Target_syringe");
            else if (ConstantExtensions.IsFirmanSwingSkill(skillID))
                AudioController.Play("SE_FIREMAN_SWING_ATTACKED");
            else if (ConstantExtensions.IsSwordManDashSkill(skillID))
                AudioController.Play("SE_SWORD_HIT");
            else if (ConstantExtensions.IsHitmanWeakSkill(skillID))
                AudioController.Play("SE_HITMAN_WEAK");
            else if (ConstantExtensions.IsHitmanStrongSkill(skillID))
                AudioController.Play("SE_HITMAN_STRONG");
            else if (ConstantExtensions.IsRangerCriticalSkill(skillID))
                AudioController.Play("SE_RANGER_CRI_ATTACK");
            else if (ConstantExtensions.IsRangerSlowSkill(skillID))
                AudioController.Play("SE_RANGER_SLOW_ATTACK");
            else if (ConstantExtensions.IsBackAttackerSkill(skillID))
            {
                if (backAttacked)
                {
                    // A back attack shows skill 1051's effect when hit by 1050, and skill 2006's
                    // effect for any other back-attacker skill.
                    ResourceSkill backSkill = ResourceManager.Get().getSkillByID(skillID == 1050 ? 1051 : 2006);
                    Scene_Game.Get().ShowEffect(backSkill, this);
                    AudioController.Play("Back_Attack");
                }
                else
                {
                    AudioController.Play("Ppung_hammer");
                }
            }
            else if (ConstantExtensions.IsSuperStarMikeSkill(skillID))
                AudioController.Play("SE_MIKE_ATTACK");
            else if (ConstantExtensions.IsSingersongwriterLoveSong(skillID))
                AudioController.Play("SE_LOVE_SONG_ATTACK");
            else
                AudioController.Play("SE_SHOCK_AOONI");
            return;
        }

        if (room.mode == 46)
        {
            AudioController.Play("SE_BASEBALL_ATTACK");
            return;
        }

        AudioController.Play("SE_SHOCK_AOONI");
    }

    /// <summary>
    /// Always replaces the previous balloon. Nothing is spawned when the ridden vehicle is dead,
    /// and a remote transparent unit gets a balloon that is never shown.
    /// </summary>
    public void Say(string text)
    {
        if (_chatBalloon != null)
            DespawnChatBalloon(_chatBalloon.transform);

        if (_playerUnit != null && _playerUnit.vehicle != null && _playerUnit.vehicle.IsDead)
            return;

        SpawnChatBalloon();

        if (_chatBalloon != null)
        {
            if (!isMe)
            {
                if (!isTransparent)
                    _chatBalloon.Show(text);
            }
            else
            {
                _chatBalloon.Show(text);
            }
        }
    }

    /// <summary>
    /// Plays the emoticon roopTime times. Remote transparent units show nothing.
    /// </summary>
    public void Emoticon(string actionName, int roopTime = 3)
    {
        if (_balloonSprite != null && (isMe || !isTransparent))
        {
            Utility.SetActive(_balloonSprite, true);
            _balloonSprite.Stop();
            _balloonSprite.actionName = actionName;
            _balloonSprite.Play(roopTime);
        }
    }

    /// <summary>
    /// Players with an id above 0 are destroyed. Any other unit gets state bit 4, its labels, bar
    /// and balloon hidden, and its collider disabled.
    /// </summary>
    public void hide()
    {
        if (_playerUnit != null && unitInfo.playerID > 0)
        {
            destroy();
        }
        else
        {
            ApplyState(state | 4);
            if (_nameLabel != null)
                _nameLabel.gameObject.SetActive(false);
            if (_loverLabel != null)
                _loverLabel.gameObject.SetActive(false);
            if (_hpBar != null)
                _hpBar.gameObject.SetActive(false);
            if (_boxCollider != null)
                _boxCollider.enabled = false;
            if (_chatBalloon != null)
                _chatBalloon.Hide();
        }
    }

    /// <summary>
    /// Despawns only if the pool tracks this transform; the field is cleared in every case.
    /// </summary>
    public void DespawnChatBalloon(Transform t)
    {
        if (Scene_Game.Get().poolChatBalloons.IsSpawned(t))
            Scene_Game.Get().poolChatBalloons.Despawn(t, true);

        _chatBalloon = null;
    }

    /// <summary>
    /// Recomputes overhead visibility with rules applied in order, later ones overriding earlier
    /// ones: hiding states, team, mode manager, observers, skin and vehicle rules. It returns early
    /// without changes when the room, unit info, local player or mode manager is missing.
    /// </summary>
    public virtual void updateLayout(bool forceUpdate = false, bool updateLabels = false)
    {
        if (_resourceUnit != null)
        {
            if (ResourceUnit.IsTinyFish(_resourceUnit.id) || ResourceUnit.IsMannequin(_resourceUnit.id))
                return;
        }

        Room room = GameManager.Get().room;
        if (room == null || unitInfo == null)
            return;

        TPlayer player = room.GetTPlayerByID(unitInfo.playerID);
        bool nameVisible = true;
        // Box, cloaking and cleared units hide name and shadow; SHADOW forces the shadow back on.
        bool shadowVisible = showShadow;

        if (Contains(UnitState.BOX) || Contains(UnitState.CLOAKING) || Contains(UnitState.CLEARED))
        {
            nameVisible = false;
            shadowVisible = false;
        }

        if (Contains(UnitState.SHADOW))
            shadowVisible = true;

        MyPlayerUnit myPlayer = GameManager.Get().myPlayerUnit;
        if (myPlayer == null || myPlayer.unitInfo == null)
            return;

        // Names show for the local player's team and for enemy tag 2, and only when _showName
        // allows it.
        if (myPlayer.unitInfo.enemyTag == unitInfo.enemyTag || unitInfo.enemyTag == 2)
        {
            if (_resourceUnit != null)
                nameVisible = _showName;
        }
        else
        {
            nameVisible = false;
        }

        if (Scene_Game.Get().room.modeManager == null)
            return;

        // The mode manager has the final say before observers and the skin and vehicle rules.
        nameVisible = Scene_Game.Get().room.modeManager.ShowUnitName(this, nameVisible);

        if (Scene_Game.Get().ObserverMode && !Scene_Game.Get().isDuringEffect && unitInfo.type == 0)
            nameVisible = true;

        if (unitInfo.type == 0 && player == null)
            nameVisible = false;

        if (_resourceUnit != null && _resourceUnit.showHPBarAlways)
            nameVisible = false;

        if (isPet && isTransparent)
            nameVisible = false;

        if (_playerUnit != null)
        {
            // A double-ride vehicle draws the name itself, so the unit hides its own name and
            // health bar.
            if (_playerUnit.vehicle is DoubleRideUnit)
            {
                ((DoubleRideUnit)_playerUnit.vehicle).SetNameLabel(!isCorpse && nameVisible);
                nameVisible = false;
                if (_hpBar != null)
                    Utility.SetActive(_hpBar, false);
            }

            if (Scene_Game.Get().terrain != null && StoryModeConstants.IsHeroesEP3Stage4(Scene_Game.Get().terrain.dataID) && _playerUnit.vehicle != null)
            {
                nameVisible = !Contains(UnitState.DEAD) && _playerUnit is MyPlayerUnit;
                if (_hpBar != null)
                    Utility.SetActive(_hpBar, false);
            }
        }

        bool clanVisible = true;
        bool loverVisible = true;
        // In one booth mode, the player currently playing has clan and lover labels hidden.
        if (room.mode == 49)
        {
            bool nowPlaying = ((BoothModeManagerBase)room.modeManager).IsNowPlayingPlayer(unitInfo.playerID);
            clanVisible = !nowPlaying;
            loverVisible = !nowPlaying;
        }

        if (!Constants.SpawnUnit.IsSpawnUnit(resourceUnit))
        {
            if (_nameEmblem != null)
                Utility.SetActive(_nameLabel, !isCorpse && nameVisible);

            if (_clanLabel != null)
                Utility.SetActive(_clanLabel, !isCorpse && nameVisible && clanVisible);

            if (_loverLabel != null)
                Utility.SetActive(_loverLabel, !isCorpse && nameVisible && loverVisible);

            // Name tags for players follow name visibility. NPC tags with no sprite yet are built
            // here from the name tag item, or from item 1300 by default.
            if (_nameEmblem != null)
            {
                if (_resourceUnit == null || !_resourceUnit.showNPCNameTag)
                {
                    Utility.SetActive(_nameEmblem, !isCorpse && nameVisible && unitInfo.type == 0);
                }
                else if (_nameEmblem.sprite == null)
                {
                    int itemID = 1300;
                    if (unitInfo.@base != null)
                    {
                        int nameTagId = unitInfo.@base.nameTag;
                        if (nameTagId >= 1300)
                            itemID = nameTagId;
                    }

                    ResourceItem item = ResourceManager.Get().getItemByID(itemID);
                    if (item != null && _nameLabel != null && _nameLabel2 != null)
                    {
                        _nameLabel2.text = _nameLabel.text;
                        Sprite tagSprite = DataManager.get().GetSprite(STR_NAMETAG_PATH, item.textureName);
                        _nameEmblem.sprite = tagSprite ?? Resources.Load("Data/DefaultSprites/NameTag_Default", typeof(Sprite)) as Sprite;
                        if (_nameEmblem.sprite != null)
                        {
                            float girth = _nameEmblem.sprite.border.x + _nameEmblem.sprite.border.z;
                            float w = _nameLabel2.preferredWidth + girth;
                            float h = _nameEmblem.sprite.rect.height;
                            _nameEmblem.rectTransform.sizeDelta = new Vector2(w, h);
                            Utility.SetActive(_nameEmblem, true);
                        }
                        else
                        {
                            Utility.LogWarning("** " + item.textureName);
                        }
                    }
                }
            }

            if (_clanPlane != null)
                _clanPlane.SetActive(!isCorpse && nameVisible && unitInfo.type == 0 && clanVisible);
        }

        // The shadow hides under the global setting, for corpses and transparent units, when its
        // rules say so, or when the skin disables shadows.
        if (_shadowSprite != null)
            _shadowSprite.SetActive(!GameManager.Get().HideShadow && !isCorpse && !isTransparent && shadowVisible);

        if (_resourceUnit != null && _resourceUnit.disableShadow && _shadowSprite != null)
            _shadowSprite.SetActive(false);

        // The corpse never shows together with an active shadow.
        if (_shadowSprite != null && Utility.IsActive(_shadowSprite) && _corpse != null)
            _corpse.gameObject.SetActive(false);

        updateLabelPosition(forceUpdate);

        if (_emblem != null)
            _emblem.gameObject.SetActive(isShowEmblem);

        if (_wing != null)
            Utility.SetActive(_wing, !isCorpse && !isTransparent && showWing);

        if (_aura != null)
            _aura.gameObject.SetActive(!isCorpse && !isTransparent && showAura);

        if (_transparentWing != null)
            Utility.SetActive(_transparentWing, !isCorpse && isTransparent && showWing);

        // The render queue is refreshed when the room's started flag flips.
        if (_isStarted != room.isStarted)
        {
            _isStarted = room.isStarted;
            UpdateRenderQueue();
        }

        // Some global settings hide every name element.
        if (GameManager.Get().BJModeLevel2 || Constants.SINGLEMODE)
        {
            if (_nameLabel != null)
                Utility.SetActive(_nameLabel, false);
            if (_nameEmblem != null)
                Utility.SetActive(_nameEmblem, false);
            if (_loverLabel != null)
                Utility.SetActive(_loverLabel, false);
            if (_clanPlane != null)
                _clanPlane.SetActive(false);
            if (_emblem != null)
                _emblem.gameObject.SetActive(false);
        }

        if (_playerUnit != null && _playerUnit.pet != null)
            _playerUnit.pet.updateLayout();

        // The death animator follows isDefense2Die, except for a double-ride player on a stage
        // where it is disabled.
        if (_defense2Die != null)
        {
            if ((_playerUnit != null && !(_playerUnit.vehicle is DoubleRideUnit)) || !StoryModeConstants.InActiveDefense2Die(Scene_Game.Get().terrain.dataID))
                _defense2Die.gameObject.SetActive(isDefense2Die);
        }

        // During scene effects the death and medic icons hide, and attached skill effects are
        // removed except in booth modes.
        if (Scene_Game.Get().isDuringEffect)
        {
            if (_defense2Die != null)
                _defense2Die.gameObject.SetActive(false);
            if (_medic != null)
                Utility.SetActive(_medic, false);
            if (!Constants.Mode.IsBoothMode(room.mode))
                RemoveAllSkillEffect();
        }

        // In one room mode, colored bars replace the normal health bar and show only when health
        // is below max. Zombies use their own bar unless state bit 4 is set; others use red for
        // team 0 and blue otherwise.
        if (_civilWarHP != null)
        {
            if (room.mode == 25)
            {
                Utility.SetActive(_civilWarHP, unitInfo.hp != unitInfo.maxHP);
                if (unitInfo != null)
                {
                    if (unitInfo.enemyTag == 1)
                    {
                        if ((unitInfo.state & 4) == 0)
                        {
                            _civilWarHpZombie.fillAmount = (float)unitInfo.hp / unitInfo.maxHP;
                            Utility.SetActive(_civilWarHpZombie, true);
                            Utility.SetActive(_civilWarHpRed, false);
                            Utility.SetActive(_civilWarHpBlue, false);
                        }
                        else
                        {
                            Utility.SetActive(_civilWarHpZombie, false);
                            Utility.SetActive(_civilWarHpRed, false);
                            Utility.SetActive(_civilWarHpBlue, false);
                            Utility.SetActive(_civilWarHP, false);
                        }
                    }
                    else
                    {
                        TPlayer teamPlayer = room.GetTPlayerByID(unitInfo.playerID);
                        if (teamPlayer != null)
                        {
                            if (teamPlayer.game.team == 0)
                            {
                                _civilWarHpRed.fillAmount = (float)unitInfo.hp / unitInfo.maxHP;
                                Utility.SetActive(_civilWarHpRed, true);
                                Utility.SetActive(_civilWarHpBlue, false);
                            }
                            else
                            {
                                _civilWarHpBlue.fillAmount = (float)unitInfo.hp / unitInfo.maxHP;
                                Utility.SetActive(_civilWarHpRed, false);
                                Utility.SetActive(_civilWarHpBlue, true);
                            }
                            Utility.SetActive(_civilWarHpZombie, false);
                        }
                    }
                }
                Utility.SetActive(_hpBar, false);
            }
            else
            {
                Utility.SetActive(_civilWarHP, false);
            }
        }

        // When asked, the nick and clan label texts are refreshed from player data.
        if (updateLabels && unitInfo.type == 0 && player != null && player.@public != null)
        {
            string nick = Utility.NickColor(unitInfo.name, player.@public.nameColor);
            if (_nameLabel != null)
                _nameLabel.text = nick;
            if (_clanLabel != null)
                _clanLabel.text = !string.IsNullOrEmpty(player.@public.clanName) && clanVisible ? player.@public.clanName : null;
        }
    }

    /// <summary>
    /// Puts the name label and balloon at queue 3006 and the health bar at 3011, so the bar draws
    /// over them. These are shared materials, so every renderer using them changes.
    /// </summary>
    protected void UpdateRenderQueue()
    {
        int renderQueue = 3006;

        if (_nameLabel != null)
            _nameLabel.GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueue;

        if (_balloonSprite != null)
            _balloonSprite.renderQueue = renderQueue;

        if (_hpBar != null)
        {
            Material[] materials = _hpBar.GetComponent<MeshRenderer>().sharedMaterials;
            if (materials != null)
            {
                for (int i = 0; i < materials.Length; i++)
                    materials[i].renderQueue = renderQueue + 5;
            }
        }
    }

    /// <summary>
    /// A unit sees itself unless retired. Shadow or retired targets are hidden unless they have a
    /// unit animator or a die effect running. A visibleEnemyTag of -1 is seen by all; otherwise
    /// only by the matching tag.
    /// </summary>
    public bool CanSee(MovableUnit target)
    {
        if (this == target)
            return !Contains(UnitState.RETIRED);

        if (target.Contains(UnitState.SHADOW) || target.Contains(UnitState.RETIRED))
        {
            if (target.unitAnimator == null && !target._duringDieEffect)
                return false;
        }

        if (target.unitInfo.visibleEnemyTag == -1)
            return true;

        return target.unitInfo.visibleEnemyTag == _unitInfo.enemyTag;
    }

    /// <summary>
    /// Reads flags from unitInfo; it is false while unitInfo is null.
    /// </summary>
    public bool Contains(UnitFlag flag)
    {
        if (unitInfo == null)
            return false;

        return (unitInfo.flag & (int)flag) != 0;
    }

    /// <summary>
    /// Riders read the vehicle master's state, except for MOVING, which stays personal. Pass
    /// useVehicle false to read the unit's own bits.
    /// </summary>
    public bool Contains(UnitState stateToFind, bool useVehicle = true)
    {
        if (_useMasterState && useVehicle && stateToFind != UnitState.MOVING)
        {
            PlayerUnit master = _playerUnit.vehicle.GetMaster();
            if (master != null)
                return master.CachedContains(stateToFind);
        }

        return CachedContains(stateToFind);
    }

    /// <summary>
    /// Sets bits locally and mirrors them to the local player's record. A packet is sent only when
    /// asked and only for the own unit. No-op while unitInfo is null.
    /// </summary>
    protected void Add(UnitState newState, bool sendToServer = false)
    {
        if (unitInfo == null)
            return;

        state |= (int)newState;
        if (isMe)
        {
            Scene_Game.Get().player.lastState = state;
            if (sendToServer)
                Scene_Game.Get().player.SendMove();
        }
    }

    protected void Remove(UnitState stateToRemove, bool sendToServer = false)
    {
        if (unitInfo == null)
            return;

        state &= ~(int)stateToRemove;
        if (isMe)
        {
            Scene_Game.Get().player.lastState = state;
            if (sendToServer)
                Scene_Game.Get().player.SendMove();
        }
    }
	
	/// <summary>
	/// Wings show when a wing is equipped or a wing buff is active. They are hidden for box, ice,
	/// cloaking, cleared, tag 1, and during a special action other than the down idle action.
	/// </summary>
	public bool showWing
	{
		get
		{
			return ((unitInfo != null &&
					unitInfo.@base != null &&
					unitInfo.@base.wing != -1 && unitInfo.@base.wing != 0) || HasBuff((int)BuffDataID.CHANGE_WING)) &&
					!Contains(UnitState.BOX) &&
					!Contains(UnitState.ICE) &&
					!Contains(UnitState.CLOAKING) &&
					unitInfo.enemyTag != 1 &&
					(!duringSpecialAction || _specialActionName == ACTION_DOWN_IDLE) &&
					!Contains(UnitState.CLEARED);
		}
	}

    /// <summary>
    /// Same rules as showWing, but with no buff override and no special action rule.
    /// </summary>
    public bool showAura
    {
        get
        {
            return (unitInfo != null &&
                    unitInfo.@base != null &&
                     unitInfo.@base.aura != -1 &&
                    unitInfo.@base.aura != 0 &&
                    !Contains(UnitState.BOX) &&
                    !Contains(UnitState.ICE) &&
                    !Contains(UnitState.CLOAKING) &&
                    unitInfo.enemyTag != 1 &&
                    !Contains(UnitState.CLEARED));
        }
    }

    /// <summary>
    /// Dash coroutine. It refuses if already dashing, pushed or a corpse. The own unit's controls
    /// lock, the current step finishes, and the dash flag is set, which go, stop and speed read.
    /// After the start delay and effect, it steps dashRange tiles at the dash speed ratio, then
    /// shows the end effect, optionally turns back, waits the final delay, and resets.
    /// </summary>
    public IEnumerator Dash(ResourceSkill skill)
    {
        if (isDashing || isPushing || isCorpse)
            yield break;

        if (!Utility.IsActive(gameObject) || !isActiveAndEnabled)
            yield break;

        // The own unit's controls lock and any held key is released.
        if (isMe)
        {
            Scene_Game.Get().SetController(false);
            GameManager.Get().controller.clickingKey = -1;
        }

        while (isMoving)
            yield return new WaitForEndOfFrame();

        stop();
        _isDashing = true;

        yield return new WaitForSeconds(skill.dashStartDelay);

        if (!skill.dashSoundOff && !Utility.IsNullOrEmpty(skill.shotSound))
            AudioController.Play(skill.shotSound);

        if (_dashPool == null)
            _dashPool = PoolManager.Pools[DASH];

        Transform dashObj = _dashPool.Spawn(BOOSTER_EFFECT);
        if (dashObj != null)
        {
            Animator startAnimator = dashObj.GetComponent<Animator>();
            if (startAnimator != null)
            {
                startAnimator.SetTrigger(START);
                startAnimator.transform.position = groundPosition;
                Vector3 startPos = startAnimator.transform.position;
                // The start effect sits one unit deeper in z unless the unit faces y -1.
                if (gameDirection.y != -1f)
                    startAnimator.transform.position = new Vector3(startPos.x, startPos.y, startPos.z + 1f);
            }
        }

        // InCameraUpdate multiplies speed by this ratio while dashing.
        _dashVelocityRatio = skill.dashSpeed;

        if (skill.dashStartTurnBack)
        {
            gameDirection = -gameDirection;
            yield return new WaitForEndOfFrame();
        }

        if (isMe)
            Add(UnitState.SPEED_UP);

        trailEnabled = true;

        // Each iteration is one tile. A blocked go leaves isMoving false, so that iteration uses
        // up range without moving. The loop ends early if the dash flag is cleared.
        for (int i = 0; i < skill.dashRange; i++)
        {
            if (!isDashing)
                break;

            // Controls are disabled again on every frame while the step runs.
            go(gameDirection);
            while (isMoving)
            {
                if (isMe)
                    Scene_Game.Get().SetController(false);
                yield return new WaitForEndOfFrame();
            }
        }

        trailEnabled = false;

        if (isMe)
            Remove(UnitState.SPEED_UP);

        Transform dashAfterObj = _dashPool.Spawn(BOOSTER_EFFECT);
        if (dashAfterObj != null)
        {
            Animator endAnimator = dashAfterObj.GetComponent<Animator>();
            if (endAnimator != null)
            {
                endAnimator.transform.position = groundPosition;
                // The end effect is offset 42 units sideways and mirrored for horizontal dashes. A
                // dash with facing y -1 gets a deeper z.
                if (gameDirection.x == -1f)
                {
                    endAnimator.SetTrigger(STR_SIDE);
                    endAnimator.transform.position += new Vector3(-42f, 0f, 0f);
                    endAnimator.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                }
                else if (gameDirection.x == 1f)
                {
                    endAnimator.SetTrigger(STR_SIDE);
                    endAnimator.transform.position += new Vector3(42f, 0f, 0f);
                    endAnimator.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                }
                else if (gameDirection.y == 1f)
                {
                    endAnimator.SetTrigger(STR_UPDOWN);
                }
                else if (gameDirection.y == -1f)
                {
                    endAnimator.SetTrigger(STR_UPDOWN);
                    Vector3 endPos = endAnimator.transform.position;
                    endAnimator.transform.position = new Vector3(endPos.x, endPos.y, endPos.z + 1f);
                }
            }
        }

        if (skill.dashTurnBack)
        {
            gameDirection = -gameDirection;
            yield return new WaitForEndOfFrame();
        }

        _isDashFinalDelay = true;
        yield return new WaitForSeconds(skill.dashFinalDelay);
        DashDataReset();
    }

    /// <summary>
    /// Works only while a dash coroutine is running; it stops it and clears the dash state at once.
    /// </summary>
    public void StopDash()
    {
        if (_dashCoroutine != null)
        {
            StopCoroutine(_dashCoroutine);
            trailEnabled = false;
            isMoving = false;
            DashDataReset();
        }
    }

    /// <summary>
    /// Despawns every object in the Dash pool, restores normal speed, clears the dash flags and
    /// gives the own unit its controls back.
    /// </summary>
    public void DashDataReset()
    {
        _dashPool.DespawnAll();
        _dashVelocityRatio = 1f;
        _isDashFinalDelay = false;
        _isDashing = false;
        _dashCoroutine = null;

        if (isMe)
            Scene_Game.Get().SetController(true);
    }

    /// <summary>
    /// Own unit only. It clears the hit timer and adds or removes INVINCIBLE with a server update.
    /// </summary>
    public void SetInvincible(bool set)
    {
        if (!isMe)
            return;

        _attackedIn = -1f;
        if (set)
            Add(UnitState.INVINCIBLE, true);
        else
            Remove(UnitState.INVINCIBLE, true);
    }

    /// <summary>
    /// The own unit shows the respawn UI. All units hide the medic icon, and tag-1 units play the
    /// zombie respawn sound.
    /// </summary>
    public void SuccessRespawn()
    {
        if (isMe && isActiveAndEnabled)
            StartCoroutine(OnSuccessRespawn());

        SetMedicHealing(false);

        if (unitInfo.enemyTag == 1)
            AudioController.Play("SE_ZOMBIE_RESPAWN");
    }

    /// <summary>
    /// Skipped when CannotSurvive is set. Otherwise it resets the unit and shows the medic or
    /// regular success UI for 2 seconds.
    /// </summary>
    private IEnumerator OnSuccessRespawn()
    {
        if (cannotSurvive)
            yield break;

        Reset();

        if (Constants.Mode.IsMedicRespawnMode(GameManager.Get().room.mode))
            Scene_Game.Get().ShowMedicSuccessUI(true);
        else
            Scene_Game.Get().ShowRespawnSuccessUI(true);

        if (unitInfo.enemyTag == 1)
            AudioController.Play("SE_HEART_FAST");

        yield return new WaitForSeconds(2f);

        if (Constants.Mode.IsMedicRespawnMode(GameManager.Get().room.mode))
            Scene_Game.Get().ShowMedicSuccessUI(false);
        else
            Scene_Game.Get().ShowRespawnSuccessUI(false);
    }

    /// <summary>
    /// In medic respawn mode a dead human starts an immediate 3-second respawn attempt and shows
    /// the medic icon.
    /// </summary>
    public void OnTryRespawn()
    {
        if (Contains(UnitState.DEAD) && Constants.EnemyTag.IsHuman(unitInfo.enemyTag) && Constants.Mode.IsMedicRespawnMode(GameManager.Get().room.mode))
        {
            TryRespawn(3f, true);
            SetMedicHealing(true);
        }
    }

    /// <summary>
    /// Runs only on a change. Entering hides the health bar and balloon; both directions rerun the
    /// layout.
    /// </summary>
    public void SetDefense2Die(bool die)
    {
        if (_isDefense2Die == die)
            return;

        _isDefense2Die = die;
        if (_isDefense2Die)
        {
            if (_hpBar != null)
                Utility.SetActive(_hpBar, false);
            if (_balloonSprite != null)
                Utility.SetActive(_balloonSprite, false);
        }

        updateLayout();
    }

    /// <summary>
    /// Side effects when a state bit turns on. Contains still sees the old bits here, because
    /// ApplyState stores the new mask afterwards.
    /// </summary>
    public void OnStateAdded(UnitState s)
    {
        Room room = GameManager.Get().room;
        switch (s)
        {
            case UnitState.DEAD:
                _attackedIn = -1f;
                isMoving = false;
                // In the listed modes, death leaves a corpse, or in medic modes a death marker,
                // and the own unit goes gray and loses controls. Respawnable tag-1 units elsewhere
                // respawn after 5 seconds.
                if ((unitInfo.enemyTag == 1 && room.mode == 21) || room.mode == 30 || (Constants.Mode.IsMedicRespawnMode(room.mode) && Constants.EnemyTag.IsHuman(unitInfo.enemyTag)))
                {
                    if (_playerUnit != null)
                    {
                        _playerUnit.RemoveAllSkillEffect();
                        if (Constants.Mode.IsMedicRespawnMode(room.mode))
                        {
                            if (_playerUnit.vehicle != null)
                                _playerUnit.vehicle.MakeDead();

                            if (!StoryModeConstants.InActiveDefense2Die(Scene_Game.Get().terrain.dataID))
                                _playerUnit.SetDefense2Die(true);
                        }
                        else
                        {
                            _playerUnit.SetCorpse(true);
                        }

                        if (isMe)
                        {
                            Scene_Game.Get().SetGrayscale(true);
                            Scene_Game.Get().SetController(false);
                            Scene_Game.Get().InactiveFrontUI();
                            if (Constants.Mode.IsMedicRespawnMode(room.mode))
                                Scene_Game.Get().ShowInjuryUI(true);
                        }

                        _sprite.Stop();
                        if (_transparentSprite != null)
                            _transparentSprite.Stop();
                    }
                }
                else if (Contains(UnitFlag.CAN_RESPAWN))
                {
                    // In medic modes and one other mode, respawnable zombies become corpses
                    // instead of respawning on a timer.
                    if (unitInfo.enemyTag == 1)
                    {
                        if (Constants.Mode.IsMedicRespawnMode(room.mode) || room.mode == 25)
                        {
                            if (_playerUnit != null)
                                _playerUnit.SetCorpse(true);
                        }
                        else
                        {
                            TryRespawn(5f);
                        }
                    }
                }
                else if (room.mode == 39)
                {
                    if (this is MyPlayerUnit)
                        Scene_Game.Get().SetGrayscale(true);
                }
                break;

            case UnitState.CA_STUN:
                if (room.mode != 44)
                    SetDefense2Die(true);

                if (isMe)
                {
                    Scene_Game.Get().SetController(false);
                    if (room.mode == 34)
                        Scene_Game.Get().SetGrayscale(true);
                }

                _sprite.Stop();
                if (_transparentSprite != null)
                    _transparentSprite.Stop();
                break;

            case UnitState.CLEARED:
                Scene_Game.Get().RefreshPlayerList(true);
                break;

            // Entering SHADOW plays a non-destroying die effect for tag-1 units using effects,
            // except in one mode.
            case UnitState.SHADOW:
                _attackedIn = -1f;
                if (GameManager.Get().UseHitEffect && Scene_Game.Get().room.mode != 22 && _resourceUnit != null && _resourceUnit.useUnitEffect && unitInfo != null && unitInfo.enemyTag == 1)
                    ShowEffectDie(false);
                break;

            case UnitState.SNOW_SLOW:
                if (StoryModeConstants.IsHeroes(Scene_Game.Get().terrain.dataID))
                    AudioController.Play("SE_SLOW_PLAYER");
                break;

            // INVINCIBLE restarts the blink timer. On one stage it revives the vehicle and locks
            // the own player's controls.
            case UnitState.INVINCIBLE:
                invincibleTimer = 0f;
                if (StoryModeConstants.IsHeroesEP3Stage4(Scene_Game.Get().terrain.dataID) && _playerUnit != null && _playerUnit.vehicle != null)
                {
                    if (_playerUnit is MyPlayerUnit)
                        Scene_Game.Get().SetController(false);

                    _playerUnit.vehicle.MakeRevive();
                }
                break;

            case UnitState.RETIRED:
                Scene_Game.Get().ShowInjuryUI(false);
                break;

            case UnitState.NODAMAGE:
                SetAction("invincible", false, false, false);
                AudioController.Play("SE_NO_DAMAGE_ON");
                break;
        }
    }

    /// <summary>
    /// Side effects when a state bit turns off. BOX restores the skin, and the end states reset the
    /// unit once none of the others remain.
    /// </summary>
    public void OnStateRemoved(UnitState s)
    {
        switch (s)
        {
            case UnitState.BOX:
                _sprite.resourceSprite = _resourceUnit.sprite;
                if (_transparentSprite != null)
                    _transparentSprite.resourceSprite = _resourceUnit.sprite;
                break;

            case UnitState.DEAD:
            case UnitState.SHADOW:
            case UnitState.CLEARED:
            case UnitState.RETIRED:
                // Example: DEAD removed while RETIRED is still set returns without a Reset.
                for (int i = 0; i < ResetWhenRemoved.Count; i++)
                {
                    if (s == ResetWhenRemoved[i])
                        continue;

                    if (Contains(ResetWhenRemoved[i]))
                        return;
                }
                Reset();
                break;

            case UnitState.SNOW_SLOW:
                if (StoryModeConstants.IsHeroes(Scene_Game.Get().terrain.dataID))
                    AudioController.Stop("SE_SLOW_PLAYER");
                break;

            case UnitState.INVINCIBLE:
                invincibleRemoved = true;
                if (StoryModeConstants.IsHeroesEP3Stage4(Scene_Game.Get().terrain.dataID) && _playerUnit != null)
                    Scene_Game.Get().SetController(true);
                break;

            case UnitState.BIND:
                RemoveSkillEffect(1546);
                break;

            case UnitState.NODAMAGE:
                duringSpecialAction = false;
                AudioController.Play("SE_NO_DAMAGE_OFF");
                break;
        }
    }

    /// <summary>
    /// Returns the unit to a neutral state: buffs, motion flags, queues, hit, bomb and dash state,
    /// overhead UI, skill effects and casting are all cleared. Player-level corpse, transparency
    /// and vehicle are reset, and the own unit gets its screen and controls back.
    /// </summary>
    private void Reset()
    {
        _colliders.Clear();
        // Buffs are cancelled without packets.
        CancelAllBuffs();

        if (_playerUnit != null)
        {
            _playerUnit.SetCorpse(false);
            _playerUnit.SetTransparent(false, false);
            if (_playerUnit.vehicle != null)
                _playerUnit.vehicle.Reset();

            SetMedicHealing(false);

            if (isMe)
            {
                Scene_Game.Get().SetGrayscale(false);
                Scene_Game.Get().SetController(true);
                Scene_Game.Get().SetSkillBtn(true);
                Scene_Game.Get().ShowInjuryUI(false);
            }
        }

        // Disabling and re-enabling the collider makes the physics engine treat current overlaps
        // afresh.
        if (_boxCollider != null)
        {
            _boxCollider.enabled = false;
            _boxCollider.enabled = true;
        }

        isMoving = false;
        isPushing = false;
        _isDashing = false;
        _isSpinning = false;
        _startBombing = false;
        _endBombing = false;
        _isReadyToBomb = false;
        _dashVelocityRatio = 1f;
        _attackedIn = -1f;
        _attackedInTempValue = 0f;
        _hpBarTime = -1f;
        duringSpecialAction = false;
        _isDuringActionOffAutomatic = true;
        _specialActionName = null;
        moveDirections.Clear();
        movePositions.Clear();
        moveDirection = Vector2.zero;
        pushingDirection = Vector2.zero;
        _inSlipingArea = false;
        _isOverLapSlipingArea = false;
        selfSlow = 0;

        if (hpBar != null)
            Utility.SetActive(hpBar, false);
        if (_balloonSprite != null)
            Utility.SetActive(_balloonSprite, false);
        if (_medic != null)
            Utility.SetActive(_medic, false);

        SetDefense2Die(false);
        RemoveAllSkillEffect();
        _chargeEffect = null;
        _pressEffect = null;
        _pressAnimator = null;
        SetUpperUiPos(Vector3.zero);
        bodyObject.transform.localPosition = Vector3.zero;
        CancelSkillCasting();
        trailEnabled = false;

        if (_dashCoroutine != null)
            StopCoroutine(_dashCoroutine);
        _dashCoroutine = null;

        StopSpin();
        stop();
        moveRatio = 0f;
        // Reassigning runs the gamePosition setter once more after all the flags are cleared.
        gamePosition = gamePosition;
        ResetEffect();
    }

    /// <summary>
    /// Clearing each flag through its setter resets its skill id. The server hears about skill-on
    /// only when one was active.
    /// </summary>
    public void CancelSkillCasting()
    {
        duringCharge = false;
        duringPress = false;
        duringDurationSkill = false;

        if (skillOnID > 0)
        {
            skillOnID = -1;
            SendSkillOnOff();
        }
    }

    /// <summary>
    /// Returns the current unit effect to its pool, clears every effect guard so new effects can
    /// start, and restores white on sprites, vehicle and color effects.
    /// </summary>
    private void ResetEffect()
    {
        if (_effectObj != null)
        {
            Scene_Game.Get().poolUnitEffect.Despawn(_effectObj, true);
            _effectObj = null;
        }

        _duringInfectionEffect = false;
        _duringHitEffect = false;
        _duringDieEffect = false;
        _duringFixEffect = false;

        if (_sprite != null)
            _sprite.color = Color.white;

        if (_playerUnit != null && _playerUnit.vehicle != null)
            _playerUnit.vehicle.SetSpritesColor(Color.white);

        if (sprite != null && sprite.fxRGB != null)
            sprite.ReserveResetFXRGB();

        if (transparentSprite != null && transparentSprite.fxRGB != null)
            transparentSprite.ReserveResetFXRGB();
    }

    /// <summary>
    /// The balloon prefab is chosen by the base balloon id, with negative ids treated as 0.
    /// _nameLabel must exist, because its material is copied for the chat text.
    /// </summary>
    private void SpawnChatBalloon()
    {
        int balloonID = unitInfo.@base.chatBalloon;
        if (balloonID < 0)
            balloonID = 0;

        SpawnPool pool = Scene_Game.Get().poolChatBalloons;
        string prefabName = string.Format("ChatBalloon_{0}_N", balloonID);
        // A balloon id with no prefab falls back to the default balloon.
        Transform tf = pool.prefabs.ContainsKey(prefabName) ? pool.Spawn(prefabName) : pool.Spawn(DEFAULT_CHATBALLOON);
        if (tf == null)
            return;

        _chatBalloon = tf.GetComponent<ChatBalloon>();
        _chatBalloon.Initialize(this, balloonID);
        // The copied material with queue 3007 draws the chat text above the name labels at 3006,
        // without touching their shared material.
        _chatBalloon.chat.material = new Material(_nameLabel.material);
        _chatBalloon.chat.material.renderQueue = 3007;
        tf.SetParent(_chatBalloonCanvas);
        tf.localPosition = _chatBalloonPosition;
        tf.localScale = new Vector3(0.55f, 0.55f);
    }

    /// <summary>
    /// Starts the player's respawn coroutine only while the component is active.
    /// </summary>
    protected void TryRespawn(float fTime, bool startImmediately = false)
    {
        if (_playerUnit != null && isActiveAndEnabled)
            StartCoroutine(_playerUnit.TryRespawnAooni(fTime, startImmediately));
    }

    /// <summary>
    /// Starts a 2-second violet pulse, beginning with a fade out, and marks bombing as started.
    /// </summary>
    public void ReadyToBomb()
    {
        _isReadyToBomb = true;
        _startBombing = true;
        _readyToBombTimer = 2f;
        _readyToBombDecrease = true;
        AudioController.Play("NPC_Bomb_begin");
    }

    /// <summary>
    /// Ignored during scene effects or without a medic sprite.
    /// </summary>
    public void SetMedicHealing(bool set)
    {
        if (_medic == null || Scene_Game.Get().isDuringEffect)
            return;

        if (set)
        {
            Utility.SetActive(_medic, true);
            _medic.Play(-1);
        }
        else
        {
            Utility.SetActive(_medic, false);
            _medic.Stop();
        }
    }

	/// <summary>
	/// Also called directly by InitComponent when the unit returns to a pool. It stops this unit's
	/// shot skill, returns or destroys every attached effect, and despawns the chat balloon.
	/// </summary>
	private void OnDestroy()
	{
		_destroyed = true;

		RemoveSkillUnit(ResourceSkill.EffectType.NONE);

		if (_skillEffects.Count > 0 && PoolManager.Pools.ContainsKey(SKILL_EFFECT))
		{

			SpawnPool skillPool = PoolManager.Pools[SKILL_EFFECT];
			if (skillPool != null)
			{
				for (int i = 0; i < _skillEffects.Count; ++i)
				{
					Transform tf = _skillEffects[i].skillTransform;

					if (tf == null || tf.gameObject == null)
						continue;

					// Effects the pool does not track are destroyed immediately.
					if (skillPool.IsSpawned(tf) )
					{
						skillPool.Despawn(tf, true);
					}
					else
						DestroyImmediate(tf.gameObject);
				}

				_skillEffects.Clear();
			}
		}

		//chatBalloon

		if (_chatBalloon != null && Scene_Game.Get() != null)
		{
			if (Scene_Game.Get().poolChatBalloons.IsSpawned(_chatBalloon.transform))
			{
				Scene_Game.Get().poolChatBalloons.Despawn(_chatBalloon.transform, true);
			}
		}
	}

	/// <summary>
	/// EffectType.NONE stops this unit's shot skill of any type; any other type stops it only if it
	/// matches.
	/// </summary>
	public void RemoveSkillUnit(ResourceSkill.EffectType type = ResourceSkill.EffectType.NONE)
	{
		if (Scene_Game.Get() != null && Scene_Game.Get().shotSkills != null && Scene_Game.Get().shotSkills.ContainsKey(id))
		{
			ShotSkillUnit skillUnit = Scene_Game.Get().shotSkills[id];

			if (type != ResourceSkill.EffectType.NONE && skillUnit.skill.effectType != type)
				return;
			skillUnit.OnStopSkill();
		}
	}

	protected System.Collections.Generic.List<UnityEngine.Collider2D> _colliders = new System.Collections.Generic.List<UnityEngine.Collider2D>();

	/// <summary>
	/// Effects become children of the unit so they follow it.
	/// </summary>
	public void AddSkillEffect(Transform effect, ResourceSkill skill)
    {
        if (effect == null)
            return;

        _skillEffects.Add(new SkillEffect(effect, skill));
        effect.SetParent(transform);
    }

    /// <summary>
    /// Removes only the first matching entry, and despawns it only if the pool tracks it.
    /// </summary>
    public void RemoveSkillEffect(Transform effect)
    {
        if (effect == null)
            return;

        SpawnPool effectPool = PoolManager.Pools[SKILL_EFFECT];

        for (int i = 0; i < _skillEffects.Count; ++i)
        {
            Transform eft = _skillEffects[i].skillTransform;
            if (eft == effect)
            {
                _skillEffects.RemoveAt(i);

                if (effectPool != null && effectPool.IsSpawned(eft) )
                    effectPool.Despawn(eft, true);
                break;
            }
        }
    }

    /// <summary>
    /// Removes only the first effect with this skill id.
    /// </summary>
    public void RemoveSkillEffect(int skillID)
    {
        SpawnPool effectPool = PoolManager.Pools[SKILL_EFFECT];

        for (int i = 0; i < _skillEffects.Count; ++i)
        {
            SkillEffect eft = _skillEffects[i];
            if (skillID == eft.id)
            {
                _skillEffects.RemoveAt(i);

                if (effectPool != null && effectPool.IsSpawned(eft.skillTransform))
                    effectPool.Despawn(eft.skillTransform, true);

                break;
            }
        }
    }

    /// <summary>
    /// Despawns every tracked effect and empties the list, even for entries the pool no longer
    /// tracks.
    /// </summary>
    public void RemoveAllSkillEffect()
    {
        SpawnPool effectPool = PoolManager.Pools[SKILL_EFFECT];

        for (int i = 0; i < _skillEffects.Count; ++i)
        {
            Transform eft = _skillEffects[i].skillTransform;
            if (effectPool != null && effectPool.IsSpawned(eft))
                effectPool.Despawn(eft, true);
        }

        _skillEffects.Clear();
    }

    public bool HasSkillEffect(Transform effect)
    {
        for (int i = 0; i < _skillEffects.Count; i++)
        {
            if (_skillEffects[i].skillTransform == effect)
                return true;
        }

        return false;
    }

    public bool HasSkillEffectByID(int skillID)
    {
        for (int i = 0; i < _skillEffects.Count; i++)
        {
            if (_skillEffects[i].id == skillID)
                return true;
        }

        return false;
    }

    public SkillEffect GetSkillEffect(Transform effect)
    {
        for (int i = 0; i < _skillEffects.Count; i++)
        {
            if (_skillEffects[i].skillTransform == effect)
                return _skillEffects[i];
        }

        return null;
    }

    /// <summary>
    /// Restarts spinning for the given duration; a stale spin is stopped first.
    /// </summary>
    public void Spin(float duration)
    {
        if (!Utility.IsActive(gameObject))
            return;

        StopSpin();
        _spinCoroutine = StartCoroutine(SpinInner(duration));
    }

    /// <summary>
    /// Also runs from go and Reset. It gives the own unit back its controls and skill buttons even
    /// when no spin was running.
    /// </summary>
    public void StopSpin()
    {
        if (_spinCoroutine != null)
            StopCoroutine(_spinCoroutine);

        _isSpinning = false;
        _spinCoroutine = null;
        if (isMe)
        {
            Scene_Game.Get().SetController(true);
            Scene_Game.Get().SetSkillBtn(true);
        }
    }

    /// <summary>
    /// Turns the facing a quarter turn every 0.1 s: (x, y) becomes (y, -x). Example: (0,1) becomes
    /// (1,0), then (0,-1), then (-1,0). A duration of 0.5 gives about five turns.
    /// </summary>
    IEnumerator SpinInner(float duration)
    {
        if (_isSpinning)
            yield break;

        if (isMe)
        {
            Scene_Game.Get().SetController(false);
            Scene_Game.Get().SetSkillBtn(false);
        }

        while (isMoving)
            yield return new WaitForEndOfFrame();

        stop();
        _isSpinning = true;

        float time = duration;

        while (time > 0)
        {
            time -= 0.1f;
            gameDirection = new Vector2(gameDirection.y, -gameDirection.x);
            yield return new WaitForSeconds(0.1f);
        }

        _isSpinning = false;
        _spinCoroutine = null;

        if (isMe)
        {
            Scene_Game.Get().SetController(true);
            Scene_Game.Get().SetSkillBtn(true);
        }
    }

    /// <summary>
    /// Units from the story or movable pools are wiped by InitComponent and despawned, and the
    /// movable pool also frees the camera target. Other pooled units are only deactivated, and
    /// unpooled ones are destroyed by the base class.
    /// </summary>
    public override void destroy()
    {
        if (PoolManager.Pools[STORYMODEPREFAB].IsSpawned(transform))
        {
            InitComponent();
            PoolManager.Pools[STORYMODEPREFAB].Despawn(transform, true);
            return;
        }

        if (PoolManager.Pools[POOL_MOVABLEUNIT].IsSpawned(transform))
        {
            InitComponent();
            PoolManager.Pools[POOL_MOVABLEUNIT].Despawn(transform, true);
            Utility.SetActive(this, false);
            Scene_Game.Get().followCamera.TryFreeTarget(gameObject);
            return;
        }

        if (pooling != PoolingTag.NONE)
            Utility.SetActive(this, false);
        else
            base.destroy();
    }

    /// <summary>
    /// Prepares a unit for reuse: it runs the cleanup of OnDestroy and Reset, stops coroutines, and
    /// clears identity, skin, state, position, vehicle, pet, sprites and animator. _unitInfo must
    /// be set, because its name is cleared.
    /// </summary>
    private void InitComponent()
    {
        OnDestroy();
        Reset();
        StopAllCoroutines();

        id = -1;
        _unitInfo.name = string.Empty;
        speedTimer = -1f;
        skillGuage = 1f;

        if (_balloonSprite != null)
            _balloonSprite.Stop();

        _updated = false;
        // The setter runs first, then _resourceUnit is nulled explicitly, so the unit ends with no
        // skin whatever the lookup for -1 returns.
        resourceUnit = -1;
        _lastResourceUnit = -1;
        _resourceUnit = null;

        if (_hpBar != null)
            Utility.SetActive(_hpBar, false);

        _isMovingByOther = false;
        state = 0;
        gamePosition = Vector2.zero;

        if (_playerUnit != null)
        {
            if (_playerUnit.vehicle != null)
                _playerUnit.OffRide();
            if (_playerUnit.pet != null)
                _playerUnit.pet.destroy();
        }
        _playerUnit = null;

        if (sprite.spriteRenderer != null)
        {
            sprite.spriteRenderer.sprite = null;
            sprite.resourceSprite = null;
        }

        if (transparentSprite != null && transparentSprite.spriteRenderer != null)
        {
            transparentSprite.spriteRenderer.sprite = null;
            transparentSprite.resourceSprite = null;
        }

        if (_boxCollider != null)
            _boxCollider.enabled = true;

        if (unitAnimator != null)
            unitAnimator = null;

        if (unitAnimObj != null)
            Destroy(unitAnimObj);

        if (_nameLabel != null)
            _nameLabel.text = string.Empty;
    }

    /// <summary>
    /// Turns the name, clan and lover labels on or off, including a double-ride vehicle's name.
    /// </summary>
    public void SetLabels(bool set)
    {
        if (_nameLabel != null)
            Utility.SetActive(_nameLabel, set);
        if (_clanLabel != null)
            Utility.SetActive(_clanLabel, set);
        if (_loverLabel != null)
            Utility.SetActive(_loverLabel, set);

        if (_playerUnit != null && _playerUnit.vehicle is DoubleRideUnit)
            ((DoubleRideUnit)_playerUnit.vehicle).SetNameLabel(set);
    }

    public bool LabelActived()
    {
        return _nameLabel == null ? false : _nameLabel.isActiveAndEnabled;
    }

    /// <summary>
    /// Plays an item's action. Player units may play only actions their skin item lists, except
    /// item 7000, which any unit may play and which its pet copies.
    /// </summary>
    public void SetActionByItem(int itemID)
    {
        ResourceItem item = ResourceManager.Get().getItemByID(itemID);
        if (item == null)
            return;

        if (unitInfo.playerID != -1 && itemID != 7000)
        {
            ResourceItem unitItem = ResourceManager.Get().getItemByID(resourceUnit);
            if (unitItem == null || !unitItem.HasAction(itemID))
                return;
        }

        if (item.isPlayOnce)
            SetPlayOnceAction(item.actionName);
        else
            SetAction(item.actionName, true);

        if (itemID == 7000 && _playerUnit != null && _playerUnit.pet != null)
            _playerUnit.pet.SetAction(item.actionName);
    }

    /// <summary>
    /// Play-once shortcut for SetAction.
    /// </summary>
    public void SetPlayOnceAction(string actionName, bool useCoolTime = false, bool isDuringActionAutomaticOff = true)
    {
        SetAction(actionName, useCoolTime, true, isDuringActionAutomaticOff);
    }

    /// <summary>
    /// Starts a special action. With useCoolTime it waits 1 s between actions. Corpses, boxed and
    /// frozen units refuse. A dead unit accepts only its dead action, and only once. The unit is
    /// stopped so the action is not overridden by walking.
    /// </summary>
    public void SetAction(string actionName, bool useCoolTime = false, bool isPlayOnce = false, bool isDuringActionOffAutomatic = true)
    {
        if (useCoolTime && Time.time - _specialActionAt < 1f)
            return;

        duringSpecialAction = false;

        if (isCorpse || Contains(UnitState.BOX) || Contains(UnitState.ICE))
            return;

        if (Contains(UnitState.DEAD))
        {
            if (actionName != _resourceUnit.deadAction || _sprite.actionName == _resourceUnit.deadAction)
                return;
        }

        stop();
        isPlayOnceSpecialAction = isPlayOnce && _sprite != null;
        _isDuringActionOffAutomatic = isDuringActionOffAutomatic;
        duringSpecialAction = true;
        _specialActionName = actionName;
        _specialActionAt = Time.time;
    }

    /// <summary>
    /// Schedules an action after a delay, for a set duration; UpdateActionTimer plays it.
    /// </summary>
    public void SetActionTimer(string actionName, float delay, float during)
    {
        _specialActionName = actionName;
        _specialActionDelayTimer = delay;
        _specialActionDuringTimer = during;
    }

    /// <summary>
    /// The duration counts down only after the delay has ended. Ending it clears the backing field
    /// directly, so the wing refresh in the property setter does not run.
    /// </summary>
    private void UpdateActionTimer(float dt)
    {
        if (_specialActionDelayTimer > 0f)
        {
            _specialActionDelayTimer -= dt;
            if (_specialActionDelayTimer <= 0f)
            {
                SetAction(_specialActionName);
                if (_specialActionName == "scream")
                    AudioController.Play("SE_CROW_SCREAM_1");
            }
        }
        else if (_specialActionDuringTimer > 0f)
        {
            _specialActionDuringTimer -= dt;
            if (_specialActionDuringTimer <= 0f)
                _duringSpecialAction = false;
        }
    }

    public void SetBoxColider(bool value)
    {
        if (_boxCollider != null)
            _boxCollider.enabled = value;
    }

    /// <summary>
    /// Creates the wardrobe effect on first use from the shared prefab and places it at the feet
    /// each time it is shown.
    /// </summary>
    public void SetClosetEffect(bool set)
    {
        if (set)
        {
            if (closetEffect == null)
            {
                if (_closetPrefab == null)
                    _closetPrefab = Resources.Load<GameObject>("Fx/Fx_Wardrobe");

                closetEffect = Instantiate(_closetPrefab);
                closetEffect.transform.SetParent(transform);
            }

            closetEffect.transform.localPosition = new Vector3(0f, -height / 2f, -0.2f);
            closetEffect.SetActive(set);
        }
        else if (closetEffect != null)
        {
            closetEffect.SetActive(set);
        }
    }

    /// <summary>
    /// Toggles external movement control; see _isMovingByOther.
    /// </summary>
    public void SetMoveByOther(bool set)
    {
        _isMovingByOther = set;
    }

    /// <summary>
    /// Sets the fixed walking direction used when _useFixedDirection is on.
    /// </summary>
    public void SetFixedDirection(bool set, float x, float y)
    {
        _useFixedDirection = set;
        _fixedDirection.x = x;
        _fixedDirection.y = y;
    }

    public void SetUpperUiPos(Vector3 pos)
    {
        if (_upperUis != null)
            _upperUis.transform.localPosition = pos;
    }

    /// <summary>
    /// Own unit only; sends the current skill-on id to the server.
    /// </summary>
    public void SendSkillOnOff()
    {
        if (!isMe)
            return;

        sylefen.SendSkillOnOff send = new sylefen.SendSkillOnOff();
        send.unitID = id;
        send.skillOnID = skillOnID;

        ClientManager.SendPacket(sylefen.Packet.Type.SEND_SKILL_ON_OFF, send);
    }

    /// <summary>
    /// Returns null when the snapshot has no pet. Otherwise the pet is instantiated as a child,
    /// linked to this unit and initialized from unitInfo.
    /// </summary>
    public PetUnit CreatePet(bool showEffect = true)
    {
        if (unitInfo.pet == null)
            return null;

        pet = Instantiate(Scene_Game.Get().petPrefab).GetComponent<PetUnit>();
        pet.transform.SetParent(transform);
        pet.master = this;
        pet.isPet = true;
        Utility.SetActive(pet, true);
        pet.InitPetInfo(unitInfo);

        if (showEffect)
            pet.ShowSummonEffect();

        return pet;
    }

    /// <summary>
    /// Waits 0.5 s for the unsummon effect, then destroys the pet if it still exists.
    /// </summary>
    public IEnumerator DestroyPet(bool showEffect = true)
    {
        if (pet == null)
            yield break;

        if (showEffect)
            pet.ShowUnSummonEffect();

        yield return new WaitForSeconds(0.5f);

        if (pet != null)
            pet.destroy();
    }

    /// <summary>
    /// The new pet is created only after the old one's removal finishes.
    /// </summary>
    public IEnumerator DestroyAndCreatePet()
    {
        yield return StartCoroutine(DestroyPet(true));
        CreatePet(true);
    }

    /// <summary>
    /// Runs once at a time. Only the main sprite's coroutine spawns the prefab effect.
    /// </summary>
    public void ShowEffectInfection()
    {
        if (_duringInfectionEffect)
            return;

        if (!Utility.IsActive(this))
            return;

        _duringInfectionEffect = true;
        StartCoroutine(EffectInfection(sprite, true));
        if (transparentSprite != null)
            StartCoroutine(EffectInfection(transparentSprite, false));
    }

    /// <summary>
    /// Color sequence of about 0.31 s: white, then steps of 0.8, 0.5, 0.2 and 0; then the effect is
    /// despawned.
    /// </summary>
    private IEnumerator EffectInfection(GameSprite sprite, bool addEffect)
    {
        _2dxFX_ColorRGB fxRgb = sprite.fxRGB;
        fxRgb.SetRGB(true, 1f, 1f, 1f);
        yield return new WaitForSeconds(0.05f);

        if (addEffect)
            AddEffect(INFECTION_EFFECT);

        yield return new WaitForSeconds(0.08f);
        fxRgb.SetRGB(true, 0.8f, 0.8f, 0.8f);
        yield return new WaitForSeconds(0.06f);
        fxRgb.SetRGB(true, 0.5f, 0.5f, 0.5f);
        yield return new WaitForSeconds(0.06f);
        fxRgb.SetRGB(true, 0.2f, 0.2f, 0.2f);
        yield return new WaitForSeconds(0.06f);
        fxRgb.SetRGB(true, 0f, 0f, 0f);

        if (addEffect && _effectObj != null)
        {
            Scene_Game.Get().poolUnitEffect.Despawn(_effectObj, true);
            _effectObj = null;
        }

        _duringInfectionEffect = false;
    }

    /// <summary>
    /// Runs once at a time. Only the main sprite spawns the normal or critical effect.
    /// </summary>
    public void ShowEffectHit(bool showCritical)
    {
        if (_duringHitEffect)
            return;

        if (!Utility.IsActive(this))
            return;

        _duringHitEffect = true;
        StartCoroutine(EffectHit(sprite, true, showCritical));
        if (transparentSprite != null)
            StartCoroutine(EffectHit(transparentSprite, false, showCritical));
    }

    /// <summary>
    /// Shows the fix effect for 1 second; only one runs at a time.
    /// </summary>
    public void ShowEffectFix()
    {
        if (_duringFixEffect)
            return;

        if (!Utility.IsActive(this))
            return;

        _duringFixEffect = true;
        StartCoroutine(EffectFix(sprite, true));
        if (transparentSprite != null)
            StartCoroutine(EffectFix(transparentSprite, false));
    }

    /// <summary>
    /// Shakes the sprite sideways: -5, 5, -4, 3, 0, every 0.04 s, then waits 0.08 s before
    /// despawning the effect.
    /// </summary>
    private IEnumerator EffectHit(GameSprite sprite, bool addEffect, bool isCritical)
    {
        if (addEffect)
            AddEffect(isCritical ? HIT_CRITICAL_EFFECT : HIT_EFFECT);

        sprite.transform.localPosition = new Vector3(-5f, 0f);
        yield return new WaitForSeconds(0.04f);
        sprite.transform.localPosition = new Vector3(5f, 0f);
        yield return new WaitForSeconds(0.04f);
        sprite.transform.localPosition = new Vector3(-4f, 0f);
        yield return new WaitForSeconds(0.04f);
        sprite.transform.localPosition = new Vector3(3f, 0f);
        yield return new WaitForSeconds(0.04f);
        sprite.transform.localPosition = new Vector3(0f, 0f);
        yield return new WaitForSeconds(0.08f);

        if (addEffect && _effectObj != null)
        {
            Scene_Game.Get().poolUnitEffect.Despawn(_effectObj, true);
            _effectObj = null;
        }

        _duringHitEffect = false;
    }

    private IEnumerator EffectFix(GameSprite sprite, bool addEffect)
    {
        if (addEffect)
            AddEffect(FIX_EFFECT);

        yield return new WaitForSeconds(1f);

        if (addEffect && _effectObj != null)
        {
            Scene_Game.Get().poolUnitEffect.Despawn(_effectObj, true);
            _effectObj = null;
        }

        _duringFixEffect = false;
    }

    /// <summary>
    /// Needs the global hit-effect setting and runs once at a time. Only the main sprite's
    /// coroutine may destroy the unit.
    /// </summary>
    public void ShowEffectDie(bool destroy = false)
    {
        if (!GameManager.Get().UseHitEffect)
            return;

        if (_duringDieEffect)
            return;

        if (!Utility.IsActive(this))
            return;

        _duringDieEffect = true;
        StartCoroutine(EffectDie(sprite, true, destroy));
        if (transparentSprite != null)
            StartCoroutine(EffectDie(transparentSprite, false, false));
    }

    /// <summary>
    /// White, then red for 0.05 s each, then a 0.3 s alpha fade through DOTween with the die
    /// effect. After 0.4 s the unit is destroyed, or the sprite is left at TRANSPARENT_ALPHA.
    /// </summary>
    private IEnumerator EffectDie(GameSprite sprite, bool addEffect, bool destroy = false)
    {
        _2dxFX_ColorRGB fxRgb = sprite.fxRGB;
        fxRgb.SetRGB(true, 1f, 1f, 1f);
        yield return new WaitForSeconds(0.05f);
        fxRgb.SetRGB(true, 1f, 0f, 0f);
        yield return new WaitForSeconds(0.05f);

        sprite.spriteRenderer.DOFade(0f, 0.3f);

        if (addEffect)
            AddEffect(DIE_EFFECT);

        yield return new WaitForSeconds(0.4f);
        fxRgb.SetRGB(true, 0f, 0f, 0f);

        if (addEffect && _effectObj != null)
        {
            Scene_Game.Get().poolUnitEffect.Despawn(_effectObj, true);
            _effectObj = null;
        }

        _duringDieEffect = false;

        if (destroy)
            this.destroy();
        else
            sprite.spriteRenderer.color = new Color(1f, 1f, 1f, TRANSPARENT_ALPHA);
    }

    /// <summary>
    /// A unit holds one effect at a time: the previous one is despawned. The new one is parented at
    /// z -500 so it draws in front of the body.
    /// </summary>
    private void AddEffect(string effectName)
    {
        SpawnPool pool = Scene_Game.Get().poolUnitEffect;
        if (pool == null)
            return;

        if (_effectObj != null)
            pool.Despawn(_effectObj, true);

        Transform effect = pool.Spawn(effectName);
        effect.gameObject.SetActive(true);
        effect.SetParent(transform);
        effect.localPosition = new Vector3(0f, 0f, -500f);
        effect.localScale = new Vector3(1f, 1f, 1f);
        _effectObj = effect;
    }

    /// <summary>
    /// Gauge tiers: below 0.1 is 0, below 0.33 is 1, below 0.66 is 2, below 0.99 is 3, otherwise 4.
    /// Example: 0.5 fires FUEL2. The trigger fires only when the tier changes.
    /// </summary>
    private void UpdatePressEffect()
    {
        if (pressEffect == null)
            return;

        float guage = skillGuage;
        int tier;
        if (guage < 0.1f)
            tier = 0;
        else if (guage < 0.33f)
            tier = 1;
        else if (guage < 0.66f)
            tier = 2;
        else if (guage < 0.99f)
            tier = 3;
        else
            tier = 4;

        if (_lastGuageTier != tier)
        {
            _lastGuageTier = tier;
            pressEffect.SetTrigger(string.Format("FUEL{0}", tier));
        }
    }

    /// <summary>
    /// Vertical bounce of 10, -1, 7, then 0 over about 0.13 s; one runs at a time.
    /// </summary>
    public void Shake()
    {
        if (_duringShakeEffect)
            return;

        if (!Utility.IsActive(this))
            return;

        _duringShakeEffect = true;
        StartCoroutine(ShakeInner(sprite));
        if (transparentSprite != null)
            StartCoroutine(ShakeInner(transparentSprite));
    }

    private IEnumerator ShakeInner(GameSprite sprite)
    {
        yield return new WaitForSeconds(0.01f);
        sprite.transform.localPosition = new Vector3(0f, 10f);
        yield return new WaitForSeconds(0.04f);
        sprite.transform.localPosition = new Vector3(0f, -1f);
        yield return new WaitForSeconds(0.04f);
        sprite.transform.localPosition = new Vector3(0f, 7f);
        yield return new WaitForSeconds(0.04f);
        sprite.transform.localPosition = new Vector3(0f, 0f);
        _duringShakeEffect = false;
    }

    /// <summary>
    /// Set by CreatePet. Pets skip the state block in CommonUpdate and use the short moving delay.
    /// </summary>
    [HideInInspector]
    public bool isPet = false;

    bool _duringHitEffect = false;
    bool _duringShakeEffect = false;
    bool _duringDieEffect = false;
    bool _duringInfectionEffect = false;
    bool _duringFixEffect = false;
    /// <summary>
    /// The single effect slot shared by all the Effect coroutines and ResetEffect.
    /// </summary>
    Transform _effectObj;

    public bool duringCharge;
    public ResourceSkill chargeSkill;
    Transform _chargeEffect;
    /// <summary>
    /// Starts at tier 0, so FUEL0 does not fire until another tier has been shown.
    /// </summary>
    int _lastGuageTier = 0;

    public int pressSkillID;
    bool _duringPress;

    public int durationSkillID;
    bool _duringDurationSkill;

    int _skillOnID;

    /// <summary>
    /// Violet tint for the bomb pulse.
    /// </summary>
    private static readonly Color BOMB_TINT_COLOR = new Color(180 / 255f, 0, 1);

    /// <summary>
    /// Gauge-based skill set by ShootSkill; UpdateSkills drains and refills skillGuage for it.
    /// </summary>
    ResourceSkill guageSkill;
    protected PlayerUnit _playerUnit;
    Transform _pressEffect;
    Animator _pressAnimator;

    bool _updated = false;
    /// <summary>
    /// Decides how destroy recycles the unit and whether name UI is handled at all.
    /// </summary>
    public PoolingTag pooling = PoolingTag.NONE;
    GameObject unitAnimObj;

    private float _lastMoveAt;
    /// <summary>
    /// Time of the last special action, used for the 1-second cool time.
    /// </summary>
    private float _specialActionAt;

    /// <summary>
    /// -1 means the health bar is not on a timer.
    /// </summary>
    private float _hpBarTime = -1f;
    private float _attackedIn = -1f;
    
    /// <summary>
    /// ObscuredInt keeps the speed penalty obscured in memory; InCameraUpdate subtracts it from
    /// speed.
    /// </summary>
    protected ObscuredInt _minusSpeed = 0;

    /// <summary>
    /// Default chat balloon position until updateLabelPosition computes one.
    /// </summary>
    private Vector3 _chatBalloonPosition = new Vector3(0, 67f, 0);
    
    private float _readyToBombTimer = -1f;
    /// <summary>
    /// Skill gauge from 0 to 1; InitComponent refills it to 1.
    /// </summary>
    public float skillGuage = 1.0f;
    

    /// <summary>
    /// Speed multiplier while dashing, restored to 1 by DashDataReset and Reset.
    /// </summary>
    protected float _dashVelocityRatio = 1;
    

    protected bool _showName = true;
}
