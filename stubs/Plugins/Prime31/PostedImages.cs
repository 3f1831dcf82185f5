// Part of the Prime31 stand-in: writes a posted image into the host's folder, as .png or .jpg by its
// content, and returns the post's id.
using System;
using System.Globalization;
using System.IO;

namespace Prime31
{
    internal static class PostedImages
    {
        internal static string Write(string folder, string prefix, byte[] image, ref int count)
        {
            count++;
            string id = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + count.ToString(CultureInfo.InvariantCulture);
            bool is_png = image.Length > 3 && image[0] == 0x89 && image[1] == 'P' && image[2] == 'N' && image[3] == 'G';
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, prefix + "_" + id + (is_png ? ".png" : ".jpg")), image);
            return id;
        }
    }
}
