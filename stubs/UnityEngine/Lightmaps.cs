// Stand-in for the Unity engine: LightmapData and LightmapSettings, holders of the scene's lightmaps.
namespace UnityEngine
{
    public class LightmapData
    {
        public Texture2D lightmapFar;
    }

    public static class LightmapSettings
    {
        // A scene comes with one baked lightmap.
        public static LightmapData[] lightmaps = new LightmapData[] { new LightmapData() };
    }
}
