// Stand-in for the TouchSense haptics plugin (TouchSense): a device that holds the built-in effect it
// is playing (-1 for none) and records each effect started.
using System.Collections.Generic;

public class TouchSense
{
    public static bool is_vibro_enabled;
    public static bool is_vibro_init_failed;

    public static int HostPlayingEffect = -1;
    public static readonly List<int> HostEffects = new List<int>();

    private static TouchSense _instance;

    public static TouchSense instance
    {
        get
        {
            if (_instance == null)
                _instance = new TouchSense();
            return _instance;
        }
    }

    public void playBuiltinEffect(int effectId)
    {
        HostPlayingEffect = effectId;
        HostEffects.Add(effectId);
    }

    public void stopPlayingBuiltinEffect()
    {
        HostPlayingEffect = -1;
    }
}
