// Stand-in for the DOTween library: the shortcut extensions (DOMove, DOFade, ...) on engine objects.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Imitates DOTween's shortcut extensions. Each tween shortcut builds a FuncTweener whose
    /// startup reads the current value only when the tween first runs and returns an action that
    /// applies the eased fraction. The blendable shortcuts add only their own change each frame.
    /// </summary>
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    [Flags] public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

    internal static class Shortcuts
    {
        internal static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, object target, Func<T, T, float, T> lerp)
        {
            return new FuncTweener(target, duration, tw =>
            {
                var start = getter();
                return e => setter(lerp(start, endValue, e));
            });
        }

        internal static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return To(getter, setter, endValue, duration, target, Mathf.LerpUnclamped);
        }

        internal static Tweener Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return To(getter, setter, endValue, duration, target, Vector3.LerpUnclamped);
        }

        internal static Tweener Vector2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return To(getter, setter, endValue, duration, target, UnityEngine.Vector2.LerpUnclamped);
        }

        internal static Tweener Color(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return To(getter, setter, endValue, duration, target, UnityEngine.Color.LerpUnclamped);
        }

        internal static Tweener Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Float(target, () => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        // Moves by `by` over the tween, adding only this tween's change each frame so that several can run at once.
        internal static Tweener Blend(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 by, float duration)
        {
            return new FuncTweener(target, duration, tw =>
            {
                var applied = Vector3.zero;
                return e =>
                {
                    var offset = by * e;
                    setter(getter() + offset - applied);
                    applied = offset;
                };
            });
        }

        internal static Tweener Rotate(Transform t, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            return new FuncTweener(t, duration, tw =>
            {
                var start = local ? t.localRotation : t.rotation;
                var startEuler = start.eulerAngles;
                if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
                {
                    return e =>
                    {
                        var delta = Quaternion.Euler(endValue * e);
                        var q = mode == RotateMode.WorldAxisAdd ? delta * start : start * delta;
                        if (local) t.localRotation = q; else t.rotation = q;
                    };
                }
                var end = endValue;
                if (mode == RotateMode.Fast)
                    end = startEuler + new Vector3(Mathf.DeltaAngle(startEuler.x, end.x), Mathf.DeltaAngle(startEuler.y, end.y), Mathf.DeltaAngle(startEuler.z, end.z));
                return e =>
                {
                    var q = Quaternion.Euler(Vector3.LerpUnclamped(startEuler, end, e));
                    if (local) t.localRotation = q; else t.rotation = q;
                };
            });
        }

        internal static Tweener Punch(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return new FuncTweener(target, duration, tw =>
            {
                var start = getter();
                var swings = Math.Max(1, vibrato);
                return e =>
                {
                    // Swings around the start value, each half-swing weaker (by elasticity) and all fading to zero at the end.
                    var phase = e * swings * Mathf.PI;
                    var decay = (1 - e) * Mathf.Lerp(1, 1 - e, Mathf.Clamp01(elasticity));
                    setter(e >= 1 ? start : start + punch * (Mathf.Sin(phase) * decay));
                };
            });
        }

        internal static Tweener Path(Transform t, bool local, Vector3[] waypoints, float duration, PathType pathType, int resolution)
        {
            return new FuncTweener(t, duration, tw =>
            {
                var points = new List<Vector3> { local ? t.localPosition : t.position };
                points.AddRange(waypoints);
                var samples = Sample(points, pathType, Math.Max(1, resolution));
                var lengths = new float[samples.Count];
                for (var i = 1; i < samples.Count; i++)
                    lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
                var total = lengths[lengths.Length - 1];
                return e =>
                {
                    var d = total * e;
                    var i = 1;
                    while (i < samples.Count - 1 && lengths[i] < d)
                        i++;
                    var seg = lengths[i] - lengths[i - 1];
                    var p = samples.Count == 1 ? samples[0] : Vector3.LerpUnclamped(samples[i - 1], samples[i], seg > 0 ? (d - lengths[i - 1]) / seg : 1);
                    if (local) t.localPosition = p; else t.position = p;
                    if (tw.lookAt.HasValue)
                        t.LookAt(tw.lookAt.Value);
                };
            });
        }

        private static List<Vector3> Sample(List<Vector3> points, PathType pathType, int resolution)
        {
            if (pathType == PathType.Linear || points.Count < 3)
                return points;
            var result = new List<Vector3> { points[0] };
            for (var i = 0; i < points.Count - 1; i++)
            {
                var p0 = points[Math.Max(i - 1, 0)];
                var p1 = points[i];
                var p2 = points[i + 1];
                var p3 = points[Math.Min(i + 2, points.Count - 1)];
                for (var s = 1; s <= resolution; s++)
                {
                    var u = s / (float)resolution;
                    result.Add(0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u)));
                }
            }
            return result;
        }
    }

    public static class ShortcutExtensions
    {
        // Transform
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) { return Shortcuts.Vector(t, () => t.position, v => t.position = v, endValue, duration); }
        /// <summary>
        /// The snapping argument of this and the other move and anchor shortcuts is ignored. In
        /// DOTween it rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) { return Shortcuts.Vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return Shortcuts.Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration); }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Shortcuts.Float(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);
        }
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Shortcuts.Rotate(t, false, endValue, duration, mode); }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Shortcuts.Rotate(t, true, endValue, duration, mode); }
        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            return new FuncTweener(t, duration, tw =>
            {
                var start = t.rotation;
                var dir = towards - t.position;
                if (axisConstraint == AxisConstraint.X) dir.x = 0;
                if (axisConstraint == AxisConstraint.Y) dir.y = 0;
                if (axisConstraint == AxisConstraint.Z) dir.z = 0;
                var end = dir == Vector3.zero ? start : Quaternion.LookRotation(dir, up ?? Vector3.up);
                return e => t.rotation = Quaternion.SlerpUnclamped(start, end, e);
            });
        }
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Shortcuts.Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);
        }
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false) { return Shortcuts.Blend(t, () => t.position, v => t.position = v, byValue, duration); }
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false) { return Shortcuts.Blend(t, () => t.localPosition, v => t.localPosition = v, byValue, duration); }
        /// <summary>
        /// The rotate mode is ignored here, and the change is always applied on the local axes
        /// through t.rotation times the new delta.
        /// </summary>
        public static Tweener DOBlendableRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new FuncTweener(t, duration, tw =>
            {
                var applied = Quaternion.identity;
                return e =>
                {
                    var q = Quaternion.Euler(byValue * e);
                    t.rotation = t.rotation * Quaternion.Inverse(applied) * q;
                    applied = q;
                };
            });
        }
        /// <summary>
        /// pathMode and gizmoColor are ignored here. In DOTween the first sets how a look-at
        /// orientation along the path is worked out, and the second colours the path gizmo drawn in
        /// the editor.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Shortcuts.Path(t, false, path, duration, pathType, resolution);
        }
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Shortcuts.Path(t, true, path, duration, pathType, resolution);
        }

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) { return Shortcuts.Vector2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration); }
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Float(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, duration);
        }
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Float(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration);
        }

        // Fades and colors
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) { return Shortcuts.Float(g, () => g.alpha, a => g.alpha = a, endValue, duration); }
        public static Tweener DOFade(this Graphic g, float endValue, float duration) { return Shortcuts.Alpha(g, () => g.color, c => g.color = c, endValue, duration); }
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) { return Shortcuts.Color(g, () => g.color, c => g.color = c, endValue, duration); }
        public static Tweener DOFade(this Material m, float endValue, float duration) { return Shortcuts.Alpha(m, () => m.color, c => m.color = c, endValue, duration); }
        public static Tweener DOColor(this Outline o, Color endValue, float duration) { return Shortcuts.Color(o, () => o.effectColor, c => o.effectColor = c, endValue, duration); }
        public static Tweener DOColor(this Material m, Color endValue, float duration) { return Shortcuts.Color(m, () => m.color, c => m.color = c, endValue, duration); }
        public static Tweener DOFade(this AudioSource s, float endValue, float duration) { return Shortcuts.Float(s, () => s.volume, v => s.volume = v, endValue, duration); }
        public static Tweener DOFillAmount(this Image image, float endValue, float duration) { return Shortcuts.Float(image, () => image.fillAmount, v => image.fillAmount = v, Mathf.Clamp01(endValue), duration); }

        // Killing and completing by target
        public static int DOKill(this Component target, bool complete = false) { return TweenManager.KillTarget(target, complete); }
    }
}
