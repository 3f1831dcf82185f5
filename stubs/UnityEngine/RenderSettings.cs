// Stand-in for the Unity engine: RenderSettings, the scene's fog switch.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static bool fog;
    }
}
