using UnityEngine;

// uGUI 셀의 RectTransform 을 한 번 찾아 두고 다시 쓴다.
[RequireComponent(typeof(RectTransform))]
public class CachedRectTransform : MonoBehaviour
{
    private RectTransform _rectTransform;

    public RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
                _rectTransform = transform as RectTransform;
            return _rectTransform;
        }
    }
}
