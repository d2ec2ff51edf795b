// Stands in for the iOS Game Center sign-in plug-in's GameCenterManager.
// Nobody is signed in: there is no player ID, achievements show nothing.
public class GameCenterManager
{
    private static readonly GameCenterManager _instance = new GameCenterManager();

    public static GameCenterManager Get()
    {
        return _instance;
    }

    public string GetID()
    {
        return string.Empty;
    }

    public void ShowAchievements()
    {
    }
}
