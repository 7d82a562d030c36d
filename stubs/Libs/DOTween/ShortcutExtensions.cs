// Stands in for DOTween's shortcut extension methods (DOMove, DOScale, DOFade, DOAnchorPos, DOPath, DOKill, ...).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To(UnityEngine.Object target, float duration, Action capture, Func<float> distance, Action<float> apply)
        {
            var t = new Tweener();
            t.Setup(target, duration, capture, distance, apply);
            return t;
        }

        static float Snap(float v, bool snapping)
        {
            return snapping ? (float)Math.Round(v) : v;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;
        }

        static Vector2 Snap(Vector2 v, bool snapping)
        {
            return snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v;
        }

        // Angle from a to b the short way round, in -180..180.
        static float DeltaAngle(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        static Vector3 ShortestEuler(Vector3 start, Vector3 end)
        {
            return start + new Vector3(DeltaAngle(start.x, end.x), DeltaAngle(start.y, end.y), DeltaAngle(start.z, end.z));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return To(target, duration, () => start = target.position, () => (endValue - start).magnitude,
                u => target.position = Snap(start + (endValue - start) * u, snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return To(target, duration, () => start = target.localPosition, () => (endValue - start).magnitude,
                u => target.localPosition = Snap(start + (endValue - start) * u, snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return To(target, duration, () => start = target.localPosition.x, () => Math.Abs(endValue - start), u =>
            {
                Vector3 p = target.localPosition;
                p.x = Snap(start + (endValue - start) * u, snapping);
                target.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return To(target, duration, () => start = target.localScale, () => (endValue - start).magnitude,
                u => target.localScale = start + (endValue - start) * u);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // RotateMode.Fast turns each axis the short way, never beyond 360 degrees.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, end = endValue;
            // The mode argument is ignored in this stub, so even FastBeyond360 turns each axis the
            // short way; DOTween's DORotate honors FastBeyond360 and can turn past 360 degrees.
            return To(target, duration, () => { start = target.eulerAngles; end = ShortestEuler(start, endValue); },
                () => (end - start).magnitude, u => target.rotation = Quaternion.Euler(start + (end - start) * u));
        }

        // RotateMode.FastBeyond360 turns to the end angles as given, so 360 is a whole turn.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, end = endValue;
            return To(target, duration, () => { start = target.localEulerAngles; end = mode == RotateMode.Fast ? ShortestEuler(start, endValue) : endValue; },
                () => (end - start).magnitude, u => target.localRotation = Quaternion.Euler(start + (end - start) * u));
        }

        // The path starts at the transform's position when the tween starts, then runs through the waypoints.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            Path curve = null;
            var t = new TweenerCore<Vector3, Path, PathOptions>();
            t.Setup(target, duration, () => curve = new Path(pathType, target.position, path, resolution), () => curve.length,
                u => target.position = curve.GetPoint(u));
            return t;
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = Vector2.zero;
            return To(target, duration, () => start = target.anchoredPosition, () => (endValue - start).magnitude,
                u => target.anchoredPosition = Snap(start + (endValue - start) * u, snapping));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return To(target, duration, () => start = target.anchoredPosition.x, () => Math.Abs(endValue - start), u =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = Snap(start + (endValue - start) * u, snapping);
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return To(target, duration, () => start = target.anchoredPosition.y, () => Math.Abs(endValue - start), u =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = Snap(start + (endValue - start) * u, snapping);
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return To(target, duration, () => start = target.alpha, () => Math.Abs(endValue - start),
                u => target.alpha = start + (endValue - start) * u);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float start = 0f;
            return To(target, duration, () => start = target.color.a, () => Math.Abs(endValue - start), u =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * u;
                target.color = c;
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float start = 0f;
            return To(target, duration, () => start = target.color.a, () => Math.Abs(endValue - start), u =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * u;
                target.color = c;
            });
        }

        // Kills the tweens on this target (and the sequences holding one); complete first jumps them to their end.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }
    }
}
