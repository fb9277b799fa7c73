// Stand-in for DOTween (DG.Tweening): tweens driven by the stub player loop.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// This is only a subset of DOTween's Ease values; eases such as the Quart, Expo, Back and
    /// Flash families are missing here.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, OutElastic, OutBounce }

    /// <summary>
    /// Only Fast exists here; DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object Target;
        internal float Delay, Duration, Elapsed;
        internal int Loops = 1;
        internal Ease Ease = Ease.OutQuad;
        internal bool Relative, Unscaled, Killed, Complete;
        internal Sequence Parent;
        private int _loop = -1;
        private TaskCompletionSource<bool> _done;

        protected Tween(object target, float duration)
        {
            Target = target;
            Duration = Math.Max(0, duration);
            DOTween.Add(this);
        }

        internal float FullDuration => Loops < 0 ? float.PositiveInfinity : Delay + Duration * Loops;

        // Called once when the tween reaches a loop start (first = very first start) and with the time inside the loop.
        internal abstract void Begin(bool first);
        internal abstract void Step(float time);

        public bool IsActive() => !Killed;

        public void Kill(bool complete = false)
        {
            if (Killed)
            {
                return;
            }
            if (complete && Loops < 0)
            {
                Goto(Delay);
                if (!Killed)
                {
                    Step(Duration);
                }
            }
            else if (complete)
            {
                Goto(FullDuration);
            }
            Stop();
        }

        public CustomYieldInstruction WaitForCompletion() => new Wait(this);

        public Task AsyncWaitForCompletion() => Killed ? Task.CompletedTask : (_done ??= new TaskCompletionSource<bool>()).Task;

        // Moves the tween to time t since its creation (delay included); t only grows between rewinds.
        internal void Goto(float t)
        {
            if (Killed || t < Delay)
            {
                return;
            }
            if (Target is UnityEngine.Object o && o == null)
            {
                Stop();
                return;
            }
            float local = t - Delay;
            bool end = Loops >= 0 && local >= Duration * Loops;
            int loop = end ? Loops - 1 : Duration > 0 ? (int)(local / Duration) : 0;
            while (_loop < loop)
            {
                if (_loop >= 0)
                {
                    Step(Duration);
                }
                Begin(++_loop == 0);
            }
            Step(end ? Duration : loop == 0 ? local : local - loop * Duration);
            if (end && !Killed)
            {
                Complete = true;
                Stop();
            }
        }

        internal virtual void Stop()
        {
            Killed = true;
            _done?.TrySetResult(true);
        }

        internal virtual void Rewind()
        {
            if (Complete)
            {
                Complete = Killed = false;
                _done = null;
            }
            _loop = -1;
        }

        private sealed class Wait : CustomYieldInstruction
        {
            private readonly Tween _tween;
            public Wait(Tween tween) => _tween = tween;
            public override bool keepWaiting => !_tween.Killed;
        }
    }

    public class Tweener : Tween
    {
        internal Action Capture;
        internal Action<float> Apply;
        internal Action<object> SetFrom;
        private bool _started;

        internal Tweener(object target, float duration) : base(target, duration) { }

        internal override void Begin(bool first)
        {
            if (!_started)
            {
                _started = true;
                Capture();
            }
        }

        internal override void Step(float time) => Apply(DOTween.Evaluate(Ease, Duration > 0 ? time / Duration : 1));
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> _items = new List<(float, Tween)>();
        private float _last;

        internal Sequence() : base(null, 0) => Ease = Ease.Linear;

        public Sequence Append(Tween t) => Insert(t, Duration);

        public Sequence Join(Tween t) => Insert(t, _last);

        public Sequence AppendCallback(TweenCallback callback) => Insert(new Callback(callback), Duration);

        public Sequence AppendInterval(float interval)
        {
            _last = Duration;
            Duration += Math.Max(0, interval);
            return this;
        }

        private Sequence Insert(Tween t, float at)
        {
            t.Parent = this;
            _items.Add((at, t));
            _last = at;
            Duration = Math.Max(Duration, at + t.FullDuration);
            return this;
        }

        internal override void Begin(bool first)
        {
            if (!first)
            {
                RewindItems();
            }
        }

        /// <summary>
        /// A Sequence's own ease is never evaluated in this stub, because Step passes raw time to
        /// its items. SetEase on a Sequence therefore changes nothing here, unlike DOTween, which
        /// eases a Sequence's timeline.
        /// </summary>
        internal override void Step(float time)
        {
            for (int i = 0; i < _items.Count && !Killed; i++)
            {
                var (at, t) = _items[i];
                if (time >= at)
                {
                    t.Goto(time >= Duration ? t.FullDuration : time - at);
                }
            }
        }

        internal override void Stop()
        {
            base.Stop();
            foreach (var (_, t) in _items)
            {
                if (!t.Killed)
                {
                    t.Stop();
                }
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            RewindItems();
        }

        private void RewindItems()
        {
            foreach (var (_, t) in _items)
            {
                t.Rewind();
            }
        }

        private sealed class Callback : Tween
        {
            private readonly TweenCallback _callback;
            public Callback(TweenCallback callback) : base(null, 0) => _callback = callback;
            internal override void Begin(bool first) { }
            internal override void Step(float time) => _callback?.Invoke();
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            PlayerLoop.OnUpdate += Update;
            PlayerLoop.OnReset += () => KillWhere(_ => true, false);
        }

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t) => _tweens.Add(t);

        private static void Update()
        {
            foreach (var t in _tweens.ToArray())
            {
                if (t.Killed || t.Parent != null)
                {
                    continue;
                }
                t.Elapsed += t.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                try
                {
                    t.Goto(t.Elapsed);
                }
                catch (Exception e)
                {
                    t.Stop();
                    Debug.LogException(e);
                }
            }
            _tweens.RemoveAll(t => t.Killed || t.Parent != null);
        }

        internal static int KillWhere(Func<Tween, bool> match, bool complete)
        {
            int count = 0;
            foreach (var t in _tweens.ToArray())
            {
                if (!t.Killed && t.Parent == null && match(t))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static float Evaluate(Ease ease, float p)
        {
            if (p <= 0 || p >= 1)
            {
                return p <= 0 ? 0 : 1;
            }
            const float pi = MathF.PI;
            float q = 1 - p;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1 - MathF.Cos(p * pi / 2);
                case Ease.OutSine: return MathF.Sin(p * pi / 2);
                case Ease.InOutSine: return (1 - MathF.Cos(p * pi)) / 2;
                case Ease.InQuad: return p * p;
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * q * q;
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: return 1 - q * q * q;
                case Ease.InOutCubic: return p < 0.5f ? 4 * p * p * p : 1 - 4 * q * q * q;
                case Ease.OutElastic: return MathF.Pow(2, -10 * p) * MathF.Sin((p * 10 - 0.75f) * 2 * pi / 3) + 1;
                case Ease.OutBounce:
                    // Four parabolic hops of shrinking height, the last one landing on 1.
                    const float k = 7.5625f, d = 2.75f;
                    if (p < 1 / d) return k * p * p;
                    if (p < 2 / d) return k * (p -= 1.5f / d) * p + 0.75f;
                    if (p < 2.5f / d) return k * (p -= 2.25f / d) * p + 0.9375f;
                    return k * (p -= 2.625f / d) * p + 0.984375f;
                default: return 1 - q * q;
            }
        }
    }
}
