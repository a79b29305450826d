// Stand-in for the Java class tv.zennovik.lib.ScreenCapture.Manager (the game's Android library that
// adds a saved image to the device's photo gallery), reached from ZennoVik.ScreenCaptureManager
// through AndroidJavaClass.CallStatic("Save", name, path). The gallery is the folder
// <persistent>/Gallery/<album> that ScreenshotManager also uses; the album is the name of the folder
// the image was saved in (DCIM/<album> on Android).
using System.IO;
using UnityEngine;

namespace tv.zennovik.lib.ScreenCapture
{
    public class Manager
    {
        // Copies the image at path into the gallery as <name><extension>, replacing an older copy.
        public static void Save(string name, string path)
        {
            string albumName = Path.GetFileName(Path.GetDirectoryName(path));
            string galleryPath = Path.Combine(ScreenshotManager.GalleryFolder(albumName), name + Path.GetExtension(path));
            File.Copy(path, galleryPath, true);
            Debug.Log("ScreenCapture.Manager: added to gallery " + galleryPath);
        }
    }
}
