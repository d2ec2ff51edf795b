/*
 * Holds one shared instance that hands out UI atlases and a sprite material, and keeps the string
 * IDs that name background music (BGM_) and sound effects (SE_). Each atlas property loads its
 * prefab only when first read, keeps the UIAtlas component it finds, and returns the stored copy
 * on later reads, so the cost of loading is paid once per instance. Some atlas paths depend on the
 * localizing path and the nation short name at the moment of first load. Clear swaps in a fresh
 * instance, which drops every cached asset so the next read loads again. GetSprite and AddSound
 * build resource paths the same way but keep nothing.
 */
using UnityEngine;

/// <summary>
/// Not a MonoBehaviour, so it lives outside any scene and is reached only through get(); its state
/// is the set of cached assets below.
/// </summary>
public class DataManager
{
    /// <summary>
    /// Set by the private constructor, so any new DataManager becomes the shared one at once,
    /// including the one Clear creates.
    /// </summary>
    private static DataManager singleton;

    /// <summary>
    /// Cached atlases, each null until its property is first read. A failed load leaves the field
    /// null, so the property tries the load again on the next read.
    /// </summary>
    UIAtlas _medalAtlas;
    UIAtlas _buffsAtlas;
    UIAtlas _clanMarkAtlas;
    UIAtlas _newEmblemAtlas;
    UIAtlas _gameSettingAtlas;
    UIAtlas _SINGLE_STORY;
    UIAtlas _imageTextAtlas;
    UIAtlas _StoryModeEnding;
    UIAtlas _DF2_EP1;
    UIAtlas _DF2_EP2;
    UIAtlas _DF2_EP3;
    UIAtlas _HEROES_EP2;
    UIAtlas _HEROES_EP3;
    UIAtlas _HEROES_EP4;
    /// <summary>
    /// Cached 2D sprite material, filled by material2D on first read the same way the atlas fields
    /// are.
    /// </summary>
    Material mMaterial2D;

    // Audio BGM
    public const string BGM_AOONI = "BGM_AOONI";
    /// <summary>
    /// Every BGM_ constant holds a string equal to its own name, so a music ID can be written
    /// either through the constant or as the literal text.
    /// </summary>
    public const string BGM_INGAME = "BGM_INGAME";
    public const string BGM_MAIN = "BGM_MAIN";
    public const string BGM_SHOP = "BGM_SHOP";
    public const string BGM_TREASURE = "BGM_TREASURE";
    public const string BGM_EVENT = "BGM_EVENT";
    public const string BGM_ONE_VS_ONE_2 = "BGM_ONE_VS_ONE_2";
    public const string BGM_BONUS = "BGM_BONUS";
    public const string BGM_INFECTION = "BGM_INFECTION";
    public const string BGM_BOSS = "BGM_BOSS";
    public const string BGM_XMAS = "BGM_XMAS";
    public const string BGM_CLUB = "BGM_CLUB";
    public const string BGM_CLUB_CHASE = "BGM_CLUB_CHASE";

    public const string BGM_EP2_BOSS_FAST = "BGM_EP2_BOSS_FAST";
    public const string BGM_EP2_BOSS_SLOW = "BGM_EP2_BOSS_SLOW";
    public const string BGM_MOVING_ELEVATOR = "BGM_MOVING_ELEVATOR";
    public const string BGM_PLAZA = "BGM_PLAZA";

    // New Story Mode Sound
    public const string BGM_EP3_STAGE1 = "BGM_EP3_STAGE1";
    public const string BGM_EP3_STAGE2 = "BGM_EP3_STAGE2";
    public const string BGM_EP3_STAGE3 = "BGM_EP3_STAGE3";
    public const string BGM_EP3_STAGE4 = "BGM_EP3_STAGE4";
    public const string BGM_EP3_ENDING = "BGM_EP3_ENDING";
    public const string BGM_CREDITS = "BGM_CREDITS";

    public const string BGM_AQUA = "BGM_AQUA";
    // 성탄절 썰매타기
    public const string BGM_XMAS_NEW = "BGM_XMAS_NEW";
    // 난타이밍
    public const string BGM_NNN = "BGM_NNN";

    // 신규스토리 별똥별 BGM
    public const string BGM_EXTRA1_STAGE = "BGM_EXTRA1_STAGE";
    public const string BGM_EXTRA1_BOSS = "BGM_EXTRA1_BOSS";

    // 좀비대륙
    public const string BGM_ZOMBIE_LAND = "BGM_ZOMBIE_LAND";

    // 7주년
    public const string BGM_ANNIVERSARY_3RD = "BGM_ANNIVERSARY_3RD";

    // 7주년 픽셀 드라마
    public const string BGM_PIXEL_DARAMA_SET = "BGM_PIXEL_DARAMA_SET";

    // 인간도피
    public const string BGM_ESCAPE_HUMAN = "BGM_ESCAPE_HUMAN";

    // E1 BGM
    public const string BGM_OLIVIA_EP1_CHASE_BOSS = "BGM_OLIVIA_EP1_CHASE_BOSS";
    public const string BGM_OLIVIA_EP1_CHASE_SMELL = "BGM_OLIVIA_EP1_CHASE_SMELL";
    public const string BGM_OLIVIA_EP1_CHASE_SOUND = "BGM_OLIVIA_EP1_CHASE_SOUND";
    public const string BGM_OLIVIA_EP1_INTRO = "BGM_OLIVIA_EP1_INTRO";
    public const string BGM_OLIVIA_EP1_NORMAL = "BGM_OLIVIA_EP1_NORMAL";
    public const string BGM_OLIVIA_EP1_SEARCH = "BGM_OLIVIA_EP1_SEARCH";

    // E2 BGM
    public const string BGM_HEROES_EP2_STAGE1 = "BGM_HEROES_EP2_STAGE1";
    public const string BGM_HEROES_EP2_STAGE2 = "BGM_HEROES_EP2_STAGE2";
    public const string BGM_HEROES_EP2_STAGE5 = "BGM_HEROES_EP2_STAGE5";
    public const string BGM_HEROSE_EP2_BOSS_INTRO = "BGM_HEROSE_EP2_BOSS_INTRO";
    public const string BGM_HEROES_EP2_MAIN = "BGM_HEROES_EP2_MAIN";

    // 2017년 성탄절
    public const string BGM_XMAS_2017 = "BGM_XMAS_2017";

    // 겨울대회
    public const string BGM_WINTER1718 = "BGM_WINTER1718";

    public const string BGM_PET_MAZE = "BGM_PET_MAZE";

    // E3 BOSS BGM
    public const string BGM_HEROES_EP3_STAGE4 = "BGM_HEROES_EP3_STAGE4";

    //5주년 BGM
    public const string BGM_INFECTION_HORROR = "BGM_INFECTION_HORROR";
    public const string BGM_INFECTION_HORROR_ZOMBIE = "BGM_INFECTION_HORROR_ZOMBIE";

    // 작은주점 BGM
    public const string BGM_BGMODE = "BGM_BGMODE";

    // 좀비랜드 4주년
    public const string BGM_ANNIVERSARY_4TH = "BGM_ANNIVERSARY_4TH";

    // 참거짓
    public const string BGM_ANNIVERSARY_4TH_BOOTH = "BGM_ANNIVERSARY_4TH_BOOTH";

    // 잃어버린 세계
    public const string BGM_OLIVIA_EP2_WARNING = "BGM_OLIVIA_EP2_WARNING";

    // E3 BGM
    public const string BGM_HEROES_EP3_MAIN = "BGM_HEROES_EP3_MAIN";

    // E4 BGM
    public const string BGM_HEROES_EP4_MAIN = "BGM_HEROES_EP4_MAIN";
    public const string BGM_HEROES_EP4_STAGE1 = "BGM_HEROES_EP4_STAGE1";
    public const string BGM_HEROES_EP4_STAGE2 = "BGM_HEROES_EP4_STAGE2";
    public const string BGM_HEROES_EP4_STAGE3 = "BGM_HEROES_EP4_STAGE3";
    public const string BGM_HEROES_EP4_STAGE5 = "BGM_HEROES_EP4_STAGE5";
    public const string BGM_HEROES_CREDITS = "BGM_HEROES_CREDITS";

    // 사운드 SE
    public const string SE_BUY_SKIN = "SE_BUY_SKIN"; // 스킨 구매
    public const string SE_EXPLOSION_ZOMBIE = "SE_EXPLOSION_ZOMBIE"; // 좀비 터지는 소리
    public const string SE_OCCUPATION = "SE_OCCUPATION"; // 팔을 얻을 시
    public const string SE_DESTROY_SWITCH = "SE_DESTROY_SWITCH"; // 탑승시
    public const string SE_CHANGE_BARREL = "SE_CHANGE_BARREL"; // 통이 변경될 시
    public const string SE_CHANGE_HUMAN = "SE_CHANGE_HUMAN"; // 인간이 변경될 시
    public const string SE_GAIN_ITEMBOX = "SE_GAIN_ITEMBOX"; // 아이템박스를 먹을 시
    public const string SE_HUMAN_USEITEM = "SE_HUMAN_USEITEM"; // 인간 공용 아이템 사용시
    public const string SE_ZOMBIE_SCREAM = "SE_ZOMBIE_SCREAM"; // 좀비 공용 비명
    public const string SE_ZOMBIE_ATTACK = "SE_ZOMBIE_ATTACK"; // 좀비 공용 공격
    public const string SE_OCCUPATION2 = "SE_OCCUPATION2"; // 다른 유닛을 타겟 공격할 시
    public const string SE_SWORD_ATTACK = "SE_SWORD_ATTACK"; // 검 공격
    public const string SE_SWORD_HIT = "SE_SWORD_HIT"; // 검 찌르는 소리
    public const string SE_CHEERLEADER_ATTACK = "SE_CHEERLEADER_ATTACK"; // 차력사 공격
    public const string SE_CHEERLEADER_BUFF = "SE_CHEERLEADER_BUFF"; // 차력사 방어
    public const string SE_DJ_SKILL = "SE_DJ_SKILL"; // DJ 스킬
    public const string SE_HARLEYQUINN_0 = "SE_HARLEYQUINN_0";
    public const string SE_HARLEYQUINN_1 = "SE_HARLEYQUINN_1";
    public const string SE_HARLEYQUINN_BANISH = "SE_HARLEYQUINN_BANISH";
    public const string SE_JOKER_BERSERK = "SE_JOKER_BERSERK";
    public const string SE_SAMUEL_CHOP = "SE_SAMUEL_CHOP";// 남두
    public const string SE_SAMUEL_STRAIGHT = "SE_SAMUEL_STRAIGHT";// 남두
    public const string SE_BRIDGE_DISTROY = "SE_BRIDGE_DISTROY"; // 다리 파괴
    public const string SE_THREEGUARD_COMING = "SE_THREEGUARD_COMING"; // 삼총 등장
    public const string SE_THREEGUARD_WAIL = "SE_THREEGUARD_WAIL"; // 삼총 울부짖음
    public const string SE_SWITCH_ON = "SE_SWITCH_ON"; // 스위치 켜질 시
    public const string SE_DJ_DESTROY = "SE_DJ_DESTROY";
    public const string SE_DJ_START = "SE_DJ_START";
    public const string SE_FIRSTBLOOD_ATTACK = "SE_FIRSTBLOOD_ATTACK";
    public const string SE_SAMUEL_BREAK_GROUND = "SE_SAMUEL_BREAK_GROUND";
    public const string SE_SAMUEL_DESTROY = "SE_SAMUEL_DESTROY";
    public const string SE_SAMUEL_POWERUP = "SE_SAMUEL_POWERUP";
    public const string SE_BOOOO = "SE_BOOOO";
    public const string SE_JELLYBOIL = "SE_JELLYBOIL";
    public const string SE_MOSQUITO = "SE_MOSQUITO";
    public const string SE_ARCHER_BACKSTEP = "SE_ARCHER_BACKSTEP";
    public const string SE_CABINET = "SE_CABINET";
    public const string SE_CANNOT_SKILL = "SE_CANNOT_SKILL";
    public const string SE_HEROES1_BOSS_JUMP = "SE_HEROES1_BOSS_JUMP";
    public const string SE_HEROES1_BOSS_LAND = "SE_HEROES1_BOSS_LAND";
    public const string SE_HITMAN_SHOT = "SE_HITMAN_SHOT";
    public const string SE_HITMAN_STRONG = "SE_HITMAN_STRONG";
    public const string SE_HITMAN_WEAK = "SE_HITMAN_WEAK";
    public const string SE_RANGER_CRI_ATTACK = "SE_RANGER_CRI_ATTACK";
    public const string SE_RANGER_SHOT = "SE_RANGER_SHOT";
    public const string SE_RANGER_SLOW_ATTACK = "SE_RANGER_SLOW_ATTACK";
    public const string SE_SLOW_PLAYER = "SE_SLOW_PLAYER";
    public const string SE_TELEPORT_APPEAR = "SE_TELEPORT_APPEAR";
    public const string SE_TELEPORT_BANISH = "SE_TELEPORT_BANISH";
    public const string SE_ZOMBIE_REQUID_DROP = "SE_ZOMBIE_REQUID_DROP";
    public const string SE_ZOMBIE_REQUID_SHOT = "SE_ZOMBIE_REQUID_SHOT";
    public const string SE_BBOING = "SE_BBOING";
    public const string SE_GLASSBREAK = "SE_GLASSBREAK";
    public const string SE_QUESTION = "SE_QUESTION";
    public const string SE_RANGER_CHARGE = "SE_RANGER_CHARGE";
    public const string SE_RANGER_FINAL_SHOT = "SE_RANGER_FINAL_SHOT";
    public const string SE_SURPRISE = "SE_SURPRISE";
    public const string SE_YYBOOM_ARROWBOOM = "SE_YYBOOM_ARROWBOOM";
    public const string SE_YYBOOM_ARROWFIRE = "SE_YYBOOM_ARROWFIRE";
    public const string SE_YYBOOM_BOOM = "SE_YYBOOM_BOOM";
    public const string SE_YYBOOM_BOOMBOOM = "SE_YYBOOM_BOOMBOOM";
    public const string SE_YYBOOM_FIRE = "SE_YYBOOM_FIRE";
    public const string SE_YYBOOM_FLYAWAY = "SE_YYBOOM_FLYAWAY";

    public const string SE_FIREWORK_01 = "SE_FIREWORK_01";
    public const string SE_FIREWORK_02 = "SE_FIREWORK_02";
    public const string SE_FIREWORK_03 = "SE_FIREWORK_03";
    public const string SE_FIREWORK_04 = "SE_FIREWORK_04";
    public const string SE_FIREWORK_05 = "SE_FIREWORK_05";

    public const string SE_SHOT_MASTER_LOVE = "SE_SHOT_MASTER_LOVE";
    public const string SE_SHOW_PET_LOVE = "SE_SHOW_PET_LOVE";
    public const string SE_SHOW_FAKE_PET_DIE = "SE_SHOW_FAKE_PET_DIE";
    public const string SE_SHOW_TRUE_PET_DIE = "SE_SHOW_TRUE_PET_DIE";
    public const string SE_GET_KEY = "SE_GET_KEY";

	public const string SE_CHEF_SMELL = "SE_CHEF_SMELL"; // 냄새 맡을때
	public const string SE_CHEF_TONGUE_ATTACK = "SE_CHEF_TONGUE_ATTACK"; // 혀 공격
	public const string SE_CHEF_ZOMBIE_ATTACKD = "SE_CHEF_ZOMBIE_ATTACKD"; // 피격 당할때
	public const string SE_CHEF_ZOMBIE_CRY = "SE_CHEF_ZOMBIE_CRY"; // 우는 소리

	public const string SE_MOUSE_CRY = "SE_MOUSE_CRY"; // 생쥐 우는 소리
	public const string SE_PIPE_SINK = "SE_PIPE_SINK"; // 막고 있던 파이프 내려가는 소리
	public const string SE_PIPE_STEP_ON = "SE_PIPE_STEP_ON"; // 파이프 밟는 소리
	public const string SE_PIPE_UP = "SE_PIPE_UP"; // 파이프 올라가는 소리

	public const string SE_TRAP_AX = "SE_TRAP_AX"; // 도끼 함정 (쇠 부딪히는 소리)
	public const string SE_TRAP_SAW = "SE_TRAP_SAW"; // 톱날 함정 (톱 돌아가는 소리)
	public const string SE_TRAP_STEAM = "SE_TRAP_STEAM"; // 증기 함정 (뿌우우우 소리)
	public const string SE_BROKEN_WALL = "SE_BROKEN_WALL"; // 벽 붕괴

	public const string SE_CHARACTOR_ANGRY = "SE_CHARACTOR_ANGRY"; // 빠샤가 화났을 때

	public const string SE_CHARACTOR_DIR_CHANGE = "SE_CHARACTOR_DIR_CHANGE"; // 캐릭터가 안보고 서로 돌려볼 때

	public const string SE_ELEVATOR_DOOR = "SE_ELEVATOR_DOOR"; // 엘리베이터 문 열리는 소리
	public const string SE_ELVEATOR_DROP = "SE_ELVEATOR_DROP"; // 쿠당탕 엘리베이터 추락 소리

	public const string SE_INTO_DIRTY_BARREL = "SE_INTO_DIRTY_BARREL"; // 독통에 들어가는 소리

    public const string SE_PLUG_HOLE = "SE_PLUG_HOLE"; // 옷이 생쥐 구멍을 틀어막은 소리
	public const string SE_RAIN_STROM = "SE_RAIN_STROM"; // 맨홀 탈출:갑자기 슈우우우우

	public const string SE_CHARACTOR_SURPRISE = "SE_CHARACTOR_SURPRISE"; // 캐릭터 놀라는 소리
	public const string SE_VALVE = "SE_VALVE"; // 밸브 잠그기

    public const string SE_SHOW_DIALOG = "SE_SHOW_DIALOG";

    public const string SE_SINGLE_STORY_GET_ITEM = "SE_SINGLE_STORY_GET_ITEM";
    public const string SE_SINGLE_STORY_GET_TROPHY = "SE_SINGLE_STORY_GET_TROPHY";
    public const string SE_SINGLE_STORY_TREASURE_BOX = "SE_SINGLE_STORY_TREASURE_BOX";
    public const string SE_SINGLE_STORY_SAVE_POINT = "SE_SINGLE_STORY_SAVE_POINT";

    // 캠프파이어 SE
    public const string SE_CAMP_FIRE = "SE_CAMP_FIRE";

    public const string SE_CRICKET = "SE_CRICKET"; // 귀뚜라미

    public const string SE_BOMBFLY_EXPLODE = "SE_BOMBFLY_EXPLODE"; // 폭탄파리 폭발

    public const string SE_BOMBFLY_SPAWN = "SE_BOMBFLY_SPAWN"; // 폭탄파리 소환

    public const string SE_CHEERELEAD_ZOMBIE = "SE_CHEERELEAD_ZOMBIE"; // 차력사 소환

    public const string SE_DEAD_BARREL = "SE_DEAD_BARREL"; // 페인트 통 폭파

    public const string SE_DIVER_OUT = "SE_DIVER_OUT"; // 다이버 등장

    public const string SE_DRILL_SPAWN = "SE_DRILL_SPAWN"; // 드릴이 내려옴

    public const string SE_LAND_STUNBALL = "SE_LAND_STUNBALL"; // 피구공 착지

    public const string SE_RONDA_BOSS_RUSH = "SE_RONDA_BOSS_RUSH"; // 돌진공격

    public const string SE_STUN_BARREL = "SE_STUN_BARREL"; // 피구공 폭파

    public const string SE_THROW_STUNBALL = "SE_THROW_STUNBALL"; // 피구공 던지기

    public const string SE_FIREMAN_SWING_ATTACKED = "SE_FIREMAN_SWING_ATTACKED"; // 곡괭이에 휘둘림

    public const string SE_SELETION_ZOMBIE = "SE_SELETION_ZOMBIE"; // 인간 클릭시

    public const string SE_VICTORY = "SE_VICTORY";

    public const string SE_ZOMBIE_DEATH = "SE_ZOMBIE_DEATH";

    public const string SE_ZOMBIE_RESPAWN = "SE_ZOMBIE_RESPAWN";

    public const string SE_TOUCH_HEART = "SE_TOUCH_HEART";

    public const string SE_HEART_DEFAULT = "SE_HEART_DEFAULT";

    public const string SE_HEART_FAST = "SE_HEART_FAST";

    public const string SE_GET_MONEY_1 = "SE_GET_MONEY_1";

    public const string SE_GET_MONEY_2 = "SE_GET_MONEY_2";

    public const string SE_SIREN = "SE_SIREN";

    // 2주년 엔딩 보스 사운드
    public const string SE_END_ATTACK_1 = "SE_END_ATTACK_1";
    public const string SE_END_ATTACK_2 = "SE_END_ATTACK_2";
    public const string SE_END_JUMP = "SE_END_JUMP";
    public const string SE_END_LAND = "SE_END_LAND";
    public const string SE_END_WAIL = "SE_END_WAIL";

    // 2주년 바닥보스 훼방
    public const string SE_MEDIC = "SE_MEDIC";

    // 2주년 결과창
    public const string SE_RESULT = "SE_RESULT";

    // 2주년 대전 매칭 선택
    public const string SE_PUBLIC_JOIN_SELECT = "SE_PUBLIC_JOIN_SELECT";
    public const string SE_PUBLIC_JOIN_PREV = "SE_PUBLIC_JOIN_PREV";
    public const string SE_RACE_START = "SE_RACE_START";
    public const string SE_RACE_COUNT_123 = "SE_RACE_COUNT_123";

    // 술래잡기, 트래이서, 속닥속닥 공용
    public const string SE_SHOCK = "SE_SHOCK";
    public const string SE_SHOCK_AOONI = "SE_SHOCK_AOONI";
    public const string SE_SAVE = "SE_SAVE";
    public const string SE_FIND_SNEAK_ZOMBIE = "SE_FIND_SNEAK_ZOMBIE";
    public const string SE_HORROR2_CATCHED = "SE_HORROR2_CATCHED";


    // 3년차 부스게임
    public const string SE_BOOTH_SUCCESS = "SE_BOOTH_SUCCESS"; // 통과
    public const string SE_BOOTH_SUCCESS_2 = "SE_BOOTH_SUCCESS_2";
    public const string SE_BOOTH_FAIL = "SE_BOOTH_FAIL"; // 실패

    // 3년차 보스1
    public const string SE_BASEBALL_ATTACK = "SE_BASEBALL_ATTACK"; // 야구공 맞을때

    public const string SE_BOOK_TRAP = "SE_BOOK_TRAP"; // 책장 넘어가는 소리

    public const string SE_CROW_SCREAM_1 = "SE_CROW_SCREAM_1";
    public const string SE_CROW_SCREAM_2 = "SE_CROW_SCREAM_2";
    public const string SE_CROW_SCREAM_3 = "SE_CROW_SCREAM_3";
    public const string SE_CROW_SCREAM_4 = "SE_CROW_SCREAM_4";
    public const string SE_CROW_SCREAM_5 = "SE_CROW_SCREAM_5";

    public const string SE_CROW_WALK_L = "SE_CROW_WALK_L"; // 오른발 -> 왼발
    public const string SE_CROW_WALK_R = "SE_CROW_WALK_R"; // 왼발 -> 오른발

    public const string SE_DOLL_SPRING = "SE_DOLL_SPRING"; // 목인형 튀어나오는 소리
    public const string SE_DOLL_STEP = "SE_DOLL_STEP"; // 버튼 밟는 소리

    public const string SE_MAGIC_FLOOR_OPEN = "SE_MAGIC_FLOOR_OPEN"; // 마법진 활성화
    public const string SE_MAGIC_FLOOR_OFF = "SE_MAGIC_FLOOR_OFF"; // 마법진 비활성화

    public const string SE_MAGIC_STEP_SINK = "SE_MAGIC_STEP_SINK"; // 파이프 내려감
    public const string SE_MAGIC_STEP_UP = "SE_MAGIC_STEP_UP"; // 파이프 올라감
    public const string SE_MAGIC_STEP_ON = "SE_MAGIC_STEP_ON"; // 파이프 밟음

    public const string SE_MAGIC_STONE_ACTIVE = "SE_MAGIC_STONE_ACTIVE"; // 마법돌 치울 때

    public const string SE_SCHOOL_RICE_GIVE = "SE_SCHOOL_RICE_GIVE"; // 급식판이 튀어나올 때

    public const string SE_SCHOOL_RICE_REFILL = "SE_SCHOOL_RICE_REFILL"; // 밥통 보충 중

    public const string SE_SCHOOL_RICE_CART = "SE_SCHOOL_RICE_CART"; // 밥차 부딪히는 소

    public const string SE_CART_PUSH = "SE_CART_PUSH"; // 책장을 밀 때

    public const string SE_MAGIC_STONE_PUSH = "SE_MAGIC_STONE_PUSH"; // 마법돌 밀 때

    public const string SE_CROW_MOVE = "SE_CROW_MOVE"; // 까마귀 등장

    public const string SE_CANDLE_ON = "SE_CANDLE_ON"; // 양초 1개 켜진 소리

    public const string SE_CANDLE_DONE = "SE_CANDLE_DONE"; // 양초 다 왔을 때 or 중철 비명

    public const string SE_CANDLE_SCREAM = "SE_CANDLE_SCREAM"; // 빌런 비명

    public const string SE_LIGHT_ONOFF = "SE_LIGHT_ONOFF"; // 조명 on/off

    public const string SE_WORM = "SE_WORM"; // LC_NPC_Bunny.wav

    public const string SE_AGRIPPA_SCREAM_1 = "SE_AGRIPPA_SCREAM_1"; // 거꾸로 비명

    public const string SE_AGRIPPA_SCREAM_2 = "SE_AGRIPPA_SCREAM_2"; // 거꾸로 비명

    // 3년차 보스2
    public const string SE_CABINET_OPEN = "SE_CABINET_OPEN"; // 보석장 열렸을 때

    public const string SE_CABINET_CLOSE = "SE_CABINET_CLOSE"; // 보석장 안열렸을 때
    public const string SE_BALLOON_BREAK = "SE_BALLOON_BREAK"; // 보석장 안갔을 때 풍선 터지는 소리

    public const string SE_CUCKOO_CLOCK = "SE_CUCKOO_CLOCK"; // 뻐꾸기 시계

    // 3년차 보스3
    public const string SE_MIRROR_BREAK = "SE_MIRROR_BREAK"; // 거울 부서지는 소리

    public const string SE_SCREEN_NOISE = "SE_SCREEN_NOISE"; // 뭉실뭉실 지지직

    public const string SE_TAMBOURINE = "SE_TAMBOURINE"; // 강력 캐스팅 타고

    // 경찰 싸이렌
    public const string SE_POLICE_SIREN = "SE_POLICE_SIREN";

    public const string SE_BGMODE_WHISTLE = "SE_BGMODE_WHISTLE";
    public const string SE_FIX         = "SE_FIX"; // 수리
    public const string SE_FIX_ATTACK = "SE_FIX_ATTACK"; // 수리도끼 할때
    public const string SE_FIX_BREAK   = "SE_FIX_BREAK"; // 수리 망치로 핀 뺴는 소리
    public const string SE_MIKE_ATTACK = "SE_MIKE_ATTACK"; // 마이크 던지기
    public const string SE_MONEY_CANE_ATTACK = "SE_MONEY_CANE_ATTACK"; // 중철+요키 방망이
    public const string SE_LOVE_SONG_ATTACK = "SE_LOVE_SONG_ATTACK";
    public const string SE_ZOMBIE_RISE = "SE_ZOMBIE_RISE";
    public const string SE_NO_DAMAGE_ON = "SE_NO_DAMAGE_ON";
    public const string SE_NO_DAMAGE_OFF = "SE_NO_DAMAGE_OFF";
    /// <summary>
    /// From this constant down to SE_ZOMBIE_DASH the values no longer equal the constant names. For
    /// example SE_TARGET_ARROW_POW holds "Target_arrow_pow", so anything that looks a sound up by
    /// string must use the value, not the name.
    /// </summary>
    public const string SE_TARGET_ARROW_POW = "Target_arrow_pow";
    public const string SE_TARGET_CHAIR = "Target_chair";
    public const string SE_TARGET_SYRINGE = "Target_syringe";
    public const string SE_NPC_BOMB_BEGIN = "NPC_Bomb_begin";
    public const string SE_MASTER_CHANGE = "Master_Change";
    public const string SE_BROKE_WONDOW = "Broke_window";
    public const string SE_GOOD_SIGNAL = "Good_signal";
    public const string SE_BAD_SIGNAL = "Bad_signal";
    public const string SE_PRISON_BREAK = "Prison_break";
    public const string SE_BACK_ATTACK = "Back_Attack";
    public const string SE_BREAK_GLASS = "Break_glass";
    public const string SE_DING = "Ding";
    public const string SE_PPUNG_HAMMER = "Ppung_hammer";
    public const string SE_WARNING = "Warning";
    public const string SE_CEILING_BREAK = "Ceiling_break";
    public const string SE_LAB_RESEARCHER_MUSCLE = "Lab_researcher_muscle";
    public const string SE_SCHOOLMASTER_POWER = "SchoolMaster_power";
    /// <summary>
    /// The value differs only in letter case from the constant name: "SE_countdown", not
    /// "SE_COUNTDOWN".
    /// </summary>
    public const string SE_COUNTDOWN = "SE_countdown";
    public const string SE_DOOR_2 = "SE_door_2";
    public const string SE_ICE_START = "Ice_start";
    public const string SE_ICE_END = "Ice_end";
    /// <summary>
    /// The value "ingame" has nothing in common with the constant name, so searching for "SE_ENTER"
    /// as text will not find where this sound is set up.
    /// </summary>
    public const string SE_ENTER = "ingame";
    public const string SE_DRUM = "SE_Drum";
    public const string SE_SKILL_BOW = "Skill_Bow";
    /// <summary>
    /// The name reads SHOW but the value is "Shot_arrow_pow", which sits beside the other Shot_
    /// values below it.
    /// </summary>
    public const string SE_SHOW_ARROW_POW = "Shot_arrow_pow";
    public const string SE_SHOT_CHAIR = "Shot_chair";
    public const string SE_SHOT_FIRE = "Shot_fire";
    public const string SE_SHOT_SYRINGE = "Shot_syringe";
    public const string SE_COKE_BOMB = "Coke_bomb";
    public const string SE_PPUNG_HAMMER_SWING = "Ppung_hammer_swing";
    public const string SE_NPC_REVIVAL = "NPC_revival";
    public const string SE_NPC_SPAWN = "NPC_spawn";
    public const string SE_NPC_BOMB = "NPC_Bomb";
    public const string SE_SUMMON_MOUSE = "Summon_mouse";
    public const string SE_SUMMON_WONSI = "Summon_wonsi";
    /// <summary>
    /// Holds "SE_zombie_dash" in mixed case, unlike the all-caps SE_ values around it.
    /// </summary>
    public const string SE_ZOMBIE_DASH = "SE_zombie_dash"; // 좀비이너미 달리는 소리

    public const string SE_WITCH_JUMP = "Witch_jump"; // 마녀 점프

    public const string SE_WITCH_LAND = "Witch_land"; // 마녀 착지

    public const string SE_WITCH_LAND_ATTACK = "Witch_land_attack"; // 마녀 찍기

    /// <summary>
    /// From here to the end of the list the values match their constant names again.
    /// </summary>
    public const string SE_HITMAN_BUFF = "SE_HITMAN_BUFF";
    public const string SE_SHOUTER_SCOLD = "SE_SHOUTER_SCOLD"; // 샤우터 혼냄
    public const string SE_SHOUTER_ADVICE = "SE_SHOUTER_ADVICE"; // 샤우터 조언
    public const string SE_SUPERSTAR_AUDITION = "SE_SUPERSTAR_AUDITION"; // 슈퍼스타 오디션
    public const string SE_SUPERSTAR_MIKE = "SE_SUPERSTAR_MIKE"; // 슈퍼스타 마이크 던지기
    public const string SE_TRAPPER_HAPPY_MEAL = "SE_TRAPPER_HAPPY_MEAL"; // 트래퍼 해피밀
    public const string SE_TRAPPER_HOT_CHICKEN_SOURCE = "SE_TRAPPER_HOT_CHICKEN_SOURCE"; // 트래퍼 핫치킨소스
    public const string SE_TRAPPER_FLOUR = "SE_TRAPPER_FLOUR"; // 트래퍼 밀가루
    public const string SE_TRAPPER_BLACK_PEPPER = "SE_TRAPPER_BLACK_PEPPER"; // 트래퍼 후추
    public const string SE_TRAPPER_CHILI_POWDER = "SE_TRAPPER_CHILI_POWDER"; // 트래퍼 고추가루
    public const string SE_UNTOUCHABLE_MONEY_CANE = "SE_UNTOUCHABLE_MONEY_CANE"; // 지배의 황금지팡이 무적
    public const string SE_ZOMBIE_EGG_BOOM = "SE_ZOMBIE_EGG_BOOM";
    public const string SE_SINGERSONGWRITER_LOVE_SONG_ON = "SE_SINGERSONGWRITER_LOVE_SONG_ON";
    public const string SE_SINGERSONGWRITER_LOVE_SONG_OFF = "SE_SINGERSONGWRITER_LOVE_SONG_OFF";

    /// <summary>
    /// Private, so instances come only from get() and Clear(). Assigning singleton here means
    /// creating an instance is enough to make it the shared one.
    /// </summary>
    private DataManager() { singleton = this; }

    /// <summary>
    /// Creates the instance on the first call and returns the same one after that, until Clear
    /// replaces it. No asset is loaded here; loading waits for the first property read.
    /// </summary>
    public static DataManager get()
    {
        if (singleton == null)
        {
            singleton = new DataManager();
        }
        return singleton;
    }

    /// <summary>
    /// Builds a new instance and makes it the shared one, so every cached atlas and the material
    /// start again as null and reload on their next read. A caller still holding the old instance
    /// keeps its old cache, because nothing here empties the old fields.
    /// </summary>
    public static void Clear()
    {
        singleton = new DataManager();
    }

    /// <summary>
    /// Loads Data/Sprites/Medal/Medal.prefab on first read and keeps its UIAtlas component. If the
    /// prefab is missing or lacks a UIAtlas, the field stays null, null is returned, and the next
    /// read tries again. Unity's == treats a destroyed object as null, so a destroyed atlas also
    /// sets off a reload.
    /// </summary>
    public UIAtlas medalAtlas
    {
        get
        {
            if (_medalAtlas == null)
            {
                GameObject medal = Utility.LoadResource<GameObject>("Data/Sprites/Medal/Medal.prefab");
                // A load can fail and give back null; this guard keeps GetComponent from being
                // called on nothing and leaves the cache empty.
                if (medal != null)
                {
                    _medalAtlas = medal.GetComponent<UIAtlas>();
                }
            }

            return _medalAtlas;
        }
    }

    /// <summary>
    /// Same lazy load as medalAtlas, from Data/Sprites/Buffs/Buffs.prefab. It returns null while
    /// the prefab cannot be loaded.
    /// </summary>
    public UIAtlas buffsAtlas
    {
        get
        {
            if (_buffsAtlas == null)
            {
                GameObject buffsObj = Utility.LoadResource<GameObject>("Data/Sprites/Buffs/Buffs.prefab");
                if (buffsObj != null)
                {
                    _buffsAtlas = buffsObj.GetComponent<UIAtlas>();
                }
            }

            return _buffsAtlas;
        }
    }

    /// <summary>
    /// Same lazy load, from the ClanMark prefab. The local variable keeps the name medal from the
    /// medal property, but here it holds the clan mark object.
    /// </summary>
    public UIAtlas clanMarkAtlas
    {
        get
        {
            if (_clanMarkAtlas == null)
            {
                GameObject medal = Utility.LoadResource<GameObject>("Data/Sprites/ClanMark/ClanMark.prefab");
                if (medal != null)
                {
                    _clanMarkAtlas = medal.GetComponent<UIAtlas>();
                }
            }

            return _clanMarkAtlas;
        }
    }

    /// <summary>
    /// Same lazy load, from Data/Sprites/NewEmblem/NewEmblem.prefab, again through a local named
    /// medal.
    /// </summary>
    public UIAtlas newEmblemAtlas
    {
        get
        {
            if (_newEmblemAtlas == null)
            {
                GameObject medal = Utility.LoadResource<GameObject>("Data/Sprites/NewEmblem/NewEmblem.prefab");
                if (medal != null)
                {
                    _newEmblemAtlas = medal.GetComponent<UIAtlas>();
                }
            }

            return _newEmblemAtlas;
        }
    }

    /// <summary>
    /// Same lazy load, from the GameSetting prefab. It returns null when the prefab or its UIAtlas
    /// component is missing.
    /// </summary>
    public UIAtlas gameSettingAtlas
    {
        get
        {
            if (_gameSettingAtlas == null)
            {
                GameObject obj = Utility.LoadResource<GameObject>("Data/Sprites/GameSetting/GameSetting.prefab");
                if (obj != null)
                {
                    _gameSettingAtlas = obj.GetComponent<UIAtlas>();
                }
            }

            return _gameSettingAtlas;
        }
    }

    /// <summary>
    /// Same lazy load, from SingleStory/SingleStoryUI.prefab. The file name differs from the folder
    /// name, so both must be kept in step with the asset on disk.
    /// </summary>
    public UIAtlas SINGLE_STORY
    {
        get
        {
            if (_SINGLE_STORY == null)
            {
                GameObject obj = Utility.LoadResource<GameObject>("Data/Sprites/SingleStory/SingleStoryUI.prefab");
                if (obj != null)
                {
                    _SINGLE_STORY = obj.GetComponent<UIAtlas>();
                }
            }
            
            return _SINGLE_STORY;
        }
    }

    /// <summary>
    /// Loads an atlas per nation. The path is the localizing path, then ImageText/ImageText_, then
    /// the nation short name. For example, if LocalizingPath returned "Data/Local/" and the nation
    /// short name were "KR", the load would be Data/Local/ImageText/ImageText_KR.prefab. The result
    /// is cached, so a later change of nation has no effect until Clear runs.
    /// </summary>
    public UIAtlas imageTextAtlas
    {
        get
        {
            if (_imageTextAtlas == null)
            {
                // LocalizingPath's text is joined into the format string before string.Format
                // runs, so any brace in that path would be read as a format item. It must contain
                // none.
                GameObject obj = Utility.LoadResource<GameObject>(string.Format(Localizer.LocalizingPath() + "ImageText/ImageText_{0}.prefab", Global.GlobalManager.Get().NationShortName()));
                if (obj != null)
                {
                    _imageTextAtlas = obj.GetComponent<UIAtlas>();
                }
            }

            return _imageTextAtlas;
        }
    }

    /// <summary>
    /// The format string here has no {0}, so the nation short name is computed but never used.
    /// Every nation loads the same DF2/StoryModeEnding.prefab under the localizing path.
    /// </summary>
    public UIAtlas StoryModeEnding
    {
        get
        {
            if (_StoryModeEnding == null)
            {
                GameObject obj = Utility.LoadResource<GameObject>(string.Format(Localizer.LocalizingPath() + "DF2/StoryModeEnding.prefab", Global.GlobalManager.Get().NationShortName()));
                if (obj != null)
                {
                    _StoryModeEnding = obj.GetComponent<UIAtlas>();
                }
            }

            return _StoryModeEnding;
        }
    }

    /// <summary>
    /// Loads DF2/DF2_EP1_{nation}.prefab under the localizing path and caches its UIAtlas, fixed to
    /// the nation at the time of first read. The EP2 and EP3 properties below follow the same
    /// pattern and differ only in the file name.
    /// </summary>
    public UIAtlas DF2_EP1
    {
        get
        {
            if (_DF2_EP1 == null)
            {
                GameObject obj = Utility.LoadResource<GameObject>(string.Format(Localizer.LocalizingPath() + "DF2/DF2_EP1_{0}.prefab", Global.GlobalManager.Get().NationShortName()));
                if (obj != null)
                {
                    _DF2_EP1 = obj.GetComponent<UIAtlas>();
                }
            }

            return _DF2_EP1.GetComponent<UIAtlas>();
        }
    }

    /// <summary>
    /// Same per-nation load as DF2_EP1, from DF2/DF2_EP2_{nation}.prefab.
    /// </summary>
    public UIAtlas DF2_EP2
    {
        get
        {
            if (_DF2_EP2 == null)
            {
                GameObject obj = Utility.LoadResource<GameObject>(string.Format(Localizer.LocalizingPath() + "DF2/DF2_EP2_{0}.prefab", Global.GlobalManager.Get().NationShortName()));
                if (obj != null)
                {
                    _DF2_EP2 = obj.GetComponent<UIAtlas>();
                }
            }

            return _DF2_EP2.GetComponent<UIAtlas>();
        }
    }

    /// <summary>
    /// Same per-nation load as DF2_EP1, from DF2/DF2_EP3_{nation}.prefab.
    /// </summary>
    public UIAtlas DF2_EP3
    {
        get
        {
            if (_DF2_EP3 == null)
            {
                GameObject obj = Utility.LoadResource<GameObject>(string.Format(Localizer.LocalizingPath() + "DF2/DF2_EP3_{0}.prefab", Global.GlobalManager.Get().NationShortName()));
                if (obj != null)
                {
                    _DF2_EP3 = obj.GetComponent<UIAtlas>();
                }
            }

            return _DF2_EP3.GetComponent<UIAtlas>();
        }
    }

    /// <summary>
    /// The HEROES atlases are also read from the DF2 folder under the localizing path, here
    /// HEROES_EP2_{nation}.prefab, and are cached the same way.
    /// </summary>
    public UIAtlas HEROES_EP2
    {
        get
        {
            if (_HEROES_EP2 == null)
            {
                GameObject obj = Utility.LoadResource<GameObject>(string.Format(Localizer.LocalizingPath() + "DF2/HEROES_EP2_{0}.prefab", Global.GlobalManager.Get().NationShortName()));
                if (obj != null)
                {
                    _HEROES_EP2 = obj.GetComponent<UIAtlas>();
                }
            }

            return _HEROES_EP2.GetComponent<UIAtlas>();
        }
    }

    /// <summary>
    /// Same per-nation load, from DF2/HEROES_EP3_{nation}.prefab.
    /// </summary>
    public UIAtlas HEROES_EP3
    {
        get
        {
            if (_HEROES_EP3 == null)
            {
                GameObject obj = Utility.LoadResource<GameObject>(string.Format(Localizer.LocalizingPath() + "DF2/HEROES_EP3_{0}.prefab", Global.GlobalManager.Get().NationShortName()));
                if (obj != null)
                {
                    _HEROES_EP3 = obj.GetComponent<UIAtlas>();
                }
            }

            return _HEROES_EP3.GetComponent<UIAtlas>();
        }
    }

    /// <summary>
    /// Same per-nation load, from DF2/HEROES_EP4_{nation}.prefab.
    /// </summary>
    public UIAtlas HEROES_EP4
    {
        get
        {
            if (_HEROES_EP4 == null)
            {
                GameObject obj = Utility.LoadResource<GameObject>(string.Format(Localizer.LocalizingPath() + "DF2/HEROES_EP4_{0}.prefab", Global.GlobalManager.Get().NationShortName()));
                if (obj != null)
                {
                    _HEROES_EP4 = obj.GetComponent<UIAtlas>();
                }
            }

            return _HEROES_EP4.GetComponent<UIAtlas>();
        }
    }

    /// <summary>
    /// Loads the sprite material on first read and caches it. Unlike the atlases, it calls Unity's
    /// Resources.Load directly, with a path relative to a Resources folder and no file extension.
    /// </summary>
    public Material material2D
    {
        get
        {
            if (mMaterial2D == null)
            {
                // The as cast gives null when the asset is missing or is not a Material, so the
                // field stays null and the next read tries again.
                mMaterial2D = Resources.Load("Data/Materials/SpriteMaterial", typeof(Material)) as Material;
            }

            return mMaterial2D;
        }
    }

    /// <summary>
    /// Loads the clip at path and registers it with AudioController in the given category under
    /// audioID. It then sets the returned item's loop mode from the flag. The audioID is the key
    /// the sound is later known by, which is why the string values of the constants above matter.
    /// </summary>
    void AddSound(AudioCategory category, string path, string audioID, bool loop = false)
    {
        AudioItem item = AudioController.AddToCategory(category, Utility.LoadResource<AudioClip>(path), audioID);
        // The flag maps straight onto the two loop modes: true gives LoopMode.On and the default
        // false gives LoopMode.Off.
        item.Loop = loop ? AudioItem.LoopMode.On : AudioItem.LoopMode.Off;
    }

    /// <summary>
    /// Builds Data/Sprites/{path}/{fileName} and loads a Sprite from it on every call, with no
    /// caching and no extension added. For example, path "Buffs" with fileName "Icon" gives
    /// Data/Sprites/Buffs/Icon. Whatever the load gives back, including null, is returned as is.
    /// </summary>
    public Sprite GetSprite(string path, string fileName)
    {
        Sprite sp = Utility.LoadResource<Sprite>(string.Format("Data/Sprites/{0}/{1}", path, fileName));

        return sp;
    }
}
