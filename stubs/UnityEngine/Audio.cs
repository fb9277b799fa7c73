// Stand-in for Unity audio: sources print each clip they play ("[sound] name") through the debug sink.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0;

        /// <summary>
        /// channels and stream are dropped, while Unity keeps both on the clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        private float _endTime;
        private bool _looping;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public bool isPlaying => _looping || Time.unscaledTime < _endTime;

        private void OnEnable()
        {
            if (playOnAwake) Play();
        }

        public void Play()
        {
            if (!Sound(clip)) return;
            _looping = loop;
            _endTime = Time.unscaledTime + clip.length;
        }

        /// <summary>
        /// volumeScale is ignored, while Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (Sound(clip)) _endTime = System.Math.Max(_endTime, Time.unscaledTime + clip.length);
        }

        public void Stop()
        {
            _looping = false;
            _endTime = 0;
        }

        // A disabled source stays silent, as in Unity.
        private bool Sound(AudioClip c)
        {
            if (c == null || !isActiveAndEnabled) return false;
            Debug.Write($"[sound] {c.name}");
            return true;
        }
    }
}
