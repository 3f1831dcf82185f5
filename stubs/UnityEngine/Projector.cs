// Stand-in for the Unity engine: Projector, a holder of its projection settings.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspectRatio = 1f;
    }
}
