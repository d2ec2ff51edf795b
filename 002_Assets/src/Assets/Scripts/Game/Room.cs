public class Room
{
    public Room(sylefen.TRoom troom)
    {
    }
}
