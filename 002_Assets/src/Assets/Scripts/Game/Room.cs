/*
 * Keeps the server's TRoom snapshot for the current room, sorts its players into participants and
 * observers, and owns the mode manager that was chosen by mode number. The constructor builds the
 * lists and the manager but does not start it, so StartMode must run before the first per-frame
 * Update. HandleEvent looks only at socket packets. A ROOM_UPDATED packet replaces troom as a
 * whole, rebuilds the lists, swaps in a new manager if the mode changed, and fires the matching
 * events. Then the lobby view is refreshed.
 */
using System.Collections.Generic;
using sylefen;

// 지금 들어가 있는 방. 서버가 보낸 TRoom 을 들고, 모드 번호에 맞는 ModeNNManager_* 를 만들어
// 방 패킷(ROOM_UPDATED, RoomPlayerUpdated, SET_CUSTOM_SETTING)을 반영한다.
// 모드나 상태가 바뀌면 ROOM_MODE_CHANGED / ROOM_STATE_CHANGED 이벤트를 보낸다.
public class Room
{
    // 방 모드 번호 (room.mode 와 비교한다)
    public static class Mode
    {
        public const int NORMAL = (int)Constants.ModeID.INFECTION;
        public const int CONTEST = (int)Constants.ModeID.LADDER;
        public const int DISPARITY_TEAM = (int)Constants.ModeID.LADDER_TEAM_4;
        public const int TEAM_MATCH = (int)Constants.ModeID.LADDER_TEAM;
        public const int SURVIVORS = (int)Constants.ModeID.ZOMBIE_RESCUE;
        public const int SVSV = (int)Constants.ModeID.ONE_VS_ONE_2;
        public const int DEFENSE2 = (int)Constants.ModeID.DEFENSE_2;
        public const int MIDDLE_WINTER_WONDERLAND = (int)Constants.ModeID.SNOW_FIGHT;
        public const int SKYWAR = (int)Constants.ModeID.CAMP_RACE;
        public const int ALONE = (int)Constants.ModeID.ESCAPE;
        /// <summary>
        /// SINGLE_STORY and STORY_MODE resolve to the same ModeID, so a comparison with either name
        /// matches the same rooms.
        /// </summary>
        public const int SINGLE_STORY = (int)Constants.ModeID.SINGLE_STORY;
        public const int STORY_MODE = (int)Constants.ModeID.SINGLE_STORY;
        public const int BATTLEROYAL_OUTBREAK = (int)Constants.ModeID.BATTLE_GROUND;
        public const int DEFENSE2_EVENT_EP4 = (int)Constants.ModeID.HOLLOWIN_RAID;
        public const int SKYWAR2 = (int)Constants.ModeID.CAMP_MAZE;
        public const int USER_MAP = (int)Constants.ModeID.DRAWING_ITEMTILE;
        public const int DEFENSE2_EVENT_EP4_1 = (int)Constants.ModeID.HOLLOWIN_RAID_EASY;
        public const int DEFENSE2_EVENT_EP4_2 = (int)Constants.ModeID.HOLLOWIN_RAID_HARD;
    }

    // 방 상태 (room.state 와 비교한다)
    // 0: 대기, 2: 게임 시작, 3: 게임 중, 5: 게임 끝, 6: 결과, 10: 보너스(보상) 시간
    public static class State
    {
        /// <summary>
        /// RUNNING, Game and turn are all 3, and BOOST and Compensation are both 10, so any of
        /// those names compares equal to the same room.state.
        /// </summary>
        public const int RUNNING = 3;
        public const int start = 2;
        public const int Game = 3;
        public const int turn = 3;
        public const int end = 5;
        public const int shutdown = 6;
        public const int BOOST = 10;
        public const int Compensation = 10;
    }

    /// <summary>
    /// isStarted tests against this value, so every nonzero state counts as started, including end
    /// (5) and shutdown (6).
    /// </summary>
    public const int STATE_BEFORE_START = 0;

    /// <summary>
    /// Replaced by a new object on every ROOM_UPDATED, so a reference to an earlier TRoom no longer
    /// follows the room after that packet.
    /// </summary>
    public TRoom troom;
    /// <summary>
    /// Re-created only when the mode number changes; the replaced manager is dropped without any
    /// further call on it.
    /// </summary>
    public ModeManagerBase modeManager;

    // 방 이름 (TRoom 에는 없다: 만들거나 들어갈 때 아는 쪽이 넣는다)
    public string name;

    // 게임 중 남은 시간(초)과 방에 들어온 뒤 흐른 시간(초)
    public float timer;
    /// <summary>
    /// roomTime only counts up in Update and is never reset here; timer counts down with no floor,
    /// so it goes negative once the round time runs out.
    /// </summary>
    public float roomTime;

    /// <summary>
    /// The state in effect before the most recent state change; it stays 0 until the first change
    /// is seen.
    /// </summary>
    public int lastState;
    public int gameLevel;
    public int boxSkinUnitID;

    // 사용자 방 설정 (SET_CUSTOM_SETTING)
    public string customDesc = string.Empty;
    /// <summary>
    /// Set from troom.maxPlayers in the constructor and then overwritten only by
    /// SET_CUSTOM_SETTING; later ROOM_UPDATED packets leave it as it is.
    /// </summary>
    public int customMaxPlayers;
    public int customHumanSight;
    public bool customAllowArrow;
    public int customGameMode;
    public int customGameTime;

    public bool disableRoomChatting;
    public bool disableTeamChatting;
    public bool enableWhisperChatting = true;
    public bool enableClanChatting = true;

    // 참가자와 관전자 (관전자는 게임 정보(game)가 없다)
    public readonly List<TPlayer> playerList = new List<TPlayer>();
    /// <summary>
    /// Both lists are cleared and refilled from troom.players by RefreshPlayers, so anything added
    /// to them from outside is lost at the next refresh.
    /// </summary>
    public readonly List<TPlayer> observerList = new List<TPlayer>();

    /// <summary>
    /// The lists are filled before the manager is created; the manager is not started here, which
    /// is why StartMode must follow.
    /// </summary>
    public Room(TRoom troom)
    {
        this.troom = troom;
        customMaxPlayers = troom.maxPlayers;
        RefreshPlayers();
        modeManager = CreateModeManager(troom.mode);
    }

    public int mode
    {
        get { return troom.mode; }
    }

    public int state
    {
        get { return troom.state; }
    }

    public bool isStarted
    {
        get { return troom.state != STATE_BEFORE_START; }
    }

    public TPlayer myTPlayer
    {
        // Returns null when the local player's ID is not in troom.players.
        get { return GetTPlayerByID(GameManager.Get().myPlayer.id); }
    }

    public TPlayer GetTPlayerByID(long playerID)
    {
        // Searches troom.players rather than playerList, so observers are found too; the first
        // entry with a matching ID wins.
        for (int i = 0; i < troom.players.Count; i++)
        {
            if (troom.players[i].id == playerID)
            {
                return troom.players[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The timer is loaded only when the room is already in state 3 on entry. In other states it
    /// keeps its old value until HandleRoomUpdated sees a change into state 3. Start runs before
    /// HandleBeginState, so the manager is set up before it learns the current state.
    /// </summary>
    public void StartMode()
    {
        if (troom.state == State.Game)
        {
            StartTimer();
        }
        modeManager.Start();
        modeManager.HandleBeginState(troom.state);
    }

    // 라운드 시간은 맵의 시간 (ResourceMap.time)
    private void StartTimer()
    {
        ResourceMap map = ResourceManager.Get().getMapByID(troom.selectedMap);
        // Falls back to 0 when the map is missing or its time is not positive. For example, a map
        // time of 180 gives timer 180, and after Update(0.5f) it is 179.5.
        timer = map != null && map.time > 0 ? map.time : 0f;
    }

    public void Update(float dt)
    {
        timer -= dt;
        roomTime += dt;
        // The clocks advance before the manager runs, so the manager sees the updated timer for
        // this frame.
        modeManager.Update(dt);
    }

    public void HandleUnitJoined(MovableUnit unit)
    {
        modeManager.HandleUnitJoin(unit);
    }

    public void HandleEvent(GameEvent e)
    {
        // Every other event type is ignored.
        if (e.type != GameEventType.SOCKET_GOT_PACKET)
        {
            return;
        }

        // For SOCKET_GOT_PACKET, args[0] carries the packet.
        Packet packet = e.args[0] as Packet;
        if (packet.type == Packet.Type.ROOM_UPDATED)
        {
            HandleRoomUpdated(Utility.GetExtensible<TRoom>(packet));
        }
        else if (packet.type == Packet.Type.RoomPlayerUpdated)
        {
            RoomPlayerUpdated updated = Utility.GetExtensible<RoomPlayerUpdated>(packet);
            // Every entry with a matching ID is replaced, not just the first; a player who is not
            // already listed is not added.
            for (int i = 0; i < troom.players.Count; i++)
            {
                if (troom.players[i].id == updated.player.id)
                {
                    troom.players[i] = updated.player;
                }
            }
            // The lists are rebuilt after the replacement so that a player whose game info
            // appeared or vanished moves between playerList and observerList.
            RefreshPlayers();
            modeManager.HandleRoomPlayerUpdated(updated);
        }
        else if (packet.type == Packet.Type.SET_CUSTOM_SETTING)
        {
            // All six custom fields are taken from the packet together; the room's troom is not
            // changed.
            SetCustomSetting setting = Utility.GetExtensible<SetCustomSetting>(packet);
            customDesc = setting.desc;
            customMaxPlayers = setting.maxPlayers;
            customHumanSight = setting.humanSight;
            customAllowArrow = setting.allowArrow;
            customGameMode = setting.gameMode;
            customGameTime = setting.gameTime;
        }
    }

    private void HandleRoomUpdated(TRoom updated)
    {
        // Both old values must be read before troom is replaced, because the comparisons below
        // depend on them.
        int oldMode = troom.mode;
        int oldState = troom.state;

        troom = updated;
        RefreshPlayers();

        // The new manager is created and started before HandleRoomStateChanged and
        // HandleBeginState below, so those calls reach the new manager and not the replaced one.
        if (updated.mode != oldMode)
        {
            modeManager = CreateModeManager(updated.mode);
            modeManager.Start();
            Scene_Game.Get().HandleChangeRoom();        // 광장과 그 안의 텐트, 부스 사이를 옮겨 다닐 때도 모드가 바뀐다
            GameManager.Get().dispatchEvent(new GameEvent(GameEventType.ROOM_MODE_CHANGED));
        }

        // This runs on every ROOM_UPDATED, whether or not the mode or state changed.
        modeManager.HandleRoomStateChanged(updated);

        // Example: a change from state 2 to 3 sets lastState to 2, reloads the timer from the map
        // time, calls HandleBeginState(3), and then dispatches ROOM_STATE_CHANGED. A packet with
        // the same state skips all of this.
        if (updated.state != oldState)
        {
            lastState = oldState;
            if (updated.state == State.Game)
            {
                StartTimer();
            }
            modeManager.HandleBeginState(updated.state);
            GameManager.Get().dispatchEvent(new GameEvent(GameEventType.ROOM_STATE_CHANGED));
        }
        // 대기실의 이름, 모드와 인원, 참가자, 잠금, 관전 버튼을 다시 그린다
        Scene_Game.Get().Refresh();
    }

    /// <summary>
    /// A player with non-null game info is a participant and a player with null is an observer;
    /// both lists keep the order of troom.players.
    /// </summary>
    private void RefreshPlayers()
    {
        playerList.Clear();
        observerList.Clear();
        for (int i = 0; i < troom.players.Count; i++)
        {
            TPlayer player = troom.players[i];
            if (player.game != null)
            {
                playerList.Add(player);
            }
            else
            {
                observerList.Add(player);
            }
        }
    }

    /// <summary>
    /// Some IDs share a manager: MODE_CUSTOM_DEMO and MODE_CUSTOM_HIDE both give ModeManagerCustom,
    /// and the three HOLLOWIN_RAID IDs all give Mode41Manager_HALLOWEEN_RAID.
    /// </summary>
    private ModeManagerBase CreateModeManager(int mode)
    {
        switch (mode)
        {
            case (int)Constants.ModeID.BOMB: return new Mode2Manager_BOMB(this);
            case (int)Constants.ModeID.DEFENSE: return new Mode6Manager_DEFENSE(this);
            case (int)Constants.ModeID.INFECTION_HARDCORE: return new Mode10Manager_INFECTION_HARDCORE(this);
            case (int)Constants.ModeID.CLAN_ROOM: return new Mode11Manager_CLAN_ROOM(this);
            case Constants.MODE_CUSTOM_DEMO:
            case Constants.MODE_CUSTOM_HIDE: return new ModeManagerCustom(this);
            case (int)Constants.ModeID.PLAZA: return new Mode18Manager_PLAZA(this);
            case (int)Constants.ModeID.ICE: return new Mode19Manager_ICE(this);
            case (int)Constants.ModeID.ONE_VS_ONE_2: return new Mode21Manager_ONE_VS_ONE_2(this);
            case (int)Constants.ModeID.DEFENSE_2: return new Mode22Manager_DEFENSE_2(this);
            case (int)Constants.ModeID.SNOW_FIGHT: return new Mode23Manager_SNOW_FIGHT(this);
            case (int)Constants.ModeID.PVP_CIVIL_WAR: return new Mode25Manager_PVP_CIVIL_WAR(this);
            case (int)Constants.ModeID.CAMP_RACE: return new Mode26Manager_CAMP_RACE(this);
            case (int)Constants.ModeID.CA_BOMBERMAN: return new Mode34Manager_CA_BOMBERMAN(this);
            case (int)Constants.ModeID.NOMNOMNOM: return new Mode36Manager_NOMNOMNOM(this);
            case (int)Constants.ModeID.ESCAPE: return new Mode37Manager_ESCAPE(this);
            case (int)Constants.ModeID.FIND_PET: return new Mode38Manager_FIND_PET(this);
            case (int)Constants.ModeID.SINGLE_STORY: return new Mode39Manager_SINGLE_STORY(this);
            case (int)Constants.ModeID.BATTLE_GROUND: return new Mode40Manager_BATTLE_GROUND(this);
            case (int)Constants.ModeID.HOLLOWIN_RAID:
            case (int)Constants.ModeID.HOLLOWIN_RAID_EASY:
            case (int)Constants.ModeID.HOLLOWIN_RAID_HARD: return new Mode41Manager_HALLOWEEN_RAID(this);
            case (int)Constants.ModeID.CAMP_MAZE: return new Mode42Manager_CAMP_MAZE(this);
            case (int)Constants.ModeID.DRAWING_ITEMTILE: return new Mode43Manager_DRAWING_ITEMTILE(this);
            case (int)Constants.ModeID.INFECTION_HORROR_2: return new Mode44Manager_INFECTION_HORROR_2(this);
            case (int)Constants.ModeID.BOOTH_MODE_ARCHERY: return new Mode45Manager_BOOTH_MODE_ARCHERY(this);
            case (int)Constants.ModeID.BOOTH_MODE_BASEBALL: return new Mode46Manager_BOOTH_MODE_BASEBALL(this);
            case (int)Constants.ModeID.BOOTH_MODE_SOCCER: return new Mode47Manager_BOOTH_MODE_SOCCER(this);
            case (int)Constants.ModeID.BOOTH_MODE_CAMERA: return new Mode48Manager_BOOTH_MODE_CAMERA(this);
            case (int)Constants.ModeID.BOOTH_MODE_FASHION: return new Mode49Manager_BOOTH_MODE_FASHION(this);
            case (int)Constants.ModeID.BOOTH_MODE_CHEERLEADING: return new Mode50Manager_BOOTH_MODE_CHEERLEADING(this);
            case (int)Constants.ModeID.BOOTH_MODE_KUMDO: return new Mode51Manager_BOOTH_MODE_KUMDO(this);
            case (int)Constants.ModeID.BOOTH_MODE_FOODFIGHT: return new Mode52Manager_BOOTH_MODE_FOODFIGHT(this);
            case (int)Constants.ModeID.BOOTH_MODE_UFO: return new Mode53Manager_BOOTH_MODE_UFO(this);
            case (int)Constants.ModeID.BOOTH_MODE_FAIRY_TALE: return new Mode54Manager_BOOTH_MODE_FAIRY_TALE(this);
            case (int)Constants.ModeID.RESCUE: return new Mode55Manager_RESCUE(this);
            case (int)Constants.ModeID.SOCCER: return new Mode56Manager_SOCCER(this);
            // 튜토리얼: 20(ZOMBIE_RESCUE) 의 연습은 100, 22(DEFENSE_2) 의 연습은 101 (TutorialManager)
            case (int)Constants.ModeID.TUTORIAL: return new ModeManager_Tutorial_Infection(this);
            case (int)Constants.ModeID.TUTORIAL_DEFENSE: return new ModeManager_Tutorial_Story(this);
            // Any mode not listed above gets the plain base manager.
            default: return new ModeManagerBase(this);
        }
    }
}
