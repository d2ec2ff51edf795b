// Stands in for DOTween (Demigiant, DG.Tweening): the DOTween class and its frame runner.
// Tweens wait for the next frame (Time.frameCount), then set their end value and run their callbacks.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DG.Tweening.Core.DOTweenComponent _runner;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(null, () =>
            {
                Color c = getter();
                c.a = endValue;
                setter(c);
            });
        }

        public static int KillAll(bool complete = false)
        {
            List<Tween> all = new List<Tween>(_tweens);
            foreach (Tween t in all)
            {
                t.Kill(complete);
            }
            return all.Count;
        }

        internal static Tweener To(object target, System.Action setEnd)
        {
            Tweener t = new Tweener(target, setEnd);
            Add(t);
            return t;
        }

        internal static void Add(Tween t)
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DG.Tweening.Core.DOTweenComponent>();
            }
            t.startFrame = Time.frameCount;
            _tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            _tweens.Remove(t);
        }

        internal static List<Tween> TweensOf(object target)
        {
            return _tweens.FindAll(t => t.target == target);
        }

        // Called each frame by the runner: ends the tweens started on an earlier frame.
        internal static void Update()
        {
            foreach (Tween t in new List<Tween>(_tweens))
            {
                if (t.isActive && t.isPlaying && Time.frameCount > t.startFrame)
                {
                    t.Finish();
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    // The hidden object that DOTween keeps across scenes to run its tweens each frame.
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update();
        }
    }
}
