// Stand-in for the Unity engine: AudioSource, a player whose state follows Play/Stop/Pause and its clip's length.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;

        private bool playing;
        private float started_at;

        // Sound runs on the real-time clock; a clip that does not loop ends after its length.
        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (loop || clip == null) return true;
                return (Time.realtimeSinceStartup - started_at) * pitch < clip.length;
            }
        }

        public void Play()
        {
            playing = true;
            started_at = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }
    }
}
