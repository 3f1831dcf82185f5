// Stand-in for the Unity engine: Animation (legacy) and AnimationState, holders of which clip plays and where it stands.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        public float time;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;

        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private string playing;

        /// <summary>
        /// An unknown name makes a new state here, while Unity returns null when the Animation has
        /// no such state.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState state))
                {
                    state = new AnimationState();
                    states[name] = state;
                }
                return state;
            }
        }

        public bool Play()
        {
            if (clip == null) return false;
            playing = clip.name;
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            this[animation].time = 0f;
            playing = animation;
        }
    }
}
