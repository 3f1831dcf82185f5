// Stand-in for the Unity engine: Texture, the base of images with a size.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int texture_width;
        internal int texture_height;

        public int width { get { return texture_width; } }
        public int height { get { return texture_height; } }
    }
}
