// Stand-in for Unity's Visual Effect Graph component: a play flag (exposed floats are taken, not kept).
namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        internal bool Playing { get; private set; }

        public void SetFloat(int nameID, float f) { }
        public void Play() => Playing = true;
        public void Stop() => Playing = false;
    }
}
