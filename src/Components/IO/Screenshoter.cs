/*
 * Captures the screen to a JPEG file as a coroutine, briefly hiding or showing given objects so
 * the shot includes or leaves them out. It flips only the objects whose state needs changing,
 * waits for the end of the frame so rendering is finished, and reads the screen into a texture. It
 * then encodes the pixels, writes the file and frees the texture. One frame later it restores
 * exactly those objects, and after one more frame it passes the path to onFinish. It has to be
 * stepped as a coroutine for the frame waits to take effect.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Components.IO
{
    public class ScreenshotCmd
    {
        public string screenshotFilePath;
        public GameObject[] hideGos;
        public GameObject[] showGos;
        public Action<string> onFinish;
    }

    public static class Screenshoter
    {

        public static string ScreenshotFullPath(string filename) =>
            Path.Combine(Application.persistentDataPath, filename);

        public static IEnumerator DoScreenshot(ScreenshotCmd model) 
        {
            // Only objects now active in the hierarchy are hidden, and only objects inactive on
            // their own are shown. Cleanup reverses just these lists, so objects already in the
            // wanted state are left as they were.
            var needHide = Array.FindAll(model.hideGos ?? new GameObject[0], go => go.activeInHierarchy);
            var needShow = Array.FindAll(model.showGos ?? new GameObject[0], go => !go.activeSelf);

            needHide.ForEach(go => go.SetActive(false));
            needShow.ForEach(got => got.SetActive(true));
            // ReadPixels needs the finished frame, so the capture waits until rendering is done
            // and the hide/show changes are visible.
            yield return new WaitForEndOfFrame();

            var texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture2D.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture2D.Apply();
            byte[] bytes = texture2D.EncodeToJPG();
            UnityEngine.Object.Destroy(texture2D);

            var file = model.screenshotFilePath;

            File.WriteAllBytes(file, bytes);
            //Wait for another frame before clean-up
            yield return null;
            //Clean-up
            needHide.ForEach(go => go.SetActive(true));
            needShow.ForEach(got => got.SetActive(false));
            yield return null;

            model.onFinish.Invoke(file);
        }
    }
}
