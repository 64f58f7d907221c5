// Stand-in for DOTween (DG.Tweening): small working tweens with only what the game's callers use.
// A tween takes its start value when it is made and moves its target to the end value over the
// duration, stepped each frame by a hidden "[DOTween]" object (Time.deltaTime, or
// Time.unscaledDeltaTime after SetUpdate(true)). Punches, shakes and the spiral end exactly where
// they began. A tween whose target was destroyed stops. The default ease is OutQuad.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad,
        OutCirc
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public enum SpiralMode
    {
        ExpandThenContract
    }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal bool done;
        // Gets the eased progress, 0 at the start and 1 at the end.
        internal Action<float> apply;

        internal Tween(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            DOTween.Add(this);
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetUpdate(bool isIndependentUpdate)
        {
            this.isIndependentUpdate = isIndependentUpdate;
            return this;
        }

        internal void Step(float deltaTime)
        {
            if (target == null) {
                done = true;
                return;
            }
            elapsed += deltaTime;
            float p = duration <= 0f ? 1f : Mathf.Min(elapsed / duration, 1f);
            apply(Evaluate(p));
            if (p >= 1f) done = true;
        }

        internal void Complete()
        {
            if (done) return;
            done = true;
            if (target != null) apply(1f);
        }

        float Evaluate(float p)
        {
            switch (ease) {
                case Ease.OutQuad: return p * (2f - p);
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : 1f - (2f - 2f * p) * (2f - 2f * p) / 2f;
                case Ease.OutCirc: return Mathf.Sqrt(1f - (p - 1f) * (p - 1f));
                default: return p;
            }
        }
    }

    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static void Add(Tween tween)
        {
            if (runner == null) {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray()) {
                if (!tween.done) tween.Step(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
            tweens.RemoveAll(t => t.done);
        }

        internal static void Complete(UnityEngine.Object target)
        {
            foreach (Tween tween in tweens.ToArray()) {
                if (target == null || tween.target == target) tween.Complete();
            }
            tweens.RemoveAll(t => t.done);
        }

        /// <summary>
        /// This stub's CompleteAll returns nothing, while DOTween's returns the number of tweens it
        /// completed.
        /// </summary>
        public static void CompleteAll()
        {
            Complete(null);
        }

        // Like Complete, without the last step: a killed tween is not stepped again in a running Update.
        internal static void Kill(UnityEngine.Object target)
        {
            foreach (Tween tween in tweens) {
                if (tween.target == target) tween.done = true;
            }
            tweens.RemoveAll(t => t.done);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The fixed seed makes every run shake through the same sequence of offsets, unlike
        /// DOTween, whose shakes are random each time.
        /// </summary>
        static System.Random random = new System.Random(0);

        static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return from + (to - from) * t;
        }

        static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        static float ShortAngle(float degrees)
        {
            float d = Mathf.Repeat(degrees, 360f);
            return d > 180f ? d - 360f : d;
        }

        // Eased progress in, offset out: goes out along punch and back with vibrato swings that
        // die away, the swings past the start scaled by elasticity; 0 at both ends.
        static Vector3 PunchOffset(Vector3 punch, int vibrato, float elasticity, float t)
        {
            float s = Mathf.Sin(2f * Mathf.PI * Mathf.Max(vibrato, 1) * t);
            if (s < 0f) s *= elasticity;
            return punch * (s * (1f - t));
        }

        // One axis moves to its end value; the other two keep what they are at each step.
        static Tween Axis(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float endValue)
        {
            float start = get()[axis];
            return new Tween(target, duration, t => {
                Vector3 v = get();
                v[axis] = Lerp(start, endValue, t);
                set(v);
            });
        }

        static Tween Punch(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 punch, int vibrato, float elasticity)
        {
            Vector3 start = get();
            Tween tween = new Tween(target, duration, t => set(t >= 1f ? start : start + PunchOffset(punch, vibrato, elasticity, t)));
            tween.ease = Ease.Linear;
            return tween;
        }

        // Moves through vibrato random offsets of up to strength on x and y (on z alone for
        // rotations) and back to none, shrinking as it goes when fadeOut. Randomness is taken but
        // not used.
        static Tween Shake(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, float strength, int vibrato, bool fadeOut, bool zOnly)
        {
            Vector3 start = get();
            int count = Mathf.Max(vibrato, 1);
            Vector3[] points = new Vector3[count + 1];
            for (int i = 0; i < count; i++) {
                float x = (float)(random.NextDouble() * 2.0 - 1.0) * strength;
                float y = (float)(random.NextDouble() * 2.0 - 1.0) * strength;
                points[i] = zOnly ? new Vector3(0f, 0f, x) : new Vector3(x, y, 0f);
            }
            points[count] = Vector3.zero;
            Tween tween = new Tween(target, duration, t => {
                if (t >= 1f) {
                    set(start);
                    return;
                }
                float f = t * (count + 1);
                int i = (int)f;
                Vector3 offset = i == 0 ? points[0] * f : Lerp(points[i - 1], points[i], f - i);
                set(start + offset * (fadeOut ? 1f - t : 1f));
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        /// <summary>
        /// The snapping argument is ignored here, and positions move smoothly. In DOTween, snapping
        /// set to true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.position;
            return new Tween(target, duration, t => target.position = Lerp(start, endValue, t));
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.position, v => target.position = v, 0, endValue);
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.position, v => target.position = v, 1, endValue);
        }

        /// <summary>
        /// Here too snapping is ignored, while DOTween would round each value to a whole number.
        /// </summary>
        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.localPosition;
            return new Tween(target, duration, t => target.localPosition = Lerp(start, endValue, t));
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return new Tween(target, duration, t => target.localScale = Lerp(start, endValue, t));
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.localScale, v => target.localScale = v, 0, endValue);
        }

        public static Tween DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.localScale, v => target.localScale = v, 1, endValue);
        }

        // Fast: each axis turns the short way round to the end angle; FastBeyond360: the whole way to it, full turns included.
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = target.eulerAngles;
            Vector3 delta = mode == RotateMode.FastBeyond360 ? endValue - start : new Vector3(ShortAngle(endValue.x - start.x), ShortAngle(endValue.y - start.y), ShortAngle(endValue.z - start.z));
            return new Tween(target, duration, t => target.eulerAngles = start + delta * t);
        }

        /// <summary>
        /// Here snapping is ignored, whereas DOTween rounds the punched position to whole numbers
        /// when it is true.
        /// </summary>
        public static Tween DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Punch(target, duration, () => target.localPosition, v => target.localPosition = v, punch, vibrato, elasticity);
        }

        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return Punch(target, duration, () => target.localScale, v => target.localScale = v, punch, vibrato, elasticity);
        }

        public static Tween DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return Punch(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, vibrato, elasticity);
        }

        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato)
        {
            return Shake(target, duration, () => target.localPosition, v => target.localPosition = v, strength, vibrato, true, false);
        }

        // Turns about z only.
        public static Tween DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut = true)
        {
            return Shake(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, strength, vibrato, fadeOut, true);
        }

        public static Tween DOShakeScale(this Transform target, float duration, float strength, int vibrato)
        {
            return Shake(target, duration, () => target.localScale, v => target.localScale = v, strength, vibrato, true, false);
        }

        // Circles about axis around the start position, the radius growing by speed per second
        // for half the duration and shrinking back for the other half, turning frequency times.
        public static Tween DOSpiral(this Transform target, float duration, Vector3 axis, SpiralMode mode, float speed, float frequency)
        {
            Vector3 start = target.position;
            Vector3 u = Vector3.Cross(axis, Vector3.up);
            if (u.sqrMagnitude < 0.0001f) u = Vector3.Cross(axis, Vector3.right);
            u = u.normalized;
            Vector3 v = Vector3.Cross(axis.normalized, u);
            Tween tween = new Tween(target, duration, t => {
                if (t >= 1f) {
                    target.position = start;
                    return;
                }
                float radius = speed * duration * Mathf.Min(t, 1f - t);
                float angle = 2f * Mathf.PI * frequency * t;
                target.position = start + (u * Mathf.Cos(angle) + v * Mathf.Sin(angle)) * radius;
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        /// <summary>
        /// This returns nothing and takes no withCallbacks argument, unlike DOTween's DOComplete,
        /// which returns the number of tweens completed.
        /// </summary>
        public static void DOComplete(this Transform target)
        {
            DOTween.Complete(target);
        }

        /// <summary>
        /// This returns nothing and takes no complete flag. DOTween's DOKill returns the number of
        /// tweens killed, and when asked it can complete them before killing them.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return new Tween(target, duration, t => target.alpha = Lerp(start, endValue, t));
        }

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float start = target.anchoredPosition.y;
            return new Tween(target, duration, t => {
                Vector2 p = target.anchoredPosition;
                target.anchoredPosition = new Vector2(p.x, Lerp(start, endValue, t));
            });
        }
    }
}

namespace DG.Tweening.Core
{
    // The hidden object's behaviour: steps every live tween once a frame.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
