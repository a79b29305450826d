// Stand-in for ScreenshotManager (the Screenshot Manager asset: saves the screen into the device's
// photo gallery). Nothing is drawn, so the screen is a blank image of the screen's size; it is written
// as a PNG into the gallery folder under Application.persistentDataPath
// (<persistent>/Gallery/<album>/<name>-<yyyyMMddHHmmss>.png).
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    public static event Action ScreenshotFinishedSaving;

    // Run as a coroutine: waits for the frame to be finished, saves it, then raises
    // ScreenshotFinishedSaving if callback is true.
    public static IEnumerator Save(string fileName, string albumName, bool callback)
    {
        yield return new WaitForEndOfFrame();

        Texture2D screen = new Texture2D(Screen.width, Screen.height);
        string path = Path.Combine(GalleryFolder(albumName), string.Format("{0}-{1}.png", fileName, DateTime.Now.ToString("yyyyMMddHHmmss")));
        File.WriteAllBytes(path, screen.EncodeToPNG());
        Debug.Log("ScreenshotManager: saved " + path);

        if (callback && null != ScreenshotFinishedSaving)
        {
            ScreenshotFinishedSaving();
        }
    }

    // The gallery album's folder, made if missing. The screen-capture Java class's stand-in saves
    // into the same folders.
    internal static string GalleryFolder(string albumName)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery", albumName);
        Directory.CreateDirectory(folder);
        return folder;
    }
}
