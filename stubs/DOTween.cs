// Stand-in for DOTween (DG.Tweening): tweens on Transform and UI colours, ticked by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutQuad, OutBack, InBack }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal bool unscaled, started, from;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback done;
        internal Action begin, jump;
        internal Action<float> apply;

        public Tween SetUpdate(bool independent) { unscaled = independent; return this; }
        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetDelay(float d) { delay = d; return this; }
        public Tween From() { from = true; jump(); return this; }
        public Tween OnComplete(TweenCallback action) { done = action; return this; }

        // True when the tween is over: finished, or its target destroyed.
        internal bool Tick()
        {
            if (target == null) return true;
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delay) return false;
            if (!started && !from) begin();
            started = true;
            float t = duration > 0 ? Math.Min((elapsed - delay) / duration, 1f) : 1f, s = 1.70158f;
            apply(ease == Ease.Linear ? t : ease == Ease.OutQuad ? t * (2 - t)
                : ease == Ease.InBack ? t * t * ((s + 1) * t - s) : (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1);
            if (t < 1) return false;
            if (done != null) done();
            return true;
        }
    }

    public static class ShortcutExtensions
    {
        class Runner : MonoBehaviour
        {
            void Update() { foreach (var t in tweens.ToArray()) if (t.Tick()) tweens.Remove(t); }
        }
        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        static Tween Make<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            T a = default(T), b = end;
            var tw = new Tween { target = target, duration = duration };
            tw.begin = () => a = get();
            tw.jump = () => { b = get(); a = end; set(end); };
            tw.apply = k => set(lerp(a, b, k));
            tweens.Add(tw);
            return tw;
        }
        static float L(float a, float b, float k) => a + (b - a) * k;
        static Vector3 L(Vector3 a, Vector3 b, float k) => a + (b - a) * k;
        static Color L(Color a, Color b, float k) => new Color(L(a.r, b.r, k), L(a.g, b.g, k), L(a.b, b.b, k), L(a.a, b.a, k));

        public static Tween DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
        public static Tween DOScale(this Transform t, Vector3 end, float d) => Make(t, () => t.localScale, v => t.localScale = v, end, d, L);
        public static Tween DOMove(this Transform t, Vector3 end, float d) => Make(t, () => t.position, v => t.position = v, end, d, L);
        public static Tween DOLocalMove(this Transform t, Vector3 end, float d) => Make(t, () => t.localPosition, v => t.localPosition = v, end, d, L);
        public static Tween DOLocalMoveY(this Transform t, float end, float d) => Make(t, () => t.localPosition.y,
            y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, d, L);
        public static Tween DOColor(this Graphic g, Color end, float d) => Make(g, () => g.color, c => g.color = c, end, d, L);
    }
}
