// Stand-in for DG.Tweening's Tween, Tweener and Sequence (DOTween package): tweens advanced by DOTween.HostUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only four of the package's many eases exist here.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutSine,
        OutQuad,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool independentUpdate;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal float elapsed;
        internal bool started;
        internal bool completed;
        internal bool killed;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal abstract void Startup();
        internal abstract void Evaluate(float loopTime);
        internal abstract bool TargetDestroyed();

        // Puts the tween at a time from its start (loops included), calls OnUpdate, and OnComplete on reaching the end.
        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = FullDuration;
            float local;
            int loop;
            if (time >= full)
            {
                loop = loops - 1;
                local = duration;
            }
            else if (duration <= 0f)
            {
                loop = 0;
                local = 0f;
            }
            else
            {
                loop = (int)(time / duration);
                local = time - loop * duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                local = duration - local;
            Evaluate(local);
            onUpdate?.Invoke();
            if (time >= full && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
            else if (time < full)
            {
                completed = false;
            }
        }

        internal float EasedFraction(float loopTime)
        {
            float t = duration <= 0f ? 1f : Math.Clamp(loopTime / duration, 0f, 1f);
            switch (ease)
            {
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2f);
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly DOGetter<Vector3> getter;
        private readonly DOSetter<Vector3> setter;
        private Vector3 endValue;
        private Vector3 startValue;
        internal bool snapping;
        internal bool angles;

        internal Tweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Startup()
        {
            startValue = getter();
            if (angles)
            {
                // Rotate the short way round.
                endValue = new Vector3(startValue.x + DeltaAngle(startValue.x, endValue.x),
                    startValue.y + DeltaAngle(startValue.y, endValue.y),
                    startValue.z + DeltaAngle(startValue.z, endValue.z));
            }
        }

        private static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        internal override void Evaluate(float loopTime)
        {
            float f = EasedFraction(loopTime);
            var v = new Vector3(startValue.x + (endValue.x - startValue.x) * f,
                startValue.y + (endValue.y - startValue.y) * f,
                startValue.z + (endValue.z - startValue.z) * f);
            if (snapping)
                v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
            setter(v);
        }

        internal override bool TargetDestroyed() => target is UnityEngine.Object o && o == null;
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> children = new List<(float, Tween)>();

        internal Sequence()
        {
        }

        internal void Add(Tween t)
        {
            DOTween.live.Remove(t);
            children.Add((duration, t));
            duration += t.FullDuration;
        }

        internal override void Startup()
        {
        }

        // Children not reached yet are rewound (last first), then the reached ones are set in order.
        internal override void Evaluate(float loopTime)
        {
            // The Sequence's own ease is never applied, so SetEase on a Sequence has no effect
            // here, whereas in the package a Sequence's ease shapes its whole timeline.
            for (int i = children.Count - 1; i >= 0; i--)
            {
                var (start, t) = children[i];
                if (loopTime < start && t.started)
                    t.Goto(0f);
            }
            foreach (var (start, t) in children)
            {
                if (loopTime >= start)
                    t.Goto(Math.Min(loopTime - start, t.FullDuration));
            }
        }

        internal override bool TargetDestroyed() => children.Exists(c => c.tween.TargetDestroyed());
    }
}
