// Stand-in for the Unity engine: AudioClip, a sound of a given length (no samples).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float clip_length;

        // Host side: a clip with a name and a length in seconds.
        public AudioClip(string name, float length)
        {
            this.name = name;
            clip_length = length;
        }

        public float length { get { return clip_length; } }

        public bool UnloadAudioData()
        {
            return true;
        }
    }
}
