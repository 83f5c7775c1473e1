using UnityEngine;

namespace ScreenFit
{
    /// <summary>
    /// Fits UI roots into the screen's safe area on devices with a notch or rounded corners.
    /// </summary>
    public static class ScreenFitManager
    {
        /// <summary>
        /// The part of the screen, in pixels, that no notch or rounded corner covers.
        /// </summary>
        public static Rect SafeArea => Screen.safeArea;

        /// <summary>
        /// True when the safe area is smaller than the screen.
        /// </summary>
        public static bool IsNeedFitScreen()
        {
            var area = SafeArea;
            return area.x > 0 || area.y > 0 || area.width < Screen.width || area.height < Screen.height;
        }

        /// <summary>
        /// Anchors rectTrans to area (in screen pixels) and clears its offsets, so it fills just
        /// that part of its full-screen parent.
        /// </summary>
        public static void FitToArea(ref RectTransform rectTrans, Rect area)
        {
            if (rectTrans == null || Screen.width <= 0 || Screen.height <= 0) return;
            rectTrans.anchorMin = new Vector2(area.xMin / Screen.width, area.yMin / Screen.height);
            rectTrans.anchorMax = new Vector2(area.xMax / Screen.width, area.yMax / Screen.height);
            rectTrans.offsetMin = Vector2.zero;
            rectTrans.offsetMax = Vector2.zero;
        }
    }
}
