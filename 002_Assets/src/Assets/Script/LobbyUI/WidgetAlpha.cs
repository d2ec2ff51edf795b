using UnityEngine;

// 자기와 자식들의 NGUI 위젯을 한꺼번에 투명하게 한다 (패널 없이 묶음으로 페이드).
public class WidgetAlpha : MonoBehaviour
{
    private float _alpha = 1f;

    public float alpha
    {
        get { return _alpha; }
        set
        {
            _alpha = Mathf.Clamp01(value);
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
            for (int i = 0; i < widgets.Length; i++)
                widgets[i].alpha = _alpha;
        }
    }
}
