/*
 * Each OnEnable restarts from the first sprite. After that, Update moves one step each time the
 * interval runs out and wraps at the end. For example, with three names, step 3 goes back to the
 * first.
 */
using UnityEngine;

// 켜져 있는 동안 정해진 간격(interval)마다 스프라이트를 spriteNames 순서대로 바꿔 보여준다 (깜빡이는 알림 표시).
[RequireComponent(typeof(UISprite))]
public class UIFixedChangeSprite : MonoBehaviour
{
    public string[] spriteNames;
    public float interval = 0.5f;

    private int _index;
    private float _nextChangeAt;

    void OnEnable()
    {
        _index = 0;
        Change();
    }

    void Update()
    {
        if (Time.time >= _nextChangeAt)
        {
            _index++;
            Change();
        }
    }

    private void Change()
    {
        _nextChangeAt = Time.time + interval;
        // With no names there is nothing to show, but the timer still advances.
        if (spriteNames == null || spriteNames.Length == 0)
            return;
        _index %= spriteNames.Length;
        GetComponent<UISprite>().spriteName = spriteNames[_index];
    }
}
