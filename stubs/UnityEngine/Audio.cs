// Stand-in for Unity's audio: AudioSource (playback state, no sound), AudioClip, AudioRolloffMode.
namespace UnityEngine
{
    /// <summary>
    /// This enum has no members in this stub, so only its default value 0 exists, unlike Unity's
    /// Logarithmic, Linear and Custom modes.
    /// </summary>
    public enum AudioRolloffMode { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip(name, (float)lengthSamples / frequency);
        }
    }

    public class AudioSource : Behaviour
    {
        float vol = 1f;
        bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float maxDistance { get; set; } = 500f;
        public float time { get; set; }

        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp01(value); }
        }

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            time = 0f;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        void OnDisable()
        {
            playing = false;
        }

        // Audio runs in real time, as in Unity: Time.timeScale does not slow it.
        void Update()
        {
            if (!playing) return;
            if (clip == null) { playing = false; return; }
            time += Time.unscaledDeltaTime;
            if (time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length;
            else Stop();
        }
    }
}
