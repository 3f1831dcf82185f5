// Stand-in for the TextureScale helper script: Bilinear resizes a Texture2D in place, each new pixel
// blended from the four source pixels around its centre.
using UnityEngine;

public class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        int width = tex.width;
        int height = tex.height;
        Color[] source = tex.GetPixels();
        Color[] result = new Color[newWidth * newHeight];
        float scale_x = (float)width / newWidth;
        float scale_y = (float)height / newHeight;

        for (int y = 0; y < newHeight; y++)
        {
            float sy = Mathf.Clamp((y + 0.5f) * scale_y - 0.5f, 0f, height - 1);
            int y0 = (int)sy;
            int y1 = System.Math.Min(y0 + 1, height - 1);
            float fy = sy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sx = Mathf.Clamp((x + 0.5f) * scale_x - 0.5f, 0f, width - 1);
                int x0 = (int)sx;
                int x1 = System.Math.Min(x0 + 1, width - 1);
                float fx = sx - x0;
                Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], fx);
                Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], fx);
                result[y * newWidth + x] = Color.Lerp(bottom, top, fy);
            }
        }

        tex.Resize(newWidth, newHeight);
        tex.SetPixels(result);
        tex.Apply();
    }
}
