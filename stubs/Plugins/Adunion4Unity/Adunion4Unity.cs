// Stand-in for the Adunion ad SDK (Adunion4Unity): videos, reward icons, the offer wall, toasts and
// pay. A shown video finishes on the next frame and calls back AdVedioCallBack's callback; pay always
// answers unpaid through AdPayCallback. The icon checks answer true only for a tap that the host
// injects on an icon being shown.
using System.Collections.Generic;
using UnityEngine;

public class Adunion4Unity
{
    public static bool garageShow;
    public static bool coinsIcon;

    // Host settings: the car that the unlock-video icon is offered for (-1 for none), and taps on the
    // video icon and double taps on the double icon (each is used up by the next check).
    public static int HostIconCar = -1;
    public static bool HostTapVideoIcon;
    public static bool HostDoubleTapIcon;
    // The icons being shown (null when hidden) and what the SDK was asked to do.
    public static string HostVideoIcon { get; internal set; }
    public static string HostDoubleIcon { get; internal set; }
    public static readonly List<string> HostLog = new List<string>();

    private static Adunion4Unity instance;

    public static Adunion4Unity Instance
    {
        get
        {
            if (instance == null)
                instance = new Adunion4Unity();
            return instance;
        }
    }

    public static int ShowIconCar()
    {
        return HostIconCar;
    }

    public void CloseBanner()
    {
        HostLog.Add("banner closed");
    }

    public void PrintChild(Transform parent)
    {
        foreach (Transform child in parent)
            Debug.Log("Adunion4Unity child of " + parent.name + ": " + child.name);
    }

    public void SetPause()
    {
        HostLog.Add("pause");
    }

    public bool CheckInVideoIconArea()
    {
        bool tapped = HostTapVideoIcon && HostVideoIcon != null;
        HostTapVideoIcon = false;
        return tapped;
    }

    public bool CheckVideoIconClickDouble()
    {
        bool tapped = HostDoubleTapIcon && HostDoubleIcon != null;
        HostDoubleTapIcon = false;
        return tapped;
    }

    public void ShowVideoAd(string placement)
    {
        HostLog.Add("video " + placement);
        AdVedioCallBack.Instance.PlayVideo();
    }

    public void ShowIntegralWall()
    {
        HostLog.Add("offer wall");
    }

    public void GetIntegralWallInfo()
    {
        HostLog.Add("offer wall info");
    }

    public void ShowVideoIcon()
    {
        ShowVideoIcon("video_icon");
    }

    public void ShowVideoIcon(string icon)
    {
        HostVideoIcon = icon;
    }

    public void HiddenVideoIcon()
    {
        HostVideoIcon = null;
    }

    public void ShowDoubleIcon(string icon, string size, int x, int y, int width, int height, bool inGarage = true)
    {
        HostDoubleIcon = icon;
    }

    public void ShowVideoRewardDlg(int coins)
    {
        HostLog.Add("reward dialog " + coins);
    }

    public void Toast(string text)
    {
        HostLog.Add("toast " + text);
    }

    public void ShareFB()
    {
        HostLog.Add("share to Facebook");
    }

    public void Pay(string id)
    {
        HostLog.Add("pay " + id + ": unpaid");
        AdPayCallback.Instance.AnswerUnpaid();
    }
}
