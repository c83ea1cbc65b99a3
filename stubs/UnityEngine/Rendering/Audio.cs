// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): playback state only, no sound.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        [System.NonSerialized] bool playing, paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        [field: System.NonSerialized] public float time { get; set; }
        public bool isPlaying => playing && !paused;

        public void Play() { if (clip == null) return; playing = true; paused = false; time = 0; }
        public void Stop() { playing = paused = false; time = 0; }
        public void Pause() => paused = playing;
        public void UnPause() => paused = false;
        /// <summary>
        /// volumeScale is ignored and the clip is only recorded as lastOneShot; in Unity the
        /// one-shot is played with its volume scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { lastOneShot = clip; }
        /// <summary>The stand-in's own (not Unity's): the clip PlayOneShot played last.</summary>
        public AudioClip lastOneShot { get; private set; }

        internal override void EngineOnEnable() { if (playOnAwake) Play(); }
        internal override void EngineOnDisable() => Stop();

        // plays in real time, as audio ignores Time.timeScale
        internal override void EngineUpdate(float deltaTime)
        {
            if (!isPlaying) return;
            time += Time.unscaledDeltaTime * System.Math.Abs(pitch);
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length; else Stop();
        }
    }
}
