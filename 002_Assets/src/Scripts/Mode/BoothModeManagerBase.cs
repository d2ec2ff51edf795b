/*
 * Shared base for booth mini-game modes. The server drives each round through numeric states, and
 * HandleBeginModeState stores each state and routes it to a reset, ready, start, result-action or
 * final-result hook that subclasses override. The stored state is read again later by showAction,
 * GameResult and PlayBGMNotStarted, so it must be set before those run. The now-playing player is
 * set by player ID, and camera moves, controller locking and facing changes happen only when that
 * player is the local user. A countdown timer ticks in Update and rests at -1 when idle.
 */
using UnityEngine;


public class BoothModeManagerBase : ModeManagerBase
{
    /// <summary>
    /// Round states received from the server: 3 to 5 are the intermediate result animations, and 6
    /// and 7 are the final outcome.
    /// </summary>
    public static class State
    {
        public const int WAITING = 0;
        public const int READY = 1;
        public const int START = 2;
        public const int RESULT_FAIL_TIMEOUT = 3;
        public const int RESULT_FAIL_ACTION = 4;
        public const int RESULT_SUCCESS_ACTION = 5;
        public const int RESULT_FAIL = 6;
        public const int RESULT_SUCCESS = 7;
    }

    /// <summary>
    /// Seconds left on a countdown. Any negative value means no countdown is running, and Update
    /// only decrements it while it is zero or more.
    /// </summary>
    public float gameTimer;
    public int actionCount;

    protected int _state;
    protected PlayerUnit _nowPlayingPlayer;

    public int state
    {
        get => _state;
        set => _state = value;
    }

    /// <summary>
    /// True only when someone is playing and that player is the local user. It gates every
    /// local-only camera and control change below.
    /// </summary>
    protected bool isMePlaying => _nowPlayingPlayer != null && _nowPlayingPlayer.isMe;

    public BoothModeManagerBase(Room room) : base(room)
    {
        gameTimer = -1f;
        // The booth room-create and lobby popups are closed as soon as a booth mode manager is
        // constructed.
        closeOtherPopup();
    }

    private void closeOtherPopup()
    {
        Singleton<PopupManager>.Get().Close(PopupManager.Type.Popup_BoothRoomCreate);
        Singleton<PopupManager>.Get().Close(PopupManager.Type.Popup_BoothLobby);
    }

    public override void Start()
    {
        base.Start();

        // Background particles are only touched when the configured effect name contains "sakura".
        // They are then shown only if snow is enabled and the room mode is one of the listed
        // values, and hidden otherwise.
        if (GameData.Get().particleEffectName.Contains("sakura"))
        {
            scene.ShowBackgroundParticle(GameManager.Get().showSnow &&
                                         (room.mode == 45
                                          || room.mode == 46
                                          || room.mode == 48
                                          || room.mode == 50
                                          || room.mode == 52
                                          || room.mode == 47
                                          || room.mode == 51));
        }
    }

    public override void Update(float dt)
    {
        base.Update(dt);

        if (gameTimer >= 0)
        {
            gameTimer -= dt;
            // Once the timer drops below zero it is pinned to -1, so later frames skip the
            // countdown. For example, 0.3 with dt 0.5 becomes -0.2 and then -1.
            if (gameTimer < 0)
            {
                gameTimer = -1f;
            }
        }
    }

    public override ResourceSkill[] GetSkills()
    {
        // Booth modes expose two empty skill slots.
        return new ResourceSkill[2];
    }

    public void SetNowPlayingPlayer(long playerID)
    {
        // Stays null when the ID has no unit or the unit is not a PlayerUnit, which also turns
        // isMePlaying and all local-only actions off.
        _nowPlayingPlayer = scene.GetUnitByPlayerID(playerID) as PlayerUnit;
    }

    public bool IsNowPlayingPlayer(long playerID)
    {
        if (_nowPlayingPlayer == null)
        {
            return false;
        }

        // Compares unit references. An ID that resolves to no unit returns false, because the
        // current player is known to be non-null here.
        return _nowPlayingPlayer == scene.GetUnitByPlayerID(playerID) as PlayerUnit;
    }

    public virtual void HandleBeginModeState(int state)
    {
        // The state is stored first so the hooks, and later calls such as showAction and
        // GameResult, read the new value.
        this.state = state;

        if (Constants.DEVELOPMENT_MODE && state == State.START)
        {
            scene.followCamera.GetCamera.orthographicSize = GetDefaultCameraSize();
        }

        if (state == State.WAITING)
        {
            GameReset();
        }
        else if (state == State.READY)
        {
            GameReady();
        }
        else if (state == State.START)
        {
            GameStart();
        }
        else if (state == State.RESULT_FAIL_TIMEOUT || state == State.RESULT_FAIL_ACTION || state == State.RESULT_SUCCESS_ACTION)
        {
            GameResultAction();
        }
        else if (state == State.RESULT_FAIL || state == State.RESULT_SUCCESS)
        {
            GameResult();
        }
    }

    public virtual void GameReset()
    {
        scene.SetController(true);
        scene.ResetPlayersLabel(true);

        SetFollowCameraDefault();
        scene.isDuringEffect = false;
    }

    public virtual void GameReady()
    {
    }

    public virtual void GameStart()
    {
    }

    public virtual void GameResultAction()
    {
        // Only the local player loses control and gets the effect flag; other clients keep their
        // controls while the result animation runs.
        if (isMePlaying)
        {
            Scene_Game.Get().SetController(false);
            scene.isDuringEffect = true;
        }
    }

    public virtual void GameResult()
    {
        if (isMePlaying)
        {
            SetFollowCamera(scene.followCamera.gameObject, GetDefaultCameraSize());
        }

        // Any state other than RESULT_SUCCESS, including RESULT_FAIL, takes the fail branch. Both
        // notices are shown with a time of 3.
        if (state == State.RESULT_SUCCESS)
        {
            AudioController.Play("SE_BOOTH_SUCCESS");
            AudioController.Play("SE_BOOTH_SUCCESS_2");
            ShowBoothNotice(PopupManager.Type.Popup_BoothNoticeClear, 3);
        }
        else
        {
            AudioController.Play("SE_BOOTH_FAIL");
            ShowBoothNotice(PopupManager.Type.Popup_BoothNoticeFail, 3);
        }
    }

    /// <summary>
    /// Stores the animation step in actionCount and picks the success, timeout or fail animation
    /// from the current state. In any other state it only records the count.
    /// </summary>
    public void showAction(int count)
    {
        actionCount = count;

        if (state == State.RESULT_SUCCESS_ACTION)
        {
            ShowSuccessAction();
        }
        else if (state == State.RESULT_FAIL_ACTION || state == State.RESULT_FAIL_TIMEOUT)
        {
            if (state == State.RESULT_FAIL_TIMEOUT)
            {
                ShowTimeOutAction();
            }
            else
            {
                ShowFailAction();
            }
        }
    }

    public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
    {
        base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
        showQuad = false;
    }

    public void ShowBoothNotice(PopupManager.Type type, int time)
    {
        // An empty name is passed when no one is playing.
        Popup_BoothNotice.Show(type, room.mode, _nowPlayingPlayer != null ? _nowPlayingPlayer.name : string.Empty, time);

        if (type == PopupManager.Type.Popup_BoothNoticeClear || type == PopupManager.Type.Popup_BoothNoticeFail)
        {
            scene.ResetPlayersLabel(true);
        }
    }

    public virtual void HandlePlayerJoined()
    {
    }

    public override void PlayBGMNotStarted()
    {
        // The booth BGM plays only during START; every other state uses the plaza BGM.
        AudioController.PlayMusic(state == State.START
            ? "BGM_ANNIVERSARY_4TH_BOOTH"
            : GameData.Get().plazaBGM);
    }

    protected virtual void ShowSuccessAction()
    {
        if (actionCount == 1)
        {
        }
        else if (actionCount == 2
            && isMePlaying == true)
        {
            // At step 2 the local player is turned to face up (0, 1), and the camera follows them
            // at orthographic size 150.
            _nowPlayingPlayer.gameDirection = new Vector2(0, 1);

            SetFollowCamera(_nowPlayingPlayer.gameObject, 150);
        }
    }

    protected virtual void ShowFailAction()
    {
        if (actionCount == 1)
        {
            
        }
        else if (actionCount == 2
            && isMePlaying == true)
        {
            _nowPlayingPlayer.gameDirection = new Vector2(0, 1);

            SetFollowCamera(_nowPlayingPlayer.gameObject, 150);
        }
    }

    protected virtual void ShowTimeOutAction()
    {
        if (actionCount == 1
            && isMePlaying == true)
        {
            // Timeouts react one step earlier than success or fail, at step 1.
            _nowPlayingPlayer.gameDirection = new Vector2(0, 1);

            SetFollowCamera(_nowPlayingPlayer.gameObject, 150);
        }
    }

    /// <summary>
    /// Follows a moving object, whereas the Vector3 overload pins the camera at a fixed point. Both
    /// overloads resize the camera and refresh the scene.
    /// </summary>
    protected void SetFollowCamera(GameObject obj, float size)
    {
        FollowCamera cam = scene.followCamera;
        cam.SetTarget(obj);
        cam.GetCamera.orthographicSize = size;
        scene.Refresh();
    }

    protected void SetFollowCamera(Vector3 pos, float size)
    {
        FollowCamera cam = scene.followCamera;
        cam.SetFix(true, pos);
        cam.GetCamera.orthographicSize = size;
        scene.Refresh();
    }

    /// <summary>
    /// Returns the camera to the local user's unit at the default size; used on reset.
    /// </summary>
    protected void SetFollowCameraDefault()
    {
        FollowCamera cam = scene.followCamera;
        cam.SetTarget(GameManager.Get().myPlayerUnit.gameObject);
        cam.GetCamera.orthographicSize = GetDefaultCameraSize();
        scene.Refresh();
    }
}
