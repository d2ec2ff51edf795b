/*
 * Makes a pet unit follow its master and react with emotions. Each Update first runs UpdateState,
 * which moves petState between Tracking, Hungry and Motion based on timestamps. It then runs
 * HandleState, which follows the master or shows the hunger pose, and finally copies the master's
 * move speed. Emotions come from the closeness level on summon or after 60 idle seconds, from
 * Feed, or from the pet menu buttons, which only send PET_REQUEST packets. ShowEmotion sets Motion
 * and stores the _showEmotionAt time that later ends it. master must be assigned before Start,
 * because Start calls Update directly.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using sylefen;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PetUnit : MovableUnit
{
    public enum PetState
    {
        Tracking,
        Motion,
        Hungry,
        RandomWalk,
        Idle,
    }

    public enum PetEmotion
    {
        Happy = 1,
        Sad,
        Excited,
        Love,
        Hello,
        Question,
    }

    #region 상수

    /// <summary>
    /// Compared against the master player's lastPetFeedAt; it applies only before the room starts
    /// and only to the local player's own pet.
    /// </summary>
    const float HUNGRY_TIME = 300.0f;        // 배가 고파지는 시간, 5분
    const float MOTION_TIME = 2.4f;

    const float WAIT_ACTION_TIME = 60f;      // 아무 행동도 하지 않으면서 60초가 지나면 감정표현

    public const string PET_ACTION_HAPPY = "happy";
    public const string PET_ACTION_SAD = "sad";
    public const string PET_ACTION_EXCITED = "excited";
    public const string PET_ACTION_LOVE = "love";
    public const string PET_ACTION_HELLO = "hello";
    public const string PET_ACTION_QUESTION = "question";
    public const string PET_ACTION_HUNGRY = "hungry";

    const int PET_SUMMON_EFFECT = 807;
    #endregion

    #region 변수

    [HideInInspector]
    public TPet                 petInfo;

    public bool                 isMyPet { get { return master.isMe; } }

    [HideInInspector]
    public int                  closenessLevel;

    /// <summary>
    /// Time of the last ShowEmotion call. It ends the Motion state after MOTION_TIME and limits
    /// idle emotions to one per WAIT_ACTION_TIME.
    /// </summary>
    float                       _showEmotionAt;

    /// <summary>
    /// True while the open animation runs, so toggles and open requests made during it are ignored.
    /// </summary>
    bool                        _isUIOpening;

    [HideInInspector]
    public MovableUnit          master;
    [HideInInspector]
    public PetState             petState;               // 팻의 상태

    #endregion

    [SerializeField]
    GameObject food;

    [SerializeField]
    GameObject                  _petUI;

    [SerializeField]
    GameObject                  _uiBtnBackground;

    [SerializeField]
    GameObject[]                _uiBtns;

    [SerializeField]
    GameObject                  _hungryBtn;

    #region 초기화

    public void Start()
    {
        var canvas = _petUI.GetComponent<Canvas>();
        if (canvas == null)
            canvas = _petUI.AddComponent<Canvas>();
        // Override sorting lets the pet menu canvas use its own sorting order instead of its
        // parent's.
        canvas.overrideSorting = true;
        canvas.sortingOrder = 1;

        _petUI.AddComponent<GraphicRaycaster>(); //캔버스를 클릭하지 못하는 문제를 픽스

        // The name label and chat balloon are moved 7 units below the positions they had before
        // Start.
        _nameLabel.transform.localPosition -= new Vector3(0f, 7f, 0f);
        _chatBalloonCanvas.transform.localPosition -= new Vector3(0f, 7f, 0f);
        // Runs one state pass at once, so the pet's state and visuals are set before the first
        // regular frame.
        Update();
    }

    #endregion

    #region 소환 / 소환 해제

    public void ShowSummonEffect()
    {
        Scene_Game.Get().ShowEffect(ResourceManager.Get().getSkillByID(PET_SUMMON_EFFECT), this);
        // Summoning also plays a closeness-based emotion; ShowUnSummonEffect only shows the
        // effect.
        ShowEmotionAccordingCloseness();
    }

    public void ShowUnSummonEffect()
    {
        Scene_Game.Get().ShowEffect(ResourceManager.Get().getSkillByID(PET_SUMMON_EFFECT), this);
    }

    #endregion

    #region 유닛스크립트에서 상속받은 함수들

    public void InitPetInfo(TUnit masterUnitInfo)
    {
        petInfo = masterUnitInfo.pet;
        id = petInfo.unitID;
        // The pet gets its own unit record with its own id, the master's speed, the Prop type and
        // a fixed maxHP of 100.
        unitInfo = new TUnit
        {
            id = petInfo.unitID,
            moveSpeed = masterUnitInfo.moveSpeed,
            name = petInfo.name,
            type = (int)TUnit.UnitType.Prop,
            maxHP = 100,
            @base = new sylefen.TUnitBase
            {
                chatBalloon = -1
            },
        };

        closenessLevel = petInfo.closenessLevel;
        resourceUnit = petInfo.unitID;

        if (petInfo != null && !string.IsNullOrEmpty(petInfo.name))
        {
            name = petInfo.name;
            var text = name;
            var color = Color.white;
            Utility.SetActive(_nameEmblem, false);
            _nameLabel.text = text.NickColor(petInfo.nameColor);
            _nameLabel.color = color;
        }

        // Placed 32 units behind the master along the master's facing. For example, a master at
        // (100, 50) facing (1, 0) puts the pet at (68, 50), facing the same way.
        gamePosition = (ObscuredVector2)(Utility.ToVector2(masterUnitInfo.position) -
                                         Utility.ToVector2(masterUnitInfo.direction) * 32);
        gameDirection = Utility.ToVector2(masterUnitInfo.direction);

        //돌아왔을 때 펫이 anti오브젝트가 되는 걸 방지
        var col = _sprite.color;
        col.a = 1f;
        UpdateRenderQueue();

        _sprite.color = col;

        //거리 조절 추가
        _hungryBtn.transform.localPosition = new Vector3(0f, _nameLabel.transform.localPosition.y + 20f);

        updateLayout(false, false);
    }

    public void OnTriggerEnter2D(Collider2D c)
    {
        // Every overlapping collider is tracked, not only hide areas, so exit handling can check
        // what still overlaps.
        if (!_colliders.Contains(c))
            _colliders.Add(c);

        var cc = c.GetComponent<MapObjectTrigger>();
        if (cc == null)
            return;

        // While the game manager is locked, entering a hide area does not hide the pet.
        if (GameManager.Get().isLocked)
            return;

        var e = cc.mObject;
        if (e.name.Equals("HIDEAREA"))
        {
            SetTransparent(true);
        }
    }

    public void OnTriggerExit2D(Collider2D c)
    {
        _colliders.Remove(c);

        if (isTransparent)
        {
            var contain = false;
            // Iterates backwards so that RemoveAt on destroyed colliders does not skip entries.
            // The pet stays hidden while any remaining overlap is still a HIDEAREA.
            for (var i = _colliders.Count - 1; i >= 0; i--)
            {
                var e = _colliders[i];
                if (e == null)
                    _colliders.RemoveAt(i);
                else
                {
                    var cc = e.GetComponent<MapObjectTrigger>();
                    if (cc != null)
                    {
                        var ee = cc.mObject;
                        if (ee.name.Equals("HIDEAREA"))
                        {
                            contain = true;
                            break;
                        }
                    }
                }
            }

            if (!contain)
                SetTransparent(false);
        }
    }

    public void SetTransparent(bool set)
    {
        // Here transparent means the sprite object is deactivated, not faded.
        Utility.SetActive(_sprite, !set);
        _isTransparent = set;
        updateLayout(false, false);
    }

    public virtual void Update()
    {
        base.Update();

        UpdateState();
        HandleState();

        // Keeps the pet's move speed equal to the master's on every frame.
        if (unitInfo != null && master.unitInfo != null)
        {
            unitInfo.moveSpeed = master.unitInfo.moveSpeed;
        }
    }

    #endregion

    #region AI state

    void UpdateState()
    {
        var player = master as PlayerUnit;

        // player is null when the master is not a PlayerUnit, and in that case the hunger and
        // idle-emotion checks below never fire.
        var beforeStart = (Scene_Game.Get().room.state == (int)TRoom.State.BeforeStart);

        // 팻의 상태를 체크
        if (beforeStart && master.isMe && player != null && (Time.time - player.lastPetFeedAt > HUNGRY_TIME))
        {
            // Hunger is tested first and returns early, so it takes precedence over idle emotions
            // and motion timeouts. Nothing in this method moves the pet out of Hungry; Feed does.
            petState = PetState.Hungry;

            // 배고픔 말풍선
            food.SetActive(true);

            // An open pet menu is closed as soon as hunger applies.
            if (Utility.IsActive(_uiBtnBackground))
            {
                OnClosePetUI();
            }
            return;
        }

        // This is true only when the master player has not moved, the pet has not been fed and the
        // pet has not emoted, each for over 60 seconds. An emotion resets _showEmotionAt, so this
        // fires at most once a minute. If the closeness level is outside 0 to 5, no emotion runs
        // and the check stays true.
        bool waitTimeUp = player != null && (Time.time - player.lastMoveTime > WAIT_ACTION_TIME &&
                                             Time.time - player.lastPetFeedAt > WAIT_ACTION_TIME &&
                                             Time.time - _showEmotionAt > WAIT_ACTION_TIME);

        if (beforeStart && waitTimeUp)
        {
            ShowEmotionAccordingCloseness();
            return;
        }

        // An emotion lasts MOTION_TIME (2.4 s) before following resumes.
        if (petState == PetState.Motion && Time.time - _showEmotionAt > MOTION_TIME)
        {
            petState = PetState.Tracking;
            return;
        }

        // 주인과 멀어 졌으면 놀라고 따라가는 상태로
        var distance = (int)Mathf.RoundToInt(Vector2.Distance(master.gamePosition, gamePosition));
        // During Motion only: if the master is more than 64 units away, the pet shows a shock
        // emoticon and starts following early.
        if (petState == PetState.Motion && distance > 64)
        {
            Emoticon(EMOTICON_SHOCK, 3);
            petState = PetState.Tracking;
            return;
        }
    }

    void HandleState()
    {
        // Hidden on every frame and shown again below only while Hungry and standing still, so the
        // button disappears as soon as the pet moves.
        ShowHungryButton(false);

        switch (petState)
        {
            case PetState.Tracking:
                TrackMaster();
                break;

            case PetState.Hungry:
                TrackMaster();
                if (!isMoving)
                {
                    duringSpecialAction = true;
                    SetSpriteAction(PET_ACTION_HUNGRY);
                    ShowHungryButton(true);
                }
                break;

            // Motion and RandomWalk leave the pet in place; Idle has no case and does nothing
            // either.
            case PetState.Motion:
                break;

            case PetState.RandomWalk:
                break;
        }
    }

    // 테이머를 추적한다.
    private void TrackMaster()
    {
        //배틀이 시작하면 servProp이 정해진 좌표에서 움직이지 않기 때문에 전송된 좌표값이 아니라 실제 배틀 맵에서의 위치값(transform.position)을 참조함.
        //배틀 시작 전의 경우 servProp.position은 계속 넣어주기 때문에 gamePosition을 씀.
        //따라서 배틀 시작 전 까지만 빠른 배틀 진입 시 굴러간다는 문제는 없음.

        var dist = (int)(Scene_Game.Get().room.isStarted || Scene_Game.Get().room.state == (int)TRoom.State.Ready || Scene_Game.Get().room.state == (int)TRoom.State.Play ? Mathf.RoundToInt(Vector2.Distance(master.transform.position, transform.position)) : Mathf.RoundToInt(Vector2.Distance(master.gamePosition, gamePosition)));
        // Per-axis offset to the master's last position, rounded to whole units; it drives the
        // stepping below. If it is zero and no move is in progress, the pet only turns toward the
        // master through StareMaster.
        var distanceBetweenMasterAndMe = new Vector2(Mathf.RoundToInt(master.lastPos.x - gamePosition.x), Mathf.RoundToInt(master.lastPos.y - gamePosition.y));
        // Beyond this distance the pet jumps onto the master's position instead of walking: 64
        // units once the room has started, 256 before.
        var toMove = Scene_Game.Get().room.isStarted ? 64f : 256f;

        //주인이 로딩이 됐다면.
        if (dist > toMove)
        {
            gamePosition = master.gamePosition;
        }

        //펫과 주인이 바로 옆에 붙어있다면. 그냥 주인 방향으로 바라봄.
        if (Mathf.Abs(distanceBetweenMasterAndMe.x) + Mathf.Abs(distanceBetweenMasterAndMe.y) == 0 && !isMoving)
        {
            //주인을 빤히 바라보. 이애는 좌도 우도 없다.
            StareMaster();
            return;
        }

        //4마리 떨어져있을 때 맥스 #4 * 32 / 2(64로 할지 32로 할지..) 4에 루트5 곱하기
        var canGo = Scene_Game.Get().room.isStarted ? 5 * 2f : Mathf.Sqrt(5f) * 32 / 2f;

        //주인과 펫이 가까울 때.
        if (dist <= canGo && dist != 0 && !isMoving)
        {
            // Within the stop radius (10 units after the start, about 35.8 = √5 × 32 / 2 before)
            // and while idle, the pet only adjusts its facing. It copies the master's direction
            // when it is the local player's pet and the master stands still, or when the master is
            // a player idle for over 0.35 s.
            if ((isMyPet && !master.isMoving) || (master is PlayerUnit && Time.time - (master as PlayerUnit).lastMoveTime > 0.35f))
                gameDirection = master.gameDirection;
            return;
        }

        // true means the pet tries to step along x first, because the x offset is larger.
        var moveToDir = Mathf.Abs(distanceBetweenMasterAndMe.x) > Mathf.Abs(distanceBetweenMasterAndMe.y);

        if (Mathf.Abs(distanceBetweenMasterAndMe.x) == Mathf.Abs(distanceBetweenMasterAndMe.y))
        {
            // On a tie, the axis depends on the master: facing vertically picks x first, otherwise
            // y first.
            moveToDir = (master.gameDirection.y != 0);
        }

        //x - 진행방향 , -1 or 1
        var x = distanceBetweenMasterAndMe.x > 0 ? 1 : -1;

        //y - 진행방향 , -1 or 1
        var y = distanceBetweenMasterAndMe.y > 0 ? 1 : -1;

        // A zero offset on an axis counts as -1. Example: offset (40, 10) tries go((1, 0)) and
        // falls back to go((0, 1)) if that step fails.
        if (moveToDir)
        {
            var isGo = go(new Vector2(x, 0));
            if (!isGo)
                go(new Vector2(0, y));
        }
        else
        {
            var isGo = go(new Vector2(0, y));
            if (!isGo)
                go(new Vector2(x, 0));
        }
    }

    void ShowHungryButton(bool show)
    {
        _hungryBtn.SetActive(show);
    }

    // 주인을 한시로 빤히 바라보는 함수
    void StareMaster()
    {
        // Uses gamePosition rather than lastPos. Ties turn the pet horizontally because of the >=
        // test, and a zero offset makes it face (-1, 0).
        var dir = new ObscuredVector2(master.gamePosition.x - gamePosition.x, master.gamePosition.y - gamePosition.y);

        //x,y 길이가 같다면 상하를 높이 잡아주니 0.35f좌표인 펫이 뭐 이런.. 주인은 y가 위에 있다. 펫은 y 가 아래.
        if (Mathf.Abs(dir.x) >= Mathf.Abs(dir.y))
            gameDirection = new Vector2(dir.x > 0 ? 1 : -1, 0);
        else
            gameDirection = new Vector2(0, dir.y > 0 ? 1 : -1);
    }

    #endregion

    #region 보관함 핸들러

    public void OnOffPetUI()
    {
        // Clicks are ignored while the UI camera reports a hovered object, and during the open
        // animation.
        if (UICamera.hoveredObject != null) return;
        if (_isUIOpening) return;

        if (Utility.IsActive(_uiBtnBackground))
        {
            OnClosePetUI();
        }
        else
        {
            OpenPetUI();
        }
    }

    public void OpenPetUI()
    {
        // Opens only for the local player's own pet, before the room starts, while the menu is
        // closed, and only in Tracking, so not while hungry or emoting.
        if (!master.isMe)
            return;

        if (Scene_Game.Get().room.state != (int)TRoom.State.BeforeStart)
            return;

        if (Utility.IsActive(_uiBtnBackground))
            return;

        if (petState != PetState.Tracking)
            return;

        if (_isUIOpening) return;

        StartCoroutine(PostOpenPetUI());
    }

    IEnumerator PostOpenPetUI()
    {
        _isUIOpening = true;
        // Buttons are disabled for the tween, so they cannot be pressed in the middle of the
        // animation.
        SetPetUIInteractive(false);

        _uiBtnBackground.SetActive(true);

        _petUI.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 150f));
        _petUI.transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0f, 0f, 0f)), 0.5f);

        for (var i = 0; i < _uiBtns.Length; ++i)
        {
            var btn = _uiBtns[i];
            // Captured before the reset below, so each button's layout position becomes its tween
            // target and is restored by the end.
            var targetPos = btn.transform.localPosition;

            btn.transform.localScale = Vector3.zero;
            btn.transform.localPosition = Vector3.zero;

            btn.transform.DOScale(1.0f, 0.5f);
            btn.transform.DOLocalMove(targetPos, 0.5f);

            btn.SetActive(true);
        }

        //전 UI가 플레이되는 동안 기다림
        yield return new WaitForSeconds(0.5f);

        // Reached after the 0.5 s wait, which matches the tween durations.
        _isUIOpening = false;
        SetPetUIInteractive(true);
    }

    void SetPetUIInteractive(bool val)
    {
        for (var i = 0; i < _uiBtns.Length; i++)
        {
            // Every entry of _uiBtns must carry a Button component.
            _uiBtns[i].GetComponent<Button>().interactable = val;
        }
    }

    /// <summary>
    /// Only sends the request; the pet's local state does not change here.
    /// </summary>
    void SendEmotionRequest(PetEmotion petEmotion)
    {
        var packet = new Packet();
        packet.type = Packet.Type.PET_REQUEST;

        var body = new PetRequest();
        body.type = (int)PetRequest.Type.EMOTION;
        // The emotion's enum value is sent as param1.
        body.param1 = (int)petEmotion;

        packet.AppendValue(body);
        ClientManager.SendPacket(packet);
    }

    #endregion

    #region 감정표현

    void ShowEmotionAccordingCloseness()
    {
        //친밀도에 맞게 감정표현
        switch (closenessLevel)
        {
            // Levels 0 to 5 map to emotions from Sad up to Love; any other level shows nothing.
            case 0:
                ShowEmotion((int)PetEmotion.Sad);
                break;
            case 1:
                ShowEmotion((int)PetEmotion.Question);
                break;
            case 2:
                ShowEmotion((int)PetEmotion.Hello);
                break;
            case 3:
                ShowEmotion((int)PetEmotion.Happy);
                break;
            case 4:
                ShowEmotion((int)PetEmotion.Excited);
                break;
            case 5:
                ShowEmotion((int)PetEmotion.Love);
                break;
        }
    }

    public void ShowEmotion(int action, string dialog = null)
    {
        // Any action value, even one without a case below, enters Motion and restarts the emotion
        // timer, which pauses following for MOTION_TIME.
        petState = PetState.Motion;
        _showEmotionAt = Time.time;
        duringSpecialAction = true;

        switch ((PetEmotion)action)
        {
            case PetEmotion.Happy:
                SetSpriteAction(PET_ACTION_HAPPY);
                break;
            case PetEmotion.Sad:
                SetSpriteAction(PET_ACTION_SAD);
                // Sad, Excited, Love and Question also raise an emoticon; Happy and Hello only
                // change the sprite action.
                Emoticon(EMOTICON_SORRY, 3);
                break;
            case PetEmotion.Excited:
                SetSpriteAction(PET_ACTION_EXCITED);
                Emoticon(EMOTICON_MUSIC, 3);
                break;
            case PetEmotion.Love:
                SetSpriteAction(PET_ACTION_LOVE);
                Emoticon(EMOTICON_HEART, 3);
                break;
            case PetEmotion.Hello:
                SetSpriteAction(PET_ACTION_HELLO);
                break;
            case PetEmotion.Question:
                SetSpriteAction(PET_ACTION_QUESTION);
                Emoticon("question", 3);
                break;
        }

        if (dialog != null)
            Say(dialog);
    }

    public void OnHello()
    {
        // Each menu handler sends its emotion request and then closes the menu.
        SendEmotionRequest(PetEmotion.Hello);
        OnClosePetUI();
    }

    public void OnCompliment()
    {
        SendEmotionRequest(PetEmotion.Happy);
        OnClosePetUI();
    }

    public void OnScold()
    {
        SendEmotionRequest(PetEmotion.Sad);
        OnClosePetUI();
    }

    public void OnPlayWith()
    {
        SendEmotionRequest(PetEmotion.Excited);
        OnClosePetUI();
    }

    public void OnSayLove()
    {
        SendEmotionRequest(PetEmotion.Love);
        OnClosePetUI();
    }

    public void OnClosePetUI()
    {
        // Hiding the background is what OnOffPetUI and OpenPetUI check to treat the menu as
        // closed.
        _uiBtnBackground.SetActive(false);

        for (var i = 0; i < _uiBtns.Length; ++i)
        {
            var btn = _uiBtns[i];
            btn.SetActive(false);
        }
    }

    #endregion

    #region 밥

    public void SendFeedRequest()
    {
        var packet = new Packet();
        packet.type = Packet.Type.PET_REQUEST;

        var body = new PetRequest();
        // A FEED request carries no parameters; the local reaction is handled separately in Feed.
        body.type = (int)PetRequest.Type.FEED;

        packet.AppendValue(body);
        ClientManager.SendPacket(packet);
    }

    public void Feed()
    {
        // Range(0, 2) yields 0 or 1, so Love and Excited are picked with equal odds.
        var randomEmotion = UnityEngine.Random.Range(0, 2);

        if (randomEmotion == 0)
        {
            ShowEmotion((int)PetEmotion.Love);
        }
        else if (randomEmotion == 1)
        {
            ShowEmotion((int)PetEmotion.Excited);
        }

        food.SetActive(false);
        // This overrides the Motion state that ShowEmotion just set, so the pet resumes following
        // at once.
        petState = PetState.Tracking;

        var player = master as PlayerUnit;
        // Resetting the feed time clears hunger for the next HUNGRY_TIME and restarts the feeding
        // part of the idle-emotion check.
        if (player != null)
            player.lastPetFeedAt = Time.time;
    }

    #endregion
}
