// Stand-in for the Adunion ad SDK's video callback receiver (AdVedioCallBack): a video that
// Adunion4Unity shows finishes on the next frame and calls the callback that was set.
using System;
using UnityEngine;

public class AdVedioCallBack : MonoBehaviour
{
    public static bool pause;
    public static bool garage;
    // The offer wall's reward: [0] its kind (1 coins, 2 and up a car), [1] its value.
    public static int[] integralId = new int[2];

    private static AdVedioCallBack instance;
    private Action callback;
    private bool is_video_playing;

    public static AdVedioCallBack Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AdVedioCallBack");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AdVedioCallBack>();
            }
            return instance;
        }
    }

    public void SetCallback(Action callback)
    {
        this.callback = callback;
    }

    public void DoDelay(string placement)
    {
        Adunion4Unity.HostLog.Add("delay " + placement);
    }

    internal void PlayVideo()
    {
        is_video_playing = true;
    }

    void Update()
    {
        if (!is_video_playing)
            return;
        is_video_playing = false;
        Action finished = callback;
        callback = null;
        Adunion4Unity.HostLog.Add("video finished");
        if (finished != null)
            finished();
    }
}
