/*
 * Collects the game's shared constants and small lookups: build switches, mode numbers, item IDs,
 * unit ID ranges, and room, scene and event codes. Most mode questions go through Mode.Is, which
 * checks a raw int mode against a short list of ModeID values. Several predicates are built from
 * others, such as IsPartyMode on IsBoothMode and IsOfflineMode on IsTutorialMode. Changing one set
 * therefore shifts every predicate built on it. The item helpers work the same way over fixed ID
 * lists in ItemID.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Constants
{
    // 패치 서버 주소: 설정 GAME_HTTP_URL (기본값은 이 기계)
    public static string UPDATE_URL_PREFIX = System.Environment.GetEnvironmentVariable("GAME_HTTP_URL") ?? "http://127.0.0.1:8284/";

    /// <summary>
    /// These switches are static fields, not const, so they can change at run time.
    /// AwesomeSceneManager reads USE_ONLY_ASSETBUNDLE and AndroidManager reads ONESTORE.
    /// </summary>
    public static bool DEVELOPMENT_MODE = false;
    public static bool USE_AKAMAI = false;
    public static bool USE_ONLY_ASSETBUNDLE = false;
    public static bool ONESTORE = false;
    public static bool ONESTORE_RESTORE = false;
    public static bool SINGLEMODE = false;

    /// <summary>
    /// Tile edge in pixels, the same 32 as Game.BASE_UNIT_MOVE_PIXEL.
    /// </summary>
    public const int TILE_SIZE = 32;
    public const int BASE_SKINLAYER_IDX = 0;

    // 커스텀 방 모드
    public const int MODE_CUSTOM_HIDE = 13;
    public const int MODE_CUSTOM_DEMO = 12;      // 맵 만들기 (Scene_Game 의 customMapPanel)

    // 클랜 마크 색 (선택 순서)
    public static readonly Color[] ClanMarkColors =
    {
        new Color32(255, 255, 255, 255),
        new Color32(255, 0, 0, 255),
        new Color32(255, 128, 0, 255),
        new Color32(255, 255, 0, 255),
        new Color32(0, 255, 0, 255),
        new Color32(0, 255, 255, 255),
        new Color32(0, 0, 255, 255),
        new Color32(128, 0, 255, 255),
        new Color32(255, 0, 255, 255),
        new Color32(128, 128, 128, 255),
        new Color32(0, 0, 0, 255),
    };

    public static class Game
    {
        public const int BASE_UNIT_MOVE_PIXEL = 32;
    }

    public static class LayerName
    {
        /// <summary>
        /// Must match a layer defined in the Unity project, because Unity's name lookup returns -1
        /// for an unknown layer.
        /// </summary>
        public const string MAP_OBJECT = "MapObject";
    }

    public static class ChannelType
    {
        /// <summary>
        /// AwesomeSceneManager.GetLobbyAssets compares the current channel type with this value to
        /// add the plaza map bundle.
        /// </summary>
        public const int PLAZA = 2;
    }

    // TRoom.state 값 (TRoom.State 와 같다)
    public enum RoomState
    {
        /// <summary>
        /// Only these four states are named; other raw values still cast to RoomState but match
        /// none of them.
        /// </summary>
        READY = 0,
        GAMING = 3,
        COUNTDOWN = 5,
        RESULT = 7,
    }

    public enum StateType
    {
        WAITING,
        PLAYING,
        FINISH,
    }

    public static class SightRange
    {
        public const int Near = 0;
        public const int Narrow = 1;
        public const int ALl = 2;
    }

    public enum StoryModeInfo
    {
        /// <summary>
        /// Highest story round, kept as an enum member, so it needs a cast to int for arithmetic.
        /// </summary>
        MAX_ROUND = 50,
    }

    /// <summary>
    /// Empty subclasses let the global CenterLabelDepth and RoomMode types also be reached as
    /// Constants.CenterLabelDepth and Constants.RoomMode.
    /// </summary>
    public class CenterLabelDepth : global::CenterLabelDepth
    {
    }

    public class RoomMode : global::RoomMode
    {
    }

    public static class Room
    {
        public enum Mode
        {
            /// <summary>
            /// Reuses ModeID numbers, so Sportsmate is 56 (SOCCER) and Winter_Event is 23
            /// (SNOW_FIGHT).
            /// </summary>
            Sportsmate = (int)ModeID.SOCCER,
            Winter_Event = (int)ModeID.SNOW_FIGHT,
        }
    }

    // 방 모드 번호 (ModeNNManager_* 의 NN)
    public enum ModeID
    {
        /// <summary>
        /// Numbers are neither contiguous nor in order; for example, SCRIPT (60) comes after
        /// TUTORIAL_DEFENSE (101). IsBoothMode relies on 45 to 54 being exactly the booth modes.
        /// </summary>
        INFECTION = 1,
        BOMB = 2,
        LADDER = 3,
        LADDER_TEAM_4 = 4,
        DEFENSE = 6,
        INFECTION_HARDCORE = 10,
        CLAN_ROOM = 11,
        CLAN_BATTLE = 12,
        CUSTOM_HIDE = MODE_CUSTOM_HIDE,
        PLAZA = 18,
        ICE = 19,
        ZOMBIE_RESCUE = 20,
        ONE_VS_ONE_2 = 21,
        DEFENSE_2 = 22,
        SNOW_FIGHT = 23,
        PVP_CIVIL_WAR = 25,
        CAMP_RACE = 26,
        SPEED_MAP1 = 30,
        LADDER_TEAM = 33,
        CA_BOMBERMAN = 34,
        NOMNOMNOM = 36,
        ESCAPE = 37,
        FIND_PET = 38,
        SINGLE_STORY = 39,
        BATTLE_GROUND = 40,
        HOLLOWIN_RAID = 41,
        CAMP_MAZE = 42,
        DRAWING_ITEMTILE = 43,
        INFECTION_HORROR_2 = 44,
        BOOTH_MODE_ARCHERY = 45,
        BOOTH_MODE_BASEBALL = 46,
        BOOTH_MODE_SOCCER = 47,
        BOOTH_MODE_CAMERA = 48,
        BOOTH_MODE_FASHION = 49,
        BOOTH_MODE_CHEERLEADING = 50,
        BOOTH_MODE_KUMDO = 51,
        BOOTH_MODE_FOODFIGHT = 52,
        BOOTH_MODE_UFO = 53,
        BOOTH_MODE_FAIRY_TALE = 54,
        RESCUE = 55,
        SOCCER = 56,
        HOLLOWIN_RAID_EASY = 57,
        HOLLOWIN_RAID_HARD = 58,
        /// <summary>
        /// Takes its value from ModeCategory.TUTORIAL so both enums agree.
        /// </summary>
        TUTORIAL = (int)global::ModeCategory.TUTORIAL,
        TUTORIAL_DEFENSE = 101,
        SCRIPT = 60,
        DEATH_MATCH_100 = 61,
        ZOMBIE_BATTLE = 62,
        HOLLOWIN_10 = 63,
        HOLLOWIN_20 = 64,
        ARMOR_KING = 65,
    }

    public enum GameMode
    {
        /// <summary>
        /// Alternate names for existing modes, e.g. PESTER_V2 is 44 (INFECTION_HORROR_2) and
        /// VERSUS_DOTA is 25 (PVP_CIVIL_WAR).
        /// </summary>
        PESTER_V2 = (int)ModeID.INFECTION_HORROR_2,
        STORY_MODE_DF2 = (int)ModeID.DEFENSE_2,
        VERSUS_DOTA = (int)ModeID.PVP_CIVIL_WAR,
    }

    public static class Mode
    {
        /// <summary>
        /// Int shortcuts to ModeID values, e.g. NORMAL is 1 (INFECTION) and PRAISE is 50
        /// (BOOTH_MODE_CHEERLEADING).
        /// </summary>
        public const int NORMAL = (int)ModeID.INFECTION;
        public const int ESCAPE = (int)ModeID.ESCAPE;
        public const int NOM_NOM_NOM = (int)ModeID.NOMNOMNOM;
        public const int DEFENSE_STORY = (int)ModeID.SINGLE_STORY;
        public const int PRAISE = (int)ModeID.BOOTH_MODE_CHEERLEADING;
        public const int RACCOON = (int)ModeID.FIND_PET;

        /// <summary>
        /// Linear scan comparing each ModeID as an int with the raw mode number; an empty modes
        /// list returns false.
        /// </summary>
        private static bool Is(int mode, params ModeID[] modes)
        {
            for (int i = 0; i < modes.Length; i++)
            {
                if ((int)modes[i] == mode)
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetModeName(int mode)
        {
            // Builds a localization key from the number, e.g. mode 23 looks up _mode_23_name.
            return LocalizerUtility.Localized(string.Format("_mode_{0}_name", mode));
        }

        public static string GetModeDesc(int mode)
        {
            return LocalizerUtility.Localized(string.Format("_mode_{0}_desc", mode));
        }

        // 방 만들기에서 고를 수 있는 최대 인원들
        public static int[] GetPlayerLimits(int mode)
        {
            // The checks run in this order. ONE_VS_ONE_2 is fixed at two players, and booth modes
            // come before team modes. BOOTH_MODE_SOCCER (47) is in both sets, so it gets 4, 6 or 8
            // and not the team list.
            if (Is(mode, ModeID.ONE_VS_ONE_2))
            {
                return new[] { 2 };
            }
            if (IsBoothMode(mode))
            {
                return new[] { 4, 6, 8 };
            }
            if (IsTeamMode(mode))
            {
                return new[] { 4, 6, 8, 10, 12 };
            }
            return new[] { 4, 6, 8, 10, 12, 16, 20 };
        }

        public static bool IsBoothMode(int mode)
        {
            // Inclusive range 45 to 54, covering all ten booth modes; a booth mode outside it is
            // not recognized.
            return mode >= (int)ModeID.BOOTH_MODE_ARCHERY && mode <= (int)ModeID.BOOTH_MODE_FAIRY_TALE;
        }

        public static bool IsPartyMode(int mode)
        {
            return IsBoothMode(mode) || Is(mode, ModeID.PLAZA, ModeID.FIND_PET, ModeID.NOMNOMNOM, ModeID.DRAWING_ITEMTILE, ModeID.SOCCER);
        }

        public static bool IsPlazaContentsMode(int mode)
        {
            return IsBoothMode(mode) || Is(mode, ModeID.PLAZA);
        }

        public static bool IsDF2SkillMode(int mode)
        {
            return Is(mode, ModeID.DEFENSE_2);
        }

        public static bool OniKillInfectionMode(int mode)
        {
            // Normal, hardcore and horror-2 infection count as oni-kill modes; IsCanZombieDash
            // reuses this set.
            return Is(mode, ModeID.INFECTION, ModeID.INFECTION_HARDCORE, ModeID.INFECTION_HORROR_2);
        }

        public static bool IsLadderMode(int mode)
        {
            return Is(mode, ModeID.LADDER, ModeID.LADDER_TEAM);
        }

        public static bool IsTeamMode(int mode)
        {
            return Is(mode, ModeID.PVP_CIVIL_WAR, ModeID.SOCCER, ModeID.BOOTH_MODE_SOCCER, ModeID.LADDER_TEAM, ModeID.SNOW_FIGHT);
        }

        // 게임 안 튜토리얼 (TutorialManager: 20 -> 100, 22 -> 101)
        public static bool IsTutorialMode(int mode)
        {
            return Is(mode, ModeID.TUTORIAL, ModeID.TUTORIAL_DEFENSE);
        }

        /// <summary>
        /// Offline here equals tutorial, so IsPublicJoinGame and IsShowResultPanel both exclude the
        /// two tutorial modes.
        /// </summary>
        public static bool IsOfflineMode(int mode)
        {
            return IsTutorialMode(mode);
        }

        public static bool isSubCategoryMode(int mode)
        {
            return Is(mode, ModeID.HOLLOWIN_RAID_EASY, ModeID.HOLLOWIN_RAID_HARD);
        }

        public static bool IsPublicJoinGame(int mode)
        {
            // Publicly joinable unless offline, a clan room or clan battle, or a ladder mode; e.g.
            // LADDER_TEAM (33) returns false and INFECTION (1) true.
            return !IsOfflineMode(mode) && !Is(mode, ModeID.CLAN_ROOM, ModeID.CLAN_BATTLE) && !IsLadderMode(mode);
        }

        public static bool IsShowResultPanel(int mode)
        {
            // Plaza and booth modes and the tutorials skip the result panel; e.g. BOOTH_MODE_UFO
            // (53) returns false.
            return !IsPlazaContentsMode(mode) && !IsOfflineMode(mode);
        }

        public static bool IsMedicRespawnMode(int mode)
        {
            return Is(mode, ModeID.DEFENSE, ModeID.DEFENSE_2, ModeID.HOLLOWIN_RAID, ModeID.HOLLOWIN_RAID_EASY, ModeID.HOLLOWIN_RAID_HARD);
        }

        public static bool IsAllPlayerRespawnMode(int mode)
        {
            return Is(mode, ModeID.CAMP_RACE, ModeID.CA_BOMBERMAN, ModeID.BATTLE_GROUND);
        }

        public static bool IsBoxSkillMode(int mode)
        {
            return Is(mode, ModeID.FIND_PET, ModeID.CUSTOM_HIDE);
        }

        public static bool IsCanZombieDash(int mode)
        {
            return OniKillInfectionMode(mode) || IsLadderMode(mode);
        }

        public static bool IsIngamePetMode(int mode)
        {
            return Is(mode, ModeID.FIND_PET);
        }

        public static bool IsTimerIncreaseMode(int mode)
        {
            return Is(mode, ModeID.SINGLE_STORY, ModeID.DEFENSE, ModeID.DEFENSE_2, ModeID.CAMP_RACE);
        }

        public static bool UseAlwaysCircleMask(int mode)
        {
            return Is(mode, ModeID.INFECTION_HORROR_2, ModeID.ESCAPE);
        }

        public static bool IsSelfAttackMode(int mode)
        {
            return Is(mode, ModeID.CA_BOMBERMAN, ModeID.BOMB);
        }

        public static bool IsAIActionDelayMode(int mode)
        {
            return Is(mode, ModeID.DEFENSE, ModeID.DEFENSE_2, ModeID.SINGLE_STORY);
        }

        /// <summary>
        /// HpBarOffMode and AttackedSoundOffMode both defer to IsPlazaContentsMode, so changing
        /// that set changes both.
        /// </summary>
        public static bool HpBarOffMode(int mode)
        {
            return IsPlazaContentsMode(mode);
        }

        public static bool AttackedSoundOffMode(int mode)
        {
            return IsPlazaContentsMode(mode);
        }

        public static bool BallonActionOffMode(int mode)
        {
            return IsBoothMode(mode);
        }

        public static bool IsOutRangeDisableMode(int mode)
        {
            return Is(mode, ModeID.ESCAPE, ModeID.CAMP_MAZE);
        }

        public static bool IsUseAttackDelay(int mode)
        {
            return Is(mode, ModeID.PVP_CIVIL_WAR, ModeID.ONE_VS_ONE_2);
        }

        public static bool UseColliderCenterMode(int mode)
        {
            return Is(mode, ModeID.SOCCER, ModeID.BOOTH_MODE_SOCCER);
        }

        public static bool ZombieAttackableDuringAttackedIn(int mode)
        {
            return Is(mode, ModeID.INFECTION_HARDCORE);
        }

        public static bool ArrowSkinForce(int mode)
        {
            return Is(mode, ModeID.BOOTH_MODE_ARCHERY);
        }
    }

    public static class Ticket
    {
        /// <summary>
        /// Maps a mode to the ticket item it uses; only the three Halloween raid modes have an
        /// entry.
        /// </summary>
        private static readonly Dictionary<int, int> TICKETS = new Dictionary<int, int>
        {
            { (int)ModeID.HOLLOWIN_RAID, ItemID.ACTION_TICKET },
            { (int)ModeID.HOLLOWIN_RAID_EASY, ItemID.ACTION_TICKET },
            { (int)ModeID.HOLLOWIN_RAID_HARD, ItemID.ACTION_TICKET },
        };

        public static bool isNeedTicketMode(int mode)
        {
            return TICKETS.ContainsKey(mode);
        }

        public static int GetModeTicketID(int mode)
        {
            int id;
            // Returns -1 for modes with no entry, e.g. INFECTION (1).
            return TICKETS.TryGetValue(mode, out id) ? id : -1;
        }

        public static int GetNeedTicketCount(int mode)
        {
            // The hard raid costs 2 tickets, the other ticket modes 1, and all others 0; e.g.
            // HOLLOWIN_RAID_EASY (57) gives 1.
            return mode == (int)ModeID.HOLLOWIN_RAID_HARD ? 2 : (isNeedTicketMode(mode) ? 1 : 0);
        }
    }

    public static class RoomJoinID
    {
        /// <summary>
        /// Negative IDs name special join targets rather than rooms.
        /// </summary>
        public const int FAST_JOIN_ID = -1;
        public const int CLAN_ROOM_ID = -2;
        public const int SINGLE_STORY = -3;
        public const int DUMMY_LOCK = -4;

        public static bool isDefaultRoom(int roomID)
        {
            // Accepts exactly -4 through -1, so DUMMY_LOCK must stay the lowest reserved ID. For
            // example, -3 gives true, while -5 and 0 give false.
            return roomID < 0 && roomID >= DUMMY_LOCK;
        }
    }

    public static class EnemyTag
    {
        public const int HUMAN = 0; // Mode19Manager_ICE: tag 0 thaws a frozen ally, tag 1 freezes
        public const int ZOMBIE = 1; // MovableUnit 2561: a human is infected by tag 1; Scene_Game 85: aooni music unless tag 1
        public const int ENEMY = 1; // the oni, as ZOMBIE: MyPlayerUnit catches with ENEMY, ModeManagerBase warns of ZOMBIE

        public static bool IsHuman(int enemyTag)
        {
            // Only tag 0 counts as human, so ZOMBIE and ENEMY (both 1) are never human.
            return enemyTag == HUMAN;
        }
    }

    public enum ENEMY_TAG
    {
        /// <summary>
        /// Enum mirror of EnemyTag. ZOMBIE and ENEMY share the value 1, so they compare equal and
        /// ToString may print either name.
        /// </summary>
        HUMAN = EnemyTag.HUMAN,
        ZOMBIE = EnemyTag.ZOMBIE,
        ENEMY = EnemyTag.ENEMY,
    }

    public static class BuffType
    {
        public const int SKILL_REPLACE_VEHICLE = 1;

        public static bool CannotUsePlazaContents(int buffDataID)
        {
            // Only the vehicle-replacing buff, data ID 1, blocks plaza contents.
            return buffDataID == SKILL_REPLACE_VEHICLE;
        }
    }

    public enum BuffCategory
    {
        SIMPLE_POTION = 1,
    }

    public enum ClientGameEvent
    {
        ANIMATION_END,
        SET_WARNING,
        SET_SS_EP2_WARNING,
    }

    public enum ClientCustomEvent
    {
        SINGLE_EP2_GET_VARIABLE = 1,
        SINGLE_EP2_LAB_CROW_CALL = 2,
    }

    public enum Drawing
    {
        SUBMIT_DRAWING = 1,
    }

    public enum Pet
    {
        REQ_SUMMON = 1,
        REQ_UNSUMMON = 2,
    }

    public enum Ride
    {
        REQ_LOAD = 1,
        REQ_UNLOAD = 2,
    }

    public static class Scene
    {
        // uGUI(Canvas) 로 만든 씬
        private static readonly List<string> UGUI_SCENES = new List<string> { "Scene_Login", "Scene_Shop", "Scene_Ranking", "Scene_PopupTest" };

        public static bool IsUGUIScene(Scene_Base scene)
        {
            // Matches on the runtime class name, so a scene class must be named exactly like its
            // entry; a null scene gives false.
            return scene != null && UGUI_SCENES.Contains(scene.GetType().Name);
        }

        public static bool IsUGUIAlertScene(Scene_Base scene)
        {
            // Alert style follows the same rule as uGUI scenes.
            return IsUGUIScene(scene);
        }
    }

    public static class SpawnUnit
    {
        private const int SPAWN_UNIT_MIN = 5100;
        private const int SPAWN_UNIT_MAX = 5199;

        public static bool IsSpawnUnit(int unitDataID)
        {
            // Unit data IDs 5100 through 5199 inclusive are spawn units.
            return unitDataID >= SPAWN_UNIT_MIN && unitDataID <= SPAWN_UNIT_MAX;
        }
    }

    public static class Theme
    {
        public static string GetThemeMusic(int theme)
        {
            // Keys are built from the theme number, e.g. theme 3 gives BGM_THEME_3 and
            // BGM_AOONI_3.
            return string.Format("BGM_THEME_{0}", theme);
        }

        public static string GetAooniMusic(int theme)
        {
            return string.Format("BGM_AOONI_{0}", theme);
        }
    }

    public static class EventKey
    {
        public const int NONE = 0;
        public const int EVENT_4TH_ANNIVERSARY = 4;

        public static bool isShowEventNoticeButton(int eventKey)
        {
            // Any nonzero key shows the notice button, but only EVENT_4TH_ANNIVERSARY (4) also
            // shows event money on every tab.
            return eventKey != NONE;
        }

        public static bool isAllTabShowEventMoney(int eventKey)
        {
            return eventKey == EVENT_4TH_ANNIVERSARY;
        }

        public static string getEventNoticeImagePath(int eventKey)
        {
            // Builds ETC/event_notice_{key}.png, e.g. ETC/event_notice_4.png, then resolves it
            // with GlobalAssetFullName.
            return global::Global.GlobalUtility.GlobalAssetFullName(string.Format("ETC/event_notice_{0}.png", eventKey));
        }

        public static string getEventNoticeTitle(int eventKey)
        {
            return LocalizerUtility.Localized(string.Format("EventNoticeTitle{0}", eventKey));
        }
    }

    // 디펜스2 직업 (배열 인덱스). 직업 유닛의 데이터 ID 는 UNIT_BASE + 직업
    public static class DF2_Role_Select_DataID
    {
        public const int SOLDIER = 0;
        public const int ENGINEER = 1;
        public const int SNIPER = 2;
        public const int MECHANIC = 3;
        public const int BERSERKER = 4;
        public const int MAGICIAN = 5;
        public const int INVINCIBLE = 6;
        public const int SWAT = 7;
        public const int DOCTOR = 8;
        public const int SUMMONER = 9;
        public const int BROKEN_SWORD = 10;
        public const int BROKEN_SWORD_WITH_SHIELD = 11;
        public const int BROKEN_SWORD_WITH_DUAL_SHIELD = 12;
        public const int BROKEN_SWORD_WITH_PANTLER = 13;
        public const int BROKEN_SWORD_WITH_DUAL_SHIELD_AND_PANTLER = 14;
        public const int NUM_ROLE = 15;

        private const int UNIT_BASE = 2200;

        public static bool IsDF2RoleUnit(int unitDataID)
        {
            // Half-open range 2200 to 2214, one unit per role. For example, 2203 is MECHANIC (3)
            // and 2215 is not a role unit.
            return unitDataID >= UNIT_BASE && unitDataID < UNIT_BASE + NUM_ROLE;
        }

        public static int UnitIDToRole(int unitDataID)
        {
            // Returns -1 for other units so callers can tell them apart from SOLDIER (0).
            return IsDF2RoleUnit(unitDataID) ? unitDataID - UNIT_BASE : -1;
        }
    }

    // 할로윈 레이드 직업
    public static class HR_Role_Select_DataID
    {
        public const int NUM_ROLE = 4;

        private const int UNIT_BASE = 2300;

        public static bool IsHRRoleUnit(int unitDataID)
        {
            // Four role units, data IDs 2300 to 2303; e.g. 2302 maps to role 2.
            return unitDataID >= UNIT_BASE && unitDataID < UNIT_BASE + NUM_ROLE;
        }

        public static int UnitIDToRole(int unitDataID)
        {
            return IsHRRoleUnit(unitDataID) ? unitDataID - UNIT_BASE : -1;
        }
    }

    public static class ItemID
    {
        public const int ITEM_GOLD_COIN = 1050;
        public const int ITEM_GACHA_STONE = 1051;
        public const int ITEM_GACHA_ICHOR = 1052;
        public const int MINERAL = 1053;
        public const int ITEM_GOLDEN_GACHA_STONE = 1054;
        public const int ITEM_GOLDEN_GACHA_ICHOR = 1055;

        public const int ITEM_EXP_BONUS = 1100;
        public const int ITEM_MINERAL_BONUS = 1101;
        public const int ITEM_CRITICAL_BONUS = 1102;
        public const int ITEM_SLOT_ADD_CHAT_MACRO = 1103;
        public const int ITEM_SLOT_ADD_CLOSET = 1104;
        public const int ITEM_CUSTOM_ROOM_SLOT = 1105;
        public const int ITEM_CUSTOM_ROOM_SIZE_UP = 1106;

        /// <summary>
        /// These UPGRADE names are aliases of the bonus and slot item IDs, so both names refer to
        /// the same items.
        /// </summary>
        public const int UPGRADE_EXP = ITEM_EXP_BONUS;
        public const int UPGRADE_MINERAL = ITEM_MINERAL_BONUS;
        public const int UPGRADE_CRITICAL = ITEM_CRITICAL_BONUS;
        public const int UPGRADE_CHAT_MACRO_SLOT = ITEM_SLOT_ADD_CHAT_MACRO;
        public const int UPGRADE_CLOSET_SLOT = ITEM_SLOT_ADD_CLOSET;

        public const int ITEM_VIP_1 = 1200;
        public const int ITEM_NICK_COLORING = 1201;
        public const int ITEM_PET_NICK_COLORING = 1202;
        public const int PET_COLOR_BALLOON = 1203;
        public const int RENAME = 1204;
        public const int PET_RENAME = 1205;
        public const int PET_FOOD = 1206;
        public const int RESET_LADDER_ID = 1207;
        public const int RECOVER_LADDER = 1208;
        public const int EXP_BOOST = 1209;
        public const int MINERAL_BOOST = 1210;
        public const int ZPOTION_1 = 1211;
        public const int ACTION_TICKET = 1212;

        public const int START_PACKAGE = 1300;
        public const int EVENT_AWESOME_PACKAGE = 1301;
        public const int EVENT_AWESOME_PACKAGE_2 = 1302;
        public const int CHILDREN_AWESOME_PACK = 1303;
        public const int OLYMPIC_AWESOME_PACK = 1304;

        // 상점 배너: 어썸팩과 큐브의 목록 (ItemListView.Init: 1407 -> 1005, 1436 -> 1068)
        public const int AWESOME_PACK_BANNER = 1407;
        public const int AWESOME_CUBE_BANNER = 1436;

        public const int FREE_TICKET_1 = 1400;
        public const int FREE_TICKET_2 = 1401;

        public const int GAS_1 = 1500;
        public const int GAS_2 = 1501;
        public const int GAS_3 = 1502;
        public const int GAS_4 = 1503;
        public const int GAS_5 = 1504;

        // 처음부터 가진 기본 아이템 (기본 화살 스킨: 튜토리얼이 쓰는 500)
        public const int DEFAULT_ARROW_SKIN = 500;

        /// <summary>
        /// Public so callers can enumerate the free tickets and gas items; IsGas checks membership
        /// in GAS_ITEMS.
        /// </summary>
        public static readonly List<int> FREE_TICKETS = new List<int> { FREE_TICKET_1, FREE_TICKET_2 };
        public static readonly List<int> GAS_ITEMS = new List<int> { GAS_1, GAS_2, GAS_3, GAS_4, GAS_5 };

        /// <summary>
        /// Items with upgrade levels: the three bonus items and the four slot or room upgrades.
        /// </summary>
        private static readonly List<int> MAX_LEVEL_ITEMS = new List<int>
        {
            ITEM_EXP_BONUS, ITEM_MINERAL_BONUS, ITEM_CRITICAL_BONUS, ITEM_SLOT_ADD_CHAT_MACRO,
            ITEM_SLOT_ADD_CLOSET, ITEM_CUSTOM_ROOM_SLOT, ITEM_CUSTOM_ROOM_SIZE_UP,
        };

        /// <summary>
        /// Gacha materials, event packs and the two shop banner IDs that ShowGachaListItem accepts.
        /// </summary>
        private static readonly List<int> GACHA_LIST_ITEMS = new List<int>
        {
            ITEM_GACHA_STONE, ITEM_GACHA_ICHOR, ITEM_GOLDEN_GACHA_STONE, ITEM_GOLDEN_GACHA_ICHOR,
            EVENT_AWESOME_PACKAGE, EVENT_AWESOME_PACKAGE_2, CHILDREN_AWESOME_PACK, OLYMPIC_AWESOME_PACK,
            AWESOME_PACK_BANNER, AWESOME_CUBE_BANNER,
        };

        public static bool IsGas(int itemID)
        {
            return GAS_ITEMS.Contains(itemID);
        }

        public static bool IsMineral(int itemID)
        {
            return itemID == MINERAL;
        }

        public static bool IsDefaultItem(int itemID)
        {
            return itemID == DEFAULT_ARROW_SKIN;
        }

        public static bool HasMaxLevel(int itemID)
        {
            return MAX_LEVEL_ITEMS.Contains(itemID);
        }

        // 이미 가지고 있어도 다시 살 수 있는 아이템 (개수/기간이 쌓인다)
        public static bool IsBuyableIfHaveOne(int itemID)
        {
            // True for levelled items, gas, mineral, action tickets, pet food and nick coloring;
            // e.g. RENAME (1204) returns false.
            return HasMaxLevel(itemID) || IsGas(itemID) || IsMineral(itemID) || itemID == ACTION_TICKET || itemID == PET_FOOD || itemID == ITEM_NICK_COLORING;
        }

        public static bool ShowGachaListItem(int itemID)
        {
            return GACHA_LIST_ITEMS.Contains(itemID);
        }
    }
}
