using UnityEngine;

// 유닛 머리 위의 HP 바: 0~1 값만큼 채움(fill)의 가로 크기를 줄인다. 바 자체는 MeshRenderer 로 그려진다.
[RequireComponent(typeof(MeshRenderer))]
public class BoxBar2D : MonoBehaviour
{
    // 값만큼 가로로 줄어드는 채움 부분 (왼쪽 끝이 기준점인 자식).
    public Transform fill;

    public void setValue(float value)
    {
        if (fill != null)
        {
            Vector3 scale = fill.localScale;
            scale.x = Mathf.Clamp01(value);
            fill.localScale = scale;
        }
    }
}
