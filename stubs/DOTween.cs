// Stand-in for the DOTween tween library (DG.Tweening): tweens that move values over the engine's
// frame time with eases, delays, loops (Restart/Yoyo), sequences, callbacks, Kill/Complete and
// WaitForCompletion, plus the shortcut extensions the game calls on Transform, RectTransform,
// Image, Text and Material. Driven by UnityEngine.EngineLoop.TweenStep.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The game only imports these three namespaces.
namespace DG.Tweening.Core { internal static class CoreNamespace { } }
namespace DG.Tweening.Plugins.Options { internal static class OptionsNamespace { } }
namespace DG.Tweening.Plugins.Core.PathCore { internal static class PathCoreNamespace { } }

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only nine eases exist here; DOTween's Ease enum has many more, such as InSine, and starts
    /// with Unset, so these numeric values differ from DOTween's.
    /// </summary>
    public enum Ease
    {
        Linear, OutQuad, InCubic, OutCubic, InOutCubic, OutQuart, InBack, OutBack, InOutBack
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart, Yoyo
    }

    /// <summary>
    /// DOTween's FastBeyond360 mode is missing from this stub.
    /// </summary>
    public enum RotateMode
    {
        Fast, WorldAxisAdd, LocalAxisAdd
    }

    public enum ScrambleMode
    {
        /// <summary>
        /// Only None exists here; DOTween also offers All, Uppercase, Lowercase, Numerals and
        /// Custom.
        /// </summary>
        None
    }

    /// <summary>Base of tweeners and sequences: timing, loops, callbacks and life state.</summary>
    public abstract class Tween
    {
        internal object target;
        internal Sequence parent;
        internal bool active = true, started, complete, unscaled;
        internal float delay, delayElapsed, duration, elapsed;
        internal int loops = 1, loopIndex;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;

        internal Tween()
        {
            DOTween.Register(this);
        }

        /// <summary>Captures start values (first time the tween plays, after its delay).</summary>
        internal abstract void Startup();

        /// <summary>Sets the targets to position p (0..duration) inside one loop.</summary>
        internal abstract void Apply(float p, bool callbacks);

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal Tween Root
        {
            get
            {
                Tween t = this;
                while (t.parent != null)
                {
                    t = t.parent;
                }
                return t;
            }
        }

        internal void EnsureStarted()
        {
            if (started)
            {
                return;
            }
            started = true;
            Startup();
            DOTween.Fire(onStart);
        }

        float LoopPos(int idx, float p) => loopType == LoopType.Yoyo && (idx & 1) == 1 ? duration - p : p;

        /// <summary>Moves to time e (delay excluded) across loops; true when past the last loop.</summary>
        internal bool Goto(float e, bool callbacks)
        {
            bool done = duration <= 0f || (loops >= 0 && e >= FullDuration);
            int idx;
            float p;
            if (done)
            {
                idx = duration <= 0f || loops < 0 ? 0 : loops - 1;
                p = duration;
            }
            else
            {
                idx = (int)(e / duration);
                p = e - idx * duration;
            }
            if (idx != loopIndex)
            {
                // Finish the old loop, then enter the new one from its beginning.
                Apply(LoopPos(loopIndex, duration), callbacks);
                loopIndex = idx;
                Apply(LoopPos(idx, 0f), callbacks);
            }
            elapsed = e;
            Apply(LoopPos(idx, p), callbacks);
            return done;
        }

        /// <summary>One frame of a top-level tween.</summary>
        internal void Step(float dt)
        {
            if (!active || complete)
            {
                return;
            }
            if (TargetGone)
            {
                active = false;
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
            }
            EnsureStarted();
            if (!active)
            {
                return;
            }
            bool done = Goto(elapsed + dt, true);
            if (active && done)
            {
                Finish();
            }
        }

        /// <summary>Marks complete, fires OnComplete and (autokill) kills the tween.</summary>
        internal void Finish()
        {
            // A completed top-level tween is always deactivated here; DOTween keeps it alive when
            // SetAutoKill(false) was used, which this stub does not provide.
            complete = true;
            active = false;
            DOTween.Fire(onComplete);
        }

        /// <summary>Jumps a top-level tween to its end; false if it cannot be completed.</summary>
        internal bool DoComplete(bool callbacks)
        {
            if (!active || complete || parent != null || loops < 0)
            {
                return false;
            }
            if (TargetGone)
            {
                active = false;
                return false;
            }
            delayElapsed = delay;
            EnsureStarted();
            if (active)
            {
                Goto(FullDuration, callbacks);
            }
            if (active)
            {
                Finish();
            }
            return true;
        }
    }

    /// <summary>A tween of one value, through closures that read the start and write the value.</summary>
    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() => startup?.Invoke();

        internal override void Apply(float p, bool callbacks)
        {
            if (TargetGone)
            {
                // A destroyed target kills the whole (root) tween silently.
                Root.active = false;
                return;
            }
            apply(Easing.Eval(ease, duration > 0f ? p / duration : 1f));
        }
    }

    /// <summary>A timeline of nested tweens and callbacks, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float pos;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(Tween t, TweenCallback cb)
        {
            var it = new Item { at = duration, tween = t, callback = cb };
            if (t != null)
            {
                t.parent = this;
                if (t.loops < 0)
                {
                    t.loops = 1;
                }
                duration += t.delay + t.FullDuration;
            }
            items.Add(it);
        }

        internal override void Startup() { }

        internal override void Apply(float p, bool callbacks)
        {
            if (TargetGone)
            {
                Root.active = false;
                return;
            }
            // A sequence's own ease remaps its timeline.
            if (duration > 0f)
            {
                p = Easing.Eval(ease, p / duration) * duration;
            }
            bool fwd = p >= pos;
            float lo = Math.Min(p, pos), hi = Math.Max(p, pos);
            for (int k = 0; k < items.Count; k++)
            {
                if (!Root.active)
                {
                    return;
                }
                Item it = items[fwd ? k : items.Count - 1 - k];
                if (it.tween == null)
                {
                    if (!fwd && p < it.at)
                    {
                        it.fired = false;
                    }
                    else if (fwd && p >= it.at && !it.fired)
                    {
                        it.fired = true;
                        if (callbacks)
                        {
                            DOTween.Fire(it.callback);
                        }
                    }
                    continue;
                }
                Tween t = it.tween;
                float full = t.delay + t.FullDuration;
                if (hi < it.at || lo > it.at + full || (!fwd && !t.started))
                {
                    continue;
                }
                float local = Math.Min(Math.Max(p - it.at, 0f), full) - t.delay;
                if (local < 0f)
                {
                    if (!t.started)
                    {
                        continue;
                    }
                    local = 0f;
                }
                t.EnsureStarted();
                bool done = t.Goto(local, callbacks);
                if (done && fwd && !t.complete)
                {
                    t.complete = true;
                    DOTween.Fire(t.onComplete);
                }
                else if (!done)
                {
                    t.complete = false;
                }
            }
            pos = p;
        }
    }

    /// <summary>Standard Penner eases on t in 0..1.</summary>
    internal static class Easing
    {
        const float S = 1.70158f;

        internal static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.InOutCubic:
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * t * t * t;
                    }
                    t -= 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.OutQuart:
                    t -= 1f;
                    return 1f - t * t * t * t;
                case Ease.InBack:
                    return t * t * ((S + 1f) * t - S);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((S + 1f) * t + S) + 1f;
                case Ease.InOutBack:
                    const float s2 = S * 1.525f;
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * (t * t * ((s2 + 1f) * t - s2));
                    }
                    t -= 2f;
                    return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
                default:
                    return t;
            }
        }
    }

    /// <summary>Tween manager: the list of live top-level tweens, stepped each frame.</summary>
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static readonly List<Tween> buffer = new List<Tween>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            EngineLoop.TweenStep += Update;
            EngineLoop.ResetStatics += () => tweens.Clear();
        }

        internal static void Register(Tween t) => tweens.Add(t);

        static void Update(float deltaTime, float unscaledDeltaTime)
        {
            buffer.Clear();
            buffer.AddRange(tweens);
            foreach (Tween t in buffer)
            {
                if (!t.active || t.parent != null)
                {
                    continue;
                }
                try
                {
                    t.Step(t.unscaled ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: log and kill the failing tween, others go on.
                    t.active = false;
                    Debug.LogException(e);
                }
            }
            buffer.Clear();
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null)
            {
                return;
            }
            try
            {
                cb();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Live top-level tweens whose target is the given object.</summary>
        internal static List<Tween> ByTarget(object target)
        {
            var res = new List<Tween>();
            foreach (Tween t in tweens)
            {
                if (t.active && t.parent == null && target != null && ReferenceEquals(t.target, target))
                {
                    res.Add(t);
                }
            }
            return res;
        }

        internal static int KillTweens(List<Tween> list, bool complete)
        {
            int n = 0;
            foreach (Tween t in list)
            {
                if (!t.active)
                {
                    continue;
                }
                if (complete)
                {
                    t.DoComplete(false);
                }
                t.active = false;
                n++;
            }
            return n;
        }

        public static Sequence Sequence() => new DG.Tweening.Sequence();

        /// <summary>
        /// Matches only tweens whose target is this object by reference; DOTween.Kill also matches
        /// ids set with SetId, which this stub does not have.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false) => KillTweens(ByTarget(targetOrId), complete);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.ease = ease;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, LoopType.Restart);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active && !t.started && t.parent == null)
            {
                t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.started && t.parent == null)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active)
            {
                t.unscaled = isIndependentUpdate;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            // Like DOTween: only a live, not yet started, unnested tween can join a sequence.
            if (s != null && s.active && !s.started && t != null && t.active && !t.started && t.parent == null
                && t != s)
            {
                s.Add(t, null);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && !s.started && callback != null)
            {
                s.Add(null, callback);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Yieldable that waits while the tween is alive and not complete.</summary>
        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;

            public WaitForTween(Tween t) => tween = t;

            public override bool keepWaiting => tween != null && tween.active && !tween.complete;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTween(t);

        public static bool IsPlaying(this Tween t) => t != null && t.active && !t.complete;

        public static void Complete(this Tween t) => t?.DoComplete(false);

        public static void Kill(this Tween t, bool complete = false)
        {
            // Nested tweens are controlled by their sequence and cannot be killed alone.
            if (t == null || !t.active || t.parent != null)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete(false);
            }
            t.active = false;
        }
    }

    /// <summary>Shortcut tweens on engine objects; each one drives a real property of its target.</summary>
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e, bool snap)
        {
            Vector3 v = a + (b - a) * e;
            return snap ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        static Vector2 Lerp(Vector2 a, Vector2 b, float e, bool snap)
        {
            Vector2 v = a + (b - a) * e;
            return snap ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
        }

        static float Lerp(float a, float b, float e, bool snap) => snap ? (float)Math.Round(a + (b - a) * e) : a + (b - a) * e;

        static Color Lerp(Color a, Color b, float e) => a + (b - a) * e;

        /// <summary>Absolute tween of a Vector3 from the value read at start to end.</summary>
        static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d, bool snap)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, d, () => from = get(), e => set(Lerp(from, end, e, snap)));
        }

        static Tweener To(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float d, bool snap)
        {
            Vector2 from = default(Vector2);
            return new Tweener(target, d, () => from = get(), e => set(Lerp(from, end, e, snap)));
        }

        static Tweener To(object target, Func<float> get, Action<float> set, float end, float d, bool snap)
        {
            float from = 0f;
            return new Tweener(target, d, () => from = get(), e => set(Lerp(from, end, e, snap)));
        }

        static Tweener To(object target, Func<Color> get, Action<Color> set, Color end, float d)
        {
            Color from = default(Color);
            return new Tweener(target, d, () => from = get(), e => set(Lerp(from, end, e)));
        }

        /// <summary>Blendable tween: adds the change since the last step, so several can stack.</summary>
        static Tweener By(object target, Action<Vector3> add, Vector3 by, float d, bool snap)
        {
            Vector3 last = default(Vector3);
            return new Tweener(target, d, () => last = default(Vector3), e =>
            {
                Vector3 v = Lerp(default(Vector3), by, e, snap);
                add(v - last);
                last = v;
            });
        }

        // ---- Transform ----

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => To(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.Fast)
            {
                // Each euler axis takes the short way round to the end angle.
                Vector3 from = default(Vector3), delta = default(Vector3);
                return new Tweener(target, duration, () =>
                {
                    from = target.localEulerAngles;
                    delta = new Vector3(Wrap(endValue.x - from.x), Wrap(endValue.y - from.y), Wrap(endValue.z - from.z));
                }, e => target.localRotation = Quaternion.Euler(from + delta * e));
            }
            Quaternion start = Quaternion.identity;
            return new Tweener(target, duration, () => start = target.localRotation, e =>
            {
                Quaternion q = Quaternion.Euler(endValue * e);
                target.localRotation = mode == RotateMode.LocalAxisAdd ? start * q : q * start;
            });
        }

        // Signed shortest angle, -180..180.
        static float Wrap(float a) => ((a % 360f) + 540f) % 360f - 180f;

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
            => By(target, d => target.position = target.position + d, byValue, duration, snapping);

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
            => By(target, d => target.localPosition = target.localPosition + d, byValue, duration, snapping);

        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
            => By(target, d => target.localScale = target.localScale + d, byValue, duration, false);

        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // Local-axis mode turns around the object's own axes, the others around world axes.
            return By(target, d =>
            {
                Quaternion q = Quaternion.Euler(d);
                target.rotation = mode == RotateMode.LocalAxisAdd ? target.rotation * q : q * target.rotation;
            }, byValue, duration, false);
        }

        /// <summary>Moves in a straight line to endValue while hopping numJumps times jumpPower high.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(numJumps, 1);
            Vector3 from = default(Vector3);
            Tweener hop = new Tweener(target, duration, () => from = target.position, e =>
            {
                float f = e * jumps % 1f;
                Vector3 v = Lerp(from, endValue, e, false);
                v.y += 4f * f * (1f - f) * jumpPower;
                target.position = Lerp(v, v, 0f, snapping);
            });
            hop.ease = Ease.Linear;
            Sequence s = DOTween.Sequence();
            s.target = target;
            s.Append(hop);
            return s;
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
            => To(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, snapping);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => To(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, snapping);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => To(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, snapping);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => To(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);

        // ---- UI and materials ----

        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => To(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOColor(this Text target, Color endValue, float duration)
            => To(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
            => To(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float end = Math.Min(Math.Max(endValue, 0f), 1f);
            return To(target, () => target.fillAmount, v => target.fillAmount = v, end, duration, false);
        }

        /// <summary>Types endValue over the current text, one visible character at a time.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // scrambleMode and scrambleChars are ignored here; DOTween scrambles the characters
            // not yet revealed when a mode other than None is given.
            string end = endValue ?? "";
            string from = "";
            return new Tweener(target, duration, () => from = target.text ?? "", e =>
            {
                target.text = TypeText(from, end, e, richTextEnabled);
            });
        }

        static string TypeText(string from, string to, float e, bool rich)
        {
            // Visible characters (rich-text tags excluded) with the index just after each one.
            var ends = new List<int>();
            for (int i = 0; i < to.Length; i++)
            {
                int tagEnd = rich && to[i] == '<' ? to.IndexOf('>', i) : -1;
                if (tagEnd >= 0)
                {
                    i = tagEnd;
                }
                else
                {
                    ends.Add(i + 1);
                }
            }
            int n = (int)Math.Round(Math.Min(Math.Max(e, 0f), 1f) * ends.Count);
            if (n >= ends.Count)
            {
                return to;
            }
            string shown = n == 0 ? "" : to.Substring(0, ends[n - 1]);
            return from.Length > n ? shown + from.Substring(n) : shown;
        }

        // ---- Control by target ----

        public static int DOKill(this Component target, bool complete = false)
            => DOTween.KillTweens(DOTween.ByTarget(target), complete);

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            int n = 0;
            foreach (Tween t in DOTween.ByTarget(target))
            {
                if (t.DoComplete(withCallbacks))
                {
                    n++;
                }
            }
            return n;
        }
    }
}
