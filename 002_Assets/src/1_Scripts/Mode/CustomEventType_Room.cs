// 방 커스텀 이벤트 (FireCustomEvent.type)
public enum CustomEventType_Room
{
    SKIP_ANIM = 1,
}
