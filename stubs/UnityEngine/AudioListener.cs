// Stand-in for the Unity engine: AudioListener and the master volume.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
