// Stand-in for the Unity engine: AudioClip, AudioSource (a clip plays, silently, for its length, and the speaker says so on standard error) and AudioListener.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public void Play()
        {
            time = 0f;
            isPlaying = clip != null;
            if (isPlaying) System.Console.Error.WriteLine("[Audio] " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        // Audio runs in real time, whatever Time.timeScale is.
        internal override void EngineUpdate()
        {
            if (!isPlaying) return;
            time += Time.unscaledDeltaTime;
            if (clip == null || time >= clip.length) Stop();
        }
    }

    public class AudioListener : Behaviour { }
}
