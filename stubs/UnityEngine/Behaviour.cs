// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool behaviour_enabled = true;

        public bool enabled
        {
            get { return behaviour_enabled; }
            set
            {
                if (behaviour_enabled == value) return;
                behaviour_enabled = value;
                EnabledChanged();
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }
}
