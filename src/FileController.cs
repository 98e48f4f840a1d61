/*
 * Static helpers that check for, read and write image files, used to cache downloaded ad images as
 * PNG files.
 */
using UnityEngine;
using System.IO;

public class FileController
{
    //Check Image Have
    public static bool isHaveImg(string filePath)
    {
        return File.Exists(filePath);
    }

    //Return Texture2D From Local
    public static Texture2D LoadTextureFromFile(string filePath)
    {
        Texture2D tex = null;
        // Returns null when the file is missing, so callers must check before using the texture.
        if (File.Exists(filePath))
        {
            var fileData = File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData); //this will auto-resize the texture dimensions.
        }
        return tex;
    }

    //Create Image
    public static void SaveTextureToFile(Texture2D texture, string filePath)
    {
        if (texture == null)
            return;

        // Writing replaces any existing file at the path.
        var bytes = texture.EncodeToPNG();
        File.WriteAllBytes(filePath, bytes);
    }
}
