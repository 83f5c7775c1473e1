/*
 * On Awake, it can assign the CameraManager's UI camera to this canvas. When ScreenFitManager says
 * fitting is needed, it fits the canvas's single child RectTransform to the safe area.
 */
using UnityEngine;

using ScreenFit;

namespace Components.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasConfiger : MonoBehaviour
    {
        public Canvas canvas;
        public bool autoFindUICamera;

        #region MonoBehavior
        private void Awake()
        {
            SetUICamera();
            AdjustFitRectOnNotchDevice();
        }
        #endregion

        #region
        private void SetUICamera()
        {
            if (!autoFindUICamera) return;

            // The callback takes the CameraManager it is given and copies its UICamera to the
            // canvas.
            Cam.CameraManager.InvokeUntilCreate((Cam.CameraManager cm) =>
            {
                canvas.worldCamera = cm.UICamera;
            });
        }

        private void AdjustFitRectOnNotchDevice()
        {
            if (!ScreenFitManager.IsNeedFitScreen()) return;
            // Requires exactly one child. With zero or several children it logs an error and fits
            // nothing.
            if (1 == transform.childCount)
            {
                var rectTrans = transform.GetChild(0).GetComponent<RectTransform>();
                ScreenFitManager.FitToArea(ref rectTrans, ScreenFitManager.SafeArea);
            }
            else
            {
                Debug.LogError("错误:Canvas下不止一个子物体");
            }
        }
        #endregion
    }
}
