// Stand-in for DOTween (DG.Tweening): a small working replacement written from the calls in src/. Tweens, settings, runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    /// <summary>
    /// Only None exists here, while DOTween's ScrambleMode also has All, Uppercase, Lowercase,
    /// Numerals and Custom; DOText ignores the mode.
    /// </summary>
    public enum ScrambleMode { None }
    /// <summary>
    /// The names and order match DOTween's Ease up to InOutBounce, but DOTween's Flash eases and
    /// its internal values are not here.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }

    public class Tween
    {
        internal object target;
        internal float duration, elapsed, overshoot = 1.70158f;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, killed;
        internal TweenCallback onComplete;
        internal Func<Action<float>> start; // called at the first update: reads the start value, gives the setter
        Action<float> apply;

        // One frame; false when the tween is over.
        internal bool Step()
        {
            if (killed || target is UnityEngine.Object o && o == null) return false;
            try
            {
                if (apply == null) apply = start();
                elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                while (elapsed >= duration - 1e-4f) // a little slack, so 60 frames of 1/60 s make 1 s
                {
                    Set(1f);
                    done++;
                    if (loops >= 0 && done >= loops) { onComplete?.Invoke(); return false; }
                    if (duration <= 1e-4f) { elapsed = 0f; return true; }
                    elapsed = Math.Max(0f, elapsed - duration);
                }
                Set(elapsed / duration);
                return true;
            }
            catch (Exception e) { Debug.LogException(e); return false; }
        }

        void Set(float p)
        {
            bool back = loopType == LoopType.Yoyo && (done & 1) == 1;
            float e = Eases.Eval(ease, back ? 1f - p : p, overshoot);
            apply(loopType == LoopType.Incremental ? done + e : e);
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; t.overshoot = overshoot; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType type) where T : Tween { t.loops = loops; t.loopType = type; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetUpdate<T>(this T t, bool unscaledTime) where T : Tween { t.unscaled = unscaledTime; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        /// <summary>
        /// DOTween's To takes DOGetter and DOSetter delegates and returns a TweenerCore, a subtype
        /// of Tweener. This stub takes a plain Func and Action and returns a Tweener; lambdas fit
        /// either form.
        /// </summary>
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Run(null, duration, () => { float a = getter(); return e => setter(Lerp(a, endValue, e)); });
        }

        internal static Tweener Run(object target, float duration, Func<Action<float>> start)
        {
            Engine.Frame -= Update; // exactly one hook, also after the host has reset its events
            Engine.Frame += Update;
            var t = new Tweener { target = target, duration = duration, start = start };
            running.Add(t);
            return t;
        }

        internal static void Kill(object target)
        {
            foreach (var t in running) if (ReferenceEquals(t.target, target)) t.killed = true;
        }

        // Steps the tweens in the order they were made; tweens made meanwhile start next frame.
        static void Update()
        {
            int n = running.Count, kept = 0;
            for (int i = 0; i < n; i++)
            {
                var t = running[i];
                if (t.Step()) running[kept++] = t;
            }
            running.RemoveRange(kept, n - kept);
        }

        internal static float Lerp(float a, float b, float e) => e == 1f ? b : a + (b - a) * e;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e) => e == 1f ? b : a + (b - a) * e;
        internal static Color Lerp(Color a, Color b, float e) => e == 1f ? b : Color.LerpUnclamped(a, b, e);
    }

    // The standard easing curves: 0 maps to 0, 1 to 1.
    static class Eases
    {
        internal static float Eval(Ease ease, float p, float s)
        {
            if (p <= 0f) return 0f;
            if (p >= 1f) return 1f;
            double t = p, pi = Math.PI;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return (float)(1 - Math.Cos(t * pi / 2));
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2);
                case Ease.InOutSine: return (float)((1 - Math.Cos(pi * t)) / 2);
                case Ease.InQuad: case Ease.InCubic: case Ease.InQuart: case Ease.InQuint: return (float)Math.Pow(t, Power(ease));
                case Ease.OutCubic: case Ease.OutQuart: case Ease.OutQuint: return (float)(1 - Math.Pow(1 - t, Power(ease)));
                case Ease.InOutQuad: case Ease.InOutCubic: case Ease.InOutQuart: case Ease.InOutQuint:
                    return (float)(t < 0.5 ? Math.Pow(2 * t, Power(ease)) / 2 : 1 - Math.Pow(2 - 2 * t, Power(ease)) / 2);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return (float)(1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo: return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, 10 - 20 * t)) / 2);
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - t * t));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return (float)(t < 0.5 ? (1 - Math.Sqrt(1 - 4 * t * t)) / 2 : (Math.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)) + 1) / 2);
                case Ease.InElastic: return (float)(-Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * 2 * pi / 3));
                case Ease.OutElastic: return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * pi / 3) + 1);
                case Ease.InOutElastic:
                    return (float)(t < 0.5 ? -Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * 2 * pi / 4.5) / 2
                                           : Math.Pow(2, 10 - 20 * t) * Math.Sin((20 * t - 11.125) * 2 * pi / 4.5) / 2 + 1);
                case Ease.InBack: return (float)((s + 1) * t * t * t - s * t * t);
                case Ease.OutBack: return (float)(1 + (s + 1) * Math.Pow(t - 1, 3) + s * (t - 1) * (t - 1));
                case Ease.InOutBack:
                    double c = s * 1.525, u = 2 * t;
                    return (float)(t < 0.5 ? u * u * ((c + 1) * u - c) / 2 : ((u - 2) * (u - 2) * ((c + 1) * (u - 2) + c) + 2) / 2);
                case Ease.InBounce: return 1f - Bounce(1 - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5 ? (1f - Bounce(1 - 2 * t)) / 2 : (1f + Bounce(2 * t - 1)) / 2;
                default: return (float)(1 - (1 - t) * (1 - t)); // OutQuad, also Unset
            }
        }

        static int Power(Ease e) => e <= Ease.InOutQuad ? 2 : e <= Ease.InOutCubic ? 3 : e <= Ease.InOutQuart ? 4 : 5;

        static float Bounce(double t)
        {
            const double n = 7.5625, d = 2.75;
            if (t < 1 / d) return (float)(n * t * t);
            if (t < 2 / d) { t -= 1.5 / d; return (float)(n * t * t + 0.75); }
            if (t < 2.5 / d) { t -= 2.25 / d; return (float)(n * t * t + 0.9375); }
            t -= 2.625 / d; return (float)(n * t * t + 0.984375);
        }
    }
}
