// Stand-in for DOTween (DG.Tweening tween library): tweens and sequences, stepped by EngineLoop.FrameUpdate.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onUpdate;
        public float duration;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative;
        public bool autoKill = true;
        public bool active = true;
        public bool playing = true;
        public bool complete;
        public bool started;
        public Sequence parent;
        public float position;

        protected Tween(float duration)
        {
            this.duration = duration > 0f ? duration : 0f;
            DOTween.tweens.Add(this);
        }

        public float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        public float Duration(bool includeLoops = true) => includeLoops ? FullDuration : duration;

        public float fullPosition
        {
            get { return position; }
            set { MoveTo(value, true); }
        }

        public bool IsComplete() => active && complete;

        public bool IsPlaying() => active && playing && !complete;

        public void Pause()
        {
            playing = false;
        }

        public void Complete()
        {
            if (active && parent == null && !float.IsInfinity(FullDuration))
            {
                MoveTo(FullDuration, true);
            }
        }

        public void Kill(bool complete = false)
        {
            if (complete)
            {
                Complete();
            }
            if (!active)
            {
                return;
            }
            active = false;
            DOTween.tweens.Remove(this);
            OnKill();
        }

        protected virtual void OnKill()
        {
        }

        // Moves to a position over all loops; going forward fires the callbacks passed on the way.
        public void MoveTo(float to, bool callbacks)
        {
            if (!active)
            {
                return;
            }
            float full = FullDuration;
            to = to > full ? full : to < 0f ? 0f : to;
            if (started && to == position)
            {
                return;
            }
            if (started && to < position)
            {
                Rewind();
                callbacks = false;
            }
            int fromLoop = started ? LoopOf(position) : 0;
            float fromLocal = started ? position - fromLoop * duration : -1f;
            started = true;
            position = to;
            int toLoop = LoopOf(to);
            float toLocal = Math.Clamp(to - toLoop * duration, 0f, duration);
            // At most the last thousand loops are stepped. A single jump past more loops than that
            // leaves an Incremental tween short of where DOTween would put it, because DOTween
            // scales the change by the number of loops completed.
            for (int loop = Math.Max(fromLoop, toLoop - 1000); loop <= toLoop && active; loop++)
            {
                if (loop > fromLoop)
                {
                    if (loopType != LoopType.Yoyo)
                    {
                        RestartLoop();
                    }
                    fromLocal = -1f;
                }
                float end = loop == toLoop ? toLocal : duration;
                bool back = loopType == LoopType.Yoyo && (loop & 1) == 1;
                Step(back ? duration - fromLocal : fromLocal, back ? duration - end : end, callbacks);
            }
            if (!active)
            {
                return;
            }
            onUpdate?.Invoke();
            if (position >= full && !complete)
            {
                complete = true;
                onComplete?.Invoke();
                if (parent == null && autoKill)
                {
                    Kill();
                }
            }
        }

        private int LoopOf(float p)
        {
            if (duration <= 0f)
            {
                return 0;
            }
            float loop = MathF.Floor(p / duration);
            if (loops >= 0 && loop > loops - 1)
            {
                loop = loops - 1;
            }
            return loop > int.MaxValue - 2 ? int.MaxValue - 2 : (int)loop;
        }

        public virtual void Rewind()
        {
            position = 0f;
            started = false;
            complete = false;
        }

        protected virtual void RestartLoop()
        {
        }

        protected abstract void Step(float from, float to, bool callbacks);
    }

    public sealed class Tweener : Tween
    {
        public Ease ease = Ease.OutQuad;
        public EaseFunction customEase;
        public Action setup;
        public Action<float> apply;
        private bool initialized;

        public Tweener(float duration) : base(duration)
        {
        }

        public static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, bool, T> target)
        {
            var tweener = new Tweener(duration);
            T from = default, to = endValue;
            tweener.setup = () =>
            {
                from = getter();
                to = target(from, endValue, tweener.isRelative);
            };
            tweener.apply = k => setter(lerp(from, to, k));
            return tweener;
        }

        // An incremental loop goes on from where the last one ended.
        protected override void RestartLoop()
        {
            if (loopType == LoopType.Incremental)
            {
                setup();
            }
        }

        public override void Rewind()
        {
            if (initialized && started)
            {
                apply(Eased(0f));
            }
            base.Rewind();
        }

        protected override void Step(float from, float to, bool callbacks)
        {
            if (!initialized)
            {
                initialized = true;
                setup();
            }
            apply(Eased(to));
        }

        private float Eased(float time)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            if (customEase != null)
            {
                return customEase(time, duration, 1.70158f, 0f);
            }
            return Easing.Evaluate(ease, time / duration);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float time, Tween tween, TweenCallback callback)> entries = new List<(float, Tween, TweenCallback)>();
        private float lastInsertTime;

        public Sequence() : base(0f)
        {
        }

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Join(Tween t) => Insert(lastInsertTime, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.parent = this;
            entries.Add((atPosition, t, null));
            lastInsertTime = atPosition;
            duration = MathF.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval > 0f ? interval : 0f;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            entries.Add((duration, null, callback));
            return this;
        }

        public override void Rewind()
        {
            RestartLoop();
            base.Rewind();
        }

        protected override void RestartLoop()
        {
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                entries[i].tween?.Rewind();
            }
        }

        protected override void OnKill()
        {
            foreach (var entry in entries)
            {
                entry.tween?.Kill();
            }
        }

        protected override void Step(float from, float to, bool callbacks)
        {
            for (int i = 0; i < entries.Count && active; i++)
            {
                var (time, tween, callback) = entries[i];
                if (tween == null)
                {
                    if (callbacks && time > from && time <= to)
                    {
                        callback();
                    }
                }
                else if (tween.started || to >= time)
                {
                    tween.MoveTo(to - time, callbacks);
                }
            }
        }
    }

    public static class DOTween
    {
        public static readonly List<Tween> tweens = new List<Tween>();
        private static readonly List<Tween> updating = new List<Tween>();

        static DOTween()
        {
            // Tweens advance only when EngineLoop.FrameUpdate is raised, rather than from
            // DOTween's own component update, and Resetting kills them all.
            UnityEngine.EngineLoop.FrameUpdate += () => Update(UnityEngine.Time.deltaTime);
            UnityEngine.EngineLoop.Resetting += () =>
            {
                foreach (var tween in tweens.ToArray())
                {
                    tween.Kill();
                }
            };
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Tweener.Create(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k, (a, e, r) => r ? a + e : e);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Tweener.Create(getter, setter, endValue, duration, (a, b, k) => (int)MathF.Round(a + (b - a) * k), (a, e, r) => r ? a + e : e);

        // Advances every playing tween; a tween that throws is reported and killed, as DOTween's safe mode does.
        public static void Update(float deltaTime)
        {
            updating.Clear();
            updating.AddRange(tweens);
            foreach (var tween in updating)
            {
                if (!tween.IsPlaying())
                {
                    continue;
                }
                try
                {
                    tween.MoveTo(tween.position + deltaTime, true);
                }
                catch (Exception e)
                {
                    UnityEngine.EngineLoop.Report(e);
                    tween.Kill();
                }
            }
        }
    }
}
