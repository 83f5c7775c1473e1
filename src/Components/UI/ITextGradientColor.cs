using UnityEngine;

namespace Components.UI
{
    /// <summary>
    /// 设置文本为渐变色
    /// </summary>
    public interface ITextGradientColor
    {
        /// <summary>
        /// Takes the gradient colors as an array.
        /// </summary>
        void SetColors(Color[] color);
    }
}
