// Stand-in for the Unity engine: Resources, the assets the host registered and the text files of the Resources folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        // A registered asset first (a prefab answers for its components too), then a text file
        // matched without its extension.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (EngineHost.assets.TryGetValue(path, out asset) && asset != null)
            {
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance)) return ((GameObject)asset).GetComponent(systemTypeInstance);
            }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            TextAsset text;
            if (EngineHost.text_assets.TryGetValue(path, out text)) return text;
            string folder = Path.Combine(EngineHost.ResourcesFolder, Path.GetDirectoryName(path));
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
                text = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                EngineHost.text_assets[path] = text;
                return text;
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}
