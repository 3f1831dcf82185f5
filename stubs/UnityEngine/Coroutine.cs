// Stand-in for the Unity engine: Coroutine and the yield instructions the loop understands.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method_name;
        // The running enumerator on top, the ones that yielded it below.
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal int wait_frame;
        internal float wait_until;
        internal Coroutine wait_for;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
