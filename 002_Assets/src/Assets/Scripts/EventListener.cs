// EventDispatcher 에 등록해 GameEvent 를 받는 쪽.
public interface EventListener
{
    void handleEvent(GameEvent e);
}
