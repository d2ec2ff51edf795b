using sylefen;

// 플레이어 정보가 바뀔 때 구글 플레이 / 게임 센터 업적을 확인한다.
// 업적은 로그인한 계정에 올리는데, 이 플랫폼에서는 로그인한 계정이 없어 (GooglePlayManager, GameCenterManager) 올릴 곳이 없다.
public class SocialAchievementManager
{
    private static readonly SocialAchievementManager _singleton = new SocialAchievementManager();

    public static SocialAchievementManager Get()
    {
        return _singleton;
    }

    public void CheckAchievement(TPlayer oldPlayer, TPlayer newPlayer)
    {
        if (string.IsNullOrEmpty(GooglePlayManager.Get().GetID()) && string.IsNullOrEmpty(GameCenterManager.Get().GetID()))
        {
            return;
        }
        // 업적을 올리는 플러그인 호출이 없다 (플러그인 stand-in 에는 ShowAchievements 뿐).
    }
}
