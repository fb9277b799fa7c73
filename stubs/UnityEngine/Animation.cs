// Stand-in for Unity animation: an Animator over host-defined states, AnimationCurve and Gradient (linear).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool loop { get; internal set; }
    }

    // One layer, no transitions: triggers jump to the state of the same name, time runs on Time.deltaTime.
    public class Animator : Behaviour
    {
        private sealed record State(string Name, float Length, bool Loop, string Next);

        private readonly List<State> _states = new();
        private State _current;
        private float _time;

        public static int StringToHash(string name)
        {
            var h = 2166136261;
            foreach (var ch in name)
            {
                h = unchecked((h ^ ch) * 16777619);
            }
            return unchecked((int)h);
        }

        // Host API: the first state added is the default one.
        public void AddState(string name, float length, bool loop, string next = null)
        {
            _states.Add(new State(name, length, loop, next));
            _current ??= _states[0];
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            var state = _states.Find(s => StringToHash(s.Name) == id);
            if (state != null) Enter(state);
        }

        /// <summary>
        /// The value is ignored; Unity stores it as a parameter that transitions can read.
        /// </summary>
        public void SetBool(int id, bool value) { }
        /// <summary>
        /// IsInTransition is always false and GetNextAnimatorStateInfo gives an empty info, while
        /// Unity reports a running transition and its target state.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _current == null ? default : new AnimatorStateInfo
        {
            fullPathHash = StringToHash("Base Layer." + _current.Name),
            shortNameHash = StringToHash(_current.Name),
            normalizedTime = Normalized,
            loop = _current.Loop
        };

        private float Normalized => _current.Length > 0 ? _time / _current.Length : 1;

        private void Enter(State state)
        {
            _current = state;
            _time = 0;
        }

        private void Update()
        {
            if (_current == null) return;
            _time += Time.deltaTime;
            if (!_current.Loop && _current.Next != null && Normalized >= 1)
            {
                var next = _states.Find(s => s.Name == _current.Next);
                if (next != null) Enter(next);
            }
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }
        public float value { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public Keyframe[] keys { get; set; }

        public float Evaluate(float time) => Sample(time, keys.Length, i => keys[i].time, i => keys[i].value);

        // Linear between the keys (sorted by time), clamped to the first and last.
        internal static float Sample(float t, int n, Func<int, float> time, Func<int, float> value)
        {
            if (n == 0) return 0;
            if (t <= time(0)) return value(0);
            for (var i = 1; i < n; i++)
            {
                // Unity evaluates a Hermite curve from each key's tangents, which Keyframe(time,
                // value) sets to 0. For keys (0, 0) and (2, 10) at t = 0.5, this linear blend
                // gives 2.5, where Unity gives 1.5625.
                if (t < time(i)) return value(i - 1) + (value(i) - value(i - 1)) * (t - time(i - 1)) / (time(i) - time(i - 1));
            }
            return value(n - 1);
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new(Color.white, 0), new(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new(1, 0), new(1, 1) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            var c = colorKeys;
            var a = alphaKeys;
            float Channel(Func<Color, float> f) => AnimationCurve.Sample(time, c.Length, i => c[i].time, i => f(c[i].color));
            return new Color(Channel(k => k.r), Channel(k => k.g), Channel(k => k.b),
                a.Length == 0 ? 1 : AnimationCurve.Sample(time, a.Length, i => a[i].time, i => a[i].alpha));
        }
    }
}
