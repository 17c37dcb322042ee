// Stand-in for DOTween (DG.Tweening; no registry serves it): tweens, sequences, the shortcuts the game
// calls and the usual easing curves. UnityEngine.EngineLoop.step advances playing tweens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening {
    public enum Ease { Linear, InOutSine, OutQuad, InBack, OutBounce }

    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }
    public delegate void TweenCallback();

    public abstract class Tween {
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool playing = true, started, done, completed, nested;
        public TweenCallback onStart, onComplete;
        internal Object target;

        internal Tween(float duration, Ease ease) {
            this.duration = duration;
            this.ease = ease;
        }

        internal float fullDuration => delay + duration * Math.Max(loops, 1);

        // p: time since the tween began playing, delay included.
        internal void goTo(float p) {
            if (done || p < delay) return;
            if (!started) {
                started = true;
                begin();
                onStart?.Invoke();
            }
            var t = p - delay;
            var end = loops >= 0 && t >= duration * loops;
            var loop = end ? loops - 1 : duration > 0 ? (int) (t / duration) : 0;
            var f = end || duration <= 0 ? 1 : t / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            apply(evaluate(ease, f));
            if (end) {
                done = completed = true;
                onComplete?.Invoke();
            }
        }

        internal abstract void begin();
        internal abstract void apply(float f);

        static float evaluate(Ease e, float t) {
            const float s = 1.70158f;
            switch (e) {
                case Ease.Linear: return t;
                case Ease.InOutSine: return (1 - MathF.Cos(t * MathF.PI)) / 2;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBounce:
                    const float k = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return k * t * t;
                    if (t < 2 / d) return k * (t -= 1.5f / d) * t + 0.75f;
                    if (t < 2.5f / d) return k * (t -= 2.25f / d) * t + 0.9375f;
                    return k * (t -= 2.625f / d) * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default
            }
        }
    }

    // Every value is carried as a Vector3 (a float in x).
    public class Tweener : Tween {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Func<Vector3, Vector3, float, Vector3> lerp;
        Vector3 from, to;
        bool isFrom;

        internal Tweener(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration,
            Func<Vector3, Vector3, float, Vector3> lerp) : base(duration, Ease.OutQuad) {
            this.target = target;
            this.get = get;
            this.set = set;
            this.lerp = lerp ?? ((a, b, f) => a + (b - a) * f);
            to = endValue;
        }

        // From(): jumps to the given value now and tweens back to the current one.
        internal void reverse() {
            isFrom = true;
            from = to;
            to = get();
            set(from);
        }

        internal override void begin() {
            if (!isFrom) from = get();
        }

        internal override void apply(float f) => set(lerp(from, to, f));
    }

    public sealed class Sequence : Tween {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastAt;

        internal Sequence() : base(0, Ease.Linear) {}

        public Sequence Append(Tween t) => insert(duration, t);
        public Sequence Join(Tween t) => insert(lastAt, t);

        Sequence insert(float at, Tween t) {
            t.nested = true;
            items.Add((at, t));
            lastAt = at;
            duration = Math.Max(duration, at + t.fullDuration);
            return this;
        }

        internal override void begin() {}

        internal override void apply(float f) {
            foreach (var (at, t) in items) t.goTo(f * duration - at);
        }
    }

    public static class DOTween {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => add(new Sequence());

        internal static T add<T>(T t) where T : Tween {
            tweens.Add(t);
            return t;
        }

        // As DOTween's safe mode: a tween whose target was destroyed or whose callback threw is killed.
        internal static void update(float dt) {
            foreach (var t in tweens.ToArray()) {
                if (t.done || t.nested || !t.playing) continue;
                try {
                    if (t.target is not null && !t.target) t.done = true;
                    else t.goTo(t.elapsed += dt);
                }
                catch (Exception e) {
                    t.done = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.done || t.nested);
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
            t.onComplete = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener {
            t.reverse();
            return t;
        }
    }

    public static class TweenExtensions {
        public static T Play<T>(this T t) where T : Tween {
            t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween {
            t.playing = false;
            return t;
        }

        public static bool IsActive(this Tween t) => !t.done;
        public static bool IsComplete(this Tween t) => t.completed;
    }

    public static class ShortcutExtensions {
        static Tweener make(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration,
            Func<Vector3, Vector3, float, Vector3> lerp = null) =>
            DOTween.add(new Tweener(target, get, set, end, duration, lerp));

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            make(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, which rounds the tweened value to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            make(t, () => new Vector3(t.position.y, 0), v => t.position = new Vector3(t.position.x, v.x, t.position.z),
                new Vector3(endValue, 0), duration);

        // Fast takes the shortest way to the end angles; FastBeyond360 turns by the full difference.
        public static Tweener DORotate(
            this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast
        ) {
            float wrap(float d) => d - 360 * MathF.Round(d / 360);
            return make(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, mode == RotateMode.Fast
                ? (a, b, f) => a + new Vector3(wrap(b.x - a.x), wrap(b.y - a.y), wrap(b.z - a.z)) * f
                : null);
        }

        // Swings around the start scale, vibrato half-waves that fade out; elasticity scales the back swings.
        public static Tweener DOPunchScale(
            this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1
        ) {
            float wave(float f) {
                var s = MathF.Sin(f * vibrato * MathF.PI);
                return (1 - f) * (s < 0 ? s * elasticity : s);
            }
            return make(t, () => t.localScale, v => t.localScale = v, punch, duration, (a, p, f) => a + p * wave(f));
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            make(g, () => new Vector3(g.color.a, 0), v => {
                var c = g.color;
                c.a = v.x;
                g.color = c;
            }, new Vector3(endValue, 0), duration);
    }
}
