using UnityEngine;

// 유닛 머리 위의 이름표 (이름, 동아리, 커플): 패널 없이 자기 렌더러로 그려지는 NGUI 라벨.
// 렌더러의 재질은 말풍선 글자가 복사해 쓰고, 유닛이 그리는 순서(renderQueue)를 바꾼다.
[RequireComponent(typeof(MeshRenderer))]
public class GameLabel : UILabel
{
    public Material material
    {
        get { return GetComponent<MeshRenderer>().sharedMaterial; }
    }

    void Awake()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer.sharedMaterial == null)
            meshRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
    }
}
