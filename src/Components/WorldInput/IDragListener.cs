using UnityEngine;

namespace Components.WorldInput
{
    /// <summary>
    /// A drag runs StartDrag, then DoDragging repeatedly, then StopDrag; if StartDrag returns false
    /// the listener should not be treated as dragging.
    /// </summary>
    public interface IDragListener
    {
        /// <summary>
        /// 当鼠标开始拖动物体前的回调
        /// </summary>
        /// <param name="mousePos">鼠标当前位置</param>
        /// <param name="camera">有效输入的摄像机</param>
        /// <param name="hit">当有效点击发生时，记录了命中的碰撞</param>
        /// <param name="isOverUI">鼠标是否在UI上</param>
        /// <returns>返回ture表示能够响应鼠标拖动事件；否则返回false</returns>
        bool StartDrag(Vector3 mousePos, Camera camera, RaycastHit hit, bool isOverUI);

        /// <summary>
        /// 当鼠标拖动进行中的回调
        /// </summary>
        /// <param name="mousePos">鼠标当前位置</param>
        /// <param name="hit">当有效点击发生时，记录了命中的碰撞</param>
        /// <param name="isOverUI">鼠标是否在UI上</param>
        void DoDragging(Vector3 mousePos, RaycastHit hit, bool isOverUI);


        /// <summary>
        /// 当鼠标拖动结束前的回调
        /// </summary>
        /// <param name="mousePos">鼠标当前位置</param>
        /// <returns>返回值表示是否响应该鼠标拖动结束事件</returns>
        bool StopDrag(Vector3 mousePos);

        /// <summary>
        /// 只读属性，表示当前是否正在拖动
        /// </summary>
        bool IsDragging { get; }

        /// <summary>
        /// 只读属性，字段掩码，表示拖动时不响应的层
        /// </summary>
        int LayerMaskOnDragging { get; }
    }
}
