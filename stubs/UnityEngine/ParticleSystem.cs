// Stand-in for the Unity engine: ParticleSystem, a holder of its settings and play state (no particles are simulated).
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            private ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emission_enabled; }
                set { system.emission_enabled = value; }
            }

            public float rate
            {
                get { return system.emission_rate; }
                set { system.emission_rate = value; }
            }
        }

        /// <summary>
        /// In this stub duration is a settable field; in Unity, ParticleSystem.duration can only be
        /// read.
        /// </summary>
        public float duration = 5f;
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startLifetime = 5f;

        private bool emission_enabled = true;
        private float emission_rate = 10f;
        private bool playing;

        public bool enableEmission
        {
            get { return emission_enabled; }
            set { emission_enabled = value; }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (!withChildren)
            {
                playing = true;
                return;
            }
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
                system.playing = true;
        }
    }
}
