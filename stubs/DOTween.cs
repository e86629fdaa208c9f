// Small working replacement of DOTween (DG.Tweening), written from the game's calls: value tweens,
// sequences, eases, delays, yoyo loops and the shortcuts the scripts use. Tweens advance with the
// engine's frames in game time, from one hidden behaviour that the first tween creates.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public enum Ease { Linear, OutQuad, OutSine, OutBounce, InBounce }
    public enum LoopType { Restart, Yoyo }
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    public abstract class Tween {
        internal object target;
        internal float duration, delay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;
        internal bool started, killed;

        internal virtual float Full => duration * loops;
        protected abstract void Begin();
        protected abstract void Apply(float time);

        /// <summary>Puts the tween at a time from its creation: starts it after the delay, completes it at the end.</summary>
        internal void Goto(float time) {
            if (killed) return;
            position = time;
            if (time < delay) return;
            if (!started) { started = true; Begin(); onStart?.Invoke(); }
            if (time - delay < Full) { Apply(time - delay); return; }
            Apply(Full);
            killed = true;
            onComplete?.Invoke();
        }

        public void Kill(bool complete = false) {
            if (complete) Goto(delay + Full);
            killed = true;
        }
    }

    public class Tweener : Tween {
        readonly Func<Action<float>> begin;
        Action<float> apply;
        /// <summary>begin reads the start value when the tween starts and returns how to set a progress of 0 to 1.</summary>
        internal Tweener(object target, float duration, Func<Action<float>> begin) {
            this.target = target; this.duration = duration; this.begin = begin;
            DOTween.Add(this);
        }
        protected override void Begin() => apply = begin();
        protected override void Apply(float time) {
            int loop = duration <= 0 ? loops - 1 : Math.Min((int)(time / duration), loops - 1);
            float p = duration <= 0 ? 1 : Math.Clamp((time - loop * duration) / duration, 0, 1);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            apply(Evaluate(ease, p));
        }

        static float Evaluate(Ease ease, float p) {
            switch (ease) {
                case Ease.Linear: return p;
                case Ease.OutSine: return Mathf.Sin(p * Mathf.PI / 2);
                case Ease.OutBounce: return Bounce(p);
                case Ease.InBounce: return 1 - Bounce(1 - p);
                default: return -p * (p - 2);
            }
        }
        static float Bounce(float p) {
            if (p < 1 / 2.75f) return 7.5625f * p * p;
            if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
            if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
            p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
        }
    }

    public class Sequence : Tween {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> fired = new HashSet<int>();
        internal Sequence() { DOTween.Add(this); }
        /// <summary>
        /// A sequence's length is only the sum of what was appended, so SetLoops on a Sequence
        /// changes nothing here, unlike DOTween, which repeats looped sequences.
        /// </summary>
        internal override float Full => duration;
        protected override void Begin() { }
        protected override void Apply(float time) {
            for (int i = 0; i < items.Count && !killed; i++) {
                var (at, tween, callback) = items[i];
                if (time < at) break;
                if (tween != null) tween.Goto(time - at);
                else if (fired.Add(i)) callback();
            }
        }
        internal void Add(Tween tween, TweenCallback callback, float length) {
            if (tween != null) DOTween.Remove(tween);
            if (tween != null || callback != null) items.Add((duration, tween, callback));
            duration += length;
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>
        /// Loops only multiply the duration here; DOTween reads -1 as looping forever, which has no
        /// special meaning in this stub.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        /// <summary>
        /// The flag is ignored and every tween here is killed on completion, while DOTween keeps a
        /// tween with autoKill false alive so it can be played again.
        /// </summary>
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween => t;
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) { s.Add(t, null, t.delay + t.Full); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.Add(null, null, interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(null, callback, 0); return s; }
    }

    public static class DOTween {
        static readonly List<Tween> running = new List<Tween>();
        class Updater : MonoBehaviour {
            void Update() {
                foreach (var t in running.ToList()) t.Goto(t.position + Time.deltaTime);
                running.RemoveAll(t => t.killed);
            }
        }
        static Updater updater;

        internal static void Add(Tween t) {
            if (updater == null) {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<Updater>();
            }
            running.Add(t);
        }
        internal static void Remove(Tween t) => running.Remove(t);

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener(null, duration, () => { float from = getter(); return p => setter(from + (endValue - from) * p); });
        public static Sequence Sequence() => new Sequence();
        /// <summary>Ends the target's tweens where they are.</summary>
        public static int Kill(object target, bool complete = false) {
            var hit = running.Where(t => Equals(t.target, target) && !t.killed).ToList();
            hit.ForEach(t => t.Kill(complete));
            return hit.Count;
        }
        public static void Clear() {
            running.ForEach(t => t.killed = true);
            running.Clear();
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var from = t.localScale; return p => t.localScale = Vector3.Lerp(from, endValue, p); });
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var from = t.position; return p => t.position = Vector3.Lerp(from, endValue, p); });
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) =>
            new Tweener(t, duration, () => { Vector3 from = t.anchoredPosition; return p => t.anchoredPosition = Vector3.Lerp(from, endValue, p); });
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            r.DOColor(new Color(r.color.r, r.color.g, r.color.b, endValue), duration);
        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            new Tweener(r, duration, () => { var from = r.color; return p => r.color = Color.Lerp(from, endValue, p); });
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            new Tweener(g, duration, () => { var from = g.color; return p => g.color = Color.Lerp(from, endValue, p); });
        public static Tweener DOFade(this TMP_Text text, float endValue, float duration) =>
            new Tweener(text, duration, () => { float from = text.alpha; return p => text.alpha = from + (endValue - from) * p; });
    }
}
