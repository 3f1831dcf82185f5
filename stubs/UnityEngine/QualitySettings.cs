// Stand-in for the Unity engine: QualitySettings, the quality level the device runs at.
namespace UnityEngine
{
    public static class QualitySettings
    {
        // Host side: the level GetQualityLevel answers (0 is the lowest).
        public static int HostQualityLevel = 2;

        public static int GetQualityLevel()
        {
            return HostQualityLevel;
        }
    }
}
