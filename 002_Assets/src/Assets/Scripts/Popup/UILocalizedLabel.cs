using UnityEngine;

// 라벨의 글자를 문자열 표에서 key 로 찾아 넣는다 (켜질 때마다). 코드가 글자를 직접 정할 때는 이 컴포넌트를 끈다.
[RequireComponent(typeof(UILabel))]
public class UILocalizedLabel : MonoBehaviour
{
    public string key;

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(key))
            GetComponent<UILabel>().text = LocalizerUtility.Localized(key);
    }
}
