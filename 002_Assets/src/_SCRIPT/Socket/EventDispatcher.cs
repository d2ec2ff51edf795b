namespace sylefen
{
    // 네트워크 쪽 (GameClient) 의 EventDispatcher. 게임 전체의 EventDispatcher 와 같은 일을 한다.
    public class EventDispatcher : global::EventDispatcher
    {
    }
}
