using UnityEngine;

// uGUI 캔버스 위에 띄운 파티클이 UI 보다 앞에 그려지도록 렌더러들의 sortingOrder 를 정한다.
public class ParticleSortingLayer : MonoBehaviour
{
    public int order;

    void Start()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
            renderers[i].sortingOrder = order;
    }
}
