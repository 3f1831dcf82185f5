// Stand-in for the Unity engine, host side: puts the settings and records of the rendering, sound, sign-in and
// analytics stand-ins back to their defaults when the host resets the engine.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SurfaceReset
    {
        // Runs when the engine assembly loads, before the host can reset anything.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Register()
        {
            EngineHost.Resetting += Reset;
        }

        private static void Reset()
        {
            AudioListener.volume = 1f;
            RenderSettings.fog = false;
            RenderTexture.active = null;
            LightmapSettings.lightmaps = new LightmapData[] { new LightmapData() };
            QualitySettings.HostQualityLevel = 2;
            Social.Reset();
            Analytics.Analytics.HostEvents.Clear();
        }
    }
}
