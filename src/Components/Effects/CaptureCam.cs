/*
 * Renders captureCanvas off-screen, on demand, into one screen-sized RenderTexture. Awake creates
 * the texture and disables the camera, so it draws only when Render is called. Render points the
 * canvas at this camera in ScreenSpaceCamera mode, renders once, then restores the canvas's
 * previous camera and mode. It returns the same texture every time, so each call overwrites the
 * last capture.
 */
using UnityEngine;
using Components.Layout.Responsive;

namespace Components.Effects
{
    [RequireComponent(typeof(Camera))]
    public class CaptureCam : MonoBehaviour
    {
        private static CaptureCam _instance;

        public Canvas captureCanvas;

        private RenderTexture _tex;

        private Camera _cam;

        /// <summary>
        /// Found by a scene search on first access and then cached; it is null when the scene has
        /// no CaptureCam.
        /// </summary>
        public static CaptureCam Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<CaptureCam>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            // Sized once from ScreenParams and never resized afterwards.
            this._tex = new RenderTexture((int)ScreenParams.Width, (int)ScreenParams.Height, 0);
            this._cam = GetComponent<Camera>();
            this._cam.targetTexture = this._tex;
            this._cam.enabled = false;
        }

        private void OnDestroy()
        {
            this._tex.Release();
        }

        public RenderTexture Render()
        {
            var cam = this.captureCanvas.worldCamera;
            var mode = this.captureCanvas.renderMode;
            this._cam.enabled = true;

            this.captureCanvas.worldCamera = this._cam;
            this.captureCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            this._cam.Render();
            this.captureCanvas.worldCamera = cam;
            this.captureCanvas.renderMode = mode;

            this._cam.enabled = false;
            return this._tex;
        }
    }
}
