// Stand-in for DOTween (DG.Tweening): the settings and shortcut extensions the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.Ease = ease;
            return t;
        }
        /// <summary>
        /// Only a count is taken here, so every loop restarts from the start value. DOTween also
        /// has an overload taking a LoopType, which offers Yoyo and Incremental besides Restart.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.Loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.Relative = isRelative;
            return t;
        }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.Unscaled = isIndependentUpdate;
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = Math.Max(0, delay);
            return t;
        }

        // Sets the start value (and the target) now, instead of reading it when the tween starts.
        public static Tweener From(this Tweener t, Vector2 fromValue)
        {
            t.SetFrom(fromValue);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 to, float duration) =>
            V3(t, () => t.position, v => t.position = v, to, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration) =>
            V3(t, () => t.localPosition, v => t.localPosition = v, to, duration);

        public static Tweener DOLocalMoveX(this Transform t, float to, float duration, bool snapping = false) => LocalAxis(t, 0, to, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float to, float duration, bool snapping = false) => LocalAxis(t, 1, to, duration, snapping);
        public static Tweener DOLocalMoveZ(this Transform t, float to, float duration, bool snapping = false) => LocalAxis(t, 2, to, duration, snapping);

        /// <summary>
        /// The mode argument is ignored in this stub. In DOTween it decides how the rotation
        /// travels, and RotateMode there also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener tw = null;
            // Fast takes the shortest way on each euler axis; relative turns go the full way.
            tw = To(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), to, duration,
                (a, b, p) => a + (!tw.Relative ? Shortest(b - a) : b - a) * p, (a, b) => a + b);
            return tw;
        }

        public static Tweener DORotateQuaternion(this Transform t, Quaternion to, float duration) =>
            Q(t, () => t.rotation, v => t.rotation = v, to, duration);

        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion to, float duration) =>
            Q(t, () => t.localRotation, v => t.localRotation = v, to, duration);

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            To(t, () => t.localPosition, v => t.localPosition = v, Vector3.zero, duration,
                (a, _, p) => a + punch * Punch(p, vibrato, elasticity), back: true);

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            To(t, () => t.localScale, v => t.localScale = v, Vector3.zero, duration,
                (a, _, p) => a + punch * Punch(p, vibrato, elasticity), back: true);

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            To(t, () => t.localRotation, v => t.localRotation = v, Quaternion.identity, duration,
                (a, _, p) => a * Quaternion.Euler(punch * Punch(p, vibrato, elasticity)), back: true);

        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // Random euler offsets to pass through, each roughly opposite the last (up to randomness degrees off);
            // the first and last points are zero so the shake starts and ends at rest.
            int n = Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            var dir = UnityEngine.Random.onUnitSphere;
            for (int i = 1; i < n; i++)
            {
                dir = Quaternion.AngleAxis(UnityEngine.Random.Range(-randomness, randomness), UnityEngine.Random.onUnitSphere) * -dir;
                points[i] = Vector3.Scale(dir, strength);
            }
            return To(t, () => t.localRotation, v => t.localRotation = v, Quaternion.identity, duration, (a, _, p) =>
            {
                float f = Mathf.Clamp01(p) * n;
                int i = Math.Min((int)f, n - 1);
                var v = Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
                return a * Quaternion.Euler(fadeOut ? v * (1 - p) : v);
            }, back: true);
        }

        public static int DOKill(this Component target, bool complete = false) =>
            DOTween.KillWhere(t => ReferenceEquals(t.Target, target), complete);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 to, float duration) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, to, duration);

        public static Tweener DOAnchorPosX(this RectTransform t, float to, float duration) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = new Vector2(v.x, t.anchoredPosition.y), new Vector2(to, 0), duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float to, float duration) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v.y), new Vector2(0, to), duration);

        public static Tweener DOColor(this Image t, Color to, float duration) =>
            To(t, () => t.color, v => t.color = v, to, duration, Color.LerpUnclamped, (a, b) => a + b);

        public static Tweener DOFade(this Image t, float to, float duration) =>
            F(t, () => t.color.a, v => { var c = t.color; c.a = v; t.color = c; }, to, duration);

        public static Tweener DOFillAmount(this Image t, float to, float duration) =>
            F(t, () => t.fillAmount, v => t.fillAmount = v, Mathf.Clamp01(to), duration);

        public static Tweener DOFloat(this Material m, float to, int propertyId, float duration) =>
            F(m, () => m.GetFloat(propertyId), v => m.SetFloat(propertyId, v), to, duration);

        // The start value is read when the tween starts; back = the tween ends where it started (punch, shake).
        private static Tweener To<T>(object target, Func<T> get, Action<T> set, T to, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add = null, bool back = false)
        {
            var t = new Tweener(target, duration);
            T start = default;
            bool from = false;
            t.Capture = () =>
            {
                start = from ? start : get();
                to = back ? start : t.Relative && add != null ? add(start, to) : to;
            };
            t.Apply = p => set(p == 1 ? to : lerp(start, to, p));
            t.SetFrom = v => { from = true; start = (T)v; set(start); };
            return t;
        }

        private static Tweener F(object target, Func<float> get, Action<float> set, float to, float duration) =>
            To(target, get, set, to, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b);

        private static Tweener V2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 to, float duration) =>
            To(target, get, set, to, duration, Vector2.LerpUnclamped, (a, b) => a + b);

        private static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration) =>
            To(target, get, set, to, duration, Vector3.LerpUnclamped, (a, b) => a + b);

        private static Tweener Q(object target, Func<Quaternion> get, Action<Quaternion> set, Quaternion to, float duration) =>
            To(target, get, set, to, duration, Quaternion.SlerpUnclamped, (a, b) => a * b);

        private static Tweener LocalAxis(Transform t, int axis, float to, float duration, bool snapping) =>
            F(t, () => t.localPosition[axis], v =>
            {
                var p = t.localPosition;
                p[axis] = snapping ? MathF.Round(v) : v;
                t.localPosition = p;
            }, to, duration);

        private static Vector3 Shortest(Vector3 d) =>
            new Vector3(d.x - 360 * MathF.Round(d.x / 360), d.y - 360 * MathF.Round(d.y / 360), d.z - 360 * MathF.Round(d.z / 360));

        // Swings of decaying size, vibrato half-waves; the backward half-waves are scaled by the elasticity.
        private static float Punch(float p, int vibrato, float elasticity)
        {
            float s = MathF.Sin(p * MathF.PI * Math.Max(1, vibrato));
            return (s < 0 ? s * Mathf.Clamp01(elasticity) : s) * (1 - p);
        }
    }
}
