// 게임 안에서 주고받는 이벤트. args[0], args[1] 에 이벤트마다 정해진 값이 들어간다.
// (SOCKET_GOT_PACKET: args[0] = sylefen.Packet, PURCHASE_COMPLETED: args[0] = 영수증, args[1] = 서명, ...)
public class GameEvent
{
    public GameEventType type;
    public object[] args;

    public GameEvent(GameEventType type, object arg0 = null, object arg1 = null)
    {
        this.type = type;
        this.args = new object[] { arg0, arg1 };
    }
}
