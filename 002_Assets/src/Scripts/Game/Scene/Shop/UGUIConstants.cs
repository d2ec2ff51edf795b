/*
 * Shared pivot values: bottom centre (0.5, 0) and centre (0.5, 0.5).
 */
using UnityEngine;

// RectTransform.pivot 값
public static class UGUIConstants
{
    public static readonly Vector2 BOTTOM = new Vector2(0.5f, 0f);
    public static readonly Vector2 MIDDLE = new Vector2(0.5f, 0.5f);
}
