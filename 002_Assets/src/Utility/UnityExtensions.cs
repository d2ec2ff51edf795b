using UnityEngine;

// 엔진 타입에 붙여 쓰는 게임의 확장 메서드
public static class UnityExtensions
{
    public static void SetFrontLayer(this GameObject go)
    {
        Utility.SetFrontLayer(go);
    }

    public static void SetFrontLayerRecursively(this GameObject go)
    {
        Utility.SetFrontLayerRecursively(go);
    }

    // 텍스처 전체를 가운데 기준점의 스프라이트로
    public static Sprite ToSprite(this Texture2D texture)
    {
        if (texture == null)
        {
            return null;
        }
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
