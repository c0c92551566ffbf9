// Stand-in for DOTween's extension classes (DOTween package): ShortcutExtensions, DOTweenModuleUI,
// TweenSettingsExtensions and TweenExtensions.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target)
        {
            // This also kills tweens whose target is the component's transform, whereas the
            // package's DOKill kills only tweens whose target is the component itself.
            int n = DOTween.Kill(target);
            if (!ReferenceEquals(target, target.transform))
                n += DOTween.Kill(target.transform);
            return n;
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration);
            t.target = target;
            t.snapping = snapping;
            return t;
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => new Vector3(target.localPosition.x, 0f, 0f), v =>
            {
                var p = target.localPosition;
                p.x = v.x;
                target.localPosition = p;
            }, new Vector3(endValue, 0f, 0f), duration);
            t.target = target;
            t.snapping = snapping;
            return t;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            var t = DOTween.To(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
            t.target = target;
            t.angles = true;
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var t = DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            var t = DOTween.To(() => new Vector3(0f, target.localScale.y, 0f), v =>
            {
                var s = target.localScale;
                s.y = v.y;
                target.localScale = s;
            }, new Vector3(0f, endValue, 0f), duration);
            t.target = target;
            return t;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOAnchorPosAxis(target, 0, endValue, duration, snapping);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOAnchorPosAxis(target, 1, endValue, duration, snapping);

        // Tweens one axis of the anchored position and leaves the other to whatever else moves it.
        private static Tweener DOAnchorPosAxis(RectTransform target, int axis, float endValue, float duration, bool snapping)
        {
            var t = DOTween.To(() => new Vector3(target.anchoredPosition[axis], 0f, 0f), v =>
            {
                var p = target.anchoredPosition;
                p[axis] = v.x;
                target.anchoredPosition = p;
            }, new Vector3(endValue, 0f, 0f), duration);
            t.target = target;
            t.snapping = snapping;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            // This appends with no checks, whereas the package ignores, with a warning, a tween
            // that is already in a Sequence or any append to a Sequence that has already started.
            s.Add(t);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // loops: -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Tweens play on their own from the next update; Play only returns the tween.
        public static T Play<T>(this T t) where T : Tween => t;
    }
}
