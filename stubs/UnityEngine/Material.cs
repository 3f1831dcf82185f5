// Stand-in for the Unity engine: Material, a holder of named colours and textures that reads back what was set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        // The renderer whose own copy this is (see Renderer.material).
        internal Renderer instance_owner;

        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> texture_offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> texture_scales = new Dictionary<string, Vector2>();

        // Host side: a material of the default shader, which has a main colour and a main texture.
        public Material()
        {
            name = "Default-Material";
            colors["_Color"] = Color.white;
            textures["_MainTex"] = null;
        }

        internal Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            texture_offsets = new Dictionary<string, Vector2>(source.texture_offsets);
            texture_scales = new Dictionary<string, Vector2>(source.texture_scales);
        }

        public Color color
        {
            get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
            set { colors["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { return textures.TryGetValue("_MainTex", out Texture t) ? t : null; }
            set { textures["_MainTex"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return texture_offsets.TryGetValue("_MainTex", out Vector2 v) ? v : new Vector2(0f, 0f); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public bool HasProperty(string name)
        {
            return colors.ContainsKey(name) || textures.ContainsKey(name);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            textures.TryAdd(name, null);
            texture_offsets[name] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            textures.TryAdd(name, null);
            texture_scales[name] = value;
        }
    }
}
