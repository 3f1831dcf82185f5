// Stand-in for the ScreenshotManager gallery plugin: SaveImageMy writes the texture as a PNG file into
// the album's folder under HostFolder and returns the file's path.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class ScreenshotManager
{
    public static string HostFolder = Path.Combine(AppContext.BaseDirectory, "Screenshots");

    public static string SaveImageMy(Texture2D texture, string albumName, string fileName)
    {
        string folder = Path.Combine(HostFolder, albumName);
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, fileName + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff", CultureInfo.InvariantCulture) + ".png");
        File.WriteAllBytes(path, texture.EncodeToPNG());
        return path;
    }
}
