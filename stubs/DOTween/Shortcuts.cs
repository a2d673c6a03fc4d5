// Stand-in for DOTween (DG.Tweening): the DO* shortcuts that src/ calls, written from those calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Run(object target, float duration, Func<Action<float>> start) => DOTween.Run(target, duration, start);
        static float L(float a, float b, float e) => DOTween.Lerp(a, b, e);
        static Vector3 L(Vector3 a, Vector3 b, float e) => DOTween.Lerp(a, b, e);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
            => Run(t, duration, () => { var a = t.position; return e => t.position = L(a, end, e); });
        public static Tweener DOMoveX(this Transform t, float end, float duration)
            => Run(t, duration, () => { float a = t.position.x; return e => { var p = t.position; p.x = L(a, end, e); t.position = p; }; });
        public static Tweener DOMoveY(this Transform t, float end, float duration)
            => Run(t, duration, () => { float a = t.position.y; return e => { var p = t.position; p.y = L(a, end, e); t.position = p; }; });
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
            => Run(t, duration, () => { var a = t.localPosition; return e => t.localPosition = L(a, end, e); });
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
            => Run(t, duration, () => { float a = t.localPosition.x; return e => { var p = t.localPosition; p.x = L(a, end, e); t.localPosition = p; }; });
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
            => Run(t, duration, () => { float a = t.localPosition.y; return e => { var p = t.localPosition; p.y = L(a, end, e); t.localPosition = p; }; });
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
            => Run(t, duration, () => { var a = t.localScale; return e => t.localScale = L(a, end, e); });

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, false, end, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, true, end, duration, mode);
        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion end, float duration)
            => Run(t, duration, () => { var a = t.localRotation; return e => t.localRotation = e == 1f ? end : Quaternion.SlerpUnclamped(a, end, e); });

        // Fast: shortest way; FastBeyond360: through the Euler angles (1440 = 4 turns); *AxisAdd: adds the angles.
        static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
        {
            return Run(t, duration, () =>
            {
                Quaternion a = local ? t.localRotation : t.rotation, b = Quaternion.Euler(end);
                Vector3 ae = local ? t.localEulerAngles : t.eulerAngles;
                return e =>
                {
                    Quaternion q = mode == RotateMode.FastBeyond360 ? Quaternion.Euler(L(ae, end, e))
                        : mode == RotateMode.LocalAxisAdd ? a * Quaternion.Euler(end * e)
                        : mode == RotateMode.WorldAxisAdd ? Quaternion.Euler(end * e) * a
                        : e == 1f ? b : Quaternion.SlerpUnclamped(a, b, e);
                    if (local) t.localRotation = q; else t.rotation = q;
                };
            });
        }

        // Punches swing around the start value and die out, ending exactly at the start.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Run(t, duration, () => { var a = t.localScale; return e => t.localScale = a + punch * Shake(e, vibrato, elasticity); });
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Run(t, duration, () => { var a = t.localPosition; return e => t.localPosition = a + punch * Shake(e, vibrato, elasticity); });
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Run(t, duration, () =>
            {
                var a = t.localRotation;
                return e => { float f = Shake(e, vibrato, elasticity); t.localRotation = f == 0f ? a : a * Quaternion.Euler(punch * f); };
            });

        static float Shake(float e, int vibrato, float elasticity)
        {
            if (e <= 0f || e >= 1f) return 0f;
            float s = Mathf.Sin(e * Mathf.PI * Math.Max(1, vibrato));
            return (1f - e) * (s < 0f ? s * Mathf.Clamp01(elasticity) : s);
        }

        // Moves to the end point in numJumps arcs of height jumpPower.
        public static Tweener DOLocalJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration)
            => Run(t, duration, () =>
            {
                // Here the jump is a single Tweener, whereas DOTween's DOLocalJump returns a
                // Sequence and takes an extra snapping argument.
                var a = t.localPosition;
                return e =>
                {
                    var p = L(a, end, e);
                    // The height follows the absolute value of a sine, one half-wave per jump,
                    // inside the tween's own ease. In DOTween, the vertical part is a relative Y
                    // tween that yoyos with OutQuad, twice per jump.
                    if (e > 0f && e < 1f) p.y += jumpPower * Mathf.Abs(Mathf.Sin(e * Mathf.PI * Math.Max(1, numJumps)));
                    t.localPosition = p;
                };
            });

        public static Tweener DOColor(this Material m, Color end, string property, float duration)
            => Run(m, duration, () => { var a = m.GetColor(property); return e => m.SetColor(property, DOTween.Lerp(a, end, e)); });

        public static Tweener DOFade(this Image g, float end, float duration)
            => Run(g, duration, () => { float a = g.color.a; return e => { var c = g.color; c.a = L(a, end, e); g.color = c; }; });
        public static Tweener DOFade(this SpriteRenderer r, float end, float duration)
            => Run(r, duration, () => { float a = r.color.a; return e => { var c = r.color; c.a = L(a, end, e); r.color = c; }; });

        // Types the text out over the duration.
        public static Tweener DOText(this Text t, string end, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None)
            => Run(t, duration, () => e => t.text = end.Substring(0, Mathf.RoundToInt(end.Length * Mathf.Clamp01(e))));

        // Stops the tweens running on the target where they are, without their callbacks.
        public static void DOKill(this Component target) => DOTween.Kill(target);
    }
}
