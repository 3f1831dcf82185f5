// Stand-in for the Unity engine: SceneManager, loading the scenes that the host registered.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;
        internal string scene_name;
        internal int build_index;

        public string name { get { return scene_name; } }

        public int buildIndex { get { return build_index; } }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        internal static Scene active_scene = new Scene { handle = 0, scene_name = "", build_index = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active_scene;
        }

        // At the end of the current frame, or at once when the host calls it between frames.
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }

        internal static void SendSceneLoaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    // The mode passed is always Single in this stub, which has no additive load,
                    // whereas Unity passes the mode the scene was actually loaded with.
                    handler(scene, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            active_scene = new Scene { handle = 0, scene_name = "", build_index = -1 };
            sceneLoaded = null;
        }
    }
}
