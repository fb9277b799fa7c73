// Stand-in for Unity's Visual Effect Graph component: exposed floats and a play flag.
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        private readonly Dictionary<int, float> _floats = new();

        internal bool Playing { get; private set; }

        public void SetFloat(int nameID, float f) => _floats[nameID] = f;
        public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out var v) ? v : 0;
        public void Play() => Playing = true;
        public void Stop() => Playing = false;
    }
}
