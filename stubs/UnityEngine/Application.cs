// Stand-in for the Unity engine: Application, the platform, language and version the host sets, URLs opened, quit.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string version = "1.0";
        public static int targetFrameRate = -1;
        public static string identifier = "com.example.game";

        // Recorded for the host to read: there is no browser.
        public static void OpenURL(string url)
        {
            EngineHost.OpenedURLs.Add(url);
        }

        // The host ends the run after this frame (EngineHost.QuitRequested).
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        // There is no renderer: the shot is a blank image of the screen size, written as a phone
        // does into the app's data folder.
        public static void CaptureScreenshot(string filename)
        {
            Texture2D shot = new Texture2D(Screen.width, Screen.height);
            Directory.CreateDirectory(EngineHost.PersistentDataFolder);
            File.WriteAllBytes(Path.Combine(EngineHost.PersistentDataFolder, filename), shot.EncodeToPNG());
        }

        internal static void Reset()
        {
            isEditor = false;
            platform = RuntimePlatform.Android;
            systemLanguage = SystemLanguage.English;
            version = "1.0";
            targetFrameRate = -1;
            identifier = "com.example.game";
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        tvOS = 31
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
        Unknown = 42
    }
}
