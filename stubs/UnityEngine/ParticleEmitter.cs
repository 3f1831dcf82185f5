// Stand-in for the Unity engine: ParticleEmitter, the legacy emitter, a holder of its settings.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minSize = 0.1f;
        public float maxSize = 0.1f;

        private int emitted;

        public void Emit(int count)
        {
            emitted += count;
        }
    }
}
