// Stand-in for the Unity engine: RenderTexture, a render target of a given size (nothing is drawn into it).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            texture_width = width;
            texture_height = height;
        }
    }
}
