using UnityEngine;

// 나라/언어마다 다른 그림: 스프라이트 이름을 문자열 표에서 key 로 찾아 넣는다 (켜질 때마다).
[RequireComponent(typeof(UISprite))]
public class UILocalizedSprite : MonoBehaviour
{
    public string key;

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(key))
            GetComponent<UISprite>().spriteName = LocalizerUtility.Localized(key);
    }
}
