public class MapData
{
    public class MapObject
    {
    }

    public MapData(string fileName)
    {
    }
}
