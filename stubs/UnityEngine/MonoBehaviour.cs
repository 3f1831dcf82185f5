// Stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts (messages, coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool start_queued;
        // OnEnable was sent and OnDisable not yet.
        internal bool live_enabled;

        // There is no immediate-mode GUI: kept for the scripts that switch it off.
        public bool useGUILayout = true;

        internal override void EnabledChanged()
        {
            if (behaviour_enabled) EngineHost.EnableBehaviour(this);
            else EngineHost.DisableBehaviour(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Runs the first step at once, like Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = EngineHost.CallForRoutine(this, methodName);
            if (routine == null) return null;
            return EngineHost.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.StopCoroutines(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time);
        }
    }
}
