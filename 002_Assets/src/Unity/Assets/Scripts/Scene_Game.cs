/*
 * Part of Scene_Game that spawns pooled skill effects, positions and orients them, and schedules
 * their return to the pool. It also runs episode-2 defense staging: elevator animator modes, the
 * stage-2 close-and-reopen fade, and the cleanup that tears all of this down. Scripted animations
 * and looping background animations are loaded from Resources and placed on the world canvas.
 * skillDespawnCoroutines links each spawned effect to its pending despawn timer, and it is shared
 * by ShowEffectInner and DestroySkill. Calls come in pairs: PlayAnimation with EndAnimation,
 * PlayBackground with EndBackground, and OnDefense2Ep2Stage2End with ClearEp2Stage2Directing.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using sylefen;
using PathologicalGames;
using UnityEngine;
using System.Collections;
using ProtoBuf;
using UnityEngine.Purchasing;
using ShopItemData = sylefen.ShopItemData;

/// <summary>
/// Scene_Game 에서는 사용자의 입력을 처리한다.
/// 또한 UI 를 설정하고 FollowCamera 를 설정한다.
/// Input 이벤트가 들어오면 실제 플레이어에게 그에 대한 이벤트를 전달하는 역할만 하고, 실제 로직은 Player 클래스에서 처리한다.
/// </summary>
public partial class Scene_Game : Scene_Base
{
    #region defense2Intro
    
    /// <summary>
    /// Both flags are checked in OnApplicationPause on resume, so an intro or outro that ran out
    /// while the app was paused can be ended at once.
    /// </summary>
    private bool _isDuringDefense2Intro;
    private bool _isDuringDefense2Outro;
    private Coroutine defense2Intro;
    private Coroutine defense2Outro;
    private Animator IntroAnim;
    private Animator IntroAnim2;
    private Animator OutroAnim;
    public UIPanel defense2_ending;
    public UISprite df2endingText;
    private UI2DSprite blackMask;
    private UI2DSprite whiteMask;
    private UI2DSprite redMask;
    private GameObject EP2_OutroObject;
    private Animator elevatorBg;
    private Animator elevatorFg;
    private ParticleSystem particleGlass;
    private ParticleSystem particleDust;
    private ParticleSystem particleShake;
    private bool _stageInited;
    /// <summary>
    /// Time.time at which the current defense-2 intro or outro is measured from; OnApplicationPause
    /// moves it to the resume time.
    /// </summary>
    private float _defense2EffectStartTime;

    public string ep2BossMode
    {
        get { return _ep2BossMode; }
    }

    /// <summary>
    /// Set only through setEP2BossMode and cleared to null by DF2EP2DirectingClear; exposed
    /// read-only through ep2BossMode.
    /// </summary>
    private string _ep2BossMode;

    private Animator DJBossSkill;
    private Animator Stage4Bg;
    private Animator EndingCredits;
    private bool _setBlackAtEnd;

    [SerializeField]
    private GameObject _skipCreditsBtn;
    #endregion
    
    
    /// <summary>
    /// Non-null only while an animation started by PlayAnimation runs; EndAnimation does nothing
    /// while it is null.
    /// </summary>
    public ResourceAnimation playingAnimation { get; private set; } // 현재 씬에서 재생중인 애님
    public ResourceAnimation playingBackground { get; private set; } // 현재 씬에서 재생중인 애님
    /// <summary>
    /// Instance created by LoadAnimation for playingAnimation; this class owns it and destroys it
    /// on replacement or end.
    /// </summary>
    private Animator _playingAnimPrefab;
    private Animator _playingBackgroundPrefab;
    public string forcePlayMusic = null;

    private bool _enableController = true;
    private bool _enableSkillBtn = true;

    private Coroutine _beforeWarn;
    private Animator[,] _warnings;

    //기시감
    private Coroutine _ep2Stage2Coroutine;
    private GameSprite _trapTileSprite;

    //공포
    private UI2DSprite _darkMask;
    private  Coroutine  _djSkillCoroutine;
    private Animator _harleyQuinnSkill;
    
    private Animator _samuelSkill;

    private const string POOL_MOVABLEUNIT = "MovableUnit";

    private const string PLAYER_PREFAB = "PlayerPrefab";
    private const string NPC_PREFAB = "NPCPrefab";
    private const string PET_PREFAB = "PetPrefab";
    private const string TINYSTORYMODE_PREFAB = "TinyStoryModePrefab";
    private const string STORYMODE_PREFAB = "StoryModePrefab";

    public const float SPECIAL_ACTION_COOL_TIME = 1f;

    #region selectionMap
    public GameObject selectMapPanel;
    public GameObject customMapPanel;
    public Panel_CustomSetting customSettingPanel;
    public Panel_CustomSetting customSettingPanelPrefab;

    [SerializeField]
    private CC_Grayscale grayscale;

    [SerializeField]
    private CC_PhotoFilter photoFilter;

    public UILabel plazaMapInfoLabel;
    public UILabel plazaMapNameLabel;

    public GameObject secondStartButton;

    #endregion

    public Panel_BossHP BossHP;
    /// <summary>
    /// Fixed at two entries when the object is created.
    /// </summary>
    public Panel_BossHP[] BossHPPair=new Panel_BossHP[2];
    
    public GameObject fog;

    public UITexture black;
    private bool _redPanelToggle;
    static private Scene_Game _singleton;
    [HideInInspector]
    public MyPlayerUnit player;
    public Terrain2D terrain;
    public GameObject mapObjects;
    public GameObject playerPrefab;
    public GameObject myPlayerPrefab;
    public GameObject npcPrefab;
    public GameObject petPrefab;
    public GameObject tinyFishPrefab;
    public GameObject storyModePrefab;
    public GameObject mannequinePrefab;

    public GameObject mealBattlePrefab;
    public GameObject mealBattleFoodTankPrefab;
    public GameObject mealBattleRestoreFoodPrefab;

    public UIPanel inGamePanel;
    public UIPanel rpgPanel;
    public UIPanel commonPanel;
    public GameObject commonTopRight;
    public GameObject rpgTopLeft;
    public GameObject rpgTopRight;
    public GameObject rpgTop;
    public Panel_RespawnAooni respawnAooni;
    public Panel_RespawnAooni respawnAooniPrefab;
    public GameObject panel_dead;
    public GameObject panel_injury;
    public GameObject panel_respawnSuccess;
    public GameObject panel_medicSuccess;
    public GameObject panel_deadPrefab;
    public GameObject panel_injuryPrefab;
    public GameObject panel_respawnSuccessPrefab;
    public GameObject panel_medicSuccessPrefab;
    public Panel_ZombieTrigger zombieTrigger;
    public Defense2Score defense2Score;
    public Panel_Defense2Stage defense2Stage;
    public UIProgressBar defense2Fireman;
    public UIProgressBar sneakProgress;
    public FollowCamera followCamera;

    [HideInInspector]
    public Rect curCameraRect;

    public UIPanel upgradePanel;
    public NPCDialog npcDialog;
    public UILabel mapNameLabel;

    public UISprite dpadSprite;
    public UISprite dpadCtrlSprite;
    public UIImageButton[] skillButtons;
    public UISprite[] skillButtonGauges;
    public UILabel[] skillLevels;
    public UI2DSprite[] skillButtonIcons;
    public GameObject[] sealIcons;
    public GameObject[] bindIcons;

    private bool _isPressing;
    private List<float> _chargingSkillTimeList;

    /// <summary>
    /// Skills, timers and maximum cool times use parallel two-slot arrays with matching indices;
    /// both float arrays start each slot at -1.
    /// </summary>
    private ResourceSkill[] skills = new ResourceSkill[2];
    private ObscuredFloat[] skillTimers = new ObscuredFloat[2] { -1, -1 };
    private ObscuredFloat[] maxCoolTimes = new ObscuredFloat[2] { -1, -1 };

    [SerializeField]
    private GameObject _buffPanel;

    public UIImageButton _specialActionButton;

    [SerializeField]
    private UISprite _actionGauge;

    private float _actionTimer = 0f;
    
    public SpecialActionList specialActionList;
    
    
    [SerializeField]
    private UIImageButton _screenShotButton;
    
    [SerializeField]
    private PlazaUI_Button _plazaContentsButtonPrefab;

    [SerializeField]
    private PlazaUI_Button _plazaContentsButton;

    [HideInInspector]
    public bool tweenStart = false;
    [HideInInspector]
    public bool forceHasAooni;
    public UILabel centerLabel;
    public UISprite centerLabelBg;
    public TweenScale centerLabelTweenScale;
    public TweenAlpha centerLabelTweenAlpha;
    [HideInInspector]
    public float centerLabelTime = -1f;

    public UILabel nameLabel;
    public UILabel modeLabel;
    public GameObject waitingPanel;
    public UIPanel playersPanel;
    public BoxCollider playersPanelParentBoxCollider;
    public TweenPosition playersPanelTweenPosition;
    public TweenAlpha playersPanelTweenAlpha;

    public RoomPlayerLabel[] roomPlayerLabels;
    private Dictionary<long, bool> _playerMute = new Dictionary<long, bool>();

    public Panel_SingleStoryStart singleStoryStartPanel;
    public Panel_SingleStoryModeSelect singleStoryModeSelectPanel;

    public GameObject titlePanel;
    public GameObject exitButton;
    public GameObject startGameButton;
    public GameObject makePublicButton;
    public GameObject inviteGameButton;
    public Panel_Mission missionPanel;
    public GameObject gameTopPanel;
    public UISprite gameTopPanelSprite;
    public UILabel recordLabel;
    public UILabel roundLabel;
    public UI2DSprite criticalSprite;
    public TweenScale criticalSpriteTweenScale;
    public TweenAlpha criticalSpriteTweenAlpha;

    public GameObject timerBonus;
    public UILabel timierBonusLabel;
    public UILabel boothTimeLabel;
    public RectTransform threeHeadZombieCanvas;
    public GameObject threeHeadZombieObject;
    [HideInInspector]
    public Panel_HalloweenRaidInfo  halloweenBossPanel;

    public Panel_Songpyun songpyunPanel;
	public GameObject rankingPanel;
    public UISprite rank;

    private Popup_GameResult popupGameResult;

    public CircleMask circleMask;
    
    [HideInInspector]
    public GameObject ssEp2Sight;
    private float bgmTime;

    public Panel_Warning warningPanel;

    public Panel_Smell panelSmell;
    public Panel_Smell panelSmellPrefab;

    public Panel_Smell panelIceSmell;
    public Panel_Smell panelIceSmellPrefab;

    public Panel_Smell panelMedic;
    public Panel_Smell panelMedicPrefab;

    public Panel_Smell panelTargetSmell;
    public Panel_Smell panelTargetSmellPrefab;

    public Panel_Smell panelHarin;
    public Panel_Smell panelHarinPrefab;

    public Panel_Smell panelUnit;
    public Panel_Smell panelUnitPrefab;

    public Panel_Smell panelSoccer;
    public Panel_Smell panelSoccerPrefab;

    public Panel_Smell panelFix;
    public Panel_Smell panelFixPrefab;

    [HideInInspector]
    public SpawnPool poolShotSkillUnit;

    [HideInInspector]
    public SpawnPool poolSprites;

    [HideInInspector]
    public SpawnPool poolMapObjects;

    [HideInInspector]
    public SpawnPool poolChatBalloons;

    [HideInInspector]
    public SpawnPool poolAnimator;

    [HideInInspector]
    public SpawnPool poolUnitEffect;

    [HideInInspector]
    public SpawnPool poolRide;

    public GameObject macroPanel;
    public UILabel macroSlotName;
    public UILabel[] macroButtons;
    private float[] macroPushedAts;
    public GameObject beforeMacroSlotButton;
    public GameObject NextMacroSlotButton;
    [HideInInspector]
    public int lastMacroSlot;

    public Panel_BGM BGMPanel;
    
    public Panel_Drawing DrawingPanel;

    public UISprite zombieAttackSprite;

    public GameObject customExitButton;

    public UISprite[] wayButton;

    public Canvas worldCanvas;

    #region singleGame

    [SerializeField]
    public MatchingTimer matchingTimer;
    [SerializeField]
    public MatchingTimer matchingTimerPrefab;
    [SerializeField]
    public Panel_RoundResult roundResultPanel;
    [SerializeField]
    public Panel_RoundResult roundResultPanelPrefab;
    
    private bool _observerMode=false;

    [SerializeField]
    private Panel_PlazaUI _plazaUIPanelPrefab;
    private Panel_PlazaUI _plazaUIPanel;

    [SerializeField]
    private Transform _commonBottomRight;
    
    [SerializeField]
    private Panel_Setting _panelSetting;

    [SerializeField]
    private Panel_Setting _panelSettingPrefab;

    [SerializeField]
    private GameObject heartParticle;

    public Panel_Progress progressPanel;

    public Panel_SingleGamePanel SingleGamePanelPanel;

    public Panel_LoadData singleGameLoadData;
    
    public Panel_SingleGotItem singleGotItem;

    public SingleSaveData SingleSaveData;

    public GameObject inventoryPanel;

    public GameObject singleReviveItems;

    public GameObject singleOtherItems;

    public UIButton singleStoryMenuButton;

    public UILabel singleCoinAmount;
    
    public GameObject NNNSpeedPanel;
    public GameObject[] NNNSpeedStack;
    
    const int oldInvisivleWallsCount = 7;
    private ItemTile invisibleWall;
    private List<OldItemTile> oldInvisibleWalls = new List<OldItemTile>();

    public Panel_Escape escapePanel;
    private Animator catchAnim;
    
    public Popup_BoothLobby popupBoothLobby;
    
    [HideInInspector]
    public Panel_SelectBlock_Alert selectBlockPanel;

    [HideInInspector] public Vector2[] catchSwitchPos;
    [HideInInspector] public Vector2 catchEscapePos;

    int _catchSwitchIdx;
    
    [SerializeField]
    private UISprite _respawnAooniText;

    [SerializeField]
    private UISprite _deadText;

    [SerializeField]
    private UISprite _revivalText;

    [SerializeField]
    private UISprite _awesomepieceText;
    
    [SerializeField]
    private UISprite _bonusText;
    
    [SerializeField]
    private UISprite _timeText;
    
    [SerializeField]
    private UISprite _sirenText1;
    
    [SerializeField]
    private UISprite _sirenText2;

    [SerializeField]
    private UISprite _stageText;
    
    [SerializeField]
    private UISprite _stageInfoText;

    [SerializeField]
    private UISprite _recoveryText;

    [SerializeField]
    private UISprite _injuryText;

    public GameObject bombEffectPrefab;

    public InventoryItemPrefab InventoryItemPrefab;

    private bool _isDuringEffect;
    
    private bool _duringCredits;

    private bool _mustLeaveAtResult;


    #endregion

    //채팅 숨기기 상태
    private int _chatHideMode;
    
    #region
    private bool _showGrayscale;
    #endregion
    public ChattingManager chattingManager;
    public GameObject controllerCircle;

    public GameObject controller;
    private int[] _oneshotSkillCount=new int[2];

    private float _zoomDuration = -1;
    private bool _isZoom;
    private float _zoomValue;

    private bool _duringCameraMoveEffect;

    private bool _isCameraWalking;
    private float _fCameraWalkingTimePassed;
    private Vector3 _cameraWalkingFrom;
    private Vector3 _cameraWalkingDest;
    private float _cameraWalkingTime;

    private float _raceLastRefreshAt = 0;

    private double _gameStartTimer = -1d;

    private bool _kickAlert;
    private bool _kickVoteAnswered;

    private List<Couple> coupleList = new List<Couple>();

    #region 관전 기능
    //관전
    public GameObject nextObserveButton;
    public Panel_Observation observationPanel;
    public GameObject ingameObserverCountPanel;
    public UILabel ingameObserverCountLabel;
    private int _observeTargetIndex;
    #endregion
    #region Screen Setting
    //설정창
    [SerializeField]
    private Panel_GameSetting _gameSettingPanel;

    [SerializeField]
    private GameObject _gameSettingButton;
    #endregion

    [SerializeField]
    private UISprite _mapImage;

    [SerializeField]
    private UILabel _mapNameText;

    [SerializeField]
    private UILabel _roundText;

    [SerializeField]
    private UISprite _mapDifficulty;

    [SerializeField]
    Panel_Report _reportPanel;

    Panel_PartyTentMaking _partyTentPanel;
    Panel_SelectPet _selectPetPanel;
    Panel_SelectRide _selectRidePanel;
    Panel_SelectCloset _selectClosetPanel;

    [SerializeField]
    private Transform _panelFront;
    
    [SerializeField]
    private Panel_Occupation _occupationPanel;

    [SerializeField]
    private Panel_LadderSwitch _ladderSwitchPanel;

    [SerializeField]
    private Panel_SwitchPoint _switchPointPanel;

    int _sight = 200;

    
    [SerializeField]
    private BonusTime _bonusTime; //보너스 타임 효과

    [SerializeField]
    private UITexture _badgeSprite;

    [SerializeField]
    private UISprite _whiteOutSprite;

    private int _upgradeResult = -1;
    
    public Dictionary<long, MovableUnit> dicUnits = new Dictionary<long, MovableUnit>();
    
    [HideInInspector]
    public List<MovableUnit> units = new List<MovableUnit>();
    public Dictionary<long, ShotSkillUnit> shotSkills = new Dictionary<long, ShotSkillUnit>();

    public ObscuredBool zombieLight = false;
    public ObscuredFloat shotDelay = 1.5f;

    private float _chargeStartAt = -1;

    public UnityEngine.GameObject redGoalEffect;
    public UnityEngine.GameObject blueGoalEffect;

	private bool inCircle = false;
		
	/// <summary>
	/// One pending despawn coroutine per spawned effect transform, so a pooled transform that is
	/// reused can have its old timer stopped before it fires.
	/// </summary>
	private Dictionary<Transform, Coroutine> skillDespawnCoroutines = new Dictionary<Transform, Coroutine>();

    [HideInInspector]
    public int createItemTileID = -1;

    /// <summary>
    /// Runs on both pause and resume, but only acts on resume.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
            return;

        // Worked case: intro started at Time.time 10 with introEffectTime 5 and resumed at 20, so
        // 20 - 10 > 5 forces OnDefense2IntroEnd(true).
        float now = Time.time;
        // The map is looked up on every resume, but its fields are read only when a flag is set,
        // because && stops first.
        var map = ResourceManager.Get().getMapByID(terrain.dataID);
        if (_isDuringDefense2Intro && now - _defense2EffectStartTime > map.introEffectTime)
        {
            OnDefense2IntroEnd(true);
        }
        if (_isDuringDefense2Outro && now - _defense2EffectStartTime > map.outroEffectTime)
        {
            OnDefense2OutroEnd(true);
        }
        // Restarting the clock on every resume means a later check measures only from this resume.
        _defense2EffectStartTime = now;
    }

    #region Protocol

    /// <summary>
    /// Returns null without sound or effect when the unit or its transform is gone; a destroyed
    /// Unity object compares equal to null here.
    /// </summary>
    public Transform ShowEffect(ResourceSkill skill, MovableUnit unit, ShotSkillUnit shotSkill = null, Vector3? pos = null, bool playSound = true)
    {
        if (unit == null || unit.transform == null)
        {
            return null;
        }
        // The shot sound plays only when playSound is true and the sound name is non-empty, and it
        // plays even if no effect gets spawned below.
        if (!Utility.IsNullOrEmpty(skill.shotSound) && playSound)
        {
            AudioController.Play(skill.shotSound);
        }
        // Witch skills also start a parallel coroutine for sprite changes and chained effects; the
        // main effect below is still spawned right away.
        if (skill.effectType == ResourceSkill.EffectType.WITCH)
        {
            StartCoroutine(ShowAdditionalWitchEffect(skill, unit, shotSkill));
        }

        // The returned transform is the pooled effect instance, or null when the skill has no
        // effect or no pool is found.
        return ShowEffectInner(skill, unit, shotSkill, pos);
    }

    /// <summary>
    /// Either hides the unit sprite (skill 1234) or shows it in the down_idle action, then chains
    /// an extra skill effect by ID, with sounds and camera shake.
    /// </summary>
    private IEnumerator ShowAdditionalWitchEffect(ResourceSkill skill, MovableUnit unit, ShotSkillUnit shotSkill)
    {
        if (skill.id == 1234)
        {
            Utility.SetActive(unit.sprite, false);
        }
        else
        {
            unit.sprite.actionName = "down_idle";
            Utility.SetActive(unit.sprite, true);
        }

        // Each chained effect goes back through ShowEffect, so its own sound, pool choice and
        // despawn timer follow the looked-up skill's settings.
        if (skill.id == 1230)
        {
            ResourceSkill additionalSkill = ResourceManager.Get().getSkillByID(1281);
            ShowEffect(additionalSkill, unit, shotSkill);
            AudioController.Play("SE_zombie_dash");
            ShakeCamera.Shake(5, 0.3f);
        }
        else if (skill.id == 1231 || skill.id == 1232 || skill.id == 1233)
        {
            // Skills 1231, 1232 and 1233 share one chained effect, sound and shake.
            ResourceSkill additionalSkill = ResourceManager.Get().getSkillByID(1280);
            ShowEffect(additionalSkill, unit, shotSkill);
            AudioController.Play("SE_zombie_dash");
            ShakeCamera.Shake(5, 0.3f);
        }
        else if (skill.id == 1236)
        {
            // Timeline for 1236: effect at 0s, shake and particle restart at 0.2s, jump sound at
            // 0.5s.
            ResourceSkill additionalSkill = ResourceManager.Get().getSkillByID(1282);
            ShowEffect(additionalSkill, unit, shotSkill);
            yield return new WaitForSeconds(0.2f);
            ShakeCamera.Shake(12, 0.7f);

            // Turning the particle object off and on again replays it from the start instead of
            // leaving a finished or running system as it is.
            if (particleGlass != null)
            {
                particleGlass.gameObject.SetActive(false);
                particleGlass.gameObject.SetActive(true);
            }

            if (particleShake != null)
            {
                particleShake.gameObject.SetActive(false);
                particleShake.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(0.3f);
            AudioController.Play("Witch_jump");
        }
        else if (skill.id == 1237)
        {
            // Timeline for 1237: effect and land sound at 0s, wail, shake and particle restart at
            // 0.7s, jump sound at 1.5s.
            ResourceSkill additionalSkill = ResourceManager.Get().getSkillByID(1283);
            ShowEffect(additionalSkill, unit, shotSkill);
            AudioController.Play("Witch_land");
            yield return new WaitForSeconds(0.7f);
            AudioController.Play("SE_END_WAIL");
            ShakeCamera.Shake(12f, 1.2f);

            if (particleGlass != null)
            {
                particleGlass.gameObject.SetActive(false);
                particleGlass.gameObject.SetActive(true);
            }

            if (particleShake != null)
            {
                particleShake.gameObject.SetActive(false);
                particleShake.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(0.8f);
            AudioController.Play("Witch_jump");
        }
    }

    /// <summary>
    /// Finds the pool, builds the effect name from direction and team, spawns the effect, places
    /// and flips it, then replaces any older despawn timer for that transform.
    /// </summary>
    private Transform ShowEffectInner(ResourceSkill skill, MovableUnit unit, ShotSkillUnit shotSkill, Vector3? pos)
	{         
		// A skill with no effect name gives null, and no pool or timer is touched.
		if (string.IsNullOrEmpty(skill.effect))
        {
			return null;
        }
        
		// The default pool is replaced for WITCH and EP3_BOSS effect types; the name must be
		// registered with PoolManager.
		PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools["SkillEffect"];
        if (skill.effectType == ResourceSkill.EffectType.WITCH)
        {
            pool = PathologicalGames.PoolManager.Pools["WitchSkillEffect"];
        }
        else if (skill.effectType == ResourceSkill.EffectType.EP3_BOSS)
        {
            pool = PathologicalGames.PoolManager.Pools["Ep3BossSkillEffect"];
        }
        // Guards the case where the chosen pool comes back null; in that case nothing is spawned.
        if (pool == null)
		{
            return null;
        }
		
        // Directional effects use one pool prefab per facing, chosen by the suffix added below.
        string effectName = skill.effect;
        bool hasDirection = skill.effectHasDirection;
		if (hasDirection)
		{   
            // EXPLODE effects face the shot skill's direction, so shotSkill must be non-null for
            // them; other types face the unit.
            Vector2 gameDirection = skill.effectType == ResourceSkill.EffectType.EXPLODE ? shotSkill.gameDirection : unit.gameDirection;
            // Worked case: effect "Slash" with direction (0,-1) has x of 0 and negative y, so it
            // becomes "Slash_03(Up)"; (1,0) or (-1,0) gives "Slash_01(Side)". Here negative y is
            // treated as up.
            if (gameDirection.x != 0)
			{
                effectName += "_01(Side)";
            }
			else if (gameDirection.y < 0)
			{
                effectName += "_03(Up)";
            }
			else
			{
                effectName += "_02(Down)";
            }
        }

        // The team suffix goes after the direction suffix, for example "Slash_01(Side)_Red"; any
        // team other than Red gets "_Blue".
        if (skill.teamColorEffect)
        {
            TPlayer tPlayer = room.GetTPlayerByID(unit.unitInfo.playerID);
            effectName += tPlayer.game.team == CourtColor.Red ? "_Red" : "_Blue";
        }
        
		// Spawn needs a prefab with exactly the built name to exist in the chosen pool.
		Transform effectTransform = pool.Spawn(effectName);
		Animator effectAnimator = effectTransform.GetComponent<Animator>();
		// The animator is re-enabled because a pooled instance may come back with it disabled.
		if (effectAnimator != null)
		{
			effectAnimator.enabled = true;
        }

        // Registering the effect with the shot skill lets that unit track the effects it spawned.
        if (shotSkill != null)
        {
            shotSkill.effects.Add(effectTransform);
        }
        
        // Base position, in order of priority: the explicit pos argument; then the unit's local
        // position when effectOnUsingPos is set or there is no shot skill; then the named terrain
        // object; and last the shot skill's world position.
        Vector3 posCoord = pos != null ? pos.Value : (skill.effectOnUsingPos || shotSkill == null ?
            unit.transform.localPosition : (skill.effectOnObjectPos != null
                ? terrain.GetObjectPos(skill.effectOnObjectPos)
                : shotSkill.transform.position)
                );
        
	    // Only this branch and the on-unit branch set localPosition; the last two set world
	    // position.
	    if (skill.effectOnUsingPos)
	    {
	        // Lifts the base to a 32-unit baseline; for example, a unit 48 high gives (32-48)/2 =
	        // -8.
	        posCoord.y += (32 - unit.height) / 2;
	        effectTransform.localPosition = posCoord + new Vector3(skill.effectX * unit.gameDirection.x,
	                                            skill.effectY * unit.gameDirection.y * -1 + (skill.effectHeight) / 2);
	    }
	    else if (skill.effectOnUnit || skill.effectOnUnitBottom)
        {
            // Effects on the unit are handed to the unit first so it can track them, and the
            // offset below is relative to that setup.
            unit.AddSkillEffect(effectTransform, skill);
            // Bottom-anchored example: effectHeight 64 on a unit 32 high gives y = (64-32)/2 = 16.
            // Otherwise effectX follows the facing x, and effectY is mirrored against the facing
            // y.
            effectTransform.localPosition = skill.effectOnUnitBottom
                ? new Vector3(0, (skill.effectHeight - unit.height) / 2)
                : new Vector3(skill.effectX * unit.gameDirection.x,
                      skill.effectY * unit.gameDirection.y * -1);
        }
        else if (skill.effectOnSkillBottom  || skill.effectOnObjectPos != null)
        {
            // The offset follows the shot skill's direction when there is one. z changes sign when
            // the unit faces +x, which matches the z flip done by the mirroring code below.
            Vector2 dir = (shotSkill == null ? unit.gameDirection : shotSkill.gameDirection);
            effectTransform.position = new Vector3(posCoord.x + skill.effectX * dir.x,
                posCoord.y + skill.effectY * dir.y * -1
                           + (skill.effectHeight - 32) / 2, unit.gameDirection.x > 0 ? -posCoord.z : posCoord.z);
        }
        else
        {
            // The two-argument Vector3 leaves z at 0 for this default placement.
            effectTransform.position = new Vector3(posCoord.x + skill.effectX * unit.gameDirection.x,
                posCoord.y + skill.effectY * unit.gameDirection.y * -1);
        }
	    // Scale is reset because a reused pooled instance may still be mirrored from its last use.
	    effectTransform.localScale = new Vector3(1,1,1);
        // Rotation follows the unit's facing, or skill.setPlayerDirection when that is non-zero.
        if (skill.effectRotate)
        {
            Vector2 runnderDir = unit.gameDirection;
            if (skill.setPlayerDirection != Vector2.zero)
            {
                runnderDir = skill.setPlayerDirection;
            }

            // Effects with directional variants that move vertically are left as they are, because
            // their prefab already has the right art.
            if (!hasDirection || runnderDir.y == 0)
            {
                
                // Facing +x mirrors on x and flips local z; -x keeps normal scale; +y turns 90
                // degrees and -y turns 270, with +x checked first.
                if (runnderDir.x > 0)
                {
                    effectTransform.localScale = new Vector3(-1, 1, 1);
                    var effectPos = effectTransform.localPosition;
                    effectTransform.localPosition = new Vector3(effectPos.x,effectPos.y,-effectPos.z);
                }
                else if (runnderDir.x < 0)
                {
                    effectTransform.localScale = new Vector3(1, 1, 1);
                }
                else if (runnderDir.y > 0)
                {
                    effectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                }
                else if (runnderDir.y < 0)
                {
                    effectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
                }
            }
        }
        else if (skill.effectRotateAccordingSkill)
	    {
            // Because && binds before ||, only skills 1230 and 1232 skip this when the shot moves
            // vertically; every other skill is always oriented by the shot's direction. shotSkill
            // must be non-null here.
            if (skill.id != 1230 && skill.id != 1232 || shotSkill.gameDirection.y == 0)
            {
                if (shotSkill.gameDirection.x > 0)
                {
                    effectTransform.localScale = new Vector3(-1, 1, 1);
                    var effectPos = effectTransform.localPosition;
                    effectTransform.localPosition = new Vector3(effectPos.x,effectPos.y,-effectPos.z);
                }
                else if (shotSkill.gameDirection.x < 0)
                {
                    effectTransform.localScale = new Vector3(1, 1, 1);
                }
                else if (shotSkill.gameDirection.y > 0)
                {
                    effectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                }
                else if (shotSkill.gameDirection.y < 0)
                {
                    effectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
                }
            }
	    }
        // A transform that was despawned and spawned again can still have its old timer recorded,
        // and that timer is stopped so it cannot despawn this new use early.
        if (skillDespawnCoroutines.ContainsKey(effectTransform))
        {
            Coroutine coroutine = skillDespawnCoroutines[effectTransform];
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                skillDespawnCoroutines.Remove(effectTransform);
            }
        }
        // The new timer returns the effect after skill.effectTime seconds through DestroySkill.
        Coroutine despawnCoroutine = StartCoroutine(DespawnSkill(pool, effectTransform, unit, skill.effectTime));
        
        // Add throws if the key is still present, so the removal above must happen for any reused
        // transform whose coroutine was recorded.
        skillDespawnCoroutines.Add(effectTransform, despawnCoroutine);

        return effectTransform;
    }

	/// <summary>
	/// Waits the effect's lifetime, then hands off to DestroySkill, which checks whether the effect
	/// is still spawned.
	/// </summary>
	private IEnumerator DespawnSkill(SpawnPool pool, Transform effectTransform, MovableUnit unit, float time)
    {
        yield return new WaitForSeconds(time);
        DestroySkill(pool, effectTransform, unit);
    }

    /// <summary>
    /// Returns an effect to its pool, detaches it from the unit that tracked it, and drops its
    /// timer record.
    /// </summary>
    public void DestroySkill(SpawnPool pool, Transform effectTransform, MovableUnit unit)
    {
		// The IsSpawned check makes a call on a transform that was already returned do nothing, so
		// the pool is not asked to despawn it twice.
		if (effectTransform != null && pool.IsSpawned(effectTransform))
        {
            pool.Despawn(effectTransform, true);
	        // The unit may be null, for example a unit that has already been removed, and then
	        // only the pool and the timer record are cleaned up.
	        if (unit != null && unit.HasSkillEffect(effectTransform))
	        {
		        unit.RemoveSkillEffect(effectTransform);
	        }
			skillDespawnCoroutines.Remove(effectTransform);
		}
    }

    #endregion

    /// <summary>
    /// Timeline: dust and Berserk mode at 2.3s, break and warning sounds at the same moment, a
    /// second warning at 3.6s.
    /// </summary>
    private IEnumerator SetEP2BossBerserk()
    {
        yield return new WaitForSeconds(2.3f);

        if (particleDust != null)
        {
            particleDust.gameObject.SetActive(true);
        }
        
        // Goes through setEP2BossMode so the stored mode and both elevator animators change
        // together.
        setEP2BossMode("Berserk");

        AudioController.Play("Break_glass");
        AudioController.Play("Warning");
        yield return new WaitForSeconds(1.3f);
        AudioController.Play("Warning");
    }
    
    /// <summary>
    /// The mode string is used directly as an animator trigger name, so the elevator controllers
    /// need a trigger with that exact name.
    /// </summary>
    private void setEP2BossMode(string mode)
    {
        _ep2BossMode = mode;
        // Each elevator is optional, and a missing one is skipped without error.
        if (elevatorBg != null) elevatorBg.SetTrigger(mode);
        if (elevatorFg != null) elevatorFg.SetTrigger(mode);
    }

    // 에피소드2 연출 오브젝트를 모두 치운다
    public void DF2EP2DirectingClear()
    {
        // Stage-2 staging is cleared first, so a closed screen fades back in and controls come
        // back before the rest is torn down.
        ClearEp2Stage2Directing();

        if (EP2_OutroObject != null)
        {
            // Spawned staging objects are destroyed and their fields nulled, so later null checks
            // skip them until they are created again.
            Destroy(EP2_OutroObject);
            EP2_OutroObject = null;
        }

        if (elevatorBg != null)
        {
            Destroy(elevatorBg.gameObject);
            elevatorBg = null;
        }

        if (elevatorFg != null)
        {
            Destroy(elevatorFg.gameObject);
            elevatorFg = null;
        }

        // Particles are only turned off, not destroyed, so the witch effects can restart them
        // later by toggling the object.
        if (particleGlass != null) particleGlass.gameObject.SetActive(false);
        if (particleDust != null) particleDust.gameObject.SetActive(false);
        if (particleShake != null) particleShake.gameObject.SetActive(false);

        Utility.SetActive(blackMask, false);
        Utility.SetActive(whiteMask, false);
        Utility.SetActive(redMask, false);
        Utility.SetActive(_darkMask, false);

        // Resets the value exposed by ep2BossMode to null.
        _ep2BossMode = null;
    }

    /// <summary>
    /// True from the stage-2 end until ClearEp2Stage2Directing reopens the screen; that method does
    /// nothing while this is false.
    /// </summary>
    private bool _ep2Stage2Closed;

    //기시감 맵 클리어 (서버 이벤트 26): 조작을 막고 화면을 닫는다. 다음 스테이지 시작 때 ClearEp2Stage2Directing 이 연다.
    private void OnDefense2Ep2Stage2End()
    {
        // Stops an earlier close that is still running so two fades do not overlap.
        if (_ep2Stage2Coroutine != null)
        {
            StopCoroutine(_ep2Stage2Coroutine);
        }
        // The flag is set before the fade starts, so a Clear call in the middle of the fade still
        // reopens the screen.
        _ep2Stage2Closed = true;
        _ep2Stage2Coroutine = StartCoroutine(Ep2Stage2EndDirecting());
    }

    /// <summary>
    /// Turns off input, then fades the screen out over one second; the handle is cleared once the
    /// wait ends.
    /// </summary>
    private IEnumerator Ep2Stage2EndDirecting()
    {
        // Skill buttons are changed only when a player exists, because SetSkillBtn is skipped
        // without one.
        SetController(false);
        if (player != null)
        {
            SetSkillBtn(false);
        }

        FadeOut(1f);
        yield return new WaitForSeconds(1f);
        _ep2Stage2Coroutine = null;
    }

    /// <summary>
    /// Reverses Ep2Stage2EndDirecting: fades in, then hides the black overlay and gives back the
    /// controller and skill buttons.
    /// </summary>
    public void ClearEp2Stage2Directing()
    {
        // A close that is still running is stopped first so its FadeOut cannot run over the
        // fade-in below.
        if (_ep2Stage2Coroutine != null)
        {
            StopCoroutine(_ep2Stage2Coroutine);
            _ep2Stage2Coroutine = null;
        }

        // The early return leaves the screen and controls alone when stage 2 was never closed.
        if (_ep2Stage2Closed == false)
        {
            return;
        }
        _ep2Stage2Closed = false;

        // The black overlay is hidden only in the fade-in callback, after the one-second fade
        // ends.
        FadeIn(1f, () => Utility.SetActive(black, false));
        SetController(true);
        if (player != null)
        {
            SetSkillBtn(true);
        }
    }

    // 애님(연출)과 배경 애님은 맵의 ANIM_POS 에 (없으면 내 위치에) 놓는다
    private Vector3 GetAnimationPos()
    {
        GameObject animPos = terrain.GetMapObjectByName("ANIM_POS");
        if (animPos != null)
        {
            return animPos.transform.localPosition;
        }
        // Falls back to the world origin when there is neither an ANIM_POS object nor a player.
        return player != null ? player.transform.localPosition : Vector3.zero;
    }

    /// <summary>
    /// Instantiates the named prefab under the world canvas; the caller owns the instance and must
    /// destroy it.
    /// </summary>
    private Animator LoadAnimation(ResourceAnimation animation)
    {
        // The prefab is looked up as Resources/Animations/<name>; a missing one logs a warning and
        // returns null.
        Animator prefab = Resources.Load<Animator>(string.Format("Animations/{0}", animation.name));
        if (prefab == null)
        {
            Utility.LogWarning("No animation prefab: " + animation.name);
            return null;
        }

        // The instance is placed in the canvas's local space, so GetAnimationPos must also return
        // local coordinates.
        Animator anim = Instantiate(prefab, worldCanvas.transform);
        anim.transform.localPosition = GetAnimationPos();
        // Scale is set to one so the parent canvas scale does not change the prefab's size.
        anim.transform.localScale = Vector3.one;
        return anim;
    }

    // Animations.xml 의 연출을 재생한다 (서버 이벤트 60, 보스 연출, 크레딧 뒤 엔딩). 끝은 EndAnimation.
    public void PlayAnimation(int animationID)
    {
        // An unknown ID returns at once and leaves any current animation playing.
        ResourceAnimation animation = ResourceManager.Get().GetAnimationById(animationID);
        if (animation == null)
        {
            return;
        }

        // The new instance is loaded before the old one is destroyed, so a failed load leaves the
        // current animation running.
        Animator anim = LoadAnimation(animation);
        if (anim == null)
        {
            return;
        }

        if (_playingAnimPrefab != null)
        {
            Destroy(_playingAnimPrefab.gameObject);
        }
        _playingAnimPrefab = anim;
        playingAnimation = animation;

        // The camera target is the animation position, with z pushed to -2000 for SetEffectStart.
        Vector3 cameraPos = anim.transform.localPosition;
        cameraPos.z = -2000;
        SetEffectStart(cameraPos);

        // The mode manager is told last, after the animation and camera are set up.
        room.modeManager.HandleShowAnimation(animation);
    }

    // 재생 중인 연출을 끝낸다 (애님 끝 이벤트, 서버 이벤트 61, 건너뛰기).
    // resetCamera: 카메라를 내 캐릭터(관전 중이면 관전 대상)로 되돌린다.
    public void EndAnimation(bool resetCamera = true)
    {
        // With nothing playing this returns early, so a second end signal for the same animation
        // does nothing.
        if (playingAnimation == null)
        {
            return;
        }

        // playingAnimation is cleared before the teardown, so anything called from here sees that
        // no animation is playing.
        ResourceAnimation ended = playingAnimation;
        playingAnimation = null;

        if (_playingAnimPrefab != null)
        {
            Destroy(_playingAnimPrefab.gameObject);
            _playingAnimPrefab = null;
        }

        // resetCamera is passed through to SetEffectEnd; false keeps the camera where the
        // animation left it.
        SetEffectEnd(resetCamera);

        // 크레딧 뒤 마지막 엔딩 연출이 끝나면 결과를 띄운다
        ResourceMap map = ResourceManager.Get().getMapByID(terrain.dataID);
        // Worked case: with lastEndingEffectID 7, ending animation 7 starts the result popup, and
        // animation 6 only cleans up.
        if (map != null && map.lastEndingEffectID == ended.id)
        {
            StartCoroutine(PopGameResult());
        }
    }

    // 스테이지 내내 도는 배경 애님 (Animations.xml)
    public void PlayBackground(int animationID)
    {
        ResourceAnimation animation = ResourceManager.Get().GetAnimationById(animationID);
        // Asking again for the same background while its instance is alive does nothing, so it
        // does not restart.
        if (animation == null || (animation == playingBackground && _playingBackgroundPrefab != null))
        {
            return;
        }

        // The current background is always removed before the new one loads, so at most one is
        // active.
        EndBackground();

        _playingBackgroundPrefab = LoadAnimation(animation);
        // playingBackground is set only when the load succeeds; after a failed load both stay null
        // and no background runs.
        if (_playingBackgroundPrefab != null)
        {
            playingBackground = animation;
        }
    }

    /// <summary>
    /// Clears the reference and destroys the instance; calling it with no background active does
    /// nothing.
    /// </summary>
    public void EndBackground()
    {
        playingBackground = null;
        if (_playingBackgroundPrefab != null)
        {
            Destroy(_playingBackgroundPrefab.gameObject);
            _playingBackgroundPrefab = null;
        }
    }
}
