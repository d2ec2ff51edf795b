// Stands in for DOTween (Demigiant, DG.Tweening): the shortcut DO* extensions and the tween
// control/settings extensions the scripts call. Each shortcut only records its end value.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.isActive)
            {
                return;
            }
            if (complete)
            {
                t.Finish();
                return;
            }
            t.isActive = false;
            t.isPlaying = false;
            DOTween.Remove(t);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.isActive)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.isActive && t.isPlaying;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>
    /// No shortcut here reads duration: where DOTween moves the value from its current state to the
    /// end over duration seconds, the end value lands in one step.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.position = Snap(endValue, snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.localPosition = Snap(endValue, snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () =>
            {
                Vector3 p = target.localPosition;
                p.x = snapping ? Mathf.Round(endValue) : endValue;
                target.localPosition = p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () =>
            {
                Vector3 p = target.localPosition;
                p.y = snapping ? Mathf.Round(endValue) : endValue;
                target.localPosition = p;
            });
        }

        /// <summary>
        /// mode is ignored: the end angles always go through Quaternion.Euler, so a turn past 360
        /// degrees that DOTween would spin through lands straight on the final orientation.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.To(target, () => target.localRotation = Quaternion.Euler(endValue));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.To(target, () => target.rotation = endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale = new Vector3(endValue, endValue, endValue));
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () =>
            {
                Vector3 s = target.localScale;
                s.x = endValue;
                target.localScale = s;
            });
        }

        // A punch shakes around the start position and ends where it started.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            // punch, vibrato and elasticity are never read, so nothing shakes: the object only
            // goes back to its start.
            Vector3 start = target.localPosition;
            return DOTween.To(target, () => target.localPosition = Snap(start, snapping));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.To(target, () =>
            {
                Color c = target.color;
                c.a = endValue;
                target.color = c;
            });
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.To(target, () =>
            {
                Color c = target.color;
                c.a = endValue;
                target.color = c;
            });
        }

        // Pauses the running tweens of this target; returns how many.
        public static int DOPause(this Component target)
        {
            var tweens = DOTween.TweensOf(target);
            foreach (Tween t in tweens)
            {
                t.isPlaying = false;
            }
            return tweens.Count;
        }

        // Restarts the running tweens of this target: they end one frame from now; returns how many.
        public static int DORestart(this Component target, bool includeDelay = true)
        {
            var tweens = DOTween.TweensOf(target);
            foreach (Tween t in tweens)
            {
                t.isPlaying = true;
                t.startFrame = Time.frameCount;
            }
            return tweens.Count;
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }
}
