/*
 * Tracks a press that turns into a drag once the pointer moves past a pixel threshold. After that
 * it turns pointer positions into world positions for the dragged object, keeping its first offset
 * from the pointer. It is a struct, so a holder must store it back after calling StartDrag or
 * Clear.
 */
using UnityEngine;

namespace Components.WorldInput
{
    public struct DragStatus
    {
        private MonoBehaviour preDragObj;
        private float preDragPixelSqr;
        private Camera camera;
        private Vector3 mousePosOffset;


        public Vector3 startMousePos { get; private set; }
        public Vector3 startObjPos { get; private set; }
        public MonoBehaviour dragObj { get; private set; }

        public DragStatus(MonoBehaviour preDragObj, Vector3 dragStartPos, Camera camera, float preDragPixelSqr)
        {
            this.preDragObj = preDragObj;
            this.startMousePos = dragStartPos;
            this.preDragPixelSqr = preDragPixelSqr;
            this.camera = camera;

            dragObj = null;
            startObjPos = preDragObj.transform.position;
            mousePosOffset = Vector3.zero;
        }

        public bool CanStartDrag(Vector3 mousePos)
        {
            if (!IsPreDragging)
                return false;

            // Compares squared distances, so preDragPixelSqr must already be squared.
            return (mousePos - startMousePos).sqrMagnitude >= preDragPixelSqr;
        }

        public void StartDrag()
        {
            dragObj = preDragObj;
            preDragObj = null;
            // The offset is the object's screen position minus the press position, so the object
            // keeps its place relative to the pointer. When the press has z 0, the z part carries
            // the object's screen depth for ScreenToWorldPoint.
            mousePosOffset = camera.WorldToScreenPoint(startObjPos) - startMousePos;
        }

        public Vector3 CalWorldPos(Vector3 mousePos) =>
            camera.ScreenToWorldPoint(mousePosOffset + mousePos);

        public Vector3 CalWorldOffset(Vector3 mousePos) =>
            CalWorldPos(mousePos) - startObjPos;

        public bool IsPreDragging =>
            dragObj==null && preDragObj!=null;

        public bool IsDragging =>
            dragObj != null;

        public void Clear()
        {
            preDragObj = null;
            dragObj = null;
        }

        /// <summary>
        /// Screens up to 1080 tall use the base threshold, and taller ones scale it up. At 2160 the
        /// default 5 becomes 10 px, or 100 squared.
        /// </summary>
        public static float CalPreDragPixel(float pixelThreshold = 5) => //design pixel threshold
            (Screen.height <= 1080 ? 1 : Screen.height / 1080f) *
            pixelThreshold;

        public static float CalPreDragPixelSqr(float pixelThreshold = 5)
        {
            var pixel = CalPreDragPixel(pixelThreshold);
            return pixel * pixel;
        }

        public override string ToString()
        {
            return string.Format("[{0}-{1}-{2}]", IsPreDragging, IsDragging, dragObj);
        }
    }
}
