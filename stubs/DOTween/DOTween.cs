// Stand-in for DG.Tweening.DOTween (DOTween package): creates tweens and advances the live ones each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> live = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            live.Add(s);
            return s;
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            var t = new Tweener(getter, setter, endValue, duration);
            live.Add(t);
            return t;
        }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (var t in live.ToArray())
            {
                if (t.killed || t.target == null || !ReferenceEquals(t.target, target))
                    continue;
                KillTween(t);
                n++;
            }
            return n;
        }

        internal static void KillTween(Tween t)
        {
            if (t.killed)
                return;
            t.killed = true;
            live.Remove(t);
        }

        /// <summary>
        /// Live tweens move only when the host calls this with the frame's deltas, whereas the
        /// DOTween package drives its tweens itself from its own update component.
        /// </summary>
        internal static void HostUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in live.ToArray())
            {
                if (t.killed)
                    continue;
                if (t.TargetDestroyed())
                {
                    KillTween(t);
                    continue;
                }
                t.elapsed += t.independentUpdate ? unscaledDeltaTime : deltaTime;
                t.Goto(t.elapsed);
                if (t.elapsed >= t.FullDuration)
                    KillTween(t);
            }
        }

        internal static void HostReset()
        {
            live.Clear();
        }
    }
}
