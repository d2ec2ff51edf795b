using UnityEngine;

// 안드로이드 키보드 플러그인이 키보드 소식을 보내는 오브젝트를 씬 전환에도 남게 하나 만들어 둔다.
// (옵션은 AndroidKeyboard.AdditionalOptions. 이 플랫폼에는 안드로이드 키보드가 없어 소식이 오지 않는다.)
public class AndroidKeyboardManager : MonoBehaviour
{
    private static AndroidKeyboardManager _instance;

    public static void Install()
    {
        if (_instance != null)
        {
            return;
        }

        GameObject go = new GameObject("AndroidKeyboardManager");
        DontDestroyOnLoad(go);
        _instance = go.AddComponent<AndroidKeyboardManager>();
    }
}
