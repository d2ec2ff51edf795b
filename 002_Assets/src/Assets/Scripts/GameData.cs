using System.Xml;

// 나라마다 다른 게임 설정 (GameData.xml 의 <GameData>, ResourceManager.InitGameData 가 읽는다).
// 항목이 없으면 아래 기본값을 쓴다.
public class GameData
{
    private static readonly GameData _singleton = new GameData();

    public static GameData Get()
    {
        return _singleton;
    }

    // 배경음
    public string themeBGM = string.Empty;
    public string plazaBGM = string.Empty;
    public string plazaBgmByCustomEvent = string.Empty;

    // 배경 파티클과 카메라에 붙이는 프리팹 (Resources 경로)
    public string particleEffectName = string.Empty;
    public bool showParticleEffect;
    public string cameraPrefabByCustomEvent = string.Empty;

    // 확성기 한 번의 가격 (캐시)
    public int megaPhonePrice;

    // 동영상 광고를 다시 볼 수 있기까지의 시간(초)
    public float videoAdvPeriod;

    // 공격이 닿는 거리
    public float movableUnitAttackDist;

    public bool skinRefreshAtLobby;
    public bool unloadMapsAtSceneSwtich;

    // 이 나라에서 감추는 메뉴
    public bool ladderExcluded;
    public bool customExcluded;

    // 예외 보고 (꺼져 있으면 ExceptionHandler 를 멈춘다)
    public bool exceptionHandling = true;

    public void Load(XmlNode node)
    {
        themeBGM = Utility.GetChildText(node, "ThemeBGM", themeBGM);
        plazaBGM = Utility.GetChildText(node, "PlazaBGM", plazaBGM);
        plazaBgmByCustomEvent = Utility.GetChildText(node, "PlazaBGMByCustomEvent", plazaBgmByCustomEvent);
        particleEffectName = Utility.GetChildText(node, "ParticleEffectName", particleEffectName);
        showParticleEffect = Utility.GetChildBoolean(node, "ShowParticleEffect", showParticleEffect);
        cameraPrefabByCustomEvent = Utility.GetChildText(node, "CameraPrefabByCustomEvent", cameraPrefabByCustomEvent);
        megaPhonePrice = Utility.GetChildInt(node, "MegaPhonePrice", megaPhonePrice);
        videoAdvPeriod = Utility.GetChildFloat(node, "VideoAdvPeriod", videoAdvPeriod);
        movableUnitAttackDist = Utility.GetChildFloat(node, "MovableUnitAttackDist", movableUnitAttackDist);
        skinRefreshAtLobby = Utility.GetChildBoolean(node, "SkinRefreshAtLobby", skinRefreshAtLobby);
        unloadMapsAtSceneSwtich = Utility.GetChildBoolean(node, "UnloadMapsAtSceneSwitch", unloadMapsAtSceneSwtich);
        ladderExcluded = Utility.GetChildBoolean(node, "LadderExcluded", ladderExcluded);
        customExcluded = Utility.GetChildBoolean(node, "CustomExcluded", customExcluded);
        exceptionHandling = Utility.GetChildBoolean(node, "ExceptionHandling", exceptionHandling);
    }
}
