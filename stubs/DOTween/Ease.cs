// Stand-in for the DOTween library: the ease types and their curves.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Imitates DOTween's ease types and EaseManager, which turns time into a tween into an eased
    /// fraction, from the custom curve when one is set and otherwise from a fixed formula for each
    /// ease.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        /// <summary>
        /// Back eases always use this fixed overshoot, and elastic eases a fixed amplitude and
        /// period. DOTween's Evaluate takes both as arguments that a tween can set.
        /// </summary>
        private const float Overshoot = 1.70158f;

        // The eased fraction (0 at the start, 1 at the end) for `time` seconds into a tween of `duration` seconds.
        public static float Evaluate(Ease ease, AnimationCurve curve, float time, float duration)
        {
            var t = duration <= 0 ? 1 : Mathf.Clamp01(time / duration);
            if (curve != null)
                return curve.Evaluate(t);
            const float pi = Mathf.PI;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * pi / 2);
                case Ease.OutSine: return Mathf.Sin(t * pi / 2);
                case Ease.InOutSine: return -(Mathf.Cos(pi * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return Mathf.Pow(t, 4);
                case Ease.OutQuart: return 1 - Mathf.Pow(1 - t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return Mathf.Pow(t, 5);
                case Ease.OutQuint: return 1 - Mathf.Pow(1 - t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
                case Ease.InOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - Mathf.Pow(-2 * t + 2, 2)) + 1) / 2;
                case Ease.InBack: return (Overshoot + 1) * t * t * t - Overshoot * t * t;
                case Ease.OutBack: return 1 + (Overshoot + 1) * Mathf.Pow(t - 1, 3) + Overshoot * Mathf.Pow(t - 1, 2);
                case Ease.InOutBack:
                    const float c = Overshoot * 1.525f;
                    return t < 0.5f ? Mathf.Pow(2 * t, 2) * ((c + 1) * 2 * t - c) / 2 : (Mathf.Pow(2 * t - 2, 2) * ((c + 1) * (t * 2 - 2) + c) + 2) / 2;
                case Ease.InElastic: return t <= 0 ? 0 : t >= 1 ? 1 : -Mathf.Pow(2, 10 * t - 10) * Mathf.Sin((t * 10 - 10.75f) * 2 * pi / 3);
                case Ease.OutElastic: return t <= 0 ? 0 : t >= 1 ? 1 : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * 2 * pi / 3) + 1;
                case Ease.InOutElastic:
                    return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f
                        ? -(Mathf.Pow(2, 20 * t - 10) * Mathf.Sin((20 * t - 11.125f) * 2 * pi / 4.5f)) / 2
                        : Mathf.Pow(2, -20 * t + 10) * Mathf.Sin((20 * t - 11.125f) * 2 * pi / 4.5f) / 2 + 1;
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                default: return t; // Flash eases: linear progress (no flashing).
            }
        }

        private static float InOut(float t, float power)
        {
            return t < 0.5f ? Mathf.Pow(2 * t, power) / 2 : 1 - Mathf.Pow(-2 * t + 2, power) / 2;
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // The callers import this namespace without using a member of it.
    public static class OptionsNamespace { }
}
