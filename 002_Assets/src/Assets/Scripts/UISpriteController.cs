/*
 * Frames are looked up from the atlas only at Play time and kept in _frames. Update moves through
 * them by _frame and _nextFrameAt. ShowFrame is the single place that sets the sprite and the next
 * due time, and every path goes through it.
 */
using System.Collections.Generic;
using UnityEngine;

// NGUI 스프라이트 프레임 애니메이션: Play(이름) 은 아틀라스에서 그 이름으로 시작하는 스프라이트들을
// 이름순으로 framesPerSecond 속도로 되풀이해 보여준다. SetWaiting 은 첫 프레임에 멈춰 기다리고,
// Stop 은 첫 프레임에 멈추고 애니메이션을 잊는다.
[RequireComponent(typeof(UISprite))]
public class UISpriteController : MonoBehaviour
{
    public float framesPerSecond = 10f;

    private List<string> _frames = new List<string>();
    private int _frame;
    private bool _playing;
    private float _nextFrameAt;

    public void Play(string animationName)
    {
        UISprite sprite = GetComponent<UISprite>();
        _frames.Clear();
        if (sprite.atlas != null)
        {
            List<UISpriteData> sprites = sprite.atlas.spriteList;
            for (int i = 0; i < sprites.Count; i++)
            {
                if (sprites[i].name.StartsWith(animationName, System.StringComparison.Ordinal))
                    _frames.Add(sprites[i].name);
            }
            // The sort is ordinal, not numeric, so "walk_10" comes before "walk_2". Frame names
            // need zero-padded numbers to play in order.
            _frames.Sort(string.CompareOrdinal);
        }
        // When no sprite matches, nothing plays and the sprite is left unchanged.
        _playing = _frames.Count > 0;
        ShowFrame(0);
    }

    public void SetWaiting()
    {
        _playing = false;
        ShowFrame(0);
    }

    public void Stop()
    {
        SetWaiting();
        _frames.Clear();
    }

    void Update()
    {
        if (!_playing || Time.time < _nextFrameAt)
            return;
        // Wraps from the last frame back to frame 0.
        ShowFrame((_frame + 1) % _frames.Count);
    }

    private void ShowFrame(int frame)
    {
        _frame = frame;
        // Guards the empty list that Stop leaves behind, or a Play call that found no match.
        if (_frame < _frames.Count)
            GetComponent<UISprite>().spriteName = _frames[_frame];
        // At 10 frames per second, the next frame is due 0.1 seconds later.
        _nextFrameAt = Time.time + 1f / framesPerSecond;
    }
}
