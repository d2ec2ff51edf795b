using System.Collections.Generic;

// 등록된 EventListener 들에게 GameEvent 를 돌린다. (GameManager, 그리고 sylefen.EventDispatcher 를 통해 GameClient)
public class EventDispatcher
{
    private List<EventListener> _listeners = new List<EventListener>();

    public void addListener(EventListener listener)
    {
        if (listener == null || _listeners.Contains(listener))
            return;

        _listeners.Add(listener);
    }

    public void removeListener(EventListener listener)
    {
        _listeners.Remove(listener);
    }

    public void dispatchEvent(GameEvent e)
    {
        // 처리 중에 등록/해제될 수 있으므로 복사본으로 돈다.
        EventListener[] listeners = _listeners.ToArray();
        for (int i = 0; i < listeners.Length; ++i)
        {
            if (_listeners.Contains(listeners[i]))
                listeners[i].handleEvent(e);
        }
    }
}
