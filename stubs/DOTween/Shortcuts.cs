// Stand-in for DOTween (DG.Tweening tween library): eases, settings and the shortcut tweens the game calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only eight of DOTween's many eases exist in this stub.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutSine,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        InOutQuint,
        InOutElastic
    }

    public static class Easing
    {
        /// <summary>
        /// Input is clamped to 0 and 1 before easing, so an elastic ease cannot start or end
        /// outside that range.
        /// </summary>
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.InOutSine:
                    return 0.5f * (1f - MathF.Cos(MathF.PI * t));
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - MathF.Pow(1f - t, 3f);
                case Ease.InOutQuint:
                    return t < 0.5f ? 16f * MathF.Pow(t, 5f) : 1f - MathF.Pow(2f - 2f * t, 5f) * 0.5f;
                case Ease.InOutElastic:
                    const float period = 0.45f;
                    float u = 2f * t - 1f;
                    float wave = MathF.Sin((u - period / 4f) * 2f * MathF.PI / period);
                    return u < 0f ? -0.5f * MathF.Pow(2f, 10f * u) * wave : 0.5f * MathF.Pow(2f, -10f * u) * wave + 1f;
                default:
                    return t;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // A Sequence keeps its timing unchanged here, whereas DOTween applies an ease to a
            // whole Sequence as one timeline.
            if (t is Tweener tweener)
            {
                tweener.ease = ease;
                tweener.customEase = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween
        {
            if (t is Tweener tweener)
            {
                tweener.customEase = customEase;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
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
    }

    public static class ShortcutExtensions
    {
        private static Tweener Float(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            DOTween.To(getter, setter, endValue, duration);

        private static Tweener Vector(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Tweener.Create(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k, (a, e, r) => r ? a + e : e);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            Float(() => target.volume, v => target.volume = v, endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Float(() => target.alpha, v => target.alpha = v, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Float(() => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(() => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Float(() => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, y, s.z);
            }, endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Tweener.Create(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration,
                (a, b, k) => a + (b - a) * k,
                (a, e, r) => r ? a + e : mode == RotateMode.FastBeyond360 ? e
                    : a + new Vector3(Mathf.DeltaAngle(a.x, e.x), Mathf.DeltaAngle(a.y, e.y), Mathf.DeltaAngle(a.z, e.z)));

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            Tweener.Create(() => target.localRotation, v => target.localRotation = v, endValue, duration,
                Quaternion.SlerpUnclamped, (a, e, r) => r ? a * e : e);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Tweener.Create(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, k) => a + (b - a) * k, (a, e, r) => r ? a + e : e);
    }
}
