using UnityEngine;

// 구글 애널리틱스로 화면과 이벤트를 남긴다. 씬에 놓인 오브젝트가 Awake 에서 instance 가 된다.
// 이 플랫폼에는 애널리틱스 서비스가 없어 게임 로그에 남긴다.
public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(string screenName)
    {
        Utility.Log("[GA] screen " + screenName);
    }

    public void LogEvent(string category, string action)
    {
        Utility.Log("[GA] event " + category + " / " + action);
    }
}
