// Stand-in for the Unity engine: Animator, a holder of the triggers set and the state played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private HashSet<string> triggers = new HashSet<string>();
        private string state;
        private float state_time;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            state_time = normalizedTime;
        }
    }
}
