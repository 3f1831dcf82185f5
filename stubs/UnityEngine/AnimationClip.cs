// Stand-in for the Unity engine: AnimationClip, a named clip of a given length.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        private float clip_length;

        // Host side: a clip with a name and a length in seconds.
        public AnimationClip(string name, float length)
        {
            this.name = name;
            clip_length = length;
        }

        public float length { get { return clip_length; } }
    }
}
