// Stands in for DOTween (Demigiant, DG.Tweening): Tween, Tweener, Sequence and the callback delegates.
// A tween does not animate: on the next frame it sets its end value and runs its callbacks.
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public abstract class Tween
    {
        public object target;
        public TweenCallback onComplete;

        internal bool isPlaying = true;
        internal bool isActive = true;
        internal int startFrame;

        // Sets the end value and runs the callbacks, as the tween does when it reaches its end.
        // A tween whose target was destroyed is only killed (DOTween's safe mode).
        internal virtual void Finish()
        {
            isActive = false;
            isPlaying = false;
            DOTween.Remove(this);
            if (IsTargetGone())
            {
                return;
            }
            ApplyEnd();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        internal virtual void ApplyEnd()
        {
        }

        internal bool IsTargetGone()
        {
            UnityEngine.Object obj = target as UnityEngine.Object;
            return target is UnityEngine.Object && obj == null;
        }
    }

    public class Tweener : Tween
    {
        private readonly System.Action _setEnd;

        internal Tweener(object target, System.Action setEnd)
        {
            this.target = target;
            _setEnd = setEnd;
        }

        internal override void ApplyEnd()
        {
            _setEnd();
        }
    }

    public sealed class Sequence : Tween
    {
        // Each step is a Tween or a TweenCallback, run in order at the end.
        private readonly List<object> _steps = new List<object>();

        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            _steps.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _steps.Add(callback);
            return this;
        }

        internal override void ApplyEnd()
        {
            // Every step ends within the same frame here, whereas DOTween plays appended tweens
            // one after another over their durations.
            foreach (object step in _steps)
            {
                Tween t = step as Tween;
                if (t != null)
                {
                    if (t.isActive)
                    {
                        t.Finish();
                    }
                }
                else
                {
                    ((TweenCallback)step)();
                }
            }
        }
    }
}
