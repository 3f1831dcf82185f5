// Stand-in for the Unity engine: Texture2D, an image holding real pixels that encodes real PNG and JPG files.
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        private bool has_alpha;
        // Rows run from the bottom (y = 0) up, as in Unity.
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipChain argument is ignored here, so the texture has no mipmap levels, unlike
        /// Unity, which builds a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            has_alpha = textureFormat != TextureFormat.RGB24;
            Allocate(width, height);
        }

        private void Allocate(int w, int h)
        {
            texture_width = w;
            texture_height = h;
            pixels = new Color[w * h];
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            System.Array.Copy(colors, pixels, System.Math.Min(colors.Length, pixels.Length));
        }

        /// <summary>
        /// Apply does nothing in this stub, unlike Unity, which uploads the changed pixels to the
        /// GPU; here the encoders read the pixel array directly, so changes show without it.
        /// </summary>
        public void Apply()
        {
        }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        // There is no renderer: the screen (or the active RenderTexture) is a blank black frame.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int frame_w = RenderTexture.active != null ? RenderTexture.active.width : Screen.width;
            int frame_h = RenderTexture.active != null ? RenderTexture.active.height : Screen.height;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    int dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= frame_w || sy >= frame_h) continue;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    pixels[dy * width + dx] = Color.black;
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(TopDownBytes(has_alpha), width, height,
                    has_alpha ? ColorComponents.RedGreenBlueAlpha : ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(TopDownBytes(false), width, height, ColorComponents.RedGreenBlue, stream, quality);
                return stream.ToArray();
            }
        }

        // Image files store the top row first.
        private byte[] TopDownBytes(bool alpha)
        {
            byte[] data = new byte[width * height * (alpha ? 4 : 3)];
            int i = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    data[i++] = c.r;
                    data[i++] = c.g;
                    data[i++] = c.b;
                    if (alpha) data[i++] = c.a;
                }
            }
            return data;
        }
    }
}
