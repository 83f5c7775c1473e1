using UnityEngine;
using Components;
using Components.Avatar;
using GameBase;

namespace DDZ.Model
{
    /// <summary>
    /// A seat's bidding state moves NotStart, NotSelected, Selected, Over in order.
    /// </summary>
    public enum AskScoreState
    {
        /// <summary>
        /// 未开始
        /// </summary>
        NotStart,
        /// <summary>
        /// 呼叫中（尚未选择）
        /// </summary>
        NotSelected,
        /// <summary>
        /// 已选择
        /// </summary>
        Selected,
        /// <summary>
        /// 结束
        /// </summary>
        Over
    }
}
