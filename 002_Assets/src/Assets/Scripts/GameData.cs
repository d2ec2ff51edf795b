public class GameData
{
    private static readonly GameData _singleton = new GameData();

    public static GameData Get()
    {
        return _singleton;
    }
}
