using UnityEngine;

namespace Components.WorldInput
{
    /// <summary>
    /// Implementations return true to stop the click from reaching later listeners.
    /// </summary>
    public interface IClickListener
    {
        /// <summary>
        /// 发生鼠标点击事件后的回调，可根据hitted参数判断是否有点击有效地点击了世界内物体
        /// </summary>
        /// <param name="hitted">true表示点击了世界内有效物体，false表示点击了UI或世界内无意义的背景物体</param>
        /// <param name="hit">当有效点击发生时，记录了命中的碰撞</param>
        /// <param name="isOverUI">鼠标是否在UI上</param>
        /// <returns>返回值表示回调是否终止点击事件的传播</returns>
        bool OnClick(bool hitted, RaycastHit hit, bool isOverUI);
    }
}
