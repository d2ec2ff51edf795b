using UnityEngine;

// 자식들의 SpriteRenderer 를 반투명하게 둔다 (색이 바뀌어도 알파는 유지): 투명해진 탈것에 쓴다.
// 컴포넌트가 꺼지거나 Clear 되면 (풀로 돌아가기 전) 원래 알파로 돌려놓는다.
public class SpriteRendererAdjustAlpha : MonoBehaviour
{
    private float _originAlpha = 1f;
    private float _alpha = 1f;

    public void Initialize(float originAlpha, float alpha)
    {
        _originAlpha = originAlpha;
        _alpha = alpha;
        enabled = true;
        SetAlpha(_alpha);
    }

    public void Clear()
    {
        SetAlpha(_originAlpha);
        enabled = false;
    }

    void LateUpdate()
    {
        SetAlpha(_alpha);
    }

    void OnDisable()
    {
        SetAlpha(_originAlpha);
    }

    private void SetAlpha(float alpha)
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Color color = renderers[i].color;
            if (color.a != alpha)
            {
                color.a = alpha;
                renderers[i].color = color;
            }
        }
    }
}
