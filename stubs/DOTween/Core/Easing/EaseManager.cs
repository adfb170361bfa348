// Stand-in for DOTween's EaseManager: the standard (Penner) easing equations.
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        private const float PiOver2 = (float)(Math.PI / 2);
        private const float TwoPi = (float)(Math.PI * 2);

        /// <summary>The eased fraction (0 at the start, 1 at the end) at a time inside a duration.</summary>
        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0) return 1;
            float t = time / duration;
            float s = overshootOrAmplitude;
            switch (easeType)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * PiOver2);
                case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuad:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t;
                    t--;
                    return -0.5f * (t * (t - 2) - 1);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t--; return t * t * t + 1;
                case Ease.InOutCubic:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t * t;
                    t -= 2;
                    return 0.5f * (t * t * t + 2);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: t--; return -(t * t * t * t - 1);
                case Ease.InOutQuart:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t * t * t;
                    t -= 2;
                    return -0.5f * (t * t * t * t - 2);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t--; return t * t * t * t * t + 1;
                case Ease.InOutQuint:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t * t * t * t;
                    t -= 2;
                    return 0.5f * (t * t * t * t * t + 2);
                case Ease.InExpo: return time == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return time >= duration ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (time == 0) return 0;
                    if (time >= duration) return 1;
                    t *= 2;
                    if (t < 1) return 0.5f * (float)Math.Pow(2, 10 * (t - 1));
                    return 0.5f * (2 - (float)Math.Pow(2, -10 * (t - 1)));
                case Ease.InCirc: return -((float)Math.Sqrt(1 - t * t) - 1);
                case Ease.OutCirc: t--; return (float)Math.Sqrt(1 - t * t);
                case Ease.InOutCirc:
                    t *= 2;
                    if (t < 1) return -0.5f * ((float)Math.Sqrt(1 - t * t) - 1);
                    t -= 2;
                    return 0.5f * ((float)Math.Sqrt(1 - t * t) + 1);
                case Ease.InElastic: return InElastic(t, duration, s, period);
                case Ease.OutElastic: return OutElastic(t, duration, s, period);
                case Ease.InOutElastic: return InOutElastic(t, duration, s, period);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t--; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    s *= 1.525f;
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
                    t -= 2;
                    return 0.5f * (t * t * ((s + 1) * t + s) + 2);
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce:
                    if (t < 0.5f) return (1 - OutBounce(1 - t * 2)) * 0.5f;
                    return OutBounce(t * 2 - 1) * 0.5f + 0.5f;
                default: return -t * (t - 2);
            }
        }

        private static float InElastic(float t, float duration, float amplitude, float period)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            if (period == 0) period = duration * 0.3f;
            float s;
            if (amplitude < 1) { amplitude = 1; s = period / 4; }
            else s = period / TwoPi * (float)Math.Asin(1 / amplitude);
            t -= 1;
            return -(amplitude * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period));
        }

        private static float OutElastic(float t, float duration, float amplitude, float period)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            if (period == 0) period = duration * 0.3f;
            float s;
            if (amplitude < 1) { amplitude = 1; s = period / 4; }
            else s = period / TwoPi * (float)Math.Asin(1 / amplitude);
            return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period) + 1;
        }

        private static float InOutElastic(float t, float duration, float amplitude, float period)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            if (period == 0) period = duration * 0.45f;
            float s;
            if (amplitude < 1) { amplitude = 1; s = period / 4; }
            else s = period / TwoPi * (float)Math.Asin(1 / amplitude);
            t = t * 2 - 1;
            float wave = (float)Math.Sin((t * duration - s) * TwoPi / period);
            if (t < 0) return -0.5f * amplitude * (float)Math.Pow(2, 10 * t) * wave;
            return amplitude * (float)Math.Pow(2, -10 * t) * wave * 0.5f + 1;
        }

        private static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
