/*
 * Lets a UI element be dragged within its parent RectTransform and snaps its anchors to a 3×3 grid
 * of points on the parent. On each drag frame, the pointer is clamped so the element stays on
 * screen, then turned into a point in the parent's space. That point's third of the parent picks
 * the anchor, and the element moves to it. When the drag stops, the anchor is turned into a
 * TextAnchor and passed to `onEndDrag`. Awake caches the transforms and the original z, and
 * subscribes to `dragCapture`.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/*
 * 实现挂载的UI组件拖动功能
 * 坐标使用的锚点坐标
 */

namespace Components.UI
{
    /// <summary>
    /// 挑选里面的Anchor类型 :https://docs.unity3d.com/ScriptReference/TextAnchor.html
    /// </summary>
    public class DraggableUI : MonoBehaviour
    {
        /// <summary>
        /// A concrete subclass lets the generic UnityEvent be serialized and edited in the
        /// Inspector.
        /// </summary>
        [Serializable]
        public class EndDragEvent : UnityEngine.Events.UnityEvent<TextAnchor> {}

        //拖动结束事件
        public EndDragEvent onEndDrag;
        // 父Canvas
        public Canvas canvas;
        public UIDragCapture dragCapture;
        //一些变量的占位符
        private RectTransform rectTrans;
        /// <summary>
        /// Cast in Awake, so the parent must be a RectTransform.
        /// </summary>
        private RectTransform parentRectTrans;
        /// <summary>
        /// Only its z is used, to keep the element's depth while dragging.
        /// </summary>
        private Vector3 originalLocalPos;  //记录原本的局部坐标（相对于父节点）

        //水平/垂直方向上的位置百分比。 0 表示左边/下边；1表示右边/上边。
        private float horizontalPercentage;
        private float verticalPercentage;

        #region 提供的属性
        /// <summary>
        /// Last value worked out during a drag, in 0..1; it stays 0 before any drag.
        /// </summary>
        public float HorizontalPercentage
        {
            get { return horizontalPercentage; }
        }

        public float VerticalPercentagess
        {
            get { return verticalPercentage; }
        }

        /// <summary>
        /// After any drag, anchorMin equals anchorMax.
        /// </summary>
        public Vector2 Anchor
        {
            get { return rectTrans.anchorMin; }
        }
        #endregion

        #region MonoBehavior

        private void Awake()
        {
            rectTrans = GetComponent<RectTransform>();
            parentRectTrans = (RectTransform)rectTrans.parent;
            originalLocalPos = rectTrans.localPosition;
            dragCapture.DragEvent.AddListener(OnDrag);
        }

        void OnDrag(DragEventArgs args)
        {
            if(args.Type == DragType.Draging)
            {
                var eventData = args.EventData;
                Vector2 mousePos = GetScreenPos(eventData.position);

                Vector2 localPos;
                // If the screen point cannot be mapped onto the parent's plane, this frame is
                // skipped.
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTrans, mousePos, eventData.pressEventCamera, out localPos))
                {
                    Vector3 newLocalPos = new Vector3(localPos.x, localPos.y, originalLocalPos.z);
                    Vector2 newAnchor = GetAnchorPoint(newLocalPos);
                    // Anchors are set before the position, so localPosition is applied against the
                    // new anchor and the element does not jump.
                    rectTrans.anchorMin = newAnchor;
                    rectTrans.anchorMax = newAnchor;   //设置锚点是为了防止Anchor偏移导致拖动的时候有出现跳动感
                    rectTrans.localPosition = newLocalPos;
                }
            }
            else if(args.Type == DragType.Stop)
            {
                if (onEndDrag != null)
                {
                    TextAnchor anchor = GetAnchorType(rectTrans.anchorMin);
                    onEndDrag.Invoke(anchor);
                }
            }
        }

        #endregion

        #region private method - 获取控件大小，缩放到指定的屏幕内
        /// <summary>
        /// Keys are the nine anchor points that GetAnchorPoint2D can return.
        /// </summary>
        private static readonly Dictionary<Vector2, TextAnchor> anchorTypeDict = new Dictionary<Vector2, TextAnchor>
        {
            {new Vector2(0, 1), TextAnchor.UpperLeft},{new Vector2(0.5f, 1), TextAnchor.UpperCenter},{new Vector2(1, 1), TextAnchor.UpperRight},
            {new Vector2(0, 0.5f), TextAnchor.MiddleLeft},{new Vector2(0.5f, 0.5f), TextAnchor.MiddleCenter},{new Vector2(1, 0.5f), TextAnchor.MiddleRight},
            {new Vector2(0, 0), TextAnchor.LowerLeft},{new Vector2(0.5f, 0), TextAnchor.LowerCenter},{new Vector2(1, 0), TextAnchor.LowerRight}
        };

        /// <summary>
        /// Example: a 200×100 rect with lossyScale 2 under a canvas at lossyScale 1 becomes
        /// 400×200, and with scaleFactor 1.5 it is 600×300 screen pixels.
        /// </summary>
        private Vector2 GetScreenSize()//获取控件大小，缩放到指定的屏幕内
        {
            Vector2 rectsize = rectTrans.rect.size;//控件大小
            Vector2 scale = new Vector2(rectTrans.lossyScale.x / canvas.transform.lossyScale.x, rectTrans.lossyScale.y / canvas.transform.lossyScale.y);//控件与父级具体缩放比率
            rectsize.Scale(scale);
            rectsize *= canvas.scaleFactor;//控件与父级的缩放宽高
            return rectsize;

        }

        /// <summary>
        /// Clamps the pointer as if it were the element's centre, then shifts by the gap between
        /// the real pivot and the centre. Example: a 600 px wide element on a 1920 px screen clamps
        /// x to [300, 1620]; with pivot x = 0 the result then moves 300 px left.
        /// </summary>
        private Vector2 GetScreenPos(Vector2 mousePos)//获取正确的控件的鼠标位置，不要超过屏幕范围之外
        {
            Vector2 rectsize = GetScreenSize();
            Vector2 pivot = new Vector2(0.5f, 0.5f);//缩放支点，受父级影响的。
            float left = rectsize.x * pivot.x;
            float right = Screen.width - (rectsize.x * (1 - pivot.x));
            float bottom = rectsize.y * pivot.y;
            float top = Screen.height - (rectsize.y * (1 - pivot.y));

            mousePos.x = Mathf.Clamp(mousePos.x, left, right);
            mousePos.y = Mathf.Clamp(mousePos.y, bottom, top);
            Vector2 screenpos = mousePos;
            screenpos.x += (rectTrans.pivot.x - pivot.x) * rectsize.x;
            screenpos.y += (rectTrans.pivot.y - pivot.y) * rectsize.y;

            return screenpos;
        }

        /// <summary>
        /// Throws KeyNotFoundException if the anchor is not one of the nine grid points.
        /// </summary>
        private TextAnchor GetAnchorType(Vector2 anchorPoint)
        {
            return anchorTypeDict[anchorPoint];
        }

        /// <summary>
        /// Example: parent corners span x from -400 to 400 and localPos.x is 100, giving 0.625,
        /// which snaps to anchor x 0.5.
        /// </summary>
        private Vector2 GetAnchorPoint(Vector3 localPos)
        {
            Vector3[] localCorners = new Vector3[4];

            /**
             * localCorners:
             * Starts bottom left then around clockwise.
             *			    |
             *			  1 | 2
             *			----|----
             *			  4 | 3
             *			    |
             */
            parentRectTrans.GetLocalCorners(localCorners);
            // GetLocalCorners fills index 0 with bottom-left and index 2 with top-right.
            Vector3 bottomLeft = localCorners[0];
            Vector3 topRight = localCorners[2];

            horizontalPercentage = Mathf.Clamp01(Mathf.InverseLerp(bottomLeft.x, topRight.x, localPos.x));
            verticalPercentage = Mathf.Clamp01(Mathf.InverseLerp(bottomLeft.y, topRight.y, localPos.y));
            return GetAnchorPoint2D(horizontalPercentage, verticalPercentage);
        }

        private Vector2 GetAnchorPoint2D( float normalizedPosX, float normalizedPosY)
        {
            Vector2 anchorPoint = Vector2.zero;
            anchorPoint.x = GetAnchorPoint1D(normalizedPosX);
            anchorPoint.y = GetAnchorPoint1D(normalizedPosY);
            return anchorPoint;
        }

        /// <summary>
        /// Splits 0..1 into thirds: below 1/3 gives 0, below 2/3 gives 0.5, and the rest gives 1.
        /// </summary>
        private float GetAnchorPoint1D(float normalizedPos)
        {
            if (normalizedPos < 1f / 3f)
                return 0f;

            if (normalizedPos < 2f / 3f)
                return 0.5f;

            return 1f;
        }
        #endregion
    }
}
