// Stands in for NGUI's UITweener, TweenAlpha, TweenPosition and TweenScale (NGUI by Tasharen
// Entertainment): not NGUI's code. A playing tween jumps to its end value at its next Update:
// once, it then stops and runs its onFinished delegates; looping, it stays at the end value;
// ping-pong, it swaps ends each Update. Easing methods agree at both ends, so they are kept, not used.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    // The tween whose onFinished delegates are running.
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool _forward = true;

    protected virtual void Update()
    {
        Sample(_forward ? 1f : 0f, style == Style.Once);
        if (style == Style.PingPong)
        {
            _forward = !_forward;
        }
        if (style != Style.Once)
        {
            return;
        }
        enabled = false;
        UITweener before = current;
        current = this;
        try
        {
            EventDelegate.Execute(onFinished);
        }
        finally
        {
            current = before;
        }
    }

    // Sets the value at factor, 0 the start (from) to 1 the end (to).
    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp(factor, 0f, 1f), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        _forward = forward;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    // Back to the value the tween starts from in its direction.
    public void ResetToBeginning()
    {
        Sample(_forward ? 0f : 1f, false);
    }

    // The T on go (added when missing), set to play once forward over duration from a clean start.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp._forward = true;
        comp.duration = duration;
        comp.method = Method.Linear;
        comp.style = Style.Once;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }

    // A tween of no duration is at its end at once.
    protected void EndAtOnce()
    {
        if (duration <= 0f)
        {
            Sample(1f, true);
            enabled = false;
        }
    }
}

// Fades the UIRect (widget or panel) on its object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private float _alpha = 1f;

    public float value
    {
        get
        {
            UIRect rect = GetComponent<UIRect>();
            return rect != null ? rect.alpha : _alpha;
        }
        set
        {
            _alpha = value;
            UIRect rect = GetComponent<UIRect>();
            if (rect != null)
            {
                rect.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.EndAtOnce();
        return comp;
    }
}

// Moves its object (local position).
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return gameObject.transform.localPosition; }
        set { gameObject.transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        comp.EndAtOnce();
        return comp;
    }
}

// Scales its object (local scale).
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return gameObject.transform.localScale; }
        set { gameObject.transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        comp.EndAtOnce();
        return comp;
    }
}
